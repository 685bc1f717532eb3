/*
 * Gender codes 0 to 2 and a native ad type with one template kind.
 */
namespace GoogleMobileAds.Api
{
    using Common;

    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
    
    public enum NativeAdType
    {
        CustomTemplate = 0
    }    
}
