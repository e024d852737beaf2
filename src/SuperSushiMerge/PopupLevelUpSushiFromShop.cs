/*
 * Offers to raise a shop-bought sushi box by a few tiers, paid by ad or hard currency. Setup
 * computes how many tiers are on offer from the highest shop tier reachable with the grid's best
 * sushi, then refreshes the before/after display and the buttons. CommenceUpgrade writes the new
 * tier into the box and zeroes the offer, which hides both buttons so the upgrade cannot be bought
 * twice.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge {
    public class PopupLevelUpSushiFromShop : Popup {
        public Image sushiIcon;
        public Image sushiIconUpgraded;
        public TextMeshProUGUI textSushiName;
        public TextMeshProUGUI textSushiNameUpgraded;
        public Button buttonUpgrade;
        public Button buttonUpgradeHard;
        public Image imageBackground;
        public GameObject objectArrows;
        public GameObject labelUpgraded;
        public GameObject regularSushi;
        public Transform rotatingRays;

        private SushiBox targetBox;
        private int tiersToUpgrade = 1;

        private void Update() {
            // The null check is on imageBackground, but the object rotated is rotatingRays.
            if(imageBackground != null) {
                rotatingRays.Rotate(0, 0, -Time.deltaTime * 10f);
            }
        }

        public void Setup(SushiBox box) {
            targetBox = box;

            // The label stays on after an earlier upgrade, so it is cleared for each new box.
            labelUpgraded.SetActive(false);

            UpdateUpgradeInfo();
            UpdateSushiDesc();
            UpdateButtons();
        }

        public void OnClickButtonUpgrade() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.ShopUpgradeSushi, Reg.AdAction.WatchAd);
            AdManager.GetInstance().ShowAd(OnAdFinished);
        }

        public void OnClickButtonUpgradeHardCurrency() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.ShopUpgradeSushi, Reg.AdAction.PayWithHC);
            int cost = EconomyManager.GetInstance().GetHardCurrencySushiUpgradeCost();
            if(GameController.GetInstance().SpendMoneyHard((ulong)cost, true)) {
                CommenceUpgrade();
            }
        }

        public void OnClickClose() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.ShopUpgradeSushi, Reg.AdAction.Close);
        }

        private void OnAdFinished(bool success) {
            if(success) {
                CommenceUpgrade();
            }
        }

        private void UpdateSushiDesc() {
            sushiIcon.overrideSprite = EconomyManager.GetInstance().GetSushiIcon(targetBox.tier);
            textSushiName.text = EconomyManager.GetInstance().GetSushiName(targetBox.tier);
            // The upgraded preview is written only when tiers are on offer. Otherwise the arrows
            // and the regularSushi object are hidden, and the previous preview contents stay as
            // they were.
            if(tiersToUpgrade > 0) {
                sushiIconUpgraded.overrideSprite = EconomyManager.GetInstance().GetSushiIcon(targetBox.tier + tiersToUpgrade);
                textSushiNameUpgraded.text = EconomyManager.GetInstance().GetSushiName(targetBox.tier + tiersToUpgrade);
            }
            objectArrows.SetActive(tiersToUpgrade > 0);

            regularSushi.SetActive(tiersToUpgrade > 0);
        }

        private void UpdateButtons() {
            bool canBeUpgraded = tiersToUpgrade > 0;
            int costHC = EconomyManager.GetInstance().GetHardCurrencySushiUpgradeCost();

            // Unlike the ad button, the hard-currency button also requires that the player can
            // already afford the cost.
            bool hardCurrencyUpgradeAvailable = GameController.GetInstance().HasMoneyHard((ulong)costHC) && canBeUpgraded && EconomyManager.GetInstance().IsHardCurrencyEnabled();
            buttonUpgrade.gameObject.SetActive(canBeUpgraded && AdManager.GetInstance().IsAdAvailable());
            buttonUpgradeHard.gameObject.SetActive(hardCurrencyUpgradeAvailable);
        }

        private void UpdateUpgradeInfo() {
            int currentSlotMaxTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int currentMaxShopTier = EconomyManager.GetInstance().GetMaxShopTier(currentSlotMaxTier);
            // Worked example: max shop tier 8, box tier 5 and an advance of 2 give min(3, 2) = 2.
            // A box at tier 9 gives -1, which is clamped to 0 below.
            tiersToUpgrade = Mathf.Min(currentMaxShopTier - targetBox.tier, EconomyManager.GetInstance().GetUpgradeOfferTiersAdvance());
            if(tiersToUpgrade < 0) {
                tiersToUpgrade = 0;
            }
        }

        private void CommenceUpgrade() {
            // The tier is changed directly on the SushiBox passed to Setup.
            targetBox.tier += tiersToUpgrade;
            // Zeroing the offer makes UpdateButtons hide both buttons and makes UpdateSushiDesc
            // hide the arrows.
            tiersToUpgrade = 0;

            UpdateButtons();
            UpdateSushiDesc();
            labelUpgraded.SetActive(true);
        }
    }
}
