using System;
using System.Globalization;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// Store purchases through the payment side of the publisher's SDK (UnityHelper). A paid answer
    /// marks the player as a buyer and raises both success events once.
    /// </summary>
    public class Purchaser : MonoSingleton<Purchaser>
    {
        public static event Action<bool> Initialized;

        public static event Action<Product> PurchaseSucceeded;

        public static event Action<string> PurchaseSucceededAndroid;

        protected override void Awake()
        {
            base.Awake();

            UnityHelper.PaymentFinished += UnityHelperOnPaymentFinished;
        }

        private void Start()
        {
            // The SDK bridge is up once the scene runs, so the store prices it knows can be read.
            Initialized.SafeInvoke(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            UnityHelper.PaymentFinished -= UnityHelperOnPaymentFinished;
        }

        public void BuyProductId(string productId, string source)
        {
            UnityHelper.Unity_Pay(productId, source);
        }

        private void UnityHelperOnPaymentFinished(string productId, bool paid)
        {
            if (!paid)
            {
                Debug.Log("Purchase of " + productId + " was not paid");
                return;
            }

            GameData.HasSomethingPurchased = true;
            // A character is sold under its own id.
            if (GameSettings.CharactersList.Exists(c => c.Id == productId))
            {
                GameData.Characters.Collect(productId);
            }

            var metadata = new ProductMetadata("USD", GetPrice(productId));
            PurchaseSucceeded.SafeInvoke(new Product(new ProductDefinition(productId), metadata));
            PurchaseSucceededAndroid.SafeInvoke(productId);
        }

        /// <summary>
        /// The store's price of the product ("0.99"), 0 while the store has reported none.
        /// </summary>
        private static decimal GetPrice(string productId)
        {
            string priceText;
            decimal price;
            UnityHelper.Instance.GetDicPurchasePrice.TryGetValue(productId, out priceText);
            decimal.TryParse(priceText, NumberStyles.Number, CultureInfo.InvariantCulture, out price);
            return price;
        }
    }
}
