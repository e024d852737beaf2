/*
 * Shows happy hour status each frame: the income multiplier, the time left, and a bar showing how
 * many ad-sized chunks of time are banked. It also picks one of the layout objects. Watching an ad
 * adds time through HappyHourManager and logs the resulting chunk count.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge {
    public class PopupHappyHour : Popup {
        public Image imageAdsProgress;
        public TextMeshProUGUI textMultiplier;
        public TextMeshProUGUI textTimeLeft;
        private float adsProgress;
        public GameObject[] layouts = new GameObject[2];

        private enum Layout {
            Inactive = 0,
            Active,
            ActiveNoAds,
        }

        private void Update() {
            int secondsLeft = HappyHourManager.GetInstance().GetSecondsLeft();
            Layout layout = Layout.Inactive;

            bool isActive = secondsLeft > 0;
            textMultiplier.gameObject.SetActive(secondsLeft > 0);
            textTimeLeft.gameObject.SetActive(secondsLeft > 0);

            // The multiplier is truncated to an int for display, so 2.5 shows as "x2".
            textMultiplier.text = "Income: x" + (int)EconomyManager.GetInstance().GetHappyHourMultiplierForTime(secondsLeft);
            textTimeLeft.text = HappyHourManager.GetInstance().GetFormattedTimeLeft();
            int activeAdsNum = GetActiveAdsNum();
            // For example, 3 banked chunks with a maximum of 4 ads fills the bar to 0.75.
            adsProgress = (float)activeAdsNum / EconomyManager.GetInstance().GetHappyHourMaxAds();
            imageAdsProgress.fillAmount = adsProgress;

            if(isActive) {
                // The ad layout is used only while an ad can be shown and the bar is not yet full.
                if(AdManager.GetInstance().IsAdAvailable() && adsProgress < 1.0f) {
                    layout = Layout.Active;
                }else {
                    layout = Layout.ActiveNoAds;
                }
            }

            // A layout's integer value selects the matching entry of layouts. A value at or beyond
            // layouts.Length leaves every entry inactive.
            for(int i = 0; i < layouts.Length; ++i) {
                bool newState = ((int)layout == i);
                // SetActive is called only when the state actually changes, not every frame.
                if(layouts[i].activeSelf != newState) {
                    layouts[i].SetActive(newState);
                }
            }
        }

        /// <summary>
        /// When no ad is available, the button just closes the popup.
        /// </summary>
        public void OnClickActivate() {
            if(AdManager.GetInstance().IsAdAvailable()) {
                AdManager.GetInstance().ShowAd(OnAdFinished);
            }else {
                PopupsManager.GetInstance().HidePopup(this);
            }
        }

        private void OnAdFinished(bool success) {
            if(success) {
                HappyHourManager.GetInstance().AddSeconds();
                // The count is taken after AddSeconds, so it includes the chunk just added.
                Reg.LogEventWatchedHappyHourAd(GetActiveAdsNum());
            }
        }

        /// <summary>
        /// Rounds up partial chunks. For example, 1900 seconds left at 900 seconds per ad gives
        /// 2.11, which becomes 3.
        /// </summary>
        private int GetActiveAdsNum() {
            int secondsLeft = HappyHourManager.GetInstance().GetSecondsLeft();
            int secondsPerAd = EconomyManager.GetInstance().GetHappyHourTime();
            return (Mathf.CeilToInt((float)secondsLeft / secondsPerAd));
        }
    }
}
