using Assets.Scripts.Extentions;
using System;
using UnityEngine;

namespace Assets.Scripts.Services.Ads
{
    /// <summary>
    /// Implementation of the IAdMediationProxy for the editor stubbing adverts
    /// </summary>
    public class EditorAdMediationProxy : IAdMediationProxy
    {
        /// <remarks>
        /// This event is fired after the ad is either completed successfully or failed
        /// </remarks>
        public event Action<bool> RewardedVideoFinished;

        public void Initialize() { }

        /// <summary>
        /// No interstitials here, so any check that also requires an available interstitial is
        /// false.
        /// </summary>
        public bool IsInterstitialAvailable() { return false; }

        public bool IsRewardedVideoAvailable() { return true; }

        public void FetchInterstitial() { }

        public void FetchRewardedVideo() { }

        public void ShowInterstitial() { }

        /// <summary>
        /// Completes successfully before returning, so a handler runs inside the caller's show
        /// call.
        /// </summary>
        public void ShowRewardedVideo() { RewardedVideoFinished.SafeInvoke(true); }

        public void ShowTestSuit() { }
    }
}
