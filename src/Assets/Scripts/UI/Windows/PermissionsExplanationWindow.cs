/*
 * Explains push notifications to the player. Accepting asks PushNotifications for the permission
 * and then hides the window. The accept handler is bound in Awake and unbound in OnDestroy, so it
 * stays bound while the window is hidden.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Explains why notifications are wanted; accepting asks the platform for the permission.
    /// </summary>
    public class PermissionsExplanationWindow : Window
    {
        [SerializeField] private ButtonComponent _acceptButton;

        public bool IsShown
        {
            // activeSelf ignores parents, so this is true whenever the window's own object is
            // active.
            get { return gameObject.activeSelf; }
        }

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

        public void Close()
        {
            Hide(false);
        }

        private void AcceptButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<PushNotifications>.Instance.AskForPermissions();
            Close();
        }
    }
}
