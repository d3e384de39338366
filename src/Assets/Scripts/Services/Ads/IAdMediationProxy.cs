using System;

namespace Assets.Scripts.Services.Ads
{
    /// <summary>
    /// An ad network's mediation as AdManager uses it: rewarded videos and interstitials.
    /// </summary>
    public interface IAdMediationProxy
    {
        /// <summary>
        /// Fired after a rewarded video completed (true) or failed (false).
        /// </summary>
        event Action<bool> RewardedVideoFinished;

        void Initialize();

        bool IsInterstitialAvailable();

        bool IsRewardedVideoAvailable();

        void FetchInterstitial();

        void FetchRewardedVideo();

        void ShowInterstitial();

        void ShowRewardedVideo();

        void ShowTestSuit();
    }
}
