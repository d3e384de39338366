using System;
using UnityEngine;

namespace Assets.Scripts.Player.Spells
{
    /// <summary>
    /// A spell cast from a scroll: it kills every monster up to Range units ahead of the hero, then
    /// needs Cooldown points to recharge. A passive spell casts itself whenever it is recharged.
    /// </summary>
    [Serializable]
    public class SpellDescription
    {
        [SerializeField] private bool _isPassive;
        [SerializeField] private Sprite _icon;
        [SerializeField] private int _cooldown;
        [SerializeField] private float _range;

        public bool IsPassive { get { return _isPassive; } }

        public Sprite Icon { get { return _icon; } }

        public int Cooldown { get { return _cooldown; } }

        public float Range { get { return _range; } }
    }
}
