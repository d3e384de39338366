namespace Assets.Scripts.PushNotificationsSystem
{
    /// <summary>
    /// The platform id of each notification. Slot i of the locked chests uses
    /// FirstLockedChestNotification + i and quest i DailyQuestDoneNotification + i, so the values
    /// after those two are left free.
    /// </summary>
    public enum PushNotificationId
    {
        GetBackToGameNotification = 1,
        FirstKingsRewardNotification = 2,
        SecondKingsRewardNotification = 3,
        ThirdKingsRewardNotification = 4,
        EnergyRestoredCompletely = 5,
        PrincessStolenNotification = 6,
        LockedChestUnlocked = 7,
        FirstLockedChestNotification = 10,
        DailyQuestDoneNotification = 20
    }
}
