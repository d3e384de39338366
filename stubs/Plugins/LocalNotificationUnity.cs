// Stands in for the Android local-notification plugin (PartaGames.Android.LocalNotificationUnity).
// There is no device to show a notification: each scheduled one is kept by id (a new one replaces
// the old one of the same id), printed to the console, and can be read back through Scheduled.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PartaGames.Android
{
    public class ScheduledNotification
    {
        public ScheduledNotification(int id, string title, string body, DateTime fireDateTime)
        {
            Id = id;
            Title = title;
            Body = body;
            FireDateTime = fireDateTime;
        }

        public int Id { get; private set; }
        public string Title { get; private set; }
        public string Body { get; private set; }
        public DateTime FireDateTime { get; private set; }

        public override string ToString()
        {
            return "#" + Id + " '" + Title + ": " + Body + "' at "
                + FireDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    public static class LocalNotificationUnity
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<int, ScheduledNotification> Pending =
            new Dictionary<int, ScheduledNotification>();
        private static readonly ReadOnlyDictionary<int, ScheduledNotification> PendingView =
            new ReadOnlyDictionary<int, ScheduledNotification>(Pending);

        /// <summary>
        /// The notifications scheduled and not cancelled, by id.
        /// </summary>
        public static IReadOnlyDictionary<int, ScheduledNotification> Scheduled
        {
            get { return PendingView; }
        }

        public static void SendNotification(string title, string body, DateTime fireDateTime, int id)
        {
            var notification = new ScheduledNotification(id, title, body, fireDateTime);
            lock (Sync)
            {
                Pending[id] = notification;
            }

            Console.WriteLine("[notification] " + notification);
        }

        public static void CancelNotification(int id)
        {
            bool removed;
            lock (Sync)
            {
                removed = Pending.Remove(id);
            }

            Console.WriteLine("[notification] #" + id + (removed ? " cancelled" : " cancelled (none pending)"));
        }
    }
}
