/*
 * Shows the sushi that came out of a gift box and lets the player upgrade it, either by watching
 * an ad or by paying hard currency. Setup stores the target piece, then refreshes its icon and
 * name and decides which upgrade buttons to show. Both payment paths end in CommenceUpgrade, which
 * upgrades the piece and redraws the popup. The popup is re-offered for as long as the piece can
 * still be upgraded. OnEnable resets the headers on every show.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge {
    public class PopupGiftSushiOpened : Popup {
        public Image sushiIcon;
        [SerializeField] private GameObject upgradeButtons;
        public Button buttonUpgrade;
        public Button buttonUpgradeHC;
        public TextMeshProUGUI textSushiName;
        public Image imageBackground;

        [SerializeField] private GameObject mysteryBoxHeaderText;
        [SerializeField] private GameObject sushiUpgradedHeaderText;
        [SerializeField] private GameObject sushiUpgradedAgainHeaderText;

        private SushiPiece targetPiece;

        private void Update() {
            // Turns the background clockwise (negative z) at 10 degrees per second, independent of
            // frame rate.
            imageBackground.transform.Rotate(0, 0, -Time.deltaTime * 10f);
        }

        /// <summary>
        /// PopupsManager calls Setup before activating the popup, so this runs after Setup. It only
        /// touches the headers and leaves the button state that Setup chose.
        /// </summary>
        private void OnEnable() {
            mysteryBoxHeaderText.SetActive(true);
            sushiUpgradedHeaderText.SetActive(false);
            sushiUpgradedAgainHeaderText.SetActive(false);
        }

        public void Setup(SushiPiece sushiPiece) {
            targetPiece = sushiPiece;
            UpdateSushiDesc();
            AdaptButtonsAvailability();
        }

        /// <summary>
        /// Each button appears only if the piece can be upgraded and its payment route is
        /// available. The container is hidden when neither button is showing.
        /// </summary>
        private void AdaptButtonsAvailability() {
            bool canBeUpgraded = targetPiece.CanBeUpgraded();
            buttonUpgrade.gameObject.SetActive(canBeUpgraded && AdManager.GetInstance().IsAdAvailable());
            buttonUpgradeHC.gameObject.SetActive(canBeUpgraded && EconomyManager.GetInstance().IsHardCurrencyEnabled());
            upgradeButtons.SetActive(buttonUpgrade.gameObject.activeSelf || buttonUpgradeHC.gameObject.activeSelf);
        }

        public void OnClickButtonUpgrade() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.MysteryBox, Reg.AdAction.WatchAd);
            AdManager.GetInstance().ShowAd(OnAdFinished);
        }

        public void OnClickButtonUpgradeHardCurrency() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.MysteryBox, Reg.AdAction.PayWithHC);
            int cost = EconomyManager.GetInstance().GetHardCurrencySushiUpgradeCost();
            // The upgrade happens only when SpendMoneyHard reports success. Otherwise nothing
            // changes.
            if(GameController.GetInstance().SpendMoneyHard((ulong)cost, true)) {
                CommenceUpgrade();
            }
        }

        /// <summary>
        /// When the ad is skipped or fails, the popup stays as it is and no upgrade is applied.
        /// </summary>
        private void OnAdFinished(bool success) {
            if(success) {
                CommenceUpgrade();
            }
        }

        private void UpdateSushiDesc() {
            sushiIcon.overrideSprite = EconomyManager.GetInstance().GetSushiIcon(targetPiece.GetTier());
            textSushiName.text = EconomyManager.GetInstance().GetSushiName(targetPiece.GetTier());
        }

        /// <summary>
        /// The piece is upgraded before the UI refresh, so the buttons, icon and name reflect the
        /// new tier. The "upgraded again" header appears only if yet another upgrade is possible.
        /// </summary>
        private void CommenceUpgrade() {
            targetPiece.Upgrade();
            ParticlesManager.GetInstance().PlayFlashParticle(imageBackground.transform.position);

            mysteryBoxHeaderText.SetActive(false);
            sushiUpgradedHeaderText.SetActive(true);

            AdaptButtonsAvailability();
            UpdateSushiDesc();
            bool canBeUpgradedAgain = targetPiece.CanBeUpgraded();
            sushiUpgradedAgainHeaderText.SetActive(canBeUpgradedAgain);
        }

        /// <summary>
        /// This only logs the close. Hiding the popup is not done in this method.
        /// </summary>
        public void OnClickClose() {
            Reg.LogEventCommonAdOffer(Reg.AdOffer.MysteryBox, Reg.AdAction.Close);
        }
    }
}
