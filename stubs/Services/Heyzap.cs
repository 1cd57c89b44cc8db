// Stand-in for the Heyzap ad service (not rebuilt): a rewarded video that a fetch makes available
// and that plays at once when shown, a banner and an interstitial. Each prints what it did.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void PauseExpensiveWork()
        {
            Debug.Log("ads: expensive work paused");
        }

        public static void ResumeExpensiveWork()
        {
            Debug.Log("ads: expensive work resumed");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static bool available;
        private static AdDisplayListener listener;

        public static void Fetch()
        {
            available = true;
            Debug.Log("ads: rewarded video fetched");
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        /// <summary>Plays the fetched video to its end; with none fetched, the listener hears "failed".</summary>
        public static void Show()
        {
            if (!available)
            {
                Debug.Log("ads: no rewarded video to show");
                listener?.Invoke("failed", "");
                return;
            }
            available = false;
            Debug.Log("ads: rewarded video played");
            listener?.Invoke("show", "");
            listener?.Invoke("hide", "");
            listener?.Invoke("incentivized_result_complete", "");
        }
    }

    public static class HZBannerAd
    {
        public static void Show()
        {
            Debug.Log("ads: banner shown");
        }

        public static void Hide()
        {
            Debug.Log("ads: banner hidden");
        }
    }

    public static class HZInterstitialAd
    {
        public static void Show()
        {
            Debug.Log("ads: interstitial shown");
        }
    }
}
