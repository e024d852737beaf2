/*
 * Measures how long the app was away. Losing focus, pausing or quitting stores the current epoch
 * time in PlayerPrefs and marks the time as not consumed. Starting, resuming or regaining focus
 * fires onOfflineTimeLogged with the seconds since then. A listener has to call SetTimeConsumed
 * once it has used the span. Until then, loading fires again on every return and saving leaves the
 * first timestamp in place, so the reported span keeps counting from the first departure.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace SuperSushiMerge
{
    public class OfflineTimer : MonoBehaviour
    {
        [Serializable]
        public class OfflineTimeLoggedEvent : UnityEvent<int> { }

        private const string REMEMBERED_TIME_PREFS_KEY = "last_remembered_time";
        private const string OFFLINE_TIME_CONSUMED_PREFS_KEY = "offline_time_consumed";

        public OfflineTimeLoggedEvent onOfflineTimeLogged;        

        private void Start()
        {
            LoadCurrentTimeAndFireEvents();
        }

        private void OnApplicationQuit()
        {
            SaveCurrentTime();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            { //Just paused
                SaveCurrentTime();
            }
            else
            { //Just resumed                
                LoadCurrentTimeAndFireEvents();
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                LoadCurrentTimeAndFireEvents();
            }
            else
            {
                SaveCurrentTime();
            }
        }

        public static bool IsTimeConsumed()
        {
            // The default of 1 treats a missing key as consumed, so a first launch fires no event.
            return PlayerPrefs.GetInt(OFFLINE_TIME_CONSUMED_PREFS_KEY, 1) == 1;
        }

        public static void SetTimeConsumed(bool value = true)
        {
            PlayerPrefs.SetInt(OFFLINE_TIME_CONSUMED_PREFS_KEY, value ? 1 : 0);
        }

        private void SaveCurrentTime()
        {
            // Keeps the earlier timestamp while a span is still unconsumed.
            if (IsTimeConsumed())
            {
                PlayerPrefs.SetInt(REMEMBERED_TIME_PREFS_KEY, Utils.GetEpochTime());
                SetTimeConsumed(false);
            }
        }

        private void LoadCurrentTimeAndFireEvents()
        {
            if (IsTimeConsumed())
            {
                return;
            }
            // If the timestamp key is missing, the default is the current time, so the event
            // reports 0.
            int timeStamp = PlayerPrefs.GetInt(REMEMBERED_TIME_PREFS_KEY, Utils.GetEpochTime());
            int offlineTime = Utils.GetEpochTime() - timeStamp;            

            onOfflineTimeLogged.Invoke(offlineTime);
        }
    }
}
