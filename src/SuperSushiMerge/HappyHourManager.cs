using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge
{
    public class HappyHourManager : MonoBehaviour
    {
        const string SAVED_TIME_PREFS_KEY = "happy_hour_saved_time"; // the time when the game closed
        const string COUNTDOWN_TIME_PREFS_KEY = "happy_hour_saved_countdown_time"; // the time left for happy hour
        const string UNCONSUMED_SECONDS_PREFS_KEY = "happy_hour_uncosumed_seconds"; // the happy hour seconds that passed while the game was closed

        private CountdownTimer countdownTimer;

        public Button buttonActivate;
        public GameObject butttonActivateLayoutActive;
        public GameObject butttonActivateLayoutInactive;
        public GameObject particlesActive;
        public TextMeshProUGUI textTimeLeft;
        public TextMeshProUGUI textIncomeMultiplier;

        private static HappyHourManager instance;

        public static HappyHourManager GetInstance()
        {
            return instance;
        }

        private void Awake()
        {
            instance = this;
            countdownTimer = GetComponent<CountdownTimer>();
            CalculateOfflineTime();
        }

        private void OnApplicationQuit()
        {
            SaveCurrentTime();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                SaveCurrentTime();
                ScheduleHappyHourNotification();
            }
            else
            {
                // When the app resumes, the elapsed time is applied and pending reminders are
                // cancelled because the player is back.
                CalculateOfflineTime();
                NotificationController.CancelAll();
            }
        }

        /// <summary>
        /// Send a phone notification in X seconds, as specified in the gameplay config, only if ready for this
        /// </summary>
        private void ScheduleHappyHourNotification()
        {
            // don't notify if not ready - some countdownTimer.GetSecondsLeft() will always be > 0
            var gameplayConfig = GameController.GetInstance().GetGameplayConfig();
            int happyHourSeconds = countdownTimer.GetSecondsLeft();
            int delay = happyHourSeconds - gameplayConfig.happyHourEndAdvanceNotification;
            
            if (TutorialManager.GetInstance().IsTutorialCompleted() && delay > 0)
            {
                // Any earlier notification is cancelled first, so only one happy-hour reminder is
                // pending at a time.
                NotificationController.CancelAll();

                bool emojisSupported = NotificationController.AreEmojisSupported();

                string title = emojisSupported
                    ? gameplayConfig.happyHourNotificationTitle
                    : gameplayConfig.happyHourNotificationTitleWithoutEmojis;

                string body = emojisSupported
                    ? gameplayConfig.happyHourNotificationBody
                    : gameplayConfig.happyHourNotificationBodyWithoutEmojis;

                NotificationController.Schedule(delay, title, body);
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                CalculateOfflineTime();
            }
            else
            {
                SaveCurrentTime();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // enabled only when an ad is loaded, to avoid buying it and giving the user to time to watch an ad
            bool isAdAvailable = AdManager.GetInstance().IsAdAvailable() && IsHappyHourUnlocked();

            // timer text
            int happyhourTime = countdownTimer.GetSecondsLeft();

            textTimeLeft.gameObject.SetActive(happyhourTime > 0);
            textTimeLeft.text = countdownTimer.GetFormattedTime();


            // particles
            particlesActive.SetActive(happyhourTime > 0);

            // multiplier text
            textIncomeMultiplier.text = "x" + (int)EconomyManager.GetInstance().GetHappyHourMultiplierForTime(happyhourTime);


            // button
            buttonActivate.gameObject.SetActive(isAdAvailable || happyhourTime > 0);

            // button layout
            butttonActivateLayoutActive.SetActive(happyhourTime > 0);

            butttonActivateLayoutInactive.SetActive(happyhourTime <= 0);
        }

        private bool IsHappyHourUnlocked()
        {
            EconomyManager economyManager = EconomyManager.GetInstance();

            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int happyHourUnlockTier = economyManager.GetHappyHourUnlockTier();

            bool unlockingAfterTutorialFtueEnabled = economyManager.ShouldUnlockAllFeaturesAfterTutorial()
                && TutorialManager.GetInstance().IsTutorialCompleted();

            return maxSushiTier >= happyHourUnlockTier || unlockingAfterTutorialFtueEnabled;
        }

        public void AddSeconds()
        {
            AddSeconds(EconomyManager.GetInstance().GetHappyHourTime());
        }
        public void AddSeconds(int value)
        {
            // Extra time stacks on top of any time left instead of resetting the timer.
            int newTime = countdownTimer.GetSecondsLeft() + value;
            countdownTimer.SetSecondsLeft(newTime);
        }

        /// <summary>
            /// Get the number of seconds left for happy hour to end.
            /// Used outside for ensuring that happy hour is active.
            /// </summary>
            public int GetSecondsLeft()
        {
            return countdownTimer.GetSecondsLeft();
        }

        public string GetFormattedTimeLeft()
        {
            return countdownTimer.GetFormattedTime();
        }

        public bool IsActive()
        {
            return countdownTimer.GetSecondsLeft() > 0;
        }

        public float GetCurrentMultiplier()
        {
            // This returns 0 when inactive, because GameController adds the multipliers up and
            // treats a total of 0 as x1.
            if (IsActive())
            {
                return EconomyManager.GetInstance().GetHappyHourMultiplierForTime(countdownTimer.GetSecondsLeft());
            }

            return 0f;
        }

        /// <summary>
        /// Stores the current happy hour timer and the current outside time.
        /// </summary>
        private void SaveCurrentTime()
        {
            PlayerPrefs.SetInt(COUNTDOWN_TIME_PREFS_KEY, countdownTimer.GetSecondsLeft());
            PlayerPrefs.SetInt(SAVED_TIME_PREFS_KEY, Utils.GetEpochTime());
        }

        /// <summary>
        /// Calculates the time left with reference to the time saved and updates the values in the save file.
        /// Should be called when the game is unpaused/focused, or if we want to force an update for the
        /// time left for happy hour (e.g. during outside/offline time calculation)
        /// </summary>
        private void CalculateOfflineTime()
        {
            int secondsLeftOnThisTimer = PlayerPrefs.GetInt(COUNTDOWN_TIME_PREFS_KEY, 0);
            // With no saved time, the default is now, so the outside time is 0 on first launch.
            int outsideTime = Utils.GetEpochTime() - PlayerPrefs.GetInt(SAVED_TIME_PREFS_KEY, Utils.GetEpochTime());
            int offlineSeconds = 0;

            // Only the part of the absence that fell inside the running happy hour counts as
            // unconsumed. For example, 100 seconds left and 250 seconds away gives 100 unconsumed
            // seconds and a timer of 0.
            if (outsideTime < secondsLeftOnThisTimer)
            {
                offlineSeconds = outsideTime;
                countdownTimer.SetSecondsLeft(secondsLeftOnThisTimer - outsideTime);
            }
            else
            {
                offlineSeconds = secondsLeftOnThisTimer;
                countdownTimer.SetSecondsLeft(0);
            }

            // Seconds keep adding up across several absences until SetInactiveSecondsConsumed
            // resets them.
            AddUnconsumedSeconds(offlineSeconds);
            // The time is saved again right away, so a second call for the same absence, such as
            // on focus and unpause, adds nothing more.
            SaveCurrentTime();
        }

        public void SetInactiveSecondsConsumed()
        {
            PlayerPrefs.SetInt(UNCONSUMED_SECONDS_PREFS_KEY, 0);
        }
        public int GetUnconsumedSeconds()
        {
            return PlayerPrefs.GetInt(UNCONSUMED_SECONDS_PREFS_KEY, 0);
        }
        private void AddUnconsumedSeconds(int seconds)
        {
            int currentUnconsumedSeconds = GetUnconsumedSeconds();
            currentUnconsumedSeconds += seconds;

            PlayerPrefs.SetInt(UNCONSUMED_SECONDS_PREFS_KEY, currentUnconsumedSeconds);
        }

    }
}
