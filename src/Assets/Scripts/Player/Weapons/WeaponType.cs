namespace Assets.Scripts.Player.Weapons
{
    /// <summary>
    /// None is the hero's starting weapon.
    /// </summary>
    public enum WeaponType
    {
        None,
        Sword,
        Axe,
        Hammer,
        Spear
    }
}
