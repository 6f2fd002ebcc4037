using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    ///     Native ad format.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Only one format is defined, so there is nothing else to switch on.
        /// </summary>
        CustomTemplate,
    }
}
