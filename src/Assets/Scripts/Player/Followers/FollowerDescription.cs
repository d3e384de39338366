using System;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    /// <summary>
    /// A follower's data: its prefab, its star price (0 = never sold) and the round distance in
    /// points at which it is rescued (-1 = not rescued by distance).
    /// </summary>
    [Serializable]
    public class FollowerDescription
    {
        [SerializeField] private string _name;
        [SerializeField] private int _price;
        [SerializeField] private int _followerSaveDistance;
        [SerializeField] private Sprite _icon;
        [SerializeField] private Sprite _iconButton;
        [SerializeField] private Sprite _iconProgressView;
        [SerializeField] private Follower _follower;

        /// <summary>
        /// A localization key.
        /// </summary>
        public string Name { get { return _name; } }

        public int Price { get { return _price; } }

        public int FollowerSaveDistance { get { return _followerSaveDistance; } }

        public Sprite Icon { get { return _icon; } }

        public Sprite IconButton { get { return _iconButton; } }

        public Sprite IconProgressView { get { return _iconProgressView; } }

        public Follower Follower { get { return _follower; } }
    }
}
