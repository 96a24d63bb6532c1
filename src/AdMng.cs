/*
 * Shows ads through the Google Mobile Ads SDK: a bottom smart banner and rewarded videos. Handlers
 * are attached to the shared RewardBasedVideoAd instance in Awake and detached in OnDestroy. A
 * rewarded request stores its callback and shows the native indicator. The load event hides the
 * indicator and shows the video, the reward event sets a flag, and the close event runs the
 * callback only when that flag is set. A failed load drops the callback and shows the SDK's
 * message as a toast.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Ads through the Google Mobile Ads SDK: a banner on the loading screen and rewarded videos
/// that pay out through the caller's action.
/// </summary>
public class AdMng : SingletonBase<AdMng>
{
    const string BannerUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
    const string RewardUnitId = "YOUR_ADMOB_REWARD_UNIT_ID";

    BannerView m_Banner;
    Action m_OnRewarded;
    bool m_Rewarded;

    void Awake()
    {
        RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
        video.OnAdLoaded += OnRewardLoaded;
        video.OnAdFailedToLoad += OnRewardFailed;
        video.OnAdRewarded += OnRewarded;
        video.OnAdClosed += OnRewardClosed;
    }

    protected override void OnDestroy()
    {
        RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
        video.OnAdLoaded -= OnRewardLoaded;
        video.OnAdFailedToLoad -= OnRewardFailed;
        video.OnAdRewarded -= OnRewarded;
        video.OnAdClosed -= OnRewardClosed;
        HideBannerViewAd();
        base.OnDestroy();
    }

    public void LoadBannerViewAd()
    {
        // One banner object is reused, and every call sends a fresh load request.
        if (m_Banner == null)
            m_Banner = new BannerView(BannerUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        m_Banner.LoadAd(new AdRequest.Builder().Build());
        m_Banner.Show();
    }

    public void HideBannerViewAd()
    {
        if (m_Banner == null)
            return;
        m_Banner.Hide();
        // The banner is destroyed and cleared, so the next LoadBannerViewAd builds a new one.
        m_Banner.Destroy();
        m_Banner = null;
    }

    /// <summary>
    /// Loads a rewarded video and shows it; onRewarded runs only when the video pays out.
    /// </summary>
    public void LoadRewardBasedAd(Action onRewarded)
    {
        m_OnRewarded = onRewarded;
        // The flag is reset on each request, so a reward from an earlier video cannot pay out this
        // one.
        m_Rewarded = false;
        SingletonBase<NativeManager>.Inst.ShowIndicator();

        RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
        // A video that is already loaded goes straight to the show path without a new request.
        if (video.IsLoaded())
            OnRewardLoaded(video, EventArgs.Empty);
        else
            video.LoadAd(new AdRequest.Builder().Build(), RewardUnitId);
    }

    void OnRewardLoaded(object sender, EventArgs args)
    {
        SingletonBase<NativeManager>.Inst.HideIndicator();
        // A load with no pending callback, such as one following a failure, does not show the
        // video.
        if (m_OnRewarded != null)
            RewardBasedVideoAd.Instance.Show();
    }

    void OnRewardFailed(object sender, AdFailedToLoadEventArgs args)
    {
        SingletonBase<NativeManager>.Inst.HideIndicator();
        m_OnRewarded = null;
        SingletonBase<NativeManager>.Inst.ShowToast(args.Message);
    }

    void OnRewarded(object sender, Reward reward)
    {
        m_Rewarded = true;
    }

    void OnRewardClosed(object sender, EventArgs args)
    {
        // The callback is cleared before it runs, so it fires at most once. Closing the video
        // without a reward simply drops it.
        Action action = m_OnRewarded;
        m_OnRewarded = null;
        if (m_Rewarded && action != null)
            action();
    }
}
