using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// Asks whether the player wants a reminder; only accepting schedules it.
    /// </summary>
    public class NotificationRemindWindow : Window
    {
        [SerializeField]
        private ButtonComponent _acceptButton;

        [SerializeField]
        private TextLocalizator _message;

        [SerializeField]
        private TextMeshProUGUI _durationLabel;

        private Action _onAccepted;

        protected override void Awake()
        {
            base.Awake();
            _acceptButton.Click += AcceptButtonOnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _acceptButton.Click -= AcceptButtonOnClick;
        }

        /// <summary>
        /// The message is the localized text of the notification id; duration is how long until
        /// the reminder would fire.
        /// </summary>
        public void SetData(PushNotificationId id, TimeSpan duration, Action onAccepted)
        {
            _message.SetLocalizationKey(id.ToString());
            _durationLabel.text = LockedChestUnlockProgress.FormatTime(duration);
            _onAccepted = onAccepted;
        }

        private void AcceptButtonOnClick(ButtonComponent buttonComponent)
        {
            PushNotifications.Instance.AskForPermissions();
            _onAccepted.SafeInvoke();
            _onAccepted = null;
            Hide(false);
        }
    }
}
