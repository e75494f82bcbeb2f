// Stand-in for the Heyzap, Vungle, Unity Ads, Unity Analytics and Unity IAP SDKs: nothing is shown, every call is logged through Host.Print.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static bool started;

        public static void Start(string publisherId, int flags)
        {
            started = true;
            Host.Print("[Ads] Heyzap started with " + publisherId + (HZIncentivizedAd.noFill ? ", no rewarded video fetched" : ""));
        }

        public static void ShowMediationTestSuite()
        {
            Host.Print("[Ads] Heyzap mediation test suite");
        }

        internal static void Clear()
        {
            started = false;
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_TOP = "top";
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }

    public static class HZBannerAd
    {
        public static bool shown;
        public static string position;

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            shown = true;
            position = options.Position;
            Host.Print("[Ads] Heyzap banner at " + position);
        }

        public static void Hide()
        {
            shown = false;
            Host.Print("[Ads] Heyzap banner hidden");
        }

        internal static void Clear()
        {
            shown = false;
            position = null;
        }
    }

    public static class HZInterstitialAd
    {
        public static int shows;

        public static void Show()
        {
            shows++;
            Host.Print("[Ads] Heyzap interstitial #" + shows);
        }

        internal static void Clear()
        {
            shows = 0;
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        public static bool noFill, viewerSkips;
        static AdDisplayListener listener;

        public static bool IsAvailable()
        {
            return HeyzapAds.started && !noFill;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            string state = viewerSkips ? "incentivized_result_incomplete" : "incentivized_result_complete";
            Host.Print("[Ads] Heyzap rewarded video: " + state);
            listener?.Invoke(state, "default");
        }

        internal static void Clear()
        {
            noFill = viewerSkips = false;
            listener = null;
        }
    }
}

public static class Vungle
{
    public static void init(string androidId, string iosId, string windowsId)
    {
        Host.Print("[Ads] Vungle init android=" + androidId + " ios=" + iosId + " windows=" + windowsId);
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static HashSet<string> ready = new HashSet<string>();
        public static ShowResult result = ShowResult.Finished;

        /// <summary>
        /// Readiness here comes only from the ready set that the host fills, not from placements
        /// that the Unity Ads service has loaded.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return ready.Contains(placementId);
        }

        /// <summary>
        /// The preset result reaches the callback at once, before Show returns, whereas Unity Ads
        /// plays the ad and calls back only when it closes.
        /// </summary>
        public static void Show(string placementId, ShowOptions options)
        {
            Host.Print("[Ads] Unity Ads " + placementId + ": " + result);
            options.resultCallback(result);
        }

        internal static void Clear()
        {
            ready.Clear();
            result = ShowResult.Finished;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static string lastEvent;
        public static Dictionary<string, object> lastData;

        /// <summary>
        /// The event is only recorded and printed here, and the answer is always Ok; Unity
        /// Analytics sends the event to its service and can return results other than Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            lastEvent = customEventName;
            lastData = new Dictionary<string, object>(eventData);
            Host.Print("[Analytics] " + customEventName + string.Concat(eventData.Select(kv => " " + kv.Key + "=" + kv.Value)));
            return AnalyticsResult.Ok;
        }

        internal static void Clear()
        {
            lastEvent = null;
            lastData = null;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
}
