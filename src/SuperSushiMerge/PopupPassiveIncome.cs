/*
 * Welcome-back popup for money earned while away. It offers three ways to claim: closing takes the
 * base amount, watching an ad gives the ad multiplier, and paying hard currency gives the
 * hard-currency multiplier. The ad and hard-currency paths pass the base and multiplied totals to
 * the free coins popup instead of adding money here. The ad path falls back to the base amount if
 * the ad fails. Every claim path marks offline time and inactive happy-hour seconds as consumed,
 * so the same time is not rewarded again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge {
    public class PopupPassiveIncome : Popup {
        public TextMeshProUGUI textMoney;
        public TextMeshProUGUI textDoubleMoney;
        public Button buttonWatchAd;
        public Button buttonWatchUpgradeHC;
        public Button buttonClose;

        private ulong money;
        private bool adManagerSubscribed = false;

        private void OnEnable() {
            SuperSushiMergeGameplayConfig config = GameController.GetInstance().GetGameplayConfig();
            if(config != null) {
                // Each button label is the configured prefix followed by its multiplier. Labels
                // are left unchanged when there is no config.
                buttonWatchAd.GetComponentInChildren<TextMeshProUGUI>().text = config.getButtonsPrefix + EconomyManager.GetInstance().GetWelcomeBackAdMultiplier();
                buttonWatchUpgradeHC.GetComponentInChildren<TextMeshProUGUI>().text = config.getButtonsPrefix + EconomyManager.GetInstance().GetWelcomeBackHardCurrencyMultiplier();
            }
        }

        private void UseDefaultButtonsVisibility(bool defaultVisibility) {
            buttonClose.gameObject.SetActive(defaultVisibility);
        }

        public void Setup(ulong moneyEarned) {
            bool isAdAvailable = AdManager.GetInstance().IsAdAvailable();

            money = moneyEarned;
            textMoney.text = "+" + Utils.FormatNumber(money);
            // The doubled text is always twice the base amount, regardless of the multipliers
            // shown on the buttons.
            textDoubleMoney.text = "+" + Utils.FormatNumber(money * 2);
            textDoubleMoney.gameObject.SetActive(true);
            buttonWatchAd.gameObject.SetActive(isAdAvailable);
            buttonWatchUpgradeHC.gameObject.SetActive(EconomyManager.GetInstance().IsHardCurrencyEnabled());

            // Restores the money text and close button that an earlier AddEarnedMoney call hid.
            UseDefaultElementsVisibility(true);
        }

        public void OnClickButtonClose() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.WelcomeBack, Reg.AdAction.Close);

            // Adds the base amount directly. This method does not hide the popup.
            AddEarnedMoney(money);
        }

        public void OnClickButtonUpgrade() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.WelcomeBack, Reg.AdAction.WatchAd);
            AdManager.GetInstance().ShowAd(OnAdFinished);
        }

        public void OnClickButtonUpgradeHC() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.WelcomeBack, Reg.AdAction.PayWithHC);
            int cost = EconomyManager.GetInstance().GetHardCurrencyPassiveMoneyUpgradeCost();
            // Rewards are granted only when the hard-currency spend succeeds. On success the popup
            // hides itself.
            if(GameController.GetInstance().SpendMoneyHard((ulong)cost, true)) {
                // The free coins popup receives the base amount and the multiplied total, with the
                // product cast to ulong. For example, 1000 at x3 gives 3000.
                PopupsManager.GetInstance().ShowFreeCoinsPopup(money, (ulong)(money * EconomyManager.GetInstance().GetWelcomeBackHardCurrencyMultiplier()));
                OfflineTimer.SetTimeConsumed(true);
                HappyHourManager.GetInstance().SetInactiveSecondsConsumed();
                PopupsManager.GetInstance().HidePopup(this);
            }
        }

        /// <summary>
        /// Hides the money text, close button and both offer buttons before crediting, so the same
        /// earnings cannot be claimed a second time from this popup.
        /// </summary>
        private void AddEarnedMoney(ulong amount) {
            UseDefaultElementsVisibility(false);
            buttonWatchAd.gameObject.SetActive(false);
            buttonWatchUpgradeHC.gameObject.SetActive(false);

            GameController.GetInstance().AddMoney(amount);
            OfflineTimer.SetTimeConsumed(true);
            HappyHourManager.GetInstance().SetInactiveSecondsConsumed();

            Reg.LogEventPassiveIncomeClaimed(new HInt(amount));
        }

        private void UseDefaultElementsVisibility(bool defaultVisibility) {
            UseDefaultTextsVisibility(defaultVisibility);
            UseDefaultButtonsVisibility(defaultVisibility);
        }

        private void UseDefaultTextsVisibility(bool defaultVisibility) {
            textMoney.gameObject.SetActive(defaultVisibility);
        }

        /// <summary>
        /// A failed ad still pays the base amount. Either way the popup is hidden afterwards.
        /// </summary>
        private void OnAdFinished(bool success) {
            if(success) {
                PopupsManager.GetInstance().ShowFreeCoinsPopup(money, (ulong)(money * EconomyManager.GetInstance().GetWelcomeBackAdMultiplier()));
                OfflineTimer.SetTimeConsumed(true);
                HappyHourManager.GetInstance().SetInactiveSecondsConsumed();
            }else {
                AddEarnedMoney(money);
            }

            PopupsManager.GetInstance().HidePopup(this);
        }
    }
}
