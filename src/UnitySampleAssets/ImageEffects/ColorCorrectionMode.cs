/*
 * Declares two modes, Simple as 0 and Advanced as 1.
 */
namespace UnitySampleAssets.ImageEffects
{
    public enum ColorCorrectionMode
    {
        Simple = 0,
        Advanced = 1,
    }
}
