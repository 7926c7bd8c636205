using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // IMobileAdsClient defines a client interface for the Mobile Ads SDK.
    public interface IMobileAdsClient
    {
        // Initialize the Mobile Ads SDK with the specified AdMob application ID.
        void Initialize(string appId);

        // Sets the app's volume to a float between 0.0f - 1.0f.
        void SetApplicationVolume(float volume);

        // Mutes or unmutes the app's volume.
        void SetApplicationMuted(bool muted);
    }

    // AdLoaderClient defines a client interface for loading native ads.
    public interface IAdLoaderClient {
        // Ad event fired when the native ad has failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Ad event fired when a custom native template ad has been loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Requests a native ad.
        void LoadAd(AdRequest request);
    }

    // CustomNativeTemplateClient defines a client interface for custom native ads.
    public interface ICustomNativeTemplateClient
    {
        // Get Template Id
        string GetTemplateId();

        // Gets an Image of the ad as a byte array.
        byte[] GetImageByteArray(string key);

        // Gets a list of assets names available in the ad.
        List<string> GetAvailableAssetNames();

        // Gets the string value of the ad for a key.
        string GetText(string key);

        // Instructs SDK to perform click on provided asset name.
        void PerformClick(string assetName);

        // Records that the ad impression has occurred.
        void RecordImpression();
    }
}
