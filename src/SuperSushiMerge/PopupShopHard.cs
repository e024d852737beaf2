/*
 * Hard-currency shop. On first show it collects every ShopItemHardCurrency under the scroll
 * content, including inactive ones, and initializes each once with this popup. Update shows the
 * hard-currency balance every frame.
 */
using TMPro;
using UnityEngine;

namespace SuperSushiMerge {
    public class PopupShopHard : Popup {
        public GameObject itemPrefab;
        public Transform scrollboxContent;
        public TextMeshProUGUI textMoney;

        private ShopItemHardCurrency[] items;

        private void OnEnable() {
            InitIfNeeded();
        }

        private void Update() {
            textMoney.text = "" + Utils.FormatNumber(GameController.GetInstance().GetMoneyHard());
        }

        private void InitIfNeeded() {
            if (items == null) {
                items = scrollboxContent.GetComponentsInChildren<ShopItemHardCurrency>(true);
                for(int i = 0; i < items.Length; ++i) {
                    items[i].Init(this);
                }
            }
        }
    }
}
