using System;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// What killed a monster, as flags. Any (no bit) is the sentinel a quest uses to accept every
    /// cause; Weapon is the mask of the weapon-kill bits.
    /// </summary>
    [Flags]
    public enum DeathType
    {
        Any = 0,
        Dash = 1 << 0,
        Sword = 1 << 1,
        Axe = 1 << 2,
        Hammer = 1 << 3,
        Spear = 1 << 4,
        Weapon = Sword | Axe | Hammer | Spear,
        Spell = 1 << 5,
        Trap = 1 << 6,
        Explosion = 1 << 7
    }
}
