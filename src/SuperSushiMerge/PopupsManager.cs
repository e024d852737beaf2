/*
 * Scene-wide singleton that holds every popup in an array indexed by the Type enum's integer
 * values. The specific Show methods fetch a popup's component, call its Setup, then activate both
 * the manager object and the popup, so Setup always runs before that popup's OnEnable.
 * HideAllPopups turns off every popup and the manager itself, then shows a queued nextPopup if one
 * is set.
 */
using UnityEngine;

namespace SuperSushiMerge {
    public class PopupsManager : MonoBehaviour {
        /// <summary>
        /// Member values index popups directly; for example, Shop = 2 reads popups[2]. Inserting or
        /// reordering members shifts every later index, so the inspector array must match this
        /// order.
        /// </summary>
        [System.Serializable]
        public enum Type {
            NoMoreBeltSlots = 0,
            LevelUp,
            Shop,
            NoMoreGridSlots,
            NewSushiDiscovered,
            GiftBoxOpened,
            PassiveIncome,
            FinishTutorial,
            FreeGiftReceived,
            HappyHour,
            FreeCoins,
            ShopMoneyHard,
            PopupLevelUpSushiFromShop,
            PopupUfoOffer,
            BagCoins,
            None,
        }

        /// <summary>
        /// Set in Awake, so GetInstance returns null until this object has awoken.
        /// </summary>
        private static PopupsManager instance;

        public Popup[] popups;
        public Transform slideStartPosition;

        private Popup nextPopup;

        public bool debugToggle;

        public static PopupsManager GetInstance() {
            return instance;
        }

        private void Awake() {
            instance = this;
        }

        /// <summary>
        /// Every popup starts hidden. Because the manager deactivates its own object here, its
        /// Update stops until a popup is shown.
        /// </summary>
        private void Start() {
            HideAllPopups();
        }

        private void Update() {
            // The inspector toggle clears itself, so each tick shows the level-up popup exactly
            // once.
            if(debugToggle) {
                debugToggle = false;
                ShowPopup(Type.LevelUp);
            }
        }

        public void ShowPopup(Type type) {
            ShowPopup(popups[(int)type]);
        }

        public void ShowPopup(Popup popup) {
            // The manager object is reactivated because HideAllPopups turns it off.
            gameObject.SetActive(true);
            popup.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only the given popup is turned off. The manager stays active even when nothing is
        /// visible.
        /// </summary>
        public void HidePopup(Popup popup) {
            popup.gameObject.SetActive(false);
        }

        public void HideAllPopups() {
            for(int i = 0; i < popups.Length; ++i) {
                popups[i].gameObject.SetActive(false);
            }

            gameObject.SetActive(false);
            // Showing the queued popup reactivates the manager just after it was deactivated
            // above.
            if(nextPopup != null) {
                ShowPopup(nextPopup);
                nextPopup = null;
            }
        }

        public bool IsAnyPopupVisible() {
            for(int i = 0; i < popups.Length; ++i) {
                if(popups[i].gameObject.activeSelf) {
                    return true;
                }
            }

            return false;
        }

        public bool IsPopupVisible(Type type) {
            return popups[(int)type].gameObject.activeSelf;
        }

        /// <summary>
        /// When several popups are open, this returns the one with the lowest enum index.
        /// </summary>
        public Popup GetVisiblePopup() {
            for(int i = 0; i < popups.Length; ++i) {
                if(popups[i].gameObject.activeSelf) {
                    return popups[i];
                }
            }

            return null;
        }

        public Popup GetPopup(Type type) {
            return popups[(int)type];
        }

        public void ShowNewSushiDiscoveredPopup(int sushiTier) {
            // Setup runs before activation so the popup's OnEnable sees the new data. The same
            // order is used by every Show method below.
            PopupNewSushiDiscovered popup = popups[(int)Type.NewSushiDiscovered].GetComponent<PopupNewSushiDiscovered>();
            popup.Setup(sushiTier);
            ShowPopup(popup);
        }

        public void ShowGiftBoxOpenedPopup(SushiPiece sushiPiece) {
            PopupGiftSushiOpened popup = popups[(int)Type.GiftBoxOpened].GetComponent<PopupGiftSushiOpened>();
            popup.Setup(sushiPiece);
            ShowPopup(popup);
        }

        public void ShowPassiveIncomePopup(ulong moneyEarned) {
            PopupPassiveIncome popup = popups[(int)Type.PassiveIncome].GetComponent<PopupPassiveIncome>();
            popup.Setup(moneyEarned);
            ShowPopup(popup);
        }

        public void ShowFreeCoinsPopup(ulong initialMoney, ulong targetMoney) {
            PopupFreeCoins popup = popups[(int)Type.FreeCoins].GetComponent<PopupFreeCoins>();
            popup.Setup(initialMoney, targetMoney);
            ShowPopup(popup);
        }

        public void ShowPopupLevelUpSushiFromShop(SushiBox box) {
            PopupLevelUpSushiFromShop popup = popups[(int)Type.PopupLevelUpSushiFromShop].GetComponent<PopupLevelUpSushiFromShop>();
            popup.Setup(box);
            ShowPopup(popup);
        }

        public void ShowPopupUfoOffer(UfoManager.OfferType offerType) {
            PopupUfoOffer popup = popups[(int)Type.PopupUfoOffer].GetComponent<PopupUfoOffer>();
            popup.Setup(offerType);
            ShowPopup(popup);
        }

        internal void ShowCoinsBagPopup() {
            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int maxShopTier = EconomyManager.GetInstance().GetMaxShopTier(maxSushiTier);
            // This uses the same base as the shop's free-coins amount, scaled by a fraction and
            // cast to ulong. For example, 6000 at 0.5 gives 3000.
            ulong sushiValue = (ulong)EconomyManager.GetInstance().GetSushiValuePerSecond(maxShopTier) * EconomyManager.GetInstance().GetShopFreeCoinsMultiplier();

            ulong value = (ulong)(sushiValue * EconomyManager.GetInstance().GetCoinsBagScaledValueFraction());

            PopupCoinsBag popup = popups[(int)Type.BagCoins].GetComponent<PopupCoinsBag>();
            popup.Setup(value);
            ShowPopup(popup);
        }
    }
}
