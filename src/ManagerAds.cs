/*
 * Gates interstitial ads and a cross-promotion banner behind a per-user flag and timers, and wraps
 * game loading so an ad can run first. Awake keeps a single instance in the static instance field,
 * and the static methods use it for inspector settings and coroutines, so they need an Awake to
 * have run. Each timer is a static flag: its coroutine clears the flag, waits the configured
 * seconds and sets it again. LoadGame parks the scene load in adCallback, which runs either right
 * away or from onInterstitialClosed, and is then cleared.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;

public class ManagerAds : MonoBehaviour
{

    public static string PLACEMENT_MENU = "main_menu";
    public static string PLACEMENT_BEFORE_GAME = "before_game";

    public static float lastAdTime = 0;

    public static ManagerAds instance;

    [Header("General Configuration")]
    bool adsEnabled;                              // If ads are enabled or not
    public float interstitialTime;                // Minimun time (seconds) before interstitial can be opened
    public float crossPromotionTime;              // Minimun time (seconds) before crosspromotion appears on the menu

    [Header("Appodeal")]
    public string AndroidAppodealAppKey;          // The key to retrieve ads from the mediation plataform (Appodeal)
    public string iOSAppodealAppKey;              // The key to retrieve ads from the mediation plataform (Appodeal)

    /// <summary>
    /// Starts false, and Start launches the timer, so no banner can appear before
    /// crossPromotionTime seconds have passed.
    /// </summary>
    static bool crossPromotionTimeOut = false;

    public MoreAppsButton moreApps;

    /// <summary>
    /// Holds at most one pending scene load; every run sets it back to null, so a later
    /// onInterstitialClosed cannot load the same scene again.
    /// </summary>
    private static Action adCallback;

    public int videoReward = 100;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        StartCoroutine(CrossPromotionSpawner());

        Debug.Log("Init Appodeal start");
        Debug.Log("Init Appodeal end");
    }

    public void AppodealRewarded()
    {
    }

    public void AppodealInterstitial()
    {
    }

    public IEnumerator InterstitialSpawner()
    {
        interstitialTimeOut = false;
        yield return new WaitForSeconds(interstitialTime);
        interstitialTimeOut = true;
    }

    public IEnumerator CrossPromotionSpawner()
    {
        crossPromotionTimeOut = false;
        yield return new WaitForSeconds(crossPromotionTime);
        crossPromotionTimeOut = true;

        Debug.LogWarning("Cross Promotion READY!");
    }

    public static void OpenMenu()
    {
        Debug.LogWarning("Open menu");
        // The button is enabled before the advertisement check, so users without ads still see it;
        // only the banner below depends on that flag.
        moreAppsButtonActive(true);

        if (!ManagerUser.UserInfo.Advertisment)
            return;

        if (crossPromotionTimeOut)
        {
            Debug.LogWarning("CROSS PROMOTION");
            instance.moreApps.ShowBanner();
            // Restarting the timer means the next banner comes only after another
            // crossPromotionTime seconds.
            instance.StartCoroutine(instance.CrossPromotionSpawner());
        }
    }

    /// <summary>
    /// Starts true, so the first interstitial needs no wait; ShowInterstitial clears it through
    /// InterstitialSpawner for interstitialTime seconds, so with 60 a LoadGame within a minute of
    /// the last ad skips it.
    /// </summary>
    private static bool interstitialTimeOut = true;

    public static bool IsInterstitialReady()
    {
        // The cooldown alone is not enough: the user's advertisement flag must also be true.
        return ManagerUser.UserInfo.Advertisment && interstitialTimeOut;
    }

    public static bool ShowInterstitial(string placement)
    {
        if (!ManagerUser.UserInfo.Advertisment) return false;

        bool isShown = false;
        AnalyticsEvent.AdStart(false);
        Debug.Log("Gonna show Appodeal interstitial");
        instance.StartCoroutine(instance.InterstitialSpawner());

        return isShown;
    }

    public static bool IsRewardedVideoReady()
    {
        return false;
    }

    public static bool ShowRewardedVideo()
    {
        AnalyticsEvent.AdStart(true);
        return false;
    }

    public static void moreAppsButtonActive(bool b)
    {
        // Only the first child of the moreApps object is toggled, so that object needs at least
        // one child.
        instance.moreApps.transform.GetChild(0).gameObject.SetActive(b);
    }

    public static void LoadGame(string sceneName)
    {
        Debug.Log("LoadGame: " + sceneName);
        Menu.Controller.lastGame = sceneName;
        adCallback = () => {
            loadGame(sceneName);
        };

        moreAppsButtonActive(false);
        if (ManagerUser.UserInfo.Advertisment && IsInterstitialReady())
        {
            // A false result means no ad is covering the screen, so the load runs now; on true the
            // load waits for onInterstitialClosed.
            if (!ShowInterstitial(PLACEMENT_BEFORE_GAME) && adCallback != null)
            {
                adCallback();
                adCallback = null;
            }
        }
        else
        {
            Debug.Log("Interstitial is not ready yet");
            if (adCallback != null)
            {
                adCallback();
                adCallback = null;
            }
        }
    }

    private static void loadGame(string sceneName)
    {
        Debug.Log("Loading: " + sceneName);
        Transitions.instance.Papers(sceneName);
        ManagerUser.dataSave();
    }

    /*
     * EVENT HANDLERS
     */
    public void onInterstitialLoaded(bool isPrecache)
    {
        Debug.Log("Interstitial loaded");
    }
    public void onInterstitialLoaded()
    {
        Debug.Log("Interstitial loaded");
    }
    public void onInterstitialFailedToLoad()
    {
        Debug.Log("Interstitial failed");
    }
    public void onInterstitialShown()
    {
        Debug.Log("Interstitial opened");
    }
    public void onInterstitialClosed()
    {
        Debug.Log("Interstitial closed");
        AnalyticsEvent.AdComplete(false);

        if (adCallback != null)
        {
            adCallback();
            adCallback = null;
        }
    }
    public void onInterstitialClicked()
    {
        Debug.Log("Interstitial clicked");
    }

    public void onRewardedVideoLoaded()
    {
        Debug.Log("Video loaded");
    }
    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("Video failed");
    }
    public void onRewardedVideoShown()
    {
        Debug.Log("Video shown");
    }

    public void onRewardedVideoClosed(bool finished)
    {
        Debug.Log("Video closed");
    }

    // Video without any reward
    public void onRewardedVideoClosed()
    {
        Debug.Log("Video closed");
        
    }

    // Video completed --> Possible reward
    public void onRewardedVideoFinished(int amount, string name)
    {
        
        // The amount passed in by the event is not used; the logged and granted reward is the
        // inspector value videoReward.
        Debug.Log("Reward: " + videoReward + " - Name: " + name);
        GetReward();
        AnalyticsEvent.AdComplete(true);
    }

    private void GetReward()
    {
        AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "Store", videoReward, "rewardedVideo", "radish");
        int score = ManagerMoney.getMoney();
        // score is read before add, and the target is clamped the same way ManagerMoney.add
        // clamps, e.g. money 99950, reward 100, maximum 99999 animates to 99999, not 100050.
        StartCoroutine(Menu.HUD.instance.scoreAnimation(score, Mathf.Min(score + videoReward, ManagerMoney.getMaximumMoney())));
        Debug.Log("Reward gained: " + videoReward);
        ManagerMoney.add(videoReward);
    }
}
