using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// Shown when a chest is to be unlocked while another one is unlocking: it shows the running
    /// unlock, and a rewarded ad lets the chosen chest start unlocking beside it.
    /// </summary>
    public class ParallelChestUnlockWindow : Window
    {
        private const string AdTag = "ParallelLockedChestUnlock";

        [SerializeField]
        private LockedChestUnlockProgress _progress;

        [SerializeField]
        private ButtonComponent _watchAdButton;

        private Action _unlockByAd;

        protected override void Awake()
        {
            base.Awake();
            _watchAdButton.Click += WatchAdButtonOnClick;
            _progress.Finished += ProgressOnFinished;
            // Subscribed for the window's lifetime: the ad finishes after the window has closed.
            AdManager.AdFinished += AdManagerOnAdFinished;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _watchAdButton.Click -= WatchAdButtonOnClick;
            _progress.Finished -= ProgressOnFinished;
            AdManager.AdFinished -= AdManagerOnAdFinished;
        }

        public void Show(ChestSlot slotInProgress, Action unlockByAd)
        {
            _unlockByAd = unlockByAd;
            Show();
            _progress.Activate(GameData.LockedChests.GetUnlockDateTime(slotInProgress.SlotIndex), slotInProgress.Description.UnlockTime);
            _watchAdButton.gameObject.SetActive(AdManager.Instance.IsRewardedVideoAdReady);
        }

        private void WatchAdButtonOnClick(ButtonComponent buttonComponent)
        {
            AdManager.Instance.ShowRewardedAd(AdTag, result =>
            {
                if (result)
                {
                    Hide(true);
                }
            });
        }

        private void AdManagerOnAdFinished(string adTag)
        {
            if (adTag == AdTag)
            {
                _unlockByAd.SafeInvoke();
                _unlockByAd = null;
            }
        }

        /// <summary>
        /// Once the running unlock is over nothing blocks the chosen chest any more.
        /// </summary>
        private void ProgressOnFinished()
        {
            Hide(false);
        }
    }
}
