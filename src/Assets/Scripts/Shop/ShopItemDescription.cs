/*
 * Holds one shop product as data editable in the Unity inspector: its id, the resource it grants
 * and how many, an IAP flag, a price, and an image with its display size. Every value is read-only
 * to code through the matching properties.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Shop
{
    [Serializable]
    public class ShopItemDescription
    {
        [SerializeField] private string _productId;
        [SerializeField] private ResourceType _resourceType;
        [SerializeField] private int _resourceCount;
        [SerializeField] private bool _isIAP;
        [SerializeField] private int _price;
        [SerializeField] private Sprite _productImage;
        [SerializeField] private Vector2 _productImageSize;

        public string ProductId => _productId;
        public ResourceType ResourceType => _resourceType;
        public int ResourceCount => _resourceCount;
        public bool IsIAP => _isIAP;
        public int Price => _price;
        public Sprite ProductImage => _productImage;
        public Vector2 ProductImageSize => _productImageSize;
    }
}
