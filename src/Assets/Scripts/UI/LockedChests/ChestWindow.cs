/*
 * Shows one slot's chest and refreshes whenever that slot's State changes, using a subscription
 * held only while the window is active. The unlock button either opens an unlocked chest or starts
 * an unlock. A running unlock elsewhere is routed through the parallel unlock window first.
 * Starting an unlock pays coins or uses the tutorial's free unlock, saves the end time, sets the
 * slot state, hides the window and may schedule or offer a reminder. Opening spawns the rewards
 * and empties the slot.
 */
using System;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Effects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// One slot's chest: unlocks it for coins (free once in the tutorial), shows a running unlock,
    /// and opens an unlocked chest for its reward, which empties the slot.
    /// </summary>
    public class ChestWindow : MonoBehaviour
    {
        [SerializeField]
        private Image _chestImage;

        [SerializeField]
        private TextLocalizator _title;

        [SerializeField]
        private TextMeshProUGUI _unlockTimeLabel;

        [SerializeField]
        private TextMeshProUGUI _unlockPriceLabel;

        [SerializeField]
        private Button _unlockButton;

        [SerializeField]
        private TextLocalizator _unlockButtonLabel;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private LockedChestUnlockProgress _progress;

        [SerializeField]
        private TextMeshProUGUI _rewardsLabel;

        [SerializeField]
        private RectTransform _rewardsOrigin;

        [SerializeField]
        private ParallelChestUnlockWindow _parallelChestUnlockWindow;

        /// <summary>
        /// The slot being shown; it is only changed through SetSlot so the State subscription
        /// follows it.
        /// </summary>
        private ChestSlot _slot;

        private void Awake()
        {
            _unlockButton.onClick.AddListener(UnlockButtonOnClick);
            _closeButton.onClick.AddListener(Hide);
        }

        private void OnDisable()
        {
            // Clearing the slot on disable drops the State subscription, so later changes to that
            // slot do not refresh a hidden window.
            SetSlot(null);
        }

        /// <summary>
        /// An unlocked chest is opened at once.
        /// </summary>
        public void Show(ChestSlot slot)
        {
            gameObject.SetActive(true);
            // The slot is set before Refresh, since Refresh reads _slot.
            SetSlot(slot);
            _chestImage.sprite = slot.Description.ChestSprite;
            _title.SetLocalizationKey(slot.Description.TitleShort);
            _unlockTimeLabel.text = LockedChestUnlockProgress.FormatTime(TimeSpan.FromSeconds(slot.Description.UnlockTime));
            // The rewards label stays hidden until OpenChest fills it.
            _rewardsLabel.gameObject.SetActive(false);
            Refresh();
            if (slot.State.Value == ChestSlot.SlotState.Unlocked)
            {
                // OpenChest sets the slot Empty, and the subscription made above then refreshes
                // the window so the unlock button and price disappear.
                OpenChest();
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void SetSlot(ChestSlot slot)
        {
            // The previous slot is unsubscribed first, so only one slot's changes ever reach this
            // window.
            if (_slot != null)
            {
                _slot.State.Changed -= SlotStateOnChanged;
            }
            _slot = slot;
            if (_slot != null)
            {
                _slot.State.Changed += SlotStateOnChanged;
            }
        }

        private void SlotStateOnChanged(ChestSlot.SlotState slotState)
        {
            Refresh();
        }

        private void Refresh()
        {
            var state = _slot.State.Value;
            // True only for a tutorial-rarity chest while the free unlock is still unused.
            var isFree = GameData.Tutorial.IsFreeUnlockAvailable(_slot.Description.Type);
            // The same button unlocks an occupied chest and opens one that became unlocked here.
            _unlockButton.gameObject.SetActive(state == ChestSlot.SlotState.Occupied || state == ChestSlot.SlotState.Unlocked);
            // Unlocked gives "Open"; otherwise a free tutorial chest gives "Free" and any other
            // chest gives "Unlock".
            _unlockButtonLabel.SetLocalizationKey(state == ChestSlot.SlotState.Unlocked ? "Open" : isFree ? "Free" : "Unlock");
            // The price is shown only for an occupied chest that must be paid for.
            _unlockPriceLabel.gameObject.SetActive(state == ChestSlot.SlotState.Occupied && !isFree);
            _unlockPriceLabel.text = _slot.Description.UnlockPrice.ToString();
            _progress.gameObject.SetActive(state == ChestSlot.SlotState.UnlockInProgress);
            if (state == ChestSlot.SlotState.UnlockInProgress)
            {
                // The progress view gets the saved end time and the chest's full unlock time in
                // seconds.
                _progress.Activate(GameData.LockedChests.GetUnlockDateTime(_slot.SlotIndex), _slot.Description.UnlockTime);
            }
        }

        private void UnlockButtonOnClick()
        {
            if (_slot.State.Value == ChestSlot.SlotState.Unlocked)
            {
                OpenChest();
                return;
            }

            // Only one chest may unlock at a time; the parallel window can lift that by an ad.
            var slotInProgress = ChestPanel.Instance.GetSlotInProgress();
            if (slotInProgress != null)
            {
                // Copied to a local so the callback still targets this slot even if hiding this
                // window has set _slot to null before the callback runs.
                var slot = _slot;
                _parallelChestUnlockWindow.Show(slotInProgress, () => StartUnlock(slot));
                return;
            }

            StartUnlock(_slot);
        }

        /// <summary>
        /// The same steps as a force touch on the slot (ChestSlot.ForceTouchUnlockStart).
        /// </summary>
        private void StartUnlock(ChestSlot slot)
        {
            var description = slot.Description;
            if (GameData.Tutorial.IsFreeUnlockAvailable(description.Type))
            {
                // The free unlock is spent here, so IsFreeUnlockAvailable is false for every later
                // chest.
                GameData.Tutorial.IsFreeLockedChestUsed = true;
            }
            else
            {
                // For example, a price of 50 with 40 coins shows the not-enough screen and changes
                // nothing; with 50 coins the balance drops to 0.
                if (description.UnlockPrice > GameData.Resources.Coins.Value)
                {
                    NotEnoughCrownsScreen.Instance.Appear(ResourceType.Coins);
                    return;
                }
                GameData.Resources.Coins.Value -= description.UnlockPrice;
                // GameController.Coins is given the new balance as well.
                GameController.Coins = GameData.Resources.Coins.Value;
            }

            // The end is saved before the state, because the slot's refresh reads it.
            GameData.LockedChests.SetUnlockDateTime(slot.SlotIndex, UnbiasedTime.Instance.Now().AddSeconds(description.UnlockTime));
            // Setting this state refreshes the slot, and it refreshes this window while it is
            // still subscribed.
            GameData.LockedChests.GetChestSlotState(slot.SlotIndex).Value = ChestSlot.SlotState.UnlockInProgress;
            // Hiding runs OnDisable, which clears _slot; the steps below use only the slot
            // parameter and the description local.
            Hide();
            // Tutorial chests never schedule a reminder; common ones never prompt the remind window.
            if (description.Type != LockedChestRarity.Tutorial)
            {
                if (PushNotifications.Instance.AreNotificationsEnabled)
                {
                    // With notifications on, the reminder is scheduled straight away without
                    // asking.
                    PushNotifications.Instance.ScheduleLockedChestNotification(slot.SlotIndex);
                }
                else if (GameSettings.DontAskForNotification == false && description.Type != LockedChestRarity.Common)
                {
                    // The remind window receives the scheduling as a callback and runs it only if
                    // the player agrees there.
                    ChestPanel.Instance.RemindWindow.SetData(PushNotificationId.LockedChestUnlocked,
                        TimeSpan.FromSeconds(description.UnlockTime),
                        () => PushNotifications.Instance.ScheduleLockedChestNotification(slot.SlotIndex));
                    ChestPanel.Instance.RemindWindow.Show();
                }
            }
        }

        /// <summary>
        /// The rewards fly to their counters, which add them on arrival; the tutorial chest also
        /// gives its character.
        /// </summary>
        private void OpenChest()
        {
            var description = _slot.Description;
            // The rewards start from _rewardsOrigin.
            ResourcesSpawner.SpawnRewards(description.Rewards, _rewardsOrigin);
            if (description.Type == LockedChestRarity.Tutorial)
            {
                GameData.Characters.Collect(GameData.Tutorial.TutorialChestCharacterId);
            }

            // For example, rewards of 50 Coins and 2 Crowns give the two lines "+50 Coins" and "+2
            // Crowns", using the enum names.
            _rewardsLabel.text = string.Join("\n", description.Rewards.Select(r => "+" + r.ResourceAmount + " " + r.ResourceType));
            _rewardsLabel.gameObject.SetActive(true);
            // Emptying the slot comes last, because the refresh it triggers hides the open button.
            GameData.LockedChests.GetChestSlotState(_slot.SlotIndex).Value = ChestSlot.SlotState.Empty;
        }
    }
}
