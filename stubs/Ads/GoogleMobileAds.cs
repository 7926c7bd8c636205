// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api) classes src/ uses but src/GoogleMobileAds lacks.
// No ad service here: ads load on the next frame (or fail to, as the setting ADS says) and rewarded
// videos complete at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here; the plugin's Initialize starts the Mobile Ads SDK for that app id.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

#pragma warning disable CS0067 // events the stand-in never raises (no clicks)
    public class BannerView
    {
        static readonly List<BannerView> live = new List<BannerView>();

        /// <summary>Stand-in only: true while some loaded banner is neither hidden nor destroyed.</summary>
        public static bool AnyShown => live.Exists(b => b.loaded && !b.hidden);

        bool loaded, hidden, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// The unit id, size and position are ignored here; the plugin's constructor makes a banner
        /// of that size at that position.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            if (!live.Contains(this)) live.Add(this);
            UnityEngine.Engine.NextFrame(() =>
            {
                if (destroyed) return;
                if (AdsSetting.Fails) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" }); return; }
                loaded = true; // a loaded banner shows unless hidden
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show() { hidden = false; }
        public void Hide() { hidden = true; }

        public void Destroy()
        {
            destroyed = true;
            live.Remove(this);
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            UnityEngine.Engine.NextFrame(() =>
            {
                if (AdsSetting.Fails) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" }); return; }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// Here the whole video plays out inside this call, with its events raised one after
        /// another; the plugin shows a full-screen video and raises these events as it plays.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                Console.WriteLine("[ads] AdMob rewarded video not shown: no ad loaded");
                return;
            }
            loaded = false;
            Console.WriteLine("[ads] AdMob rewarded video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (AdsSetting.Value != "skipped") OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
#pragma warning restore CS0067
}
