/*
 * Drives the tap-to-generate button. clickProgress fills slowly by itself and through taps, and
 * when it reaches 1 GameController spawns a sushi box, or a surprise box after enough boxes. Each
 * frame Update reads the tutorial step and whether a spawn slot is free, then updates the message,
 * the progress images and the remaining-taps counter, and pulses the counter when the tap count
 * changes. Taps are refused with a popup until the tutorial reaches box generation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge
{
	public class ButtonSushi : MonoBehaviour
	{
		public int clicksRequired = 10;
		public float counterIncrementSpeed = 0.5f;
		public TextMeshProUGUI textClicksCounter;
		public TextMeshProUGUI textMessage;
		public GameObject clickCounterObject;
		public Image imageProgress;
		public Image imageClickCounter;
		public Transform centerPosition;

		float clickProgress;
		float counterScale = 1f;
		bool slotsGridFull;
		int sushisGeneratedCount = 0;
		int lastClickCount = 0;

		void Update ()
		{
			TutorialManager.Step currentTutorialStep = TutorialManager.GetInstance ().GetCurrentStep ();
			bool isTutorialCompleted = TutorialManager.GetInstance ().IsTutorialCompleted ();
			clickCounterObject.SetActive (isTutorialCompleted || currentTutorialStep == TutorialManager.Step.GenerateBoxes);

			slotsGridFull = !GameController.GetInstance ().IsSpawnSlotAvailable ();
			if (!slotsGridFull) {

				if (currentTutorialStep == TutorialManager.Step.Finished || currentTutorialStep == TutorialManager.Step.GenerateBoxes) {
					SetMessage ("Tap");
				}
				else {
					SetMessage (string.Empty);
				}

				if (isTutorialCompleted || currentTutorialStep == TutorialManager.Step.GenerateBoxes) {
					// Passive fill: with clicksRequired 10 and speed 0.5 this adds 0.05 per
					// second, so a full bar takes 20 seconds without taps.
					clickProgress += Time.deltaTime * counterIncrementSpeed / clicksRequired;
				}
			}
			else {
				SetMessage ("Full");
				clickProgress = 0;
			}

			if (clickProgress >= 1) {
				if (!slotsGridFull) {
					if (GameController.GetInstance ().AreGiftBoxesUnlocked ()) {
						sushisGeneratedCount++;
					}

					// sushisGeneratedCount only grows once gift boxes are unlocked, so before then
					// every full bar spawns a normal box.
					if (sushisGeneratedCount >= EconomyManager.GetInstance ().GetSupriseBoxFrequency ()) {
						sushisGeneratedCount = 0;
						GameController.GetInstance ().SpawnSupriseBox ();
					}
					else {
						GameController.GetInstance ().SpawnMinTierSushiBox ();
					}

					clickProgress = 0;
				}
				else {			//we have to wait for space to generate a box!
					clickProgress = 1;
				}			
			}
				

			imageProgress.fillAmount = clickProgress;
			float partClickProgress = clickProgress * 10;
			// The small image shows progress within the current tenth, e.g. progress 0.47 gives
			// 4.7 and a fill of 0.7.
			imageClickCounter.fillAmount = partClickProgress - Mathf.Floor (partClickProgress);

			int clicksCount = (int)(clicksRequired * clickProgress);
			if (slotsGridFull) {
			
				textClicksCounter.text = "0";
			}
			else {
				textClicksCounter.text = "" + (clicksRequired - clicksCount);
			}

			if (clicksCount != lastClickCount) {
				counterScale = 1.25f;
			}

			counterScale = Mathf.Lerp (counterScale, 1f, Time.deltaTime * 5f);
			textClicksCounter.transform.localScale = new Vector3 (counterScale, counterScale, counterScale);

			lastClickCount = clicksCount;
		}

		public void AddClick ()
		{
		
			var currentStep = TutorialManager.GetInstance ().GetCurrentStep ();
			if (currentStep != TutorialManager.Step.Finished && currentStep != TutorialManager.Step.GenerateBoxes) {
				PopupsManager.GetInstance ().ShowPopup (PopupsManager.Type.FinishTutorial);
				return;
			}

			clickProgress += 1f / clicksRequired;

			float clickProgressPart = clickProgress * 10;
			// Snaps progress down to a tenth, dropping the passive fill: 0.37 plus 0.1 gives 0.47,
			// which becomes 0.4.
			clickProgress -= (clickProgressPart - Mathf.Floor (clickProgressPart)) / 10;
		}

		void SetMessage (string text)
		{
			if (textMessage != null) {
				textMessage.text = text;
			}
		}

		public Vector3 GetCenterPosition ()
		{
			return centerPosition.position;
		}
	}
}
