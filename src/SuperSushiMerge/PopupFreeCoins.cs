/*
 * A reward popup that animates a coin counter from an initial amount up to a target, then grants
 * the target on claim. Enabling the object starts the counting coroutine, which reads the amounts
 * at that moment, so Setup needs to run before the popup is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
    public class PopupFreeCoins : Popup
    {
        [SerializeField]
        private float bumpingTime;
        [SerializeField]
        private float bumpingSteps;

        public TextMeshProUGUI textCoins;
               
        private ulong money;
        private ulong initialMoney;
        private ulong targetMoney;
                     
        private void OnEnable()
        {
            StartCoroutine(BumpMoneyCounter());
        }

        public void Setup(ulong initialMoney, ulong targetMoney)
        {          
            this.initialMoney = initialMoney;
            this.targetMoney = targetMoney;
            this.money = initialMoney;
            UpdateCoinsText();            
        }

        private void UpdateCoinsText()
        {
            if (textCoins != null)
            {
                textCoins.text = "+" + Utils.FormatNumber(money);
            }
        }

        private IEnumerator BumpMoneyCounter()
        {
            // With nothing to count, the text set by Setup stays as it is.
            if (money == targetMoney)
            {
                yield break;
            }

            // Splits the animation into equal steps. From 200 to 600 in 4 steps over 1 s, each
            // step waits 0.25 s and adds 100, showing 200, 300, 400 and 500.
            var bumpMoneyDelay = new WaitForSeconds(bumpingTime / bumpingSteps);
            var bumpingValue = (targetMoney - initialMoney) / bumpingSteps;
            // Step 0 shows the initial amount, so the loop never reaches the target itself;
            // FinishBumpingMoneyAnimation sets the exact final value.
            for (var bumpingStep = 0; bumpingStep < bumpingSteps; bumpingStep++)
            {
                money = (ulong)(initialMoney + bumpingStep * bumpingValue);
                UpdateCoinsText();
                yield return bumpMoneyDelay;
            }

            FinishBumpingMoneyAnimation();
        }

        private void FinishBumpingMoneyAnimation()
        {
            money = targetMoney;
            UpdateCoinsText();
        }

        public void OnClickClaim()
        {
            // Grants the full target even if the counter is still animating.
            GameController.GetInstance().AddMoney(targetMoney);
            PopupsManager.GetInstance().HidePopup(this);
        }
    }
}
