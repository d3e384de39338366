/*
 * Creates one scene copy of each weapon prefab in the configured list and parents every copy to
 * this object. It then switches the copies' IsActive flags through the Active property. Awake
 * builds the copies. Initialize moves this object under the owner and passes the owner to each
 * copy. Start activates the copy whose type is None. ImproveWeapon and TakeWeapon find a copy by
 * type, taking the first match. Enumeration, AdjustColor and Initialize all walk the copies, never
 * the prefabs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public class WeaponsController : MonoBehaviour, IEnumerable<Weapon>
    {
        /// <summary>
        /// Prefabs, not live weapons. AvailableWeaponTypes reads its types from this list, while
        /// gameplay works on the copies held in _weapons.
        /// </summary>
        [SerializeField]
        private List<Weapon> _availableWeapons;


        private readonly List<Weapon> _weapons = new List<Weapon>();

        private Weapon _active;

        public IEnumerable<WeaponType> AvailableWeaponTypes
        {
            get { return _availableWeapons.Select(w => w.Type); }
        }

        public Weapon Active
        {
            get { return _active; }
            // Clears the old weapon's IsActive flag before setting the new one's. Assigning the
            // current weapon again turns its flag off and back on. Assigning null leaves no weapon
            // flagged.
            set
            {
                if (_active != null)
                {
                    _active.IsActive.Value = false;
                }

                _active = value;

                if (_active != null)
                {
                    _active.IsActive.Value = true;
                }

            }
        }

        private void Awake()
        {
            foreach (var weapon in _availableWeapons)
            {
                // Copies are made in Awake so that Start and Initialize find them, in the same
                // order as _availableWeapons; each keeps its local offset on the hero.
                var newWeapon = Instantiate(weapon);
                newWeapon.transform.SetParent(transform, false);
                _weapons.Add(newWeapon);
            }
        }

        void Start()
        {
            // Find returns null when no copy has type None, and the setter then only deactivates
            // the current weapon, if there is one.
            Active = _weapons.Find(w => w.Type == WeaponType.None);
        }

        public void Initialize(CharacterController owner)
        {
            // Passing false keeps the local position, so the controller keeps its own offset
            // inside the owner's transform.
            transform.SetParent(owner.CachedTransform, false);

            foreach (var weapon in _weapons)
            {
                weapon.Initialize(owner);
            }
        }

        public void ImproveWeapon(WeaponType weaponType)
        {
            var weapon = _weapons.FirstOrDefault(w => w.Type == weaponType);

            if (weapon == null)
            {
                Debug.LogError("Unexpected weapon type: " + weaponType);
                return;
            }

            // Caps the level at MaxLevel. With Level 2 and MaxLevel 3 the level becomes 3, and a
            // further call leaves it at 3.
            if (weapon.Level < weapon.MaxLevel)
                weapon.Level.Value++;
        }

        public void TakeWeapon(WeaponType weaponType)
        {
            var weapon = _weapons.FirstOrDefault(w => w.Type == weaponType);

            if (weapon == null)
            {
                Debug.LogError("Unexpected weapon type: " + weaponType);
                return;
            }

            // Switching through the property deactivates the previous weapon before the UI is told
            // which weapon was found.
            Active = weapon;
            GameController.Instance.UIController.FindingAppear(weaponType);
        }


        public void AdjustColor(Color color)
        {
            foreach (var weapon in _weapons)
                weapon.AdjustColor(color);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Weapon> GetEnumerator()
        {
            return _weapons.GetEnumerator();
        }
    }
}
