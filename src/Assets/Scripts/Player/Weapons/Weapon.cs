using System;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    /// <summary>
    /// A weapon the hero can hold: shown only while active, it kills the monsters its owner dashes
    /// into. The WeaponType.None entry is the bare-handed start, whose kills count as dash kills.
    /// </summary>
    public class Weapon : MonoBehaviour
    {
        [SerializeField] private WeaponType _type;
        [SerializeField] private int _maxLevel = 3;

        private readonly Observable<bool> _isActive = new Observable<bool>(false);
        private readonly Observable<int> _level = new Observable<int>(1);
        private CharacterController _owner;

        public WeaponType Type { get { return _type; } }

        public Observable<bool> IsActive { get { return _isActive; } }

        public Observable<int> Level { get { return _level; } }

        public int MaxLevel { get { return _maxLevel; } }

        private void Awake()
        {
            _isActive.Changed += IsActiveOnChanged;
        }

        private void OnDestroy()
        {
            _isActive.Changed -= IsActiveOnChanged;
        }

        public void Initialize(CharacterController owner)
        {
            _owner = owner;
            IsActiveOnChanged(_isActive.Value);
        }

        public void AdjustColor(Color color)
        {
            foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
            {
                spriteRenderer.color = color;
            }
        }

        /// <summary>
        /// Kills the monster on behalf of the owner.
        /// </summary>
        public void Strike(Monster monster)
        {
            // Each weapon kill bit is named after its weapon type.
            monster.Kill(_owner.gameObject, _type == WeaponType.None ? DeathType.Dash : (DeathType)Enum.Parse(typeof(DeathType), _type.ToString()));
        }

        private void IsActiveOnChanged(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
