/*
 * Serializable enum valued 1, 2 and 4; no member equals zero.
 */
using System;

namespace UnitySampleAssets.ImageEffects
{
    [Serializable]
    public enum DofBlurriness
    {
        Low = 1,
        High = 2,
        VeryHigh = 4,
    }
}
