/*
 * Keeps every chest rarity's description in one loaded asset and finds a description by its
 * rarity.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    public class LockedChestsDescriptions : SingletonResourcesAsset<LockedChestsDescriptions>
    {
        [SerializeField]
        private List<LockedChestDescription> _descriptions;

        public IEnumerable<LockedChestDescription> Descriptions { get { return _descriptions; } }

        public LockedChestDescription this[LockedChestRarity rarity]
        {
            // Find returns the first description whose Type matches, or null when none does, so
            // with a repeated rarity only the earlier entry is ever found.
            get { return _descriptions.Find(d => d.Type == rarity); }
        }
    }
}
