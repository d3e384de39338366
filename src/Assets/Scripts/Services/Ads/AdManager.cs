/*
 * Shows rewarded and interstitial ads through one mediation proxy that Awake creates.
 * ShowRewardedAd saves the ad tag and the current audio volume, pauses audio and starts the video.
 * OnRewardedVideoFinished then restores the audio and, after a successful view, counts the ad,
 * delays the next interstitial and raises AdFinished with the saved tag. Interstitial readiness
 * depends on whether anything has been purchased and on the time left until
 * NextInterstitialAdTime.
 */
using System;
using UnityEngine;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI;

namespace Assets.Scripts.Services.Ads
{
    public class AdManager : MonoSingleton<AdManager>
	{
		public static event Action<string> AdFinished;

        public static event Action InterstitialShown;

		/// <summary>
		/// Tag of the rewarded ad being shown. AdFinished passes it back so listeners can tell
		/// which reward to grant.
		/// </summary>
		private string _adTag = null;
		private float _previousVolume = 0;

		private IAdMediationProxy _mediationProxy;

		public bool IsRewardedVideoAdReady
		{
			get { return _mediationProxy.IsRewardedVideoAvailable(); }
		}

		public bool IsInterstitialAdReady
		{
			get { return !GameData.HasSomethingPurchased; }
		}

        public bool IsIntrusiveInterstitialAdReady
        {
            get
            {
                // True only when nothing has been purchased, an interstitial is loaded, and the
                // time left until NextInterstitialAdTime is below the difference of the two
                // intervals. With intervals of 180 and 60, fewer than 120 seconds must remain. A
                // time already in the past also counts, because the difference is then negative.
                return !GameData.HasSomethingPurchased &&
                       (GameData.NextInterstitialAdTime - UnbiasedTime.Instance.Now()).TotalSeconds < GameSettings.InterstitialsTimeInterval
                       - GameSettings.IntrusiveInterstitialsInterval && _mediationProxy.IsInterstitialAvailable();
            }
        }

		protected override void Awake ()
		{
			base.Awake ();

			_mediationProxy = AndroidAdMediationProxy.Create();
			_mediationProxy.Initialize();
			_mediationProxy.RewardedVideoFinished += OnRewardedVideoFinished;

            // Sets the round for the next interstitial to the current session count plus
            // InterstitialsRoundsInterval.
            GameData.NextInterstitialAdRound = GameSettings.GameSessionsAmount + GameSettings.InterstitialsRoundsInterval;
		}
        
        private void OnRewardedVideoFinished(bool isSuccess)
        {
			// Audio is restored before the success check, so a failed or skipped video still
			// unpauses sound.
			AudioListener.pause = false;
			AudioListener.volume = _previousVolume;

			if (!isSuccess)
				return;
			
            Debug.Log ("Ad finished");

			// Known tags need no work here. An unknown tag only logs an error, and the reward is
			// still counted and AdFinished is still raised.
			switch (_adTag)
			{
				case "gold":
				case "spell":
				case "DailyCrownsOffer":
				case "DoubleKingsChestGold":
				case "DoubleQuestReward":
				case "ParallelLockedChestUnlock":
				case "ChestUnlockingFinishNow":
				case "ChestUnlockingStartNow":
                case "RestoreEnergyAd":
                case "Revive":
                case "TestDriveArorm":
                    break;
				default:
					Debug.LogError("Unexpected reward tag: " + _adTag);
					break;
			}

            GameSettings.AdsCompleted.Value += 1;

            // A completed rewarded video pushes the next interstitial back by
            // InterstitialsRewardedAdTimeOffset seconds from now.
            GameData.NextInterstitialAdTime = UnbiasedTime.Instance.Now().AddSeconds(GameSettings.InterstitialsRewardedAdTimeOffset);

			AdFinished.SafeInvoke(_adTag);
        }
        
        public void ShowRewardedAd(string adTag, Action<bool> beforeAdShownCallback)
		{
			if (_mediationProxy.IsRewardedVideoAvailable())
			{
			    // The callback gets true before the video starts and false if no video is
			    // available.
			    beforeAdShownCallback.SafeInvoke(true);
				// The tag and volume are stored before ShowRewardedVideo. The editor proxy raises
				// its finish event inside that call, and the handler needs both values already
				// set.
				_adTag = adTag;
				_previousVolume = AudioListener.volume;
				AudioListener.pause = true;
                _mediationProxy.ShowRewardedVideo();
			}
			else
			{
                beforeAdShownCallback.SafeInvoke(false);
                Debug.LogError("Ad is unavailable when trying to ShowRewardedAd");
			}
		}
		
		/// <summary>
		/// Public route into the same finish handling, for callers outside the proxy's event.
		/// </summary>
		public void RewardedVideoFinished (bool isSuccess)
		{
		    OnRewardedVideoFinished(isSuccess);
		}
        
        public void ShowInterstitialAd()
		{
            // InterstitialShown is raised straight after the show request, without checking
            // whether an interstitial was available.
            _mediationProxy.ShowInterstitial();
            InterstitialShown.SafeInvoke();
		}
	}
}
