/*
 * Static helpers around the Android notification plugin. They cancel all pending notifications, or
 * schedule one after a delay in seconds with the app icon, skipping it when the gameplay config
 * has notifications disabled. They also tell whether emojis can be shown, judged by the Android
 * API level that is parsed from the operating system description. The static constructor sets the
 * minimum level, the prefix to search for and the number of digits to read.
 */
using Assets.SimpleAndroidNotifications;
using System;
using UnityEngine;

namespace SuperSushiMerge
{
    public static class NotificationController
    {
        private static readonly int androidEmojisMinimumSdkLevel;
        private static readonly string sdkLevelPrefix;
        private static readonly int sdkLevelLength;

        static NotificationController()
        {
            androidEmojisMinimumSdkLevel = 23;  // Marshmallow
            sdkLevelPrefix = "API-";
            sdkLevelLength = 2;
        }

        public static void CancelAll()
        {
            NotificationManager.CancelAll();
        }

        public static void Schedule(int secondsDelay, string notificationTitle, string notificationText)
        {
            if (!GameController.GetInstance().GetGameplayConfig().notificationsEnabled)
            {
                return;
            }
            Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(secondsDelay), notificationTitle, notificationText, Color.black, NotificationIcon.Bell);
        }

        internal static bool AreEmojisSupported()
        {
            // API levels below 23 report that emojis are not supported.
            if (GetAndroidSdkLevel() < androidEmojisMinimumSdkLevel)
            {
                return false;
            }

            return true;
        }

        private static int GetAndroidSdkLevel()
        {
            string osDescription = SystemInfo.operatingSystem;
            int apiStartIdx = osDescription.IndexOf(sdkLevelPrefix);
            // Reads exactly two characters after "API-", so a description containing "API-28"
            // gives 28.
            string sdkLevelStr = osDescription.Substring(apiStartIdx + sdkLevelPrefix.Length, sdkLevelLength);
            int sdkLevelInt = Convert.ToInt32(sdkLevelStr);

            return sdkLevelInt;
        }
    }
}
