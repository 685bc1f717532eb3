/*
 * Banner placement codes with explicit values, so reordering the members never changes their
 * numbers.
 */
namespace CyraTo.Common
{
    public enum AdBannerGravity
    {
        Top = 49,
        Bottom = 81,
        TopLeft = 51,
        TopRight = 53,
        BottomLeft = 83,
        BottomRight = 85,
        ApplyFromSite = 99
    }
}
