// Stand-in for the Android notifications plug-in (not the real plug-in): there is no device, so
// each notification is kept as scheduled and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public class Notification
        {
            public TimeSpan delay;
            public string title, message;
        }

        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Scheduled.Add(new Notification { delay = delay, title = title, message = message });
            Console.WriteLine("notification: \"" + title + "\" / \"" + message + "\" in " + delay.TotalSeconds + " s");
        }

        public static void CancelAll()
        {
            if (Scheduled.Count > 0)
                Console.WriteLine("notification: " + Scheduled.Count + " cancelled");
            Scheduled.Clear();
        }
    }
}
