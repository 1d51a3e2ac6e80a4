/*
 * Flags enum where BackgroundAndForeground, 3, equals Background 1 OR Foreground 2.
 */
using System;

namespace UnitySampleAssets.ImageEffects
{
    [Serializable, Flags]
    public enum BokehDestination
    {
        Background = 1,
        Foreground = 2,
        BackgroundAndForeground = 3,
    }
}
