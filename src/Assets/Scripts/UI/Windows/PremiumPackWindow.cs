using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.PremiumPacks;
using Assets.Scripts.UI.Effects;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Offers one premium pack for purchase through the store, with its test drive when it has one;
    /// closes once the pack is bought.
    /// </summary>
    public class PremiumPackWindow : Window
    {
        [SerializeField] private ButtonComponent _buyButton;
        [SerializeField] private TextMeshProUGUI _priceLabel;
        [SerializeField] private TestDriveComponent _testDrive;

        private PremiumPackDescription _description;

        protected override void Awake()
        {
            base.Awake();
            _buyButton.Click += BuyButtonOnClick;
            Purchaser.PurchaseSucceededAndroid += PurchaserOnPurchaseSucceeded;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _buyButton.Click -= BuyButtonOnClick;
            Purchaser.PurchaseSucceededAndroid -= PurchaserOnPurchaseSucceeded;
        }

        /// <summary>
        /// The test drive gets its pack before the window is enabled, since its enable logic reads it.
        /// </summary>
        public void Show(PremiumPackDescription description)
        {
            _description = description;
            _testDrive.Description = description;
            _testDrive.gameObject.SetActive(description.HasTestDrive);

            // The store price text is shown only once known; until then a dash is shown.
            _priceLabel.text = UnityHelper.Instance.GetDicPurchasePrice.ContainsKey(description.ProductId)
                ? UnityHelper.Instance.GetDicPurchasePrice[description.ProductId]
                : " - ";

            Show();
        }

        private void BuyButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<Purchaser>.Instance.BuyProductId(_description.ProductId, "premium_pack");
        }

        /// <summary>
        /// The bought pack is credited once: its helmet is collected, its rewards fly to their
        /// counters, and it is offered no more.
        /// </summary>
        private void PurchaserOnPurchaseSucceeded(string productId)
        {
            if (gameObject.activeSelf && productId == _description.ProductId)
            {
                if (!string.IsNullOrEmpty(_description.HelmetId))
                {
                    GameData.Characters.Collect(_description.HelmetId);
                }

                ResourcesSpawner.SpawnRewards(_description.Resources, (RectTransform)transform);

                PremiumPackManager.SetPremiumPackAvailability(_description, false);
                Hide(false);
            }
        }
    }
}
