/*
 * Drives one locked-chest slot in the chest panel: it mirrors a slot state kept in
 * GameData.LockedChests and rebuilds its visuals whenever that state changes. Initialize binds the
 * slot to its index and subscribes to the state observable. SetChest, the force-touch handler, the
 * progress timer and ad results all write that state, and its Changed event calls UpdateState.
 * UpdateState swaps backgrounds and widgets per state and wires the single ad button to either a
 * start-now or a finish-now handler. Rewarded ads are tagged with the slot index, so
 * AdManagerOnAdFinished can tell which slot and which offer a finished ad belongs to.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Game;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.UI.LockedChests
{
    public class ChestSlot : ButtonComponent
    {
        /// <summary>
        /// UpdateState casts these values to indexes into _backgrounds, so this order must match
        /// that array.
        /// </summary>
        public enum SlotState
        {
            Empty,
            Occupied,
            UnlockInProgress,
            Unlocked
        }

        [SerializeField]
        private GameObject[] _backgrounds; //0 - empty, 1 - occupied, 2 - unlock in progress, 3 - unlocked

        [SerializeField]
        private TextLocalizator _occupiedTitle;

        [SerializeField]
        private TextMeshProUGUI _unlockPrice;

        [SerializeField]
        private GameObject _unlockPriceGroup;

        [SerializeField]
        private Image _chest;

        [SerializeField]
        private GameObject _gear;

        [SerializeField]
        private GameObject _flash;

        [SerializeField]
        private LockedChestUnlockProgress _progress;

        [SerializeField]
        private GameObject _instantUnlockPrice;

        [SerializeField]
        private GameObject _freeUnlockLabel;

        [SerializeField]
        private ChestSlotAdButton _adButton;

        /// <summary>
        /// SetChest sets this after assigning Occupied, and it is read only inside the flash
        /// callback 0.2 s later, so the appearance animation plays for a newly placed chest;
        /// UpdateState clears it at its end.
        /// </summary>
        private bool _isInitialSlotAppearance;

        /// <summary>
        /// Assigned from GameData.LockedChests.GetChestSlotState in Initialize; other methods write
        /// the state through that accessor rather than through this property.
        /// </summary>
        public Observable<SlotState> State { get; private set; }

        /// <summary>
        /// Null until SetChest runs or Initialize finds a non-empty slot; the Occupied, in-progress
        /// and ad paths all read it.
        /// </summary>
        public LockedChestDescription Description { get; private set; }

        public int SlotIndex { get; private set; }

        /// <summary>
        /// True only when coins fall short of the price by more than 100 and less than 500, no game
        /// is running, a rewarded ad is ready, and no slot, this one included, is unlocking.
        /// Example: price 600 with 300 coins is 300 short, so the offer shows; with 550 coins it is
        /// only 50 short and stays hidden.
        /// </summary>
        private bool IsStartNowByAdAvailable
        {
            get
            {
                var anyChestInProgress = false;
                // Reads every slot's state from GameData rather than from the slot components.
                for (var i = 0; i < ChestPanel.Instance.SlotsCount; i++)
                {
                    if (GameData.LockedChests.GetChestSlotState(i).Value == SlotState.UnlockInProgress)
                    {
                        anyChestInProgress = true;
                        break;
                    }
                }
                return Description.UnlockPrice > GameData.Resources.Coins.Value
                       && (Description.UnlockPrice - GameData.Resources.Coins.Value) > 100
                       && (Description.UnlockPrice - GameData.Resources.Coins.Value) < 500
                       && !GameController.isGameStarted
                       && AdManager.Instance.IsRewardedVideoAdReady
                       && anyChestInProgress == false;
            }
        }

        /// <summary>
        /// UpdateState reads State.Value, so Initialize must run before the first enable;
        /// Initialize activates the object only at its end. Each enable refreshes the visuals for
        /// the current state.
        /// </summary>
        private void OnEnable()
        {
            GameData.Resources.Coins.Changed += this.CoinsOnChanged;
            _progress.Finished += ProgressOnFinished;
            InputManager.ForceTouchReceived += OnForceTouchReceived;
            AdManager.AdFinished += AdManagerOnAdFinished;
            UpdateState();
        }

        /// <summary>
        /// Also unhooks both ad-button handlers and hides the button, so the next enable starts
        /// with no leftover click handler.
        /// </summary>
        private void OnDisable()
        {
            GameData.Resources.Coins.Changed -= this.CoinsOnChanged;
            _progress.Finished -= ProgressOnFinished;
            InputManager.ForceTouchReceived -= OnForceTouchReceived;
            AdManager.AdFinished -= AdManagerOnAdFinished;
            _adButton.Click -= AdButtonFinishNowOnClick;
            _adButton.Click -= AdButtonStartNowOnClick;
            _adButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Re-checks the start-now offer on each coin change while Occupied; removing the handler
        /// before adding it keeps at most one subscription.
        /// </summary>
        private void CoinsOnChanged(SecureInt32 value)
        {
            if (State.Value == SlotState.Occupied)
            {
                _adButton.gameObject.SetActive(IsStartNowByAdAvailable);
                _adButton.Click -= AdButtonStartNowOnClick;
                _adButton.Click += AdButtonStartNowOnClick;
                _adButton.SetTextLable("Start now");
            }
        }

        /// <summary>
        /// Every slot is subscribed, and the slot reacts only if a touched object is itself or its
        /// occupied, in-progress or unlocked background; the haptic pulse fires before that check.
        /// </summary>
        private void OnForceTouchReceived(GameObject[] touchedObjects)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
            if (touchedObjects.Length > 0)
            {
                foreach (var touchedObject in touchedObjects)
                {
                    if (touchedObject == this.gameObject || touchedObject == _backgrounds[1] || touchedObject == _backgrounds[2] || touchedObject == _backgrounds[3])
                    {
                        // Empty slots match no case, so a force touch on them does nothing.
                        switch (State.Value)
                        {
                            case SlotState.Occupied:
                                // With no slot unlocking, a force touch starts this chest's unlock
                                // directly; otherwise it falls back to the panel's normal click
                                // handling.
                                if (ChestPanel.Instance.GetSlotInProgress() == null)
                                {
                                    ForceTouchUnlockStart();
                                    ChestPanel.Instance.IsForceTouched = true;
                                }
                                else
                                {
                                    ChestPanel.Instance.SlotOnClickPublic(this);
                                }
                                break;
                            case SlotState.UnlockInProgress:
                                ChestPanel.Instance.SlotOnClickPublic(this);
                                break;
                            case SlotState.Unlocked:
                                ChestPanel.Instance.SlotOnClickPublic(this);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pays the price, or spends the tutorial free unlock, then stores the finish time as now
        /// plus UnlockTime and sets the state to UnlockInProgress. If coins are short, it shows the
        /// not-enough screen and changes nothing. Example: UnlockTime 3600 stores a finish time one
        /// hour from now.
        /// </summary>
        private void ForceTouchUnlockStart()
        {
            if (!GameData.Tutorial.IsFreeUnlockAvailable(Description.Type))
            {
                if (Description.UnlockPrice > GameData.Resources.Coins.Value)
                {
                    NotEnoughCrownsScreen.Instance.Appear(ResourceType.Coins);
                    return;
                }
                GameData.Resources.Coins.Value -= Description.UnlockPrice;
                // Copies the new balance into GameController.Coins so both coin values stay equal.
                GameController.Coins = GameData.Resources.Coins.Value;
            }
            else
            {
                GameData.Tutorial.IsFreeLockedChestUsed = true;
            }

            var unlockDateTime = UnbiasedTime.Instance.Now().AddSeconds(Description.UnlockTime);
            // The finish time is stored per slot, and UpdateState later rebuilds the countdown
            // from it.
            GameData.LockedChests.SetUnlockDateTime(SlotIndex, unlockDateTime);
            GameData.LockedChests.GetChestSlotState(SlotIndex).Value = SlotState.UnlockInProgress;
            // Tutorial chests never schedule a notification. If notifications are on, one is
            // scheduled now. Otherwise, for non-Common chests and unless the player opted out, the
            // remind window is shown with the unlock duration and is given a callback that
            // schedules the notification.
            if (Description.Type != LockedChestRarity.Tutorial)
            {
                if (PushNotifications.Instance.AreNotificationsEnabled)
                {
                    PushNotifications.Instance.ScheduleLockedChestNotification(SlotIndex);
                }
                else if (GameSettings.DontAskForNotification == false && Description.Type != LockedChestRarity.Common)
                {
                    ChestPanel.Instance.RemindWindow.SetData(
                        PushNotificationId.LockedChestUnlocked,
                        TimeSpan.FromSeconds(SingletonResourcesAsset<LockedChestsDescriptions>.Instance[GameData.LockedChests.GetLockedChestRarityBySlotIndex(SlotIndex)]
                            .UnlockTime),
                        () =>
                        {
                            PushNotifications.Instance.ScheduleLockedChestNotification(SlotIndex);
                        });
                    ChestPanel.Instance.RemindWindow.Show();
                }
            }
        }

        /// <summary>
        /// The slot flashes and its own state becomes Unlocked, which runs UpdateState through
        /// StateOnChanged.
        /// </summary>
        private void ProgressOnFinished()
        {
            PlayFlash();
            State.Value = SlotState.Unlocked;
        }

        /// <summary>
        /// Rebuilds every widget from State.Value alone, so it can be called repeatedly; only the
        /// background whose index equals the enum value stays active.
        /// </summary>
        public void UpdateState()
        {
            for (var i = 0; i < _backgrounds.Length; i++)
            {
                _backgrounds[i].SetActive(i == (int)State.Value);
            }
            // The ad button is hidden and its handlers removed first, and each state re-shows it
            // only if its own conditions hold.
            _adButton.gameObject.SetActive(false);
            _adButton.Click -= AdButtonFinishNowOnClick;
            _adButton.Click -= AdButtonStartNowOnClick;
            switch (State.Value)
            {
                case SlotState.Empty:
                    _progress.gameObject.SetActive(false);
                    _chest.gameObject.SetActive(false);
                    _unlockPriceGroup.gameObject.SetActive(false);
                    _freeUnlockLabel.gameObject.SetActive(false);
                    _instantUnlockPrice.SetActive(false);
                    _gear.SetActive(false);
                    IsInteractable = false;
                    break;
                case SlotState.Occupied:
                    // The sprite and chest appear only after the 0.2 s flash, while the settings
                    // below apply at once.
                    PlayFlash(()=> 
                    {
                        _chest.sprite = Description.ChestSprite;
                        _chest.gameObject.SetActive(true);
                        if (_isInitialSlotAppearance)
                        {
                            _chest.GetComponent<Animator>().Play("Appearance");
                        }
                    });
                    IsInteractable = true;
                    _progress.gameObject.SetActive(false);
                    // The price is hidden during a game and whenever a free tutorial unlock
                    // applies, in which case the free label shows instead.
                    _unlockPriceGroup.gameObject.SetActive(!GameController.isGameStarted && !GameData.Tutorial.IsFreeUnlockAvailable(Description.Type));
                    _freeUnlockLabel.gameObject.SetActive(GameData.Tutorial.IsFreeUnlockAvailable(Description.Type));
                    _instantUnlockPrice.SetActive(false);
                    _gear.SetActive(false);
                    // The title shows while paused or outside a game, with the Replace key when
                    // paused and Unlock otherwise; this replaces the TitleShort key that SetChest
                    // sets.
                    _occupiedTitle.gameObject.SetActive(GameController.IsGamePaused || GameController.isGameStarted == false);
                    _occupiedTitle.SetLocalizationKey(GameController.IsGamePaused ? "Replace" : "Unlock");
                    _unlockPrice.text = Description.UnlockPrice.ToString();
                    if (IsStartNowByAdAvailable)
                    {
                        _adButton.gameObject.SetActive(true);
                        _adButton.Click += AdButtonStartNowOnClick;
                        _adButton.SetTextLable("Start now"); 
                    }
                    break;
                case SlotState.UnlockInProgress:
                    IsInteractable = true;
                    _progress.gameObject.SetActive(true);
                    _chest.gameObject.SetActive(true);
                    _unlockPriceGroup.gameObject.SetActive(false);
                    _freeUnlockLabel.gameObject.SetActive(false);
                    _instantUnlockPrice.SetActive(true);
                    _gear.SetActive(true);
                    // The finish-now offer needs an unlock time strictly between 40 and 300
                    // seconds, no running game and a ready rewarded ad. Example: 120 s qualifies,
                    // 300 s does not.
                    if(Description.UnlockTime < 300 && Description.UnlockTime > 40 && GameController.isGameStarted == false && AdManager.Instance.IsRewardedVideoAdReady)
                    {
                        _adButton.gameObject.SetActive(true);
                        _adButton.Click += AdButtonFinishNowOnClick;
                        _adButton.SetTextLable("Finish now");
                    }    
                    // The countdown continues from the stored finish time rather than restarting.
                    _progress.Activate(GameData.LockedChests.GetUnlockDateTime(SlotIndex), Description.UnlockTime);
                    break;
                case SlotState.Unlocked:
                    _adButton.gameObject.SetActive(false);
                    IsInteractable = true;
                    _progress.gameObject.SetActive(false);
                    _chest.gameObject.SetActive(true);
                    _unlockPriceGroup.gameObject.SetActive(false);
                    _freeUnlockLabel.gameObject.SetActive(false);
                    _instantUnlockPrice.SetActive(false);
                    _gear.SetActive(false);
                    break;
            }
            _isInitialSlotAppearance = false;
        }

        /// <summary>
        /// Only the state subscription is removed here, since OnDisable unhooks the other events;
        /// State is null if Initialize never ran.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (State != null)
            {
                State.Changed -= StateOnChanged;
            }
        }

        private void StateOnChanged(SlotState slotState)
        {
            UpdateState();
        }

        /// <summary>
        /// Binds the index and the shared state, loads the description for an occupied slot,
        /// refreshes, then activates the object, which runs OnEnable. Each call adds another
        /// Changed subscription.
        /// </summary>
        public void Initialize(int slotIndex)
        {
            SlotIndex = slotIndex;
            State = GameData.LockedChests.GetChestSlotState(slotIndex);
            State.Changed += StateOnChanged;
            if (State != SlotState.Empty)
            {
                var chestType = GameData.LockedChests.GetLockedChestRarityBySlotIndex(slotIndex);
                Description = SingletonResourcesAsset<LockedChestsDescriptions>.Instance[chestType];
                _chest.sprite = Description.ChestSprite;
            }
            UpdateState();
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Records the spawn time for this rarity and stores the rarity for the slot. Description
        /// is set before the state change because the Occupied refresh reads it.
        /// </summary>
        public void SetChest(LockedChestRarity rarity)
        {
            GameData.LockedChests.SetPreviousSpawnDateTime(rarity, UnbiasedTime.Instance.Now());
            GameData.LockedChests.SetLockedChestRarityBySlotIndex(SlotIndex, rarity);
            Description = SingletonResourcesAsset<LockedChestsDescriptions>.Instance[rarity];
            State.Value = SlotState.Occupied;
            _occupiedTitle.gameObject.SetActive(true);
            _occupiedTitle.SetLocalizationKey(Description.TitleShort);
            _isInitialSlotAppearance = true;
            UiAudioManager.Instance.PlayOpenChestSound();
        }

        /// <summary>
        /// Shows the flash for 0.2 s through the shared coroutine holder, then hides it and runs
        /// the optional callback.
        /// </summary>
        private void PlayFlash(Action afterFlashFinishedCallback = null)
        {
            _flash.SetActive(true);
            _flash.GetComponent<Animator>().Play("Flash");
            CoroutinesHolder.Instance.AfterSeconds(0.2f, () =>
            {
                _flash.SetActive(false);
                afterFlashFinishedCallback.SafeInvoke();
            });
        }

        /// <summary>
        /// Shows a rewarded ad tagged with this slot's index and unsubscribes at once, so repeated
        /// taps do not start more ads. The reward is applied in AdManagerOnAdFinished when that tag
        /// comes back, and this callback only hides the button on success.
        /// </summary>
        private void AdButtonFinishNowOnClick(ButtonComponent buttonComponent)
        {
            AdManager.Instance.ShowRewardedAd($"ChestUnlockingFinishNow{SlotIndex}", (result) =>
            {
                if (result)
                {
                    _adButton.Hide(true);
                }
            });
            _adButton.Click -= AdButtonFinishNowOnClick;
        }

        /// <summary>
        /// Same pattern as the finish-now handler, with the start-now tag.
        /// </summary>
        private void AdButtonStartNowOnClick(ButtonComponent buttonComponent)
        {
            AdManager.Instance.ShowRewardedAd($"ChestUnlockingStartNow{SlotIndex}", (result) =>
            {
                if (result)
                {
                    _adButton.Hide(true);
                }
            });
            _adButton.Click -= AdButtonStartNowOnClick;
        }

        /// <summary>
        /// Every slot receives every ad-finished event, so tags are matched against this slot's
        /// index. Finish-now cancels the notification and unlocks at once.
        /// </summary>
        private void AdManagerOnAdFinished(string adTag)
        {
            if (adTag == $"ChestUnlockingFinishNow{SlotIndex}")
            {
                PushNotifications.Instance.CancelLockedChestNotification(SlotIndex);
                GameData.LockedChests.GetChestSlotState(SlotIndex).Value = SlotState.Unlocked;
            }
            else if (adTag == $"ChestUnlockingStartNow{SlotIndex}")
            {
                // Subtracting the balance from itself leaves zero coins; the offer shows only when
                // the balance is 100 to 500 short of the price, so starting spends whatever coins
                // the player has.
                GameData.Resources.Coins.Value -= GameData.Resources.Coins.Value;
                GameController.Coins = GameData.Resources.Coins.Value;
                // From here it repeats ForceTouchUnlockStart after payment, so changes to the
                // unlock or notification rules must be made in both places.
                var unlockDateTime = UnbiasedTime.Instance.Now().AddSeconds(Description.UnlockTime);
                GameData.LockedChests.SetUnlockDateTime(SlotIndex, unlockDateTime);
                GameData.LockedChests.GetChestSlotState(SlotIndex).Value = SlotState.UnlockInProgress;
                if (Description.Type != LockedChestRarity.Tutorial)
                {
                    if (PushNotifications.Instance.AreNotificationsEnabled)
                    {
                        PushNotifications.Instance.ScheduleLockedChestNotification(SlotIndex);
                    }
                    else if (GameSettings.DontAskForNotification == false && Description.Type != LockedChestRarity.Common)
                    {
                        ChestPanel.Instance.RemindWindow.SetData(
                            PushNotificationId.LockedChestUnlocked,
                            TimeSpan.FromSeconds(SingletonResourcesAsset<LockedChestsDescriptions>.Instance[GameData.LockedChests.GetLockedChestRarityBySlotIndex(SlotIndex)]
                                .UnlockTime),
                            () =>
                            {
                                PushNotifications.Instance.ScheduleLockedChestNotification(SlotIndex);
                            });
                        ChestPanel.Instance.RemindWindow.Show();
                    }
                }
            }
            
            // A chest-ad tag from any slot refreshes this slot, because another slot starting its
            // unlock changes this slot's start-now availability.
            if (adTag.StartsWith("ChestUnlockingStartNow") || adTag.StartsWith("ChestUnlockingFinishNow"))
            {
                UpdateState();
            }
        }
    }
}
