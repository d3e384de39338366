// Stands in for the Android local-notification plugin (PartaGames.Android.LocalNotificationUnity).
// There is no device to show a notification: each scheduled one is kept by id (a new one replaces
// the old one of the same id), printed to the console, and can be read back through Scheduled.
using System;
using System.Collections.Generic;

namespace PartaGames.Android
{
    public class ScheduledNotification
    {
        public string Title { get; set; }

        public string Body { get; set; }

        public DateTime FireDateTime { get; set; }
    }

    public static class LocalNotificationUnity
    {
        private static readonly Dictionary<int, ScheduledNotification> _scheduled = new Dictionary<int, ScheduledNotification>();

        /// <summary>The notifications scheduled and not cancelled, by id.</summary>
        public static IReadOnlyDictionary<int, ScheduledNotification> Scheduled
        {
            get { return _scheduled; }
        }

        public static void SendNotification(string title, string body, DateTime fireDateTime, int id)
        {
            _scheduled[id] = new ScheduledNotification { Title = title, Body = body, FireDateTime = fireDateTime };
            Console.WriteLine("[notification] #" + id + " '" + title + ": " + body + "' at " + fireDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        public static void CancelNotification(int id)
        {
            if (_scheduled.Remove(id))
            {
                Console.WriteLine("[notification] #" + id + " cancelled");
            }
        }
    }
}
