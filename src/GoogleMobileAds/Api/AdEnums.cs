using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender enum
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Listed first, so Unknown is the default value (0); reordering changes the underlying
        /// numbers.
        /// </summary>
        Unknown,
        Male,
        Female,
    }

    /// <summary>
    /// Native ad type
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom template native ad
        /// </summary>
        CustomTemplate,
    }
}
