// Stand-in for the Google Mobile Ads SDK for Unity (GoogleMobileAds.Api): no ad is ever loaded; every load fails with "No fill" on a later frame, and each request is kept in Requests for tests.
using System;
using System.Collections.Generic;
#pragma warning disable CS0067 // the loaded, rewarded and closed events never fire: no ad loads

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom, Center }

    public static class AdRequests
    {
        public static readonly List<string> Requests = new List<string>();

        internal static void Fail(string what, object sender, EventHandler<AdFailedToLoadEventArgs> handler)
        {
            lock (Requests) Requests.Add(what);
            StandInCallbacks.Post(() =>
            {
                if (handler != null) handler(sender, new AdFailedToLoadEventArgs { Message = "No fill" });
            });
        }
    }

    public class BannerView
    {
        public string AdUnitId { get; private set; }
        public bool Visible { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The size and position are ignored here, whereas the real BannerView uses them to place
        /// the banner on screen.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            AdRequests.Fail("banner:" + AdUnitId, this, OnAdFailedToLoad);
        }

        public void Show() { Visible = true; }
        public void Hide() { Visible = false; }
        public void Destroy() { Visible = false; }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd s_Instance = new RewardBasedVideoAd();
        public static RewardBasedVideoAd Instance { get { return s_Instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            AdRequests.Fail("reward:" + adUnitId, this, OnAdFailedToLoad);
        }

        /// <summary>
        /// IsLoaded is always false and Show does nothing here, whereas the real ad plays a loaded
        /// video and raises its rewarded and closed events.
        /// </summary>
        public bool IsLoaded() { return false; }

        public void Show() { }
    }
}
