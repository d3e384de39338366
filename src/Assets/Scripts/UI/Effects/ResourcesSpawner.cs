/*
 * A singleton that spawns flying resource icons. SpawnResourceElements splits an amount into
 * elements of a fixed size and places each at a random point inside the spawn origin. Each element
 * comes from GetResourceElement, which initializes it with the counter icon for its type and moves
 * it under the canvas one frame later. SpawnRewards does this for each reward, with an element
 * size derived from its amount.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Effects
{
    public class ResourcesSpawner : MonoSingleton<ResourcesSpawner>
    {
        [SerializeField]
        private RectTransform _goldIconRectTransform;

        [SerializeField]
        private RectTransform _crownsIconRectTransform;

        [SerializeField]
        private RectTransform _starsIconRectTransform;

        [SerializeField]
        private RectTransform _canvasTransform;

        [SerializeField]
        private ResourceElement _coinPrefab;

        [SerializeField]
        private ResourceElement _crownPrefab;

        [SerializeField]
        private ResourceElement _starPrefab;

        private static ResourceElement GetResourceElement(ResourceType resourceType, int resourceCount)
        {
            ResourceElement element = null;

            switch (resourceType)
            {
                case ResourceType.Coins:
                    element = Instantiate(Instance._coinPrefab);
                    element.Initialize(resourceType, Instance._goldIconRectTransform, resourceCount);
                    break;
                case ResourceType.Crowns:
                    element = Instantiate(Instance._crownPrefab);
                    element.Initialize(resourceType, Instance._crownsIconRectTransform, resourceCount);
                    break;
                case ResourceType.Stars:
                    element = Instantiate(Instance._starPrefab);
                    element.Initialize(resourceType, Instance._starsIconRectTransform, resourceCount);
                    break;
                default:
                    Debug.LogError("Undefined ResourceType: " + resourceType);
                    return null;
            }

            // For the first frame the element stays under the parent the caller gives it, such as
            // the spawn origin.
            CoroutinesHolder.NextFrame(() => { element.transform.SetParent(Instance._canvasTransform); });

            return element;
        }

        /// <summary>
        /// Each reward flies to its counter, one element per about 8% of its amount, as the shop does.
        /// </summary>
        public static void SpawnRewards(IEnumerable<RewardInformation> rewards, RectTransform spawnOrigin)
        {
            foreach (var reward in rewards)
            {
                // For 100 the size is Mathf.CeilToInt(8f) = 8. For 5 it is CeilToInt(0.4f) = 1,
                // which gives five elements.
                SpawnResourceElements(reward.ResourceType, reward.ResourceAmount, Mathf.CeilToInt(reward.ResourceAmount * 0.08f), spawnOrigin);
            }
        }

        public static List<ResourceElement> SpawnResourceElements(ResourceType resourceType, int resourceAmount,
            int resourcePerElement, RectTransform spawnOrigin)
        {
            // This is integer division, so if resourcePerElement exceeds resourceAmount, no
            // elements are made and nothing is credited.
            var elementsCount = resourceAmount / resourcePerElement;
            var remainder = resourceAmount % resourcePerElement;
            var result = new List<ResourceElement>();
            for (int i = 0; i < elementsCount; i++)
            {
                // The remainder rides on the last element so the total matches. For example, 100
                // in sizes of 8 gives 12 elements: eleven of 8 and one of 8 + 4 = 12.
                var newElement = GetResourceElement(resourceType, resourcePerElement + (i == elementsCount - 1 ? remainder : 0));
                result.Add(newElement);
                newElement.transform.SetParent(spawnOrigin, false);
                newElement.transform.localScale = Vector3.one;
                // The position is random within the origin's width and height.
                newElement.RectTransform.anchoredPosition = new Vector2(Random.Range(0, spawnOrigin.rect.width),
                    Random.Range(0, spawnOrigin.rect.height));
            }

            return result;
        }
    }
}
