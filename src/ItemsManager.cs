using System.Linq;
using Assets.Scripts.Player.Weapons;
using UnityEngine;

/// <summary>
/// Hands out what a chest holds: a random weapon from the hero's set. A find of the weapon the
/// hero already holds improves it; any other is taken and announced.
/// </summary>
public class ItemsManager : MonoBehaviour
{
    public void GiveChestItem(CharacterController hero)
    {
        var weaponTypes = hero.Weapons.AvailableWeaponTypes.Where(t => t != WeaponType.None).ToList();
        if (weaponTypes.Count == 0)
        {
            return;
        }

        var weaponType = weaponTypes[Random.Range(0, weaponTypes.Count)];
        if (hero.Weapons.Active != null && hero.Weapons.Active.Type == weaponType)
        {
            hero.Weapons.ImproveWeapon(weaponType);
        }
        else
        {
            hero.Weapons.TakeWeapon(weaponType);
        }
    }
}
