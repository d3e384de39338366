using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Offers the store product that removes the ads.
    /// </summary>
    public class NoAdButton : ButtonComponent
    {
        [SerializeField] private string _productId;
        [SerializeField] private TextMeshProUGUI _priceLabel;

        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
        }

        /// <summary>
        /// Shows the button with the store price, a dash until the price is known.
        /// </summary>
        public void SetData()
        {
            _priceLabel.text = UnityHelper.Instance.GetDicPurchasePrice.ContainsKey(_productId)
                ? UnityHelper.Instance.GetDicPurchasePrice[_productId]
                : " - ";
            Show();
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<Purchaser>.Instance.BuyProductId(_productId, "game_over");
        }
    }
}
