/*
 * Loads the ShopItems singleton asset and exposes its list of product descriptions to code through
 * the static Data property.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;

namespace Assets.Scripts.Shop
{
    public class ShopItems : SingletonResourcesAsset<ShopItems>
    {
        [UnityEngine.SerializeField] private List<ShopItemDescription> _data;
        
        /// <summary>
        /// Each read goes through Instance and returns the list itself as a sequence.
        /// </summary>
        public static IEnumerable<ShopItemDescription> Data => Instance._data;
    }
}
