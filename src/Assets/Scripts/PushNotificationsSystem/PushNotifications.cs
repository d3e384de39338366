/*
 * Schedules and cancels local push notifications for king's chests, locked-chest unlocks, daily
 * quests and returning to the game. All of them go through one IPushNotifier, which Awake creates,
 * so every other call depends on Awake having run. Body text is passed through LocalizationText
 * before it reaches the notifier. Chest-slot and quest notifications offset a base
 * PushNotificationId by their index, so each slot or quest has its own id that can be cancelled
 * separately. OnApplicationPause registers the return reminder again after a pause of more than an
 * hour.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PushNotificationsSystem
{
    public class PushNotifications : MonoSingleton<PushNotifications>
    {
        [SerializeField]
        private int[] _kingsChestSpawnIntervals;

        [SerializeField]
        private int _getBackToGameNotificationDelay;

        [SerializeField]
        private long _getBackToGameNotificationRepeatPeriod;
        
        private IPushNotifier _pushNotifier;
        /// <summary>
        /// Time of the last pause. It keeps its default value until the first pause event.
        /// </summary>
        private DateTime _pauseTimer;

        public bool AreNotificationsEnabled
        {
            get
            {
                return _pushNotifier.AreNotificationsEnabled;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            _pushNotifier = new AndroidLocalPushNotifier();
            _pushNotifier.Initialize();
        }

        void Start()
        {
            // Registered on every start. The notifier cancels the earlier notification with the
            // same id, so it is pushed back rather than stacked.
            RegisterNotification(PushNotificationId.GetBackToGameNotification, "Your Princess needs you, get back to the game!",
                System.DateTime.Now.AddSeconds(_getBackToGameNotificationDelay), _getBackToGameNotificationRepeatPeriod);
        }

        public void AskForPermissions()
        {
            _pushNotifier.AskForPermissions();
        }

        /// <summary>
        /// A count of 0 returns 0, and counts from 1 to 5 use entries 0 to 4. Any count above 5
        /// reuses entry 5, so 3 reads entry 2 and 9 reads entry 5.
        /// </summary>
        public int GetKingsChestSpawnInterval(int kingsChestsCollected)
        {
            if (kingsChestsCollected > 5)
                return _kingsChestSpawnIntervals[5];
            else if (kingsChestsCollected == 0)
                return 0;
            else
                return _kingsChestSpawnIntervals[kingsChestsCollected - 1];
        }

        public void RegisterNotification(PushNotificationId id, string bodyText, DateTime fireDateTime, long repeatPeriod = 0)
        {
            _pushNotifier.RegisterNotification(id, LocalizationText.GetText(bodyText), fireDateTime, repeatPeriod);
        }

        public void CancelNotification(PushNotificationId id)
        {
            _pushNotifier.CancelNotification(id);
        }

        public void ScheduleNotifications(float initialInterval = -1)
        {
            if (!AreNotificationsEnabled)
                return;

            // A negative argument means no interval was given, so the interval comes from the
            // number of king's chests collected.
            if (initialInterval < 0)
                initialInterval = GetKingsChestSpawnInterval((int)GameSettings.KingChestsAmount);

            // For an interval of 600 seconds, the first notification fires 600 seconds from now
            // and the second 4200 seconds from now. The third is always 24 hours from now,
            // whatever the interval.
            RegisterNotification(PushNotificationId.FirstKingsRewardNotification,
                "King has sent you a reward for your bravery", DateTime.Now.AddSeconds(initialInterval));
            RegisterNotification(PushNotificationId.SecondKingsRewardNotification,
                "Don't forget to collect your reward!", DateTime.Now.AddSeconds(initialInterval + 3600 * 1)); //add 1 hour
            RegisterNotification(PushNotificationId.ThirdKingsRewardNotification,
                "King's reward still waiting for you", DateTime.Now.AddSeconds(3600 * 24)); //add 24 hour
        }

        public void ScheduleLockedChestNotification(int chestSlotIndex)
        {
            // The notification is scheduled only for a slot that is currently unlocking. Any other
            // state logs an error and schedules nothing.
            if (GameData.LockedChests.GetChestSlotState(chestSlotIndex).Value == ChestSlot.SlotState.UnlockInProgress)
            {
                RegisterNotification(PushNotificationId.FirstLockedChestNotification + chestSlotIndex,
                    GameData.LockedChests.GetLockedChestRarityBySlotIndex(chestSlotIndex) + " has been unlocked!",
                    GameData.LockedChests.GetUnlockDateTime(chestSlotIndex));
            }
            else
            {
                Debug.LogError(string.Format("Unexpected chest slot state: '{0}'. Push won't be created.",
                    GameData.LockedChests.GetChestSlotState(chestSlotIndex).Value));
            }
        }

        public void CancelLockedChestNotification(int chestSlotIndex)
        {
            CancelNotification(PushNotificationId.FirstLockedChestNotification + chestSlotIndex);
        }

        public void ScheduleQuestNotification(int questIndex)
        {
            // A quest id of -1 means the slot has no quest in progress. Only then is a
            // notification set for the slot's next quest time.
            if (GameData.DailyQuests.GetQuestId(questIndex) == -1)
            {
                RegisterNotification(PushNotificationId.DailyQuestDoneNotification + questIndex,
                    LocalizationText.GetText("You have received a new quest!"), GameData.DailyQuests.GetNextDailyQuestDateTime(questIndex));
            }
            else
            {
                Debug.LogError("Prevented creation of a push for quest in progress!");
            }
        }

        public void CancelQuestNotification(int questIndex)
        {
            CancelNotification(PushNotificationId.DailyQuestDoneNotification + questIndex);
        }

        /// <summary>
        /// Reacts only to the "msg_type" key. The value "new_version_released" opens the Android
        /// store link, and any other key or value only logs a warning. Null data does nothing.
        /// </summary>
        private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
        {
            if (additionalData != null)
            {
                foreach (var datum in additionalData)
                {
                    switch (datum.Key)
                    {
                        case "msg_type":

                            var msgType = datum.Value as string;

                            if (msgType != null)
                            {
                                switch (msgType)
                                {
                                    case "new_version_released":
                                        Application.OpenURL(GameSettings.AndroidAppLink);
                                        break;
                                    default:
                                        Debug.LogWarning(string.Format("Unhandled value '{0}' for msg_type", msgType));
                                        break;
                                }
                            }
                            else
                            {
                                Debug.LogWarning("Unexpected value for msg_type!");
                            }

                            break;

                        default:
                            Debug.LogWarning("Unhandled datum key: " + datum.Key);
                            break;
                    }
                }
            }
        }

        private void OnApplicationPause(bool status)
        {
            if (status)
            {
                _pauseTimer = System.DateTime.Now;
            }
            else
            {
                // On resume, a pause longer than 3600 seconds registers the return reminder again.
                // For example, a 90-minute pause gives 5400 seconds and triggers it.
                if ((System.DateTime.Now - _pauseTimer).TotalSeconds > 3600)
                {
                    PushNotifications.Instance.RegisterNotification(PushNotificationId.GetBackToGameNotification, "Your Princess needs you, get back to the game!",
                       System.DateTime.Now.AddSeconds(_getBackToGameNotificationDelay), _getBackToGameNotificationRepeatPeriod);
                }
            }
        }
    }
}
