/*
 * A coin-bag popup that offers a base amount or a multiplied one. Setup stores the amount.
 * OnEnable refreshes the multiplier labels and shows the ad and hard-currency buttons only when
 * those options are available. Claiming grants the base amount. A successful ad or hard-currency
 * payment opens the free-coins popup, counting from the base amount to the multiplied one. A
 * failed ad grants the base amount. Each click first logs an offer event through Reg, and the
 * popup hides itself on every path except a failed hard-currency payment.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
    public class PopupCoinsBag : Popup
    {
        public TextMeshProUGUI textCoins;

        [SerializeField] private Button buttonWatchAd;
        [SerializeField] private Button buttonUpgradeHC;
        [SerializeField] private TextMeshProUGUI upgradeButtonText;
        [SerializeField] private TextMeshProUGUI upgradeUsingHCButtonText;

        /// <summary>
        /// The base amount set by Setup. Every reward path uses it, either as it is or as the
        /// starting point for the multiplied value.
        /// </summary>
        private ulong money;

        private void OnEnable()
        {
            var config = GameController.GetInstance().GetGameplayConfig();
            var economy = EconomyManager.GetInstance();

            upgradeButtonText.text = config.getButtonsPrefix + economy.GetCoinsBagAdMultiplier();
            upgradeUsingHCButtonText.text = config.getButtonsPrefix + economy.GetCoinsBagHardCurrencyMultiplier();
            buttonWatchAd.gameObject.SetActive(AdManager.GetInstance().IsAdAvailable());
            buttonUpgradeHC.gameObject.SetActive(EconomyManager.GetInstance().IsHardCurrencyEnabled());
        }

        public void Setup(ulong money)
        {
            this.money = money;
            UpdateCoinsText();
        }

        private void UpdateCoinsText()
        {
            if (textCoins != null)
            {
                textCoins.text = "+" + Utils.FormatNumber(money);
            }
        }

        public void OnClickClaim()
        {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.MoneyBag, Reg.AdAction.Close);
            GameController.GetInstance().AddMoney(money);
            PopupsManager.GetInstance().HidePopup(this);
        }

        public void OnClickButtonUpgrade()
        {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.MoneyBag, Reg.AdAction.WatchAd);
            AdManager.GetInstance().ShowAd(OnAdFinished);
        }

        public void OnClickButtonUpgradeHC()
        {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.MoneyBag, Reg.AdAction.PayWithHC);
            var cost = EconomyManager.GetInstance().GetHardCurrencyPassiveMoneyUpgradeCost();
            // If the hard-currency spend fails, the popup stays open and nothing is granted.
            if (GameController.GetInstance().SpendMoneyHard((ulong)cost, true))
            {
                // The free-coins popup counts up from the base amount to the base times the
                // multiplier, cut to a whole ulong: 200 coins with a multiplier of 3 counts from
                // 200 to 600.
                PopupsManager.GetInstance().ShowFreeCoinsPopup(money, (ulong)(money * EconomyManager.GetInstance().GetCoinsBagHardCurrencyMultiplier()));
                PopupsManager.GetInstance().HidePopup(this);
            }
        }

        private void OnAdFinished(bool success)
        {
            if (success)
            {
                PopupsManager.GetInstance().ShowFreeCoinsPopup(money, (ulong)(money * EconomyManager.GetInstance().GetCoinsBagAdMultiplier()));
            }
            else
            {
                // An ad that did not finish still grants the base amount.
                GameController.GetInstance().AddMoney(money);
            }
            PopupsManager.GetInstance().HidePopup(this);
        }
    }
}
