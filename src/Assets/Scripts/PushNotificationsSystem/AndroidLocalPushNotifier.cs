/*
 * Sends local notifications on Android, using each PushNotificationId converted to an int as the
 * native id. Sending and cancelling therefore always refer to the same notification slot.
 * Notifications are reported as always enabled, and the setup and permission calls do nothing.
 */
using PartaGames.Android;
using System;

namespace Assets.Scripts.PushNotificationsSystem
{
    public class AndroidLocalPushNotifier : IPushNotifier
    {
        bool IPushNotifier.AreNotificationsEnabled
        {
            get
            {
                return true;
            }
        }

        void IPushNotifier.Initialize()
        {
        }

        void IPushNotifier.AskForPermissions()
        {
        }

        /// <summary>
        /// Cancelling the same id first means a second registration replaces the earlier one
        /// instead of adding a duplicate. The repeatPeriod argument is not passed to
        /// SendNotification.
        /// </summary>
        void IPushNotifier.RegisterNotification(PushNotificationId id, string bodyText, DateTime fireDateTime, long repeatPeriod)
        {
            ((IPushNotifier)this).CancelNotification(id);

            LocalNotificationUnity.SendNotification("Will Hero", bodyText, fireDateTime, (int)id);
        }

        void IPushNotifier.CancelNotification(PushNotificationId id)
        {
            LocalNotificationUnity.CancelNotification((int)id);
        }

    }
}
