using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Spells;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The hero tower: levels built (CurrentLevel, 0 = none), the power they add, the spells taken
    /// and the one selected for rounds (null for none).
    /// </summary>
    public class TowerData
    {
        private static readonly SpellType[] AllSpellTypes = (SpellType[])Enum.GetValues(typeof(SpellType));

        private Observable<int> _currentLevel;
        private Observable<SpellType?> _selectedSpellType;

        public Observable<int> CurrentLevel =>
            _currentLevel ?? (_currentLevel = GameData.Persist(new Observable<int>(PlayerPrefs.GetInt("Tower.Level", 0)), (int v) => PlayerPrefs.SetInt("Tower.Level", v)));

        public Observable<SpellType?> SelectedSpellType =>
            _selectedSpellType ?? (_selectedSpellType = GameData.Persist(new Observable<SpellType?>(LoadSelectedSpellType()),
                (SpellType? v) => PlayerPrefs.SetInt("Tower.SelectedSpell", v.HasValue ? (int)v.Value : -1)));

        public int Power => PlayerPrefs.GetInt("Tower.Power", 0);

        /// <summary>Every spell type in a fixed order.</summary>
        public IList<SpellType> SpellTypes => AllSpellTypes;

        public List<SpellType> AvailableSpellTypes => AllSpellTypes.Where(s => GameData.GetBool("Tower.Spell." + s)).ToList();

        /// <summary>Stars to build the given level.</summary>
        public int GetLevelUpgradePrice(int level)
        {
            return GameSettingsData.Instance.TowerLevelPrices[level];
        }

        /// <summary>A random spell of those taken, null when none is.</summary>
        public SpellsData.DictionaryElement GetRandomAvailableSpellData()
        {
            var spells = AvailableSpellTypes;
            return spells.Count == 0 ? null : SpellsData.GetElementBySpellType(spells[UnityEngine.Random.Range(0, spells.Count)]);
        }

        /// <summary>Builds the next level, which adds its power.</summary>
        public void BuildNextLevel()
        {
            PlayerPrefs.SetInt("Tower.Power", Power + GameSettingsData.Instance.TowerLevelPowers[CurrentLevel.Value]);
            CurrentLevel.Value++;
        }

        /// <summary>Makes the spell available and selects it.</summary>
        public void TakeSpell(SpellType spellType)
        {
            GameData.SetBool("Tower.Spell." + spellType, true);
            SelectedSpellType.Value = spellType;
        }

        private static SpellType? LoadSelectedSpellType()
        {
            var value = PlayerPrefs.GetInt("Tower.SelectedSpell", -1);
            return value < 0 ? (SpellType?)null : (SpellType)value;
        }
    }
}
