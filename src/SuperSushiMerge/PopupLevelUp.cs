/*
 * Each time it is shown, compares the grid and belt slot counts for the current level with those
 * for the previous level. It shows each "more slots" text only when that count grew, so 12 slots
 * at this level versus 10 before shows the grid text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge {
    public class PopupLevelUp : Popup {
        public Text textMoreGridSlots;
        public Text textMoreBeltSlots;

        private void OnEnable() {
            int level = GameController.GetInstance().GetLevel();
            int numGridSlots = EconomyManager.GetInstance().GetSlotsAvailableForLevel(level) - EconomyManager.GetInstance().GetSlotsAvailableForLevel(level - 1);
            int numBeltSlots = EconomyManager.GetInstance().GetBeltSlotsAvailableForLevel(level) - EconomyManager.GetInstance().GetBeltSlotsAvailableForLevel(level - 1);
            textMoreGridSlots.gameObject.SetActive(numGridSlots > 0);
            textMoreBeltSlots.gameObject.SetActive(numBeltSlots > 0);
        }
    }
}
