/*
 * A singleton data asset holding each follower as a serialized key and description pair, kept in a
 * list so entries stay in their authored order. GetElement searches that list through the shared
 * instance, and enumerating the asset walks the same list, so callers can loop over FollowersData
 * itself in display order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    /// <summary>
    /// The followers in display order, read from the FollowersData data file.
    /// </summary>
    public class FollowersData : SingletonResourcesAsset<FollowersData>, IEnumerable<FollowersData.DictionaryElement>
    {
        [SerializeField] private List<DictionaryElement> _elements;

        /// <summary>
        /// The first element that matches, or null.
        /// </summary>
        public static DictionaryElement GetElement(Func<DictionaryElement, bool> predicate)
        {
            // Searches in list order, so if a Key appears twice, only its first entry is ever
            // found; an empty list or no match gives null.
            return Instance._elements.FirstOrDefault(predicate);
        }

        public IEnumerator<DictionaryElement> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        [Serializable]
        public class DictionaryElement
        {
            [SerializeField] private FollowerType _key;
            [SerializeField] private FollowerDescription _value;

            public FollowerType Key { get { return _key; } }

            public FollowerDescription Value { get { return _value; } }
        }
    }
}
