namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// The tutorial step in progress (persisted by value). None, KingsShopComplete and
    /// ReviveStartScreen are neutral: the next tutorial may start from them.
    /// </summary>
    public enum TutorialStage
    {
        None,
        LockedChestSlots,
        LockedChestInProgress,
        KingsShop,
        KingsShopComplete,
        Followers,
        Quests,
        QuestsInProgress,
        Helmets,
        Tower,
        TowerWatchNewSpell,
        TowerGetFreeSpell,
        AdventuresPortal,
        ReviveStartScreen,
        ReviveGameOverScreen
    }
}
