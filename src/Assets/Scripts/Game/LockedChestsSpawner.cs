using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Decides when a locked chest lies on the level: in real rounds only, at most one a round and
    /// only while a slot is free; the tutorial chest until one has been gathered, after that each
    /// rarity once its interval since the last placed chest has passed, by its chance.
    /// </summary>
    public class LockedChestsSpawner : MonoSingleton<LockedChestsSpawner>
    {
        private bool _isChestSpawnedThisRound;

        protected override void Awake()
        {
            base.Awake();
            GameController.RoundStarted += GameControllerOnRoundStarted;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameController.RoundStarted -= GameControllerOnRoundStarted;
        }

        private void GameControllerOnRoundStarted()
        {
            _isChestSpawnedThisRound = false;
        }

        /// <summary>
        /// The chest pickup prefab to place, or null when no chest is due.
        /// </summary>
        public GameObject RequestChest()
        {
            if (!GameController.isGameStarted || _isChestSpawnedThisRound ||
                ChestPanel.Instance.Slots.All(s => s.State.Value != ChestSlot.SlotState.Empty))
            {
                return null;
            }

            var descriptions = SingletonResourcesAsset<LockedChestsDescriptions>.Instance;
            var description = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Tutorial) == 0
                ? descriptions[LockedChestRarity.Tutorial]
                // Rarer chests are tried first.
                : descriptions.Descriptions.Where(d => d.Type != LockedChestRarity.Tutorial).OrderByDescending(d => d.Type)
                    .FirstOrDefault(d => (UnbiasedTime.Instance.Now() - GameData.LockedChests.GetPreviousSpawnDateTime(d.Type)).TotalSeconds >= d.SpawnInterval
                                         && Random.Range(0f, 1f) < d.SpawnChance);
            if (description == null)
            {
                return null;
            }

            _isChestSpawnedThisRound = true;
            return description.Pickup.gameObject;
        }
    }
}
