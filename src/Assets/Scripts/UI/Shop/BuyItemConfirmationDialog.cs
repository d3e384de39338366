/*
 * Confirmation dialog that previews the item being bought as a clickable ShopItem. Clicking the
 * preview closes the dialog and passes true to the callback supplied when the dialog was
 * displayed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Services;
using Assets.Scripts.Shop;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.UI.Shop
{
    public class BuyItemConfirmationDialog : DialogWindow
    {
        [SerializeField] private ShopItem _shopItem;

        protected override void OnEnable()
        {
            base.OnEnable();
            _shopItem.Click += ShopItemOnClick;
            // A warning haptic plays every time the dialog is enabled.
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Warning);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _shopItem.Click -= ShopItemOnClick;
        }

        private void ShopItemOnClick(ButtonComponent buttonComponent)
        {
            // The dialog is deactivated before the callback runs, so OnDisable has already removed
            // this handler by the time the purchase logic executes.
            gameObject.SetActive(false);

            Callback.SafeInvoke(true);
        }

        public void SetDescription(ShopItemDescription description)
        {
            // No dialog is passed, so the preview item never attaches its own OnClick, and a click
            // on it only reaches ShopItemOnClick.
            _shopItem.Initialize(description);
        }
    }
}
