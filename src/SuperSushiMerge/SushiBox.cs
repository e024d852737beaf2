/*
 * A tappable box that sits in a slot and turns into a sushi piece of its stored tier when opened.
 * During the tutorial a tap counts only on the box-related steps. An opened box frees its slot,
 * spawns a piece into that slot through GameController, and then destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperSushiMerge
{
	public class SushiBox : Slotable, IPointerClickHandler
	{
		public enum Type
		{
			Regular,
			Premium,
			Golden
		}

		public int tier;
		public Sprite[] typesSprites;
		/// <summary>
		/// Selects the sprite in SetType by enum order: Regular 0, Premium 1, Golden 2.
		/// </summary>
		private Type type;

		public void OnPointerClick(PointerEventData pointerEventData)
		{
			TutorialManager.Step currentStep = TutorialManager.GetInstance().GetCurrentStep();
			bool tutorialCompleted =  TutorialManager.GetInstance().IsTutorialCompleted();
			// During the tutorial only the box-related steps allow opening.
			bool tutorialStepOK = currentStep == TutorialManager.Step.TapBox || currentStep == TutorialManager.Step.GenerateBoxes || currentStep == TutorialManager.Step.TapGeneratedBox1 || currentStep == TutorialManager.Step.TapGeneratedBox2;

			if(!tutorialCompleted && !tutorialStepOK)
				return;

			// Kept in a local so the piece can be spawned into the slot the box is leaving.
			Slot slot = parentSlot;
			FreeFromParentSlot();

			SushiPiece newSushi = GameController.GetInstance().SpawnSushi(slot);
			newSushi.SetTier(tier);

			ParticlesManager.GetInstance().PlayFlashParticle(transform.position);

			if(type == Type.Premium)
			{
				PopupsManager.GetInstance().ShowGiftBoxOpenedPopup(newSushi);
			}

			// Tweens on this transform are removed before Destroy.
			TweenManager.GetInstance().RemoveTweensFromTransform(transform, false);

			TutorialManager.GetInstance().HideAllHints();
			Destroy(gameObject);
		}

		public Type GetBoxType()
		{
			return type;
		}

		public void SetType(Type newType)
		{
			type = newType;

			Image image = GetComponent<Image>();
			image.overrideSprite = typesSprites[(int)type];
		}

		/// <summary>
		/// Compares the shop cap for the current highest grid tier with the box tier after
		/// upgrading: a tier-2 box with tiersToUpgrade 1 needs a shop cap of at least 3.
		/// </summary>
		public bool CanBeUpgraded(int tiersToUpgrade = 1)
		{
			int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
			return EconomyManager.GetInstance().GetMaxShopTier(maxSushiTier) >= tier + tiersToUpgrade;
		}
	}
}
