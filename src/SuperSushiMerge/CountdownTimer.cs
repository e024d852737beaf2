/*
 * Keeps a cooldown that survives restarts by storing in PlayerPrefs the epoch time at which it
 * last started, and derives the seconds left from that time plus delayBetweenUses. ResetTimer
 * starts a full cooldown, and SetSecondsLeft rewrites the stored time so that a chosen amount
 * remains. Start logs an error when another timer shares the same prefs key, because both would
 * read and overwrite one value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SuperSushiMerge
{
    public class CountdownTimer : MonoBehaviour
    {
        public string prefsKeyLastTime = "countdown_timer_last_time";
        public int delayBetweenUses = 120;

        private void Start()
        {
            List<CountdownTimer> cdTimers = Utils.FindObjectsOfTypeAll<CountdownTimer>();

            for(int i = 0; i < cdTimers.Count; ++i)
            {
                if(cdTimers[i] == this)
                {
                    continue;
                }

                if(cdTimers[i].prefsKeyLastTime == this.prefsKeyLastTime)
                {
                    string selfName = string.Empty + this.transform.parent?.name + "/" + this.gameObject.name;
                    string otherTimerName = string.Empty + cdTimers[i].transform.parent?.name + "/" + cdTimers[i].gameObject.name;
                    Debug.LogError("There are at least two CountdownTimers using the same prefs key. (" + selfName + " and " + otherTimerName + ")");
                }
            }
        }

        public void ResetTimer()
        {
            PlayerPrefs.SetInt(prefsKeyLastTime, Utils.GetEpochTime());
        }

        int GetSavedTime()
        {
            return PlayerPrefs.GetInt(prefsKeyLastTime, 0);
        }
        public int GetSecondsLeft()
        {
            // Example: with a saved time of 1000, a delay of 120 and now 1050, this gives 70; once
            // now passes 1120 the result goes negative and is reported as 0.
            int time = GetSavedTime() + delayBetweenUses - Utils.GetEpochTime();

            return time >= 0 ? time : 0;
        }

        public void SetSecondsLeft(int seconds)
        {
            // Works the start time backwards: with a delay of 120, seconds 30 and now 1000 it
            // stores 910, which GetSecondsLeft turns back into 30.
            PlayerPrefs.SetInt(prefsKeyLastTime, Utils.GetEpochTime() - (delayBetweenUses - seconds));
        }

        public string GetFormattedTime()
        {
            return Utils.FormatTime(GetSecondsLeft(), true);
        }
    }
}
