using System;
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// One chest rarity: its unlock price and time, look, reward, and how it is spawned.
    /// </summary>
    [Serializable]
    public class LockedChestDescription
    {
        public LockedChestRarity Type;

        /// <summary>Coins.</summary>
        public int UnlockPrice;

        /// <summary>Seconds.</summary>
        public int UnlockTime;

        public Sprite ChestSprite;

        /// <summary>Localization key of the chest's short title.</summary>
        public string TitleShort;

        /// <summary>What opening the unlocked chest gives.</summary>
        public List<RewardInformation> Rewards;

        /// <summary>The chest lying on the level, which the hero picks up.</summary>
        public LockedChestPickup Pickup;

        /// <summary>Seconds after the last chest of this rarity was placed before another may spawn.</summary>
        public int SpawnInterval;

        /// <summary>Chance per filled spawn point once the interval has passed.</summary>
        public float SpawnChance;
    }
}
