/*
 * Declares three levels valued 2, 3 and 4, starting above zero.
 */
namespace UnitySampleAssets.ImageEffects
{
    public enum DofResolution
    {
        High = 2,
        Medium = 3,
        Low = 4,
    }
}
