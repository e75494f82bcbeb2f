/*
 * Wraps the ad networks behind one singleton. Start copies settings from VeltenixFlow's
 * configuration, starts Vungle and Heyzap, shows a banner and subscribes to flow state changes so
 * that interstitials follow lost games. Rewarded videos try Heyzap first, fall back to Unity Ads
 * and report back through a RewardedVideoListener. Start relies on VeltenixFlow.instance, which
 * VeltenixFlow.Awake sets before any Start runs.
 */
using Heyzap;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.Events;

public class Ads : MonoBehaviour {
    public static Ads instance;

    private bool testMode;
    private bool bannerAtBottom;
    private int interstitialFrequency;
    public delegate void RewardedVideoListener(RewardedVideoResult result);
    public enum RewardedVideoResult {
        SUCCESS, FAIL
    }

    /// <summary>
    /// Keeps the caller's listener for the Unity Ads path, because its result callback cannot carry
    /// one. A second showRewardedVideo call before the first ends replaces it.
    /// </summary>
    private RewardedVideoListener lastListener;

    void Awake() {
        instance = this;
    }

    void Start () {
        testMode = VeltenixFlow.instance.configuration.testMode;
        bannerAtBottom = VeltenixFlow.instance.configuration.bannerAtBottom;
        interstitialFrequency = VeltenixFlow.instance.configuration.interstitialFrequency;

        Vungle.init (VeltenixFlow.instance.configuration.VungleAndroidId, VeltenixFlow.instance.configuration.VungleIosId, string.Empty);
        HeyzapAds.Start (VeltenixFlow.instance.configuration.HeyzapId, HeyzapAds.FLAG_NO_OPTIONS);

        VeltenixFlow.instance.eventStateChange.AddListener(onVeltenixFlowStateChange);

        // Players who own no-ads and the FRENCH_PREMIUM target get no banner. This is checked only
        // once, at startup.
        if (!SaveGameSystem.instance.hasNoAds() && VeltenixFlow.instance.configuration.storeTarget != VeltenixFlowConfiguration.StoreTarget.FRENCH_PREMIUM) {
            showBanner();
        }
    }

    private void testsuite() {
        HeyzapAds.ShowMediationTestSuite ();
    }

    void onVeltenixFlowStateChange(VeltenixFlow.State oldstate, VeltenixFlow.State newstate) {
        if (newstate == VeltenixFlow.State.LOST_SCREEN) {
            int gamesPlayed = VeltenixFlow.instance.playsThisSession;
            // setState increments playsThisSession before this event fires, so the count already
            // includes the game just lost. With a frequency of 5, interstitials follow games 5, 10
            // and 15. A frequency of 0 would make the modulo throw.
            if (gamesPlayed != 0 && gamesPlayed % interstitialFrequency == 0) {
                showInterstitial();
            }
        }
    }

    public void hideBanner() {
        HZBannerAd.Hide ();
    }

    private void showBanner() {
        HZBannerShowOptions options = new HZBannerShowOptions ();
        if (bannerAtBottom) {
            options.Position = HZBannerShowOptions.POSITION_BOTTOM;
        } else {
            options.Position = HZBannerShowOptions.POSITION_TOP;
        }

        HZBannerAd.ShowWithOptions (options);
    }

    public void showInterstitial() {
        if (!SaveGameSystem.instance.hasNoAds()) {
            HZInterstitialAd.Show();
        }
    }

    public bool isRewardedVideoAvailable() {
        return HZIncentivizedAd.IsAvailable() || Advertisement.IsReady("rewardedVideo");
    }

    /// <summary>
    /// When neither network has a video ready, nothing is shown and the listener is never called.
    /// </summary>
    public void showRewardedVideo(RewardedVideoListener listener) {
        if (HZIncentivizedAd.IsAvailable()) {
            HZIncentivizedAd.AdDisplayListener adListener = delegate (string adState, string adTag) {
                // Other ad states are ignored, so the listener is called only for these two
                // results.
                if (adState.Equals("incentivized_result_complete")) {
                    listener(RewardedVideoResult.SUCCESS);
                }
                if (adState.Equals("incentivized_result_incomplete")) {
                    listener(RewardedVideoResult.FAIL);
                }
                
            };
            HZIncentivizedAd.SetDisplayListener(adListener);
            HZIncentivizedAd.Show();
        }
        else if (Advertisement.IsReady("rewardedVideo")) {
            lastListener = listener;
            ShowOptions options = new ShowOptions();
            options.resultCallback = handleUnityVideoResult;
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void handleUnityVideoResult(ShowResult result) {
        // Skipped and Failed both map to FAIL.
        if (result == ShowResult.Finished) {
            lastListener(RewardedVideoResult.SUCCESS);
        }
        else {
            lastListener(RewardedVideoResult.FAIL);
        }
    }
}
