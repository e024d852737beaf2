/*
 * Runs a free gift panel from a CountdownTimer whose delay comes from the economy config. Each
 * frame, Update shows the claim button once the timer reaches zero. Otherwise it shows the timer
 * panel plus either a speed-up ad button or, in the configured final seconds, a get-now ad button.
 * Both ad buttons stay hidden after one rewarded ad until the panel is re-enabled. A rewarded ad
 * ends or halves the wait, and a scale tween sequence starts the displayed seconds counting down
 * from the old value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge
{
    public class FreeShopGift : MonoBehaviour
    {
        public Button buttonGet;
        public Button buttonWatchAd;
        public Button buttonGetNow;
        public GameObject panelTimer;
        public TextMeshProUGUI textTimer;
        /// <summary>
        /// This is captured in Start so the color tween can return the text to its own color.
        /// </summary>
        private Color textTimerRegularColor;
        public Color timerSpeedAnimColor = Color.white;
        /// <summary>
        /// The timer starts at 1 so the text shows the current time until an ad resets it to 0.
        /// </summary>
        private float countdownAnimTimer = 1.0f;
        private float countdownAnimSpeed = 0.25f;
        private int previousTime = 0;
        public CountdownTimer countdownTimer;
        private bool adEnabled = true;

        // Start is called before the first frame update
        void Start()
        {
            countdownTimer.delayBetweenUses = EconomyManager.GetInstance().GetFreeGiftsFrequency();
            textTimerRegularColor = textTimer.color;
        }

        private void OnEnable()
        {
            // Each enable allows one more rewarded ad.
            adEnabled = true;
        }

        // Update is called once per frame
        void Update()
        {
            int secondsLeft = countdownTimer.GetSecondsLeft();
            bool canGetGift = (secondsLeft <= 0);
            bool shouldShowButtonGetNow = secondsLeft <= EconomyManager.GetInstance().GetFreeGiftSecondsBeforGetNowAppears();

            buttonGet.gameObject.SetActive(canGetGift);
            panelTimer.gameObject.SetActive(!canGetGift);

            if(buttonWatchAd != null)
                buttonWatchAd.gameObject.SetActive(!canGetGift && !shouldShowButtonGetNow && adEnabled && AdManager.GetInstance().IsAdAvailable());

            if (buttonGetNow != null)
                buttonGetNow.gameObject.SetActive(!canGetGift && shouldShowButtonGetNow && adEnabled && AdManager.GetInstance().IsAdAvailable());

            if (!canGetGift)
            {
                // The timer runs from 0 to 1 over 0.5 s. Its eased value blends the shown seconds
                // from previousTime to the current value, for example 600 down to 300 after
                // halving.
                countdownAnimTimer = Mathf.MoveTowards(countdownAnimTimer, 1.0f, Time.deltaTime / 0.5f);
                float timePercentage = TweenManager.Interpolate(countdownAnimTimer, Tween.InterpolationType.EaseTo);
                int seconds = (int)Mathf.Lerp(previousTime, countdownTimer.GetSecondsLeft(), timePercentage);
                textTimer.text = Utils.FormatTime(seconds, true);
            }
        }

        public void OnClickGetGift()
        {
            if(countdownTimer.GetSecondsLeft() <= 0)
            {
                // The timer is reset only when a box can be placed, so a full grid leaves the gift
                // claimable.
                if (!GameController.GetInstance().IsSpawnSlotAvailable())
                {
                    PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.NoMoreGridSlots);
                }
                else
                {
                    countdownTimer.ResetTimer();
                    GameController.GetInstance().SpawnSupriseBox();
                    PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.FreeGiftReceived);
                    Reg.LogEventGotFreeGift();
                }
            }
        }

        public void OnClickWatchAd()
        {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.ShopGiftBoxSpeedUp, Reg.AdAction.WatchAd);
            if (AdManager.GetInstance().IsAdAvailable())
            {
                AdManager.GetInstance().ShowAd(this.OnAdFinished);
            }
        }

        private void OnAdFinished(bool success)
        {
            if (success)
            {
                int secondsLeft = countdownTimer.GetSecondsLeft();
                if (secondsLeft <= EconomyManager.GetInstance().GetFreeGiftSecondsBeforGetNowAppears())
                {
                    // Inside the get-now window, the ad ends the wait at once.
                    countdownTimer.SetSecondsLeft(0);
                }
                else
                {
                    // The value before halving is kept so Update can count down from it.
                    previousTime = countdownTimer.GetSecondsLeft();
                    countdownTimer.SetSecondsLeft(secondsLeft / 2);

                    // Earlier tweens on the text are removed so repeated speed-ups do not stack
                    // scale changes.
                    TweenManager.GetInstance().RemoveTweensFromTransform(textTimer.transform, false);
                    TweenManager.GetInstance().AddTween(textTimer.transform, Tween.Type.Scale, Vector3.one, Vector3.one * 1.2f,
                        countdownAnimSpeed, Tween.InterpolationType.Smooth, Tween.RepeatMode.Once, 0.0f, this.StartCountdownTween);
                }
                adEnabled = false;
            }
        }

        private void StartCountdownTween(Tween tween)
        {
            // The count-down blend starts only when the grow tween ends. The shrink tween and the
            // color fade then start after countdownAnimSpeed, and the fade runs twice that long.
            countdownAnimTimer = 0.0f;

            TweenManager.GetInstance().AddTween(textTimer.transform, Tween.Type.Scale, Vector3.one * 1.2f, Vector3.one,
                countdownAnimSpeed, Tween.InterpolationType.Smooth, Tween.RepeatMode.Once, countdownAnimSpeed);

            TweenManager.SetObjectColor(textTimer.transform, timerSpeedAnimColor);
            TweenManager.GetInstance().AddColorTween(textTimer.transform, timerSpeedAnimColor, textTimerRegularColor, countdownAnimSpeed * 2, countdownAnimSpeed);
        }

    }
}
