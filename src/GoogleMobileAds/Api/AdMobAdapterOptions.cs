/*
 * Declares ad-related enums: a native ad type and a user gender.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }

    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
