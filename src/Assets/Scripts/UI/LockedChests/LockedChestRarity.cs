/*
 * Lists the chest rarities; each LockedChestDescription's Type names one of them.
 */
namespace Assets.Scripts.UI.LockedChests
{
    public enum LockedChestRarity
    {
        Tutorial,
        Common,
        Rare,
        Epic
    }
}
