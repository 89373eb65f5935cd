/*
 * Wraps the Google Mobile Ads interstitial, banner and rewarded video behind static methods,
 * reading unit ids from GameSession.adUtility on every access. Callers cache an ad, poll the
 * matching has method, then show it. The interstitial close handler destroys the ad and calls
 * interstitialOnClose, and the rewarded close handler calls rewardedOnClose, so both delegates
 * must be assigned before an ad closes. Banners are loaded hidden and appear only through
 * showBanner, while cacheBannerRunning blocks a second load until a load succeeds or fails.
 */
using UnityEngine;
using System;

using GoogleMobileAds;
using GoogleMobileAds.Api;

public sealed class AdMob
{
    public delegate void VoidFunction();
    /// <summary>
    /// Only the static instance calls this constructor, and it starts with no banner load in
    /// progress.
    /// </summary>
    private AdMob() { cacheBannerRunning = false; }
    private static readonly AdMob instance = new AdMob();

    private static string adUnitId    { get { return GameSession.adUtility.admobAdUnitId; } }
    private static string rewardedUnitId { get { return GameSession.adUtility.admobRewardedUnitId; } }
    private static string bannerAdUnitId { get { return GameSession.adUtility.admobBannerUnitId; } }

    private static InterstitialAd interstitial;
    private static BannerView banner;
    private static bool bannerActive = false;
    private static bool isBannerLoaded = false;
    public static VoidFunction interstitialOnClose = null;

    /// <summary>
    /// One shared rewarded video object holds all loads, so its event handlers are attached once,
    /// guarded by rewardBasedEventHandlersSet.
    /// </summary>
    private static RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
    private static bool rewardBasedEventHandlersSet = false;
    public static VoidFunction rewardedOnClose = null;

    public static AdMob Instance
    {
        get
        {
            return instance;
        }
    }

    public static void cacheInterstitial()
    {
        // Each cache call destroys the previous InterstitialAd and builds a new one; the close
        // handler is attached to that instance only.
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitId);
        interstitial.OnAdClosed += HandleAdClosed;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }
    public static void showInterstitial()
    {
        // interstitial is null after a close, so callers check hasInterstitial before this.
        interstitial.Show();
    }
    public static bool hasInterstitial()
    {
        return (interstitial != null && interstitial.IsLoaded());
    }

    static void HandleAdClosed(object sender, EventArgs args)
    {
        // Destroying and nulling here makes hasInterstitial false, so the next periodic check
        // loads a fresh ad.
        interstitial.Destroy();
        interstitial = null;
        interstitialOnClose();
    }


    public static bool cacheBannerRunning { get; private set; }
    public static void cacheBanner()
    {
        // A load already in flight is left alone; the flag is cleared only in BannerLoaded or
        // BannerFailed.
        if (cacheBannerRunning)
            return;
        cacheBannerRunning = true;

        // A new BannerView is made on each call, anchored at the top with the standard banner
        // size.
        banner = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Top);
        banner.OnAdLoaded += BannerLoaded;
        banner.OnAdFailedToLoad += BannerFailed;
        AdRequest request = new AdRequest.Builder().Build();
        banner.LoadAd(request);
    }
    static void BannerLoaded(object sender, EventArgs args)
    {
        // A freshly loaded banner is hidden until showBanner; if the banner is already active,
        // this handler changes nothing, including cacheBannerRunning.
        if (banner != null && (!bannerActive))
        {
            Debug.Log("BannerLoaded Hide");
            isBannerLoaded = true;
            banner.Hide();
            bannerActive = false;
            cacheBannerRunning = false;
        }
    }
    static void BannerFailed(object sender, EventArgs args)
    {
        LogManager.Log("BannerFailed");
        // Clearing both flags lets the next hasBanner check report no banner and start another
        // load.
        isBannerLoaded = false;
        cacheBannerRunning = false;
    }
    public static void showBanner()
    {
        if (banner != null && (!bannerActive))
        {
            banner.Show();
            bannerActive = true;
        }
    }
    public static void hideBanner()
    {
        if (banner != null && bannerActive)
        {
            banner.Hide();
            bannerActive = false;
        }
    }
    public static bool hasBanner()
    {
        // True only after BannerLoaded ran for the current banner; a failed load clears it again.
        if (banner != null && isBannerLoaded)
            return true;
        return false;
    }


    public static void cacheRewarded()
    {
        LogManager.Log("[Rewarded] cacheRewarded");
        if (!rewardBasedEventHandlersSet)
        {
            rewardBasedVideo.OnAdClosed += HandleRewardedAdClosed;
            rewardBasedVideo.OnAdLoaded += HandleRewardedAdLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardedAdFailedToLoaded;
            rewardBasedEventHandlersSet = true;
        }
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, rewardedUnitId);
    }
    public static void showRewarded()
    {
        LogManager.Log("[Rewarded] showRewarded");
        RewardBasedVideoAd.Instance.Show();
    }
    public static bool hasRewarded()
    {
        LogManager.Log("[Rewarded] hasRewarded:" + RewardBasedVideoAd.Instance.IsLoaded());
        return RewardBasedVideoAd.Instance.IsLoaded();
    }
    static void HandleRewardedAdLoaded(object sender, EventArgs args)
    {
        LogManager.Log("[Rewarded] HandleRewardedAdLoaded");
    }
    static void HandleRewardedAdClosed(object sender, EventArgs args)
    {
        LogManager.Log("[Rewarded] HandleRewardedAdClosed");
        rewardedOnClose();
    }
    static void HandleRewardedAdFailedToLoaded(object sender, EventArgs args)
    {
        LogManager.Log("[Rewarded] HandleRewardedAdClosed" + args);
    }

}
