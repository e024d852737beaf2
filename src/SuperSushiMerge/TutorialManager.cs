/*
 * Runs a step-by-step onboarding that reads the board state every frame rather than storing
 * progress. DetermineCurrentStep infers the step from counts of sushis, boxes, tiers, belt items
 * and shop visibility. SetupStep then places the tutorial hand, but only when the step or substep
 * has changed. Once the tutorial is finished, UpdateHints shows delayed hand hints instead.
 * Completion is kept in PlayerPrefs, and the public queries re-run DetermineCurrentStep, so
 * calling them can change the step, spawn a box or write the finished flag.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class TutorialManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; GetInstance returns null until an instance has woken.
		/// </summary>
		private static TutorialManager instance;

		/// <summary>
		/// Hints chosen by UpdateHints after the tutorial; None means no hint applies this frame.
		/// </summary>
		public enum HintType
		{
			PutOnBelt,
			Merge,
			Remove,
			BringBackFromBelt,
			OpenBox,
			None,
		}

		/// <summary>
		/// Order matters: IsBeltMovementEnabled compares with &gt;=, so every step declared before
		/// DragSushiOnBelt keeps the belt still, and Finished, being last, enables it.
		/// </summary>
		public enum Step
		{
			TapBox,
			MergeTier1sFirst,
			GenerateBoxes,
			TapGeneratedBox1,
			TapGeneratedBox2,
			MergeTier1sSecond,
			MergeTier2s,
			DragSushiOnBelt,
			WaitForIncome,
			OpenShop,
			BuySushiFromShop,
			CloseShop,
			Finished,
		}

		public TutorialHand tutorialHand;
		/// <summary>
		/// Seconds a hint must keep applying before the hand appears.
		/// </summary>
		public float hintsAppearDelay = 3;
		/// <summary>
		/// Grows only while a hint applies and the delay is not yet reached, and is zeroed only by
		/// HideAllHints. Once a hint is shown, no new hint appears until HideAllHints runs.
		/// </summary>
		float handTimer;
		/// <summary>
		/// Starts different from currentStep so the first SetupStep after an unfinished check logs
		/// and sets up the step. If prefs already mark the tutorial finished, both values are
		/// Finished with substep 0, and SetupStep does nothing.
		/// </summary>
		Step previousStep = Step.Finished;
		Step currentStep = Step.TapBox;
		/// <summary>
		/// Bumped by RefreshTutorialIfNeeded to force SetupStep to redo the same step.
		/// </summary>
		int currentSubstep = 0;

		public static TutorialManager GetInstance()
		{
			return instance;
		}

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Order matters: the step is inferred before the hand is set up, and hints run only after
		/// the tutorial is finished.
		/// </summary>
		void Update()
		{
			DetermineCurrentStep();

			SetupStep();

			if (currentStep == Step.Finished)
			{
				UpdateHints();
			}
		}

		/// <summary>
		/// Picks one hint in priority order: open a box, then remove a piece when the player is
		/// stuck, then merge, then put a piece on the belt.
		/// </summary>
		void UpdateHints()
		{
			var hint = HintType.None;

			var highestSushi = SlotsManager.GetInstance().GetHighestSushiThatsNotOnBelt();
			var mergeableSushis = SlotsManager.GetInstance().GetMergableSushisPair();
			var box = SlotsManager.GetInstance().GetFirstBox();

			SushiPiece sushiOnBelt = null;

			bool shopOpen = PopupsManager.GetInstance().IsPopupVisible(PopupsManager.Type.Shop);
			// HideAllHints zeroes handTimer, so while the shop stays open the delay restarts every
			// frame, and a delay longer than one frame never completes. The hint is still chosen
			// below.
			if (shopOpen)
			{
				HideAllHints();
			}


			if (box != null)
			{
				hint = HintType.OpenBox;
			}
			else if (highestSushi != null && SlotsManager.GetInstance().IsPlayerStuck())
			{
				hint = HintType.Remove;
			}
			else if (mergeableSushis != null)
			{
				// When only one piece of the pair is on the belt, sushiOnBelt is that piece; when
				// both are, it is the first.
				bool bothOnBelt = mergeableSushis[0].IsOnBelt() && mergeableSushis[1].IsOnBelt();
				if (mergeableSushis[0].IsOnBelt())
				{
					sushiOnBelt = mergeableSushis[0];
				}
				else if (mergeableSushis[1].IsOnBelt())
				{
					sushiOnBelt = mergeableSushis[1];
				}
				// Two belt pieces are hinted as bring-back-from-belt on the first piece; otherwise
				// the hand shows a merge.
				hint = bothOnBelt ? HintType.BringBackFromBelt : HintType.Merge;
			}
			else if (highestSushi != null && ConveyorBelt.GetInstance().CanAddItem())
			{
				hint = HintType.PutOnBelt;
			}

			// The timer is not reset when the hint drops to None, so earlier progress carries
			// over. The hand appears on the frame the timer crosses the delay; for example, a
			// delay of 3 at 60 fps takes about 180 applicable frames.
			if (hint != HintType.None && handTimer < hintsAppearDelay)
			{
				handTimer += Time.deltaTime;
				if (handTimer >= hintsAppearDelay)
				{
					switch (hint)
					{
						case HintType.OpenBox:
							{
								tutorialHand.ShowScaling(box.transform.position);
							}
							break;
						case HintType.PutOnBelt:
							{
								tutorialHand.Show(highestSushi.transform.position, ConveyorBelt.GetInstance().GetFreeSlotPosition(), 1.5f);
							}
							break;
						case HintType.Merge:
							{
								// Drags from the piece that is off the belt onto the piece that is
								// on it.
								if (mergeableSushis[0].IsOnBelt())
								{
									tutorialHand.Show(mergeableSushis[1].transform.position, mergeableSushis[0].transform.position, 1.5f);
								}
								else
								{
									tutorialHand.Show(mergeableSushis[0].transform.position, mergeableSushis[1].transform.position, 1.5f);
								}
							}
							break;
						case HintType.Remove:
							{
								// Uses the highest piece overall, which may be on the belt, rather
								// than highestSushi. A piece on the belt gets a tap cue; any other
								// piece is dragged to the trash bin.
								var sushi = SlotsManager.GetInstance().GetHighestSushi();
								if (sushi.IsOnBelt())
								{
									tutorialHand.ShowScaling(sushi.transform.position);
								}
								else
								{
									tutorialHand.Show(sushi.transform.position, TrashBin.GetInstance().transform.position, 1.5f);
								}
							}
							break;
						case HintType.BringBackFromBelt:
							{
								tutorialHand.ShowScaling(sushiOnBelt.transform.position);
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Does nothing during the tutorial, so it cannot hide the tutorial's own hand. After the
		/// tutorial it also zeroes handTimer, so the next hint waits the full delay again.
		/// </summary>
		public void HideAllHints()
		{
			if (IsTutorialCompleted() == false)
			{
				return;
			}
			tutorialHand.Hide();
			handTimer = 0;
		}

		public bool IsTutorialCompleted()
		{
			DetermineCurrentStep();
			return currentStep == Step.Finished;
		}

		public Step GetCurrentStep()
		{
			DetermineCurrentStep();
			return currentStep;
		}

		public bool IsCompletedOrAtStep(Step step)
		{
			DetermineCurrentStep();
			return currentStep == Step.Finished || currentStep == step;
		}

		/// <summary>
		/// Reads the cached step without re-evaluating it, so the result reflects the last
		/// DetermineCurrentStep call.
		/// </summary>
		public bool IsBeltMovementEnabled()
		{
			return currentStep >= Step.DragSushiOnBelt;
		}
		
		/// <summary>
		/// Tests board patterns from the latest step back to the earliest, and the first match
		/// wins. A board that matches no pattern marks the tutorial finished permanently, so any
		/// unexpected state ends the tutorial.
		/// </summary>
		private void DetermineCurrentStep()
		{
			// A missing key reads as 0, which means the tutorial is not finished.
			if (PlayerPrefs.GetInt(Reg.PREFS_KEY_TUTORIAL_FINISHED) != 0)
			{
				currentStep = Step.Finished;
				return;
			}

			var boxesNum = SlotsManager.GetInstance().GetBoxesNum();
			var sushisNum = SlotsManager.GetInstance().GetSushisNum();
			var maxTier = SlotsManager.GetInstance().GetMaxSushiTier();
			var tier0Num = SlotsManager.GetInstance().GetSushisNum(0);
			var tier1Num = SlotsManager.GetInstance().GetSushisNum(1);
			var itemsOnBelt = ConveyorBelt.GetInstance().GetItemsNum();
			var atLeastOneItemAddedEver = ConveyorBelt.GetInstance().WasAtLeastOneItemAddedEver();
			var anyIncomeGenerated = ConveyorBelt.GetInstance().WasAnyIncomeGenerated();
			bool shopOpen = PopupsManager.GetInstance().IsPopupVisible(PopupsManager.Type.Shop);

			// Tested before BuySushiFromShop: with the shop open, one box on the board separates
			// closing the shop from buying.
			if (shopOpen && sushisNum == 1 && boxesNum == 1 && maxTier == 2 && itemsOnBelt == 1)
			{
				currentStep = Step.CloseShop;
				return;
			}
			
			if (shopOpen && sushisNum == 1 && boxesNum == 0 && maxTier == 2 && itemsOnBelt == 1 && anyIncomeGenerated)
			{
				currentStep = Step.BuySushiFromShop;
				return;
			}
			
			if (sushisNum == 1 && boxesNum == 0 && maxTier == 2 && itemsOnBelt == 1 && anyIncomeGenerated)
			{
				currentStep = Step.OpenShop;
				return;
			}
			
			if (sushisNum == 1 && boxesNum == 0 && maxTier == 2 && itemsOnBelt == 1 && !anyIncomeGenerated)
			{
				currentStep = Step.WaitForIncome;
				return;
			}

			if (sushisNum == 1 && boxesNum == 0 && maxTier == 2 && itemsOnBelt == 0)
			{
				currentStep = Step.DragSushiOnBelt;
				return;
			}

			// Two pieces of tier index 1 with nothing else to merge; merging them reaches tier
			// index 2, which the belt and shop checks above expect.
			if (tier1Num == 2 && boxesNum == 0 && maxTier == 1 && itemsOnBelt == 0)
			{
				currentStep = Step.MergeTier2s;
				return;
			}

			// Three pieces with max tier 1 means one tier-1 piece and two tier-0 pieces, which
			// SetupStep pairs for the merge.
			if (sushisNum == 3 && boxesNum == 0 && maxTier == 1 && itemsOnBelt == 0)
			{
				currentStep = Step.MergeTier1sSecond;
				return;
			}

			if (sushisNum == 2 && maxTier == 1 && boxesNum == 1 && itemsOnBelt == 0)
			{
				currentStep = Step.TapGeneratedBox2;
				return;
			}

			if (sushisNum == 1 && maxTier == 1 && boxesNum == 2 && itemsOnBelt == 0)
			{
				currentStep = Step.TapGeneratedBox1;
				return;
			}

			// Reached after the first merge and before both generated boxes exist; the more
			// specific box counts are tested above.
			if (sushisNum == 1 || sushisNum == 2)
			{
				if (maxTier == 1 && boxesNum < 2 && itemsOnBelt == 0)
				{
					currentStep = Step.GenerateBoxes;
					return;
				}
			}
			if (sushisNum == 2 && boxesNum == 0 && maxTier == 0 && itemsOnBelt == 0)
			{
				currentStep = Step.MergeTier1sFirst;
				return;
			}

			// Example: with no sushis and no boxes, and GetMaxSushiTier returning 0 or less, a box
			// is spawned. On later frames boxesNum is above 0, so the next check keeps TapBox.
			// SetupStep(1) sets substep 1, and Update's following SetupStep() with substep 0 then
			// differs again, so the hand is placed a second time.
			if (sushisNum < 2 && boxesNum == 0 && maxTier <= 0)
			{
				currentStep = Step.TapBox;
				GameController.GetInstance().SpawnMinTierSushiBox();
				SetupStep(1);
				return;
			}

			if (maxTier <= 0 && boxesNum > 0)
			{
				currentStep = Step.TapBox;
				return;
			}

			// Fallback for every unmatched board; it also persists completion.
			currentStep = Step.Finished;
			PlayerPrefs.SetInt(Reg.PREFS_KEY_TUTORIAL_FINISHED, 1);
		}

		/// <summary>
		/// Example: substep 0 becomes 1, which makes SetupStep redo the current step even though
		/// the step itself is unchanged.
		/// </summary>
		public void RefreshTutorialIfNeeded()
		{
			SetupStep(currentSubstep + 1);
		}

		/// <summary>
		/// Returns early when neither the step nor the substep changed. Only a change of step is
		/// logged.
		/// </summary>
		void SetupStep(int substep = 0)
		{
			if (currentStep == previousStep && currentSubstep == substep)
			{
				return;
			}
 
			if (previousStep != currentStep)
			{
				Reg.LogEventTutorialStep(currentStep);
			}
			
			previousStep = currentStep;
			currentSubstep = substep;
			
			// Each setup starts from a hidden, unrotated hand, because OpenShop rotates it.
			tutorialHand.Hide();
			tutorialHand.transform.rotation = Quaternion.identity;

			switch (currentStep)
			{
				case Step.TapBox:
					{
						if (SlotsManager.GetInstance().GetSushiBoxes().Count > 0)
						{
							var box = SlotsManager.GetInstance().GetSushiBoxes()[0];
							tutorialHand.ShowScaling(box.transform.position);
						}
					}
					break;

				case Step.MergeTier1sFirst:
					{
						var pieces = SlotsManager.GetInstance().GetSushiPieces();
						tutorialHand.Show(pieces[0].transform.position, pieces[1].transform.position, 0);
					}
					break;

				case Step.GenerateBoxes:
					{
						var button = Utils.FindObjectOfTypeAll<ButtonSushi>();
						tutorialHand.ShowScaling(button.GetCenterPosition());
					}
					break;

				case Step.TapGeneratedBox1:
				case Step.TapGeneratedBox2:
					{
						var box = SlotsManager.GetInstance().GetSushiBoxes()[0];
						tutorialHand.ShowScaling(box.transform.position);
					}
					break;

				case Step.MergeTier1sSecond:
					{
						// Keeps only the tier-0 pieces so the hand joins the two that can merge
						// and skips the tier-1 piece.
						var pieces = SlotsManager.GetInstance().GetSushiPieces();
						var foundPieces = new System.Collections.Generic.List<SushiPiece>();
						for (int i = 0; i < pieces.Count; i++)
						{
							if (pieces[i].GetTier() == 0)
							{
								foundPieces.Add(pieces[i]);
							}
						}
						tutorialHand.Show(foundPieces[0].transform.position, foundPieces[1].transform.position, 0);
					}
					break;

				case Step.MergeTier2s:
					{
						var pieces = SlotsManager.GetInstance().GetSushiPieces();
						tutorialHand.Show(pieces[0].transform.position, pieces[1].transform.position, 0);
					}
					break;

				case Step.DragSushiOnBelt:
					{
						var pieces = SlotsManager.GetInstance().GetSushiPieces();
						// Drags the first piece to the belt's free slot.
						tutorialHand.Show(pieces[0].transform.position, ConveyorBelt.GetInstance().GetFreeSlotPosition(), 0);
					}
					break;

				// No hand is shown while waiting for income.
				case Step.WaitForIncome:
					break;

				case Step.OpenShop:
					{
						// Uses buttonShopCenter when it is assigned; the hand is then turned 190
						// degrees around z.
						var shopButtonPosition = GameController.GetInstance().buttonShop.transform;
						if (GameController.GetInstance().buttonShopCenter != null)
						{
							shopButtonPosition = GameController.GetInstance().buttonShopCenter;
						}
						tutorialHand.ShowScaling(shopButtonPosition.position);
						tutorialHand.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180 + 10));
					}
					break;

                case Step.BuySushiFromShop:
                    {
                        var popupShop = PopupsManager.GetInstance().GetPopup(PopupsManager.Type.Shop).GetComponentInChildren<PopupShop>(true);
                        var items = popupShop.GetActiveItems();
                        var item = items[0];
                        var price = item.GetPrice();
                        // When HasMoney reports false, money is set to exactly the first active
                        // item's price. For example, a price of 500 with 200 held sets money to
                        // 500.
                        if (!GameController.GetInstance().HasMoney(price))
                        {
                            GameController.GetInstance().SetMoney(price);
                        }
                    }
                    break;
					
				// No hand is shown for closing the shop.
				case Step.CloseShop:
					break;
			}
		}
	}
}
