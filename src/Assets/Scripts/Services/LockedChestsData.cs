/*
 * Stores the chest slots and the per-rarity chest counters in PlayerPrefs, keyed by slot index or
 * by rarity name. Each slot's state is an observable cached per index. Its change handler saves
 * the state and, when the slot turns Empty, deletes that slot's rarity and unlock time so they
 * read as defaults again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.LockedChests;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The chest slots (state, chest rarity, unlock end) and, per rarity, the chests gathered and
    /// the last spawn. An emptied slot forgets its chest.
    /// </summary>
    public class LockedChestsData
    {
        /// <summary>
        /// Holds one observable per slot index, so the save handler is attached once and every
        /// caller sees the same state.
        /// </summary>
        private readonly Dictionary<int, Observable<ChestSlot.SlotState>> _slotStates = new Dictionary<int, Observable<ChestSlot.SlotState>>();

        /// <summary>The slot's state, the same observable for every caller.</summary>
        public Observable<ChestSlot.SlotState> GetChestSlotState(int slotIndex)
        {
            Observable<ChestSlot.SlotState> state;
            if (!_slotStates.TryGetValue(slotIndex, out state))
            {
                var key = "LockedChests.State." + slotIndex;
                // A slot never saved reads as state 0.
                state = new Observable<ChestSlot.SlotState>((ChestSlot.SlotState)PlayerPrefs.GetInt(key, 0));
                state.Changed += value =>
                {
                    PlayerPrefs.SetInt(key, (int)value);
                    // Clearing on Empty means a slot refilled later reads rarity 0 and
                    // DateTime.MinValue until its new values are set.
                    if (value == ChestSlot.SlotState.Empty)
                    {
                        PlayerPrefs.DeleteKey("LockedChests.Rarity." + slotIndex);
                        PlayerPrefs.DeleteKey("LockedChests.UnlockTime." + slotIndex);
                    }
                };
                _slotStates[slotIndex] = state;
            }
            return state;
        }

        public LockedChestRarity GetLockedChestRarityBySlotIndex(int slotIndex)
        {
            return (LockedChestRarity)PlayerPrefs.GetInt("LockedChests.Rarity." + slotIndex, 0);
        }

        public void SetLockedChestRarityBySlotIndex(int slotIndex, LockedChestRarity rarity)
        {
            PlayerPrefs.SetInt("LockedChests.Rarity." + slotIndex, (int)rarity);
        }

        /// <summary>The moment the slot's chest is unlocked.</summary>
        public DateTime GetUnlockDateTime(int slotIndex)
        {
            // Reads MinValue while unset or after the slot was emptied.
            return PlayerPrefs.GetDateTime("LockedChests.UnlockTime." + slotIndex, DateTime.MinValue);
        }

        public void SetUnlockDateTime(int slotIndex, DateTime dateTime)
        {
            PlayerPrefs.SetDateTime("LockedChests.UnlockTime." + slotIndex, dateTime);
        }

        public DateTime GetPreviousSpawnDateTime(LockedChestRarity rarity)
        {
            // Keyed by the rarity's name, while slot values are keyed by slot index.
            return PlayerPrefs.GetDateTime("LockedChests.PreviousSpawn." + rarity, DateTime.MinValue);
        }

        public void SetPreviousSpawnDateTime(LockedChestRarity rarity, DateTime dateTime)
        {
            PlayerPrefs.SetDateTime("LockedChests.PreviousSpawn." + rarity, dateTime);
        }

        public int GetGatheredLockedChestsCountByRarity(LockedChestRarity rarity)
        {
            return PlayerPrefs.GetInt("LockedChests.Gathered." + rarity, 0);
        }

        public void IncreaseGatheredLockedChestsCount(LockedChestRarity rarity)
        {
            // Reads then writes: a rarity never gathered reads 0, so the first call stores 1.
            PlayerPrefs.SetInt("LockedChests.Gathered." + rarity, GetGatheredLockedChestsCountByRarity(rarity) + 1);
        }
    }
}
