/*
 * Declares two settings valued 1 and 2; no member equals zero.
 */
namespace UnitySampleAssets.ImageEffects
{
    public enum Dof34QualitySetting
    {
        OnlyBackground = 1,
        BackgroundAndForeground = 2,
    }
}
