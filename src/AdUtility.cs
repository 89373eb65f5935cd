/*
 * Drives AdMob from a scene component: every ten seconds of real time it loads an interstitial if
 * none is ready and a banner if none is loaded or loading, and game state events hide the banner
 * while running and show it at the end. Start fetches two numbers from a web settings text that
 * set the minimum interstitial gap and the offline multiplier. ShowInterstitial enforces that gap
 * and one full-screen ad at a time, and the close callbacks clear the busy flag before calling
 * fullScreenAdOnClose.
 */
using UnityEngine;
using System;


public class AdUtility : MonoBehaviour 
{
    public delegate void VoidFunction();

    public string admobAdUnitId;
    public string admobRewardedUnitId;
    public string admobBannerUnitId;
    private int adSettingsWebUpdateErrorCount;

    public static readonly float MIN_INTERSTITIAL_AD_TIME_DEFAULT = 1f;
    public static readonly float OFFLINE_AD_TIME_MULTIPLIER_DEFAULT = 1f;
    public static float WAIT_TIME_BEFORE_OFFLINE_AD = 0.5f;
    public static float MIN_INTERSTITIAL_AD_TIME = 1f;
    public static float OFFLINE_AD_TIME_MULTIPLIER = 1f;

    private bool fullScreenAdActive = false;
    public VoidFunction fullScreenAdOnClose = null;

    /// <summary>
    /// Starting at -10 makes the first Update pass the ten-second check at once.
    /// </summary>
    private float lastUpdateTime = -10f;

    private int interstitialLoadCount = -1;
    /// <summary>
    /// Taken from MIN_INTERSTITIAL_AD_TIME when the component is created, so the first show is
    /// allowed right away unless the web settings later raise the minimum; with a minimum of 60, a
    /// show at 5 seconds gives elapsed 6 and is refused.
    /// </summary>
    private float lastInterstitialShowTime = -MIN_INTERSTITIAL_AD_TIME;

    void Start () 
    {
        GameSession.onGameStateChange_RUNNING += onGameStateChange_RUNNING;
        GameSession.onGameStateChange_END += onGameStateChange_END;
        AdMob.interstitialOnClose = adMobOnClose; 
        adSettingsWebUpdate();
    }

    void adSettingsWebUpdate()
    {
        WebRequestManager webRequestManager = GameObject.Find("/WebRequestManager").GetComponent<WebRequestManager>();
        webRequestManager.getText("http://adsettings.example/game/settings.txt", adSettingsWebUpdate_callback);
    }

    void adSettingsWebUpdate_callback(string text, string error)
    {
        if (error == null)
        {
            try
            {
                // The text is expected as two space-separated numbers; a missing second word or a
                // non-number throws and is turned into a parse error.
                char[] delimiterChars = {' '};
                string[] words = text.Split(delimiterChars);


                MIN_INTERSTITIAL_AD_TIME = float.Parse(words[0]);
                OFFLINE_AD_TIME_MULTIPLIER = float.Parse(words[1]);
            }
            catch
            {
                error = "ParseError";
            }

            // Values are accepted only when the gap is at least 30 and the multiplier at least 1;
            // for "45 2" both stay, while "10 2" resets both to their defaults of 1.
            if (MIN_INTERSTITIAL_AD_TIME < 30 ||  OFFLINE_AD_TIME_MULTIPLIER < 1 || (!string.IsNullOrEmpty(error)))
            {
                LogManager.LogError("[AdUtility] wrong data");
                MIN_INTERSTITIAL_AD_TIME = MIN_INTERSTITIAL_AD_TIME_DEFAULT;
                OFFLINE_AD_TIME_MULTIPLIER = OFFLINE_AD_TIME_MULTIPLIER_DEFAULT;
            }
        }

        if (error != null)
        {
            LogManager.LogError("[AdUtility] error : " + error);
            adSettingsWebUpdateErrorCount++;
            // A network or parse error retries after 30 seconds, for at most three failed attempts
            // in total.
            if (adSettingsWebUpdateErrorCount < 3)
            {
                InvokeRealTime.invoke(delegate { adSettingsWebUpdate(); }, 30);
            }
        }
    }


    void Update () 
    {
        if ((Time.realtimeSinceStartup - lastUpdateTime) < 10)
            return;
        lastUpdateTime = Time.realtimeSinceStartup;

        if (!InterstitialIsLoaded())
        {
           LoadInterstitial();
        }

        if (!AdMob.hasBanner() && !AdMob.cacheBannerRunning)
        {
            AdMob.cacheBanner();
        }
    }
    public void onGameStateChange_RUNNING()
    {
        LogManager.Log("onGameStateChange_RUNNING"); 
        AdMob.hideBanner(); 
    }
    public void onGameStateChange_END()
    {
         AdMob.showBanner();
    }

    public void hideBanner  ()
    {
        LogManager.Log("hideBanner"); 
        AdMob.hideBanner();
    }

    void LoadInterstitial()
    {
        interstitialLoadCount++;
        // Every remainder calls AdMob.cacheInterstitial, so each load takes the same path whatever
        // the count.
        switch (interstitialLoadCount % 3)
        {
            case 0:
                AdMob.cacheInterstitial();
                break;
            case 1:
                AdMob.cacheInterstitial();
                break;
            case 2:
                AdMob.cacheInterstitial();
                break;
        }
    }

    void adMobOnClose()
    {
        fullScreenAdActive = false;
        // Restarting the timer at close rather than at show means the minimum gap counts from when
        // the player dismissed the ad.
        lastInterstitialShowTime = Time.realtimeSinceStartup;
        fullScreenAdOnClose();
    }

    /// <summary>
    /// Like adMobOnClose, this restarts the minimum-gap timer. fullScreenAdOnClose must be set
    /// before either close path runs.
    /// </summary>
    public void oflineAdOnClose()
    {
        fullScreenAdActive = false;
        lastInterstitialShowTime = Time.realtimeSinceStartup;
        fullScreenAdOnClose();
    }


    bool InterstitialIsLoaded()
    {
        if ( AdMob.hasInterstitial())
            return true;
        return false;
    }

    public bool ShowInterstitial(bool forceShow = false)
    {
        float elapsed = Time.realtimeSinceStartup - lastInterstitialShowTime;
        if (!forceShow && elapsed < MIN_INTERSTITIAL_AD_TIME)
            return false;

        // Checked after the gap so a forced show still cannot open over another full-screen ad.
        if (fullScreenAdActive)
        {
            GameSession.analytics.Log("Other", "AdUtility.ShowInterstitial", "AnotherFullscreenAdActive", Mathf.RoundToInt(elapsed));
            LogManager.LogError("[AdUtility] another fullscreen ad active");
            return false;
        }

        if (AdMob.hasInterstitial())
        {
            fullScreenAdActive = true;
            GameSession.analytics.Log("Other", "AdUtility.ShowInterstitial", "Admob", Mathf.RoundToInt(elapsed));
            AdMob.showInterstitial();
            return true;
        }
        return false;
    }

    void LoadRewarded()
    {
        LogManager.Log("[Rewarded] LoadRewarded");
        AdMob.cacheRewarded();
    }

    public bool ShowRewarded()
    { 
        // Shows an interstitial with the gap skipped rather than the rewarded video, so closing it
        // goes through adMobOnClose.
        return ShowInterstitial(true); 
    }
    bool RewardedIsLoaded()
    {
        return AdMob.hasRewarded();
    }
    void adMobRewardedOnClose()
    {
        // Unlike the interstitial close, this does not restart the minimum-gap timer.
        fullScreenAdActive = false;
        fullScreenAdOnClose();
    }

}
