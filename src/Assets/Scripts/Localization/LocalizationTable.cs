/*
 * A singleton asset holding a serialized list of key and text pairs, which LocalizationText reads
 * once and turns into a lookup dictionary.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// The key to text table that LocalizationText reads.
    /// </summary>
    public class LocalizationTable : SingletonResourcesAsset<LocalizationTable>
    {
        [SerializeField]
        private List<Entry> _entries = new List<Entry>();

        /// <summary>
        /// Each Key must be unique and not null, since LocalizationText builds its dictionary with
        /// ToDictionary, which throws on a repeated or null key.
        /// </summary>
        public IEnumerable<Entry> Entries
        {
            get { return _entries; }
        }

        [Serializable]
        public class Entry
        {
            public string Key;

            public string Text;
        }
    }
}
