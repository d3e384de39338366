using System;

namespace Assets.Scripts.PushNotificationsSystem
{
    /// <summary>
    /// The platform's local notifications: one pending notification per id.
    /// </summary>
    public interface IPushNotifier
    {
        bool AreNotificationsEnabled { get; }

        void Initialize();

        void AskForPermissions();

        void RegisterNotification(PushNotificationId id, string bodyText, DateTime fireDateTime, long repeatPeriod);

        void CancelNotification(PushNotificationId id);
    }
}
