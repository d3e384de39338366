namespace Assets.Scripts.Player.Spells
{
    /// <summary>
    /// The tower's spells, one made available per tower level in this order.
    /// </summary>
    public enum SpellType
    {
        Fireball,
        Lightning,
        Shield,
        Magnet
    }
}
