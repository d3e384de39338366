using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Player.Spells
{
    /// <summary>
    /// The spells by type, read from the SpellsData data file.
    /// </summary>
    public class SpellsData : SingletonResourcesAsset<SpellsData>
    {
        [SerializeField] private List<DictionaryElement> _elements;

        /// <summary>
        /// Null when the type has no entry.
        /// </summary>
        public static DictionaryElement GetElementBySpellType(SpellType spellType)
        {
            return Instance._elements.FirstOrDefault(e => e.Key == spellType);
        }

        [Serializable]
        public class DictionaryElement
        {
            [SerializeField] private SpellType _key;
            [SerializeField] private SpellDescription _value;

            public SpellType Key { get { return _key; } }

            public SpellDescription Value { get { return _value; } }
        }
    }
}
