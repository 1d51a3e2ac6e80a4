/*
 * Declares three modes: Auto as 0, On as 1, Off as 2.
 */
namespace UnitySampleAssets.ImageEffects
{
    public enum HDRBloomMode
    {
        Auto = 0,
        On = 1,
        Off = 2,
    }
}
