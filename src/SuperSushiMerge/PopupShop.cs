/*
 * Soft-currency shop with one ShopItem per sushi tier, created once on first show. Each OnEnable
 * recomputes which items can be bought and which are visible, marks one item as the ad offer,
 * scrolls near the last buyable item, resets discounts and refreshes the free coins panel. Update
 * keeps the money text, the tutorial-gated close buttons, the gift box panel and the tutorial hand
 * in sync. activeShopItems is rebuilt on each show and exposed through GetActiveItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge {
    public class PopupShop : Popup {
        public GameObject shopItemPrefab;
        public Transform scrollboxContent;
        public TextMeshProUGUI textMoney;
        public Button buttonClose;
        public Button buttonBackgroundClose;
        public Transform buttonCloseHintPosition;
        public GameObject panelGiftBox;
        public GameObject panelFreeCoinsAd;
        public TextMeshProUGUI textFreeCoinsValue;
        public TutorialHand tutorialHand;

        private List<ShopItem> items;
        /// <summary>
        /// Holds the items that are both visible and buyable, in tier order. Index 0 is where the
        /// tutorial hand points.
        /// </summary>
        private List<ShopItem> activeShopItems = new List<ShopItem>();

        private void OnEnable() {
            InitIfNeeded();

            int slotTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int minShopTier = EconomyManager.GetInstance().GetMinShopTier(slotTier);
            int maxShopTier = EconomyManager.GetInstance().GetMaxShopTier(slotTier);
            int maxSushiTier = EconomyManager.GetInstance().GetMaxSushiTier();
            int absoluteMaxShopTier = EconomyManager.GetInstance().GetMaxShopTier(maxSushiTier);
            int index = 0;
            activeShopItems.Clear();
            for(int i = 0; i < items.Count; ++i) {
                // An item can be bought only if it has a positive price and its tier is within the
                // max shop tier for the grid's best sushi.
                bool itemEnabled = items[i].GetPrice() > 0 && (items[i].GetTier() <= maxShopTier);
                items[i].SetEnabled(itemEnabled);
                items[i].SetAdEnabled(false);
                if(itemEnabled) {
                    // index ends up at the last buyable item, whether or not that item is visible.
                    index = i;
                }
                items[i].gameObject.SetActive(true);
                // An item is hidden below the current min shop tier or above the shop tier
                // reachable with the top sushi tier overall.
                if(items[i].GetTier() < minShopTier || items[i].GetTier() > absoluteMaxShopTier) {
                    items[i].gameObject.SetActive(false);
                }

                if(items[i].gameObject.activeSelf && itemEnabled) {
                    activeShopItems.Add(items[i]);
                }
            }

            // The ad offer goes on the second-to-last active item, so with 5 active items it lands
            // on index 3. If the unlock check fails, every item keeps the false set earlier.
            if(activeShopItems.Count > 1 && AdManager.GetInstance().IsAdAvailable()) {
                for(int i = 0; i < activeShopItems.Count; i++) {
                    activeShopItems[i].SetAdEnabled(i == activeShopItems.Count - 2 && IsItemForAdActive());
                }
            }

            // The scroll offset puts the last buyable item about three rows below the top. For
            // example, index 7 with 200-unit rows gives 800, and any index of 3 or less clamps to
            // 0. The height comes from items[0], so all rows are treated as the same height.
            float itemHeight = items[0].GetComponent<RectTransform>().sizeDelta.y;
            Vector3 scrollboxTargetPos = scrollboxContent.transform.localPosition;
            scrollboxTargetPos.y = (index - 3) * itemHeight;
            if(scrollboxTargetPos.y < 0) {
                scrollboxTargetPos.y = 0;
            }
            scrollboxContent.transform.localPosition = scrollboxTargetPos;

            ResetDiscounts();
            UpdateFreeCoinsPanel();

            // The hand starts hidden. Update decides from the tutorial step whether to show it.
            tutorialHand.ShowScaling(Vector3.zero);
            tutorialHand.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unlocks once the grid's best sushi reaches the configured tier, or once the tutorial is
        /// done if the config unlocks all features after it. IsGiftBoxUnlocked and
        /// IsFreeCoinsAdUnlocked follow the same rule with their own tiers.
        /// </summary>
        private bool IsItemForAdActive() {
            EconomyManager economy = EconomyManager.GetInstance();
            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int unlockTier = economy.GetItemForAdUnlockTier();
            bool unlockedAfterTutorial = economy.ShouldUnlockAllFeaturesAfterTutorial() && TutorialManager.GetInstance().IsTutorialCompleted();
            return (maxSushiTier >= unlockTier || unlockedAfterTutorial);
        }

        private void Update() {
            textMoney.text = string.Empty + GameController.GetInstance().GetMoneyText();

            TutorialManager.Step step = TutorialManager.GetInstance().GetCurrentStep();
            if(buttonClose != null) {
                // Both close controls stay off until the tutorial has reached the CloseShop step.
                buttonClose.gameObject.SetActive(TutorialManager.GetInstance().IsCompletedOrAtStep(TutorialManager.Step.CloseShop));
            }

            if(buttonBackgroundClose != null) {
                buttonBackgroundClose.enabled = TutorialManager.GetInstance().IsCompletedOrAtStep(TutorialManager.Step.CloseShop);
            }

            if(panelGiftBox != null) {
                panelGiftBox.SetActive(IsGiftBoxUnlocked());
            }

            // The rotation is reset every frame, so the 190-degree tilt applies only during the
            // CloseShop step.
            tutorialHand.transform.rotation = Quaternion.identity;
            if(step == TutorialManager.Step.OpenShop || step == TutorialManager.Step.BuySushiFromShop) {
                // Parenting the hand to the scroll content makes it scroll with the first item's
                // buy button. This requires activeShopItems to be non-empty during these steps.
                tutorialHand.transform.SetParent(scrollboxContent);
                tutorialHand.gameObject.SetActive(true);
                tutorialHand.transform.position = activeShopItems[0].buttonBuy.transform.position;
            }else if(step == TutorialManager.Step.CloseShop) {
                tutorialHand.transform.SetParent(transform);
                tutorialHand.gameObject.SetActive(true);
                tutorialHand.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 190));
                tutorialHand.transform.position = buttonCloseHintPosition.position;
            }else {
                tutorialHand.gameObject.SetActive(false);
            }
        }

        private bool IsGiftBoxUnlocked() {
            EconomyManager economy = EconomyManager.GetInstance();
            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int unlockTier = economy.GetGiftBoxUnlockTier();
            bool unlockedAfterTutorial = economy.ShouldUnlockAllFeaturesAfterTutorial() && TutorialManager.GetInstance().IsTutorialCompleted();
            return (maxSushiTier >= unlockTier || unlockedAfterTutorial);
        }

        private void InitIfNeeded() {
            if(items != null) {
                return;
            }
            items = new List<ShopItem>();
            // Creates one item per tier from 0 up to the max sushi tier minus one. Init receives
            // that tier index.
            for(int i = 0; i < EconomyManager.GetInstance().GetMaxSushiTier(); ++i) {
                GameObject shopItemObject = Instantiate(shopItemPrefab, Vector3.zero, Quaternion.identity, scrollboxContent);
                ShopItem shopItem = shopItemObject.GetComponent<ShopItem>();
                shopItem.Init(i, this);
                items.Add(shopItem);
            }

            // UI children render in sibling order, so as the last sibling the hand draws over
            // every item.
            tutorialHand.transform.SetAsLastSibling();
        }

        private void UpdateFreeCoinsPanel() {
            if(panelFreeCoinsAd == null) {
                return;
            }

            bool adAvailable = AdManager.GetInstance().IsAdAvailable();
            panelFreeCoinsAd.SetActive(adAvailable && IsFreeCoinsAdUnlocked());
            // The amount text is refreshed even while the panel is hidden.
            textFreeCoinsValue.text = "+" + Utils.FormatNumber(GetCoinsForAdAmount());
        }

        private bool IsFreeCoinsAdUnlocked() {
            EconomyManager economy = EconomyManager.GetInstance();
            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int unlockTier = economy.GetFreeCoinsAdUnlockTier();
            bool unlockedAfterTutorial = economy.ShouldUnlockAllFeaturesAfterTutorial() && TutorialManager.GetInstance().IsTutorialCompleted();
            return (maxSushiTier >= unlockTier || unlockedAfterTutorial);
        }

        public void OnClickWatchFreeCoinsAd() {
            if(AdManager.GetInstance().IsAdAvailable()) {
                Reg.LogEventCommonAdOffer(Reg.AdOffer.ShopFreeCoins, Reg.AdAction.WatchAd);
                AdManager.GetInstance().ShowAd(OnFreeCoinsAdFinished);
            }
        }

        private void OnFreeCoinsAdFinished(bool success) {
            if(success) {
                ulong coinsAmount = GetCoinsForAdAmount();
                // The same value is passed as both start and target, so this reward has no
                // multiplier.
                PopupsManager.GetInstance().ShowFreeCoinsPopup(coinsAmount, coinsAmount);
                UpdateFreeCoinsPanel();
            }
        }

        private ulong GetCoinsForAdAmount() {
            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int maxShopTier = EconomyManager.GetInstance().GetMaxShopTier(maxSushiTier);
            // The per-second value of the highest reachable shop tier is cast to ulong, then
            // multiplied. For example, 50 per second times 120 gives 6000.
            return (ulong)EconomyManager.GetInstance().GetSushiValuePerSecond(maxShopTier) * EconomyManager.GetInstance().GetShopFreeCoinsMultiplier();
        }

        public void ResetDiscounts() {
            for(int i = 0; i < items.Count; ++i) {
                items[i].ResetDiscount();
            }
        }

        public List<ShopItem> GetActiveItems() { return activeShopItems; }
    }
}
