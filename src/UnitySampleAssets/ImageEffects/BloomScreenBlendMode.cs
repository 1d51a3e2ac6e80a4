/*
 * Declares two blend modes, Screen as 0 and Add as 1.
 */
namespace UnitySampleAssets.ImageEffects
{
    public enum BloomScreenBlendMode
    {
        Screen = 0,
        Add = 1,
    }
}
