/*
 * Displays one shop product with its count, icon and price, and carries out the purchase when
 * clicked. Crown packs go to the store through Purchaser and show a store price read from a
 * dictionary. Other items are paid in crowns once the confirmation dialog returns true. Both paths
 * end in the same resource-spawn effect, and for store purchases it is triggered by the
 * purchase-succeeded event matching this item's product id. OnClick is attached only when
 * Initialize received a dialog, so items built without one do not react to clicks themselves.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Shop;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop
{
    public sealed class ShopItem : ButtonComponent
    {
        [SerializeField] private TextMeshProUGUI _titleResourceCount;
        [SerializeField] private Image _productIcon;
        [SerializeField] private TextMeshProUGUI _price;
        [SerializeField] private GameObject _priceIcon;

        private ShopItemDescription _description;

        private BuyItemConfirmationDialog _confirmationDialog;

        private void OnEnable()
        {
            // An item initialized while inactive subscribes here, once it is enabled.
            if (_confirmationDialog != null)
            {
                Click += OnClick;
            }

			Debug.Log ("load OnEnable=====");

            Purchaser.PurchaseSucceededAndroid += PurchaserOnProductPurchased;
        }

        private void OnDisable()
        {
            Click -= OnClick;

            Purchaser.PurchaseSucceededAndroid -= PurchaserOnProductPurchased;
        }

        public void Initialize(ShopItemDescription description, BuyItemConfirmationDialog confirmationDialog = null)
        {
            _description = description;

            _titleResourceCount.text = _description.ResourceCount.ToString();

            _productIcon.sprite = description.ProductImage;
            _productIcon.GetComponent<RectTransform>().sizeDelta = description.ProductImageSize;

            if (description.ResourceType == ResourceType.Crowns)
            {
                Debug.Log (" === " + description.ProductId);

                // Ids with no entry show a " - " placeholder instead of reading the dictionary
                // indexer with a missing key.
                if (UnityHelper.Instance.GetDicPurchasePrice.ContainsKey(description.ProductId))
                {
                    _price.text = UnityHelper.Instance.GetDicPurchasePrice[description.ProductId];
                }
                else
                {
                    _price.text = " - ";
                }
                // Crown packs show the store price string without the crown icon, and items priced
                // in crowns show the number with the icon.
                _priceIcon.SetActive(false);
            }
            else
            {
                _price.text = _description.Price.ToString();
                _priceIcon.SetActive(true);
            }

            // Removes the old handler before the new one is added so Click never fires OnClick
            // twice. An item not enabled yet subscribes in OnEnable.
            if (_confirmationDialog != null)
            {
                Click -= OnClick;
            }

            _confirmationDialog = confirmationDialog;

            if (_confirmationDialog != null && isActiveAndEnabled)
            {
                // isActiveAndEnabled keeps an inactive item from subscribing here as well as in
                // OnEnable, which would attach OnClick twice.
                Click += OnClick;
            }
        }

        /// <summary>
        /// Both overloads compare ordinally against this item's product id, so only the matching
        /// shop item plays the effect when a purchase succeeds.
        /// </summary>
        private void PurchaserOnProductPurchased(Product product)
        {
            if (string.Equals(product.definition.id, _description.ProductId, System.StringComparison.Ordinal))
            {
                StartEffect();
            }
        }

        private void PurchaserOnProductPurchased(string productId)
        {
            if (string.Equals(productId, _description.ProductId, System.StringComparison.Ordinal))
            {
                StartEffect();
            }
        }

        private void StartEffect()
        {
            // The element count is 8 percent of the amount, rounded up. For example, 250 gives 20
            // per element and 30 gives 3 (2.4 rounded up), so an effect is split into roughly
            // twelve or thirteen elements.
            var resourcesCountPerElement = Mathf.CeilToInt(_description.ResourceCount * 0.08f);

            ResourcesSpawner.SpawnResourceElements(_description.ResourceType, _description.ResourceCount, resourcesCountPerElement,
                    GetComponent<RectTransform>());
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            UiAudioManager.Instance.PlayButtonClick();

            if (_description.ResourceType == ResourceType.Crowns)		 {
				// The effect is not started here; it comes from the purchase-succeeded event once
				// the store reports success.
				MonoSingleton<Purchaser>.Instance.BuyProductId (_description.ProductId, "shop");
            }
            else
            {
                _confirmationDialog.SetDescription(_description);
                _confirmationDialog.Display(result =>
                {
                    if (result)
                    {
                        // The balance is checked when the dialog confirms, not when it opens. With
                        // 40 crowns and a price of 50, the not-enough-crowns screen appears and
                        // nothing is deducted.
                        if (GameData.Resources.Crowns < _description.Price)
                        {
                            MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Crowns);
                            return;
                        }
                        // Crowns are deducted before the effect plays, and the effect only shows
                        // the purchased resources.
                        GameData.Resources.Crowns.Value -= _description.Price;
                        StartEffect();
                    }
                });
            }
        }
    }
}
