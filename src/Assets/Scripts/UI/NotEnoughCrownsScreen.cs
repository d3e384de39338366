/*
 * Shows which resource is short by turning on that resource's icon and activating the screen; the
 * close button or a Hide call deactivates it again.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Tells the player which resource is short for a purchase.
    /// </summary>
    public class NotEnoughCrownsScreen : MonoSingleton<NotEnoughCrownsScreen>
    {
        [SerializeField] private GameObject _coins;
        [SerializeField] private GameObject _crowns;
        [SerializeField] private GameObject _stars;
        [SerializeField] private ButtonComponent _closeButton;

        protected override void Awake()
        {
            base.Awake();
            // The handler is attached in Awake and removed in OnDestroy, so it lasts as long as
            // the object, even while the screen is inactive.
            _closeButton.Click += CloseButtonOnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _closeButton.Click -= CloseButtonOnClick;
        }

        public void Appear(ResourceType resourceType)
        {
            // Every icon is set from the type on each call, so exactly one shows for Coins, Crowns
            // or Stars, and none for any other type.
            _coins.SetActive(resourceType == ResourceType.Coins);
            _crowns.SetActive(resourceType == ResourceType.Crowns);
            _stars.SetActive(resourceType == ResourceType.Stars);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void CloseButtonOnClick(ButtonComponent buttonComponent)
        {
            Hide();
        }
    }
}
