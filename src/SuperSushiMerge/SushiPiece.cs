/*
 * A sushi piece that the player drags between slots, onto the conveyor belt or into the trash bin.
 * It has two images: the faded one stays in the slot as the resting target, and the main one
 * follows the pointer while dragging. When a drag ends, the drop point is checked in order against
 * the bin, the belt and the closest slot. A drop on the closest slot may move the piece, merge it
 * with an equal-tier piece or swap the two. A drop that leads nowhere eases the main image back to
 * its slot. Belt membership is kept in step with the ConveyorBelt singleton through SetOnBelt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SuperSushiMerge
{
	public class SushiPiece : Slotable, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		public Image imageMain;
		public Image imageFaded;

        private bool onBelt = false;
		private bool isDragged = false;
		private int tier;

		/// <summary>
		/// Latest pointer event of the drag; Update positions the main image from it every frame.
		/// </summary>
		private PointerEventData pointerData;
		/// <summary>
		/// Id of the pointer that owns the drag; -1 means no drag, and events from other pointers
		/// are ignored.
		/// </summary>
		private int dragPointerId = -1;

		private Vector3 snapBeginPosition = Vector3.zero;
		private Vector3 snapTargetPosition = Vector3.zero;
		private const float SNAP_SPEED_GRID = 5.0f;
		private float snapSpeed = SNAP_SPEED_GRID;
		/// <summary>
		/// Progress of the snap-back animation from 0 to 1; 1 means idle. At SNAP_SPEED_GRID of 5
		/// per second a full snap takes 0.2 s.
		/// </summary>
		private float snapTimer = 1.0f;

		void Update()
		{
			if(snapTimer < 1.0f)
			{
				// At 0.5 progress the smoothstep below also gives 0.5; at 0.25 it gives about
				// 0.16.
				snapTimer = Mathf.MoveTowards(snapTimer, 1.0f, Time.deltaTime * snapSpeed);
				if(snapTimer >= 1.0f)
				{
					// The last frame calls SnapToSlot instead of lerping, so the main image is
					// reparented and lands exactly in place.
					SnapToSlot();
				}
				else
				{
					float p = snapTimer;

					// Apply smoothstep interpolation formula ((x * x) * (3 - 2 * x)) to progress to create a smooth effect
					float easedProgress = p * p * (3.0f - 2.0f * p);

					imageMain.transform.position = Vector3.Lerp(snapBeginPosition, snapTargetPosition, easedProgress);
				}
			}

			if(isDragged)
			{
				imageMain.transform.position = pointerData.position;

				TutorialManager.GetInstance().HideAllHints();
				// Highlights are cleared each frame before one is set, so only the slot closest to
				// the current pointer stays lit.
				SlotsManager.GetInstance().DisableAllHighlights();

				if(TutorialManager.GetInstance().IsTutorialCompleted())
					TrashBin.GetInstance().SetMarked(true);

				bool isMouseOverBelt = ConveyorBelt.GetInstance().IsPointInDropArea(pointerData.position);
				ConveyorBelt.GetInstance().SetBeltHighlight(isMouseOverBelt);

				// Slots are highlighted only when the pointer is over neither the bin nor the
				// belt, which matches the order in which OnEndDrag resolves a drop.
				if(!TrashBin.GetInstance().IsPointOver(pointerData.position) && !isMouseOverBelt)
				{
					Slot slot = SlotsManager.GetInstance().GetClosestSlot(pointerData.position);
					if(slot != null)
						slot.SetHighlight(true);
				}
			}
		}

        public bool IsOnBelt()
        {
            return onBelt;
        }

        /// <summary>
        /// Setting the current value again returns early, so the piece is never added to the belt
        /// twice or removed twice.
        /// </summary>
        public void SetOnBelt(bool value)
        {
            if (onBelt == value)
                return;
            onBelt = value;
            if (onBelt)
            {
                onBelt = true;
                ConveyorBelt.GetInstance().AddItem(this);
            }
            else
            {
                ConveyorBelt.GetInstance().RemoveItem(this);
                onBelt = false;
            }
        }

        public void SetBeltProgress(float progress)
        {
            ConveyorBelt.GetInstance().SetBeltProgress(this, progress);
        }

        public void OnPointerClick(PointerEventData eventData)
		{
			if(onBelt)
			{
				if(!TutorialManager.GetInstance().IsTutorialCompleted())
				{
					PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.FinishTutorial);
					return;
				}

				TutorialManager.GetInstance().HideAllHints();
				SetOnBelt(false);
			}
		}

		/// <summary>
		/// A drag can start on pointer down as well as on begin-drag; BeginDrag ignores the second
		/// call while a drag is active.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			if (!onBelt)
			{
				this.pointerData = eventData;
				BeginDrag(eventData.pointerId);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if(isDragged && eventData.pointerId == dragPointerId)
			{
				OnEndDrag(eventData);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (!onBelt)
			{
				this.pointerData = eventData;
				BeginDrag(eventData.pointerId);
			}
		}

		private void BeginDrag(int pointerId)
		{
			if(isDragged)
				return;

			TutorialManager.Step step = TutorialManager.GetInstance().GetCurrentStep();

			this.dragPointerId = pointerId;

			isDragged = true;
			// Ends any running snap animation so the drag starts from a settled image.
			SnapToSlot();

			// Moving the main image under the dynamic container lets it move freely while the
			// faded image keeps the slot position.
			imageMain.transform.SetParent(SlotsManager.GetInstance().GetDynamicContainer());

			if(step == TutorialManager.Step.Finished || step == TutorialManager.Step.DragSushiOnBelt)
				ConveyorBelt.GetInstance().HighlightFreeSlot();

			if(!IsMaxTier())
				SlotsManager.GetInstance().SetSlotsMarked(true, tier);
		}

		public void OnDrag(PointerEventData data)
		{
			if(data.pointerId != dragPointerId || !isDragged)
				return;
			
			pointerData = data;
		}

		public void OnEndDrag(PointerEventData data)
		{
			if(data.pointerId != dragPointerId || !isDragged)
				return;

			dragPointerId = -1;
			isDragged = false;

			TrashBin.GetInstance().SetMarked(false);
			ConveyorBelt.GetInstance().HighlightFreeSlot(false);
            ConveyorBelt.GetInstance().SetBeltHighlight(false);
			SlotsManager.GetInstance().DisableAllHighlights();
			SlotsManager.GetInstance().SetSlotsMarked(false);

			Slot slot = SlotsManager.GetInstance().GetClosestSlot(data.position);

			// Stays true when the drop leads nowhere, for example a blocked bin, a full belt or an
			// occupied slot that cannot merge or swap; in that case the image eases back to its
			// slot.
			bool snap = true;
			if(TrashBin.GetInstance().IsPointOver(data.position))
			{
				if(TutorialManager.GetInstance().IsTutorialCompleted())
				{
					// sell
					GameController.GetInstance().AddMoneyForSushiTrashing(this);
					TrashBin.GetInstance().Bounce();

					Remove();
					return;
				}
				else
				{
					PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.FinishTutorial);

				}
			}
			else if(ConveyorBelt.GetInstance().IsPointInDropArea(data.position))
			{
				// drop on belt
				bool tutorialNotCompleted = !TutorialManager.GetInstance().IsTutorialCompleted() && (TutorialManager.GetInstance().GetCurrentStep() != TutorialManager.Step.DragSushiOnBelt);

				if(tutorialNotCompleted)
				{
					PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.FinishTutorial);
				}
				else
				{
					if(ConveyorBelt.GetInstance().CanAddItem())
					{
						SetOnBelt(true);
						snap = false;
					}
					else
					{
						PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.NoMoreBeltSlots);
					}
				}
			}
			else if(slot != null)
			{
				if(slot.IsFree())
				{
					slot.SetItem(this);
					SnapToSlot();
					snap = false;

					TutorialManager.GetInstance().RefreshTutorialIfNeeded();
				}
				else
				{
					// merge
					SushiPiece piece = slot.GetSushiPiece();
					if(piece != null && piece != this)
					{
						if(piece.GetTier() == this.tier && !IsMaxTier())
						{
							// Checked before AdvanceTier, since after the merge the grid maximum
							// already includes the new tier.
							if(tier + 1 > SlotsManager.GetInstance().GetMaxSushiTier())
							{
								PopupsManager.GetInstance().ShowNewSushiDiscoveredPopup(tier + 1);
							}

							piece.AdvanceTier();
							ConveyorBelt.GetInstance().UpdateSushiIfOnBelt(piece);

							ParticlesManager.GetInstance().PlayFlashParticle(piece.transform.position);

							snap = false;

							// The dragged piece is consumed and only the target piece moves up a
							// tier.
							Remove();
						}
                        else if (!piece.IsOnBelt())
                        {
                            // The previous slot is saved before both pieces leave their slots, so
                            // each can be placed where the other was.
                            Slot previousSlot = parentSlot;
                            FreeFromParentSlot();
                            piece.FreeFromParentSlot();
                            previousSlot.SetItem(piece);
                            slot.SetItem(this);
                            piece.SnapToSlot();
                            SnapToSlot();

                            // Each main image starts from the other piece's position and eases to
                            // its own faded image, so the two pieces appear to trade places.
                            AnimateSnapToSlot(piece.transform.position);
                            piece.AnimateSnapToSlot(transform.position);

                            TutorialManager.GetInstance().RefreshTutorialIfNeeded();

                            snap = false;
                        }
                    }
				}
			}

			if(snap)
				AnimateSnapToSlot();
		}

		public void AdvanceTier(int levels = 1)
		{
			// Logs the new-sushi event when the next tier is higher than any tier on the grid.
			if(SlotsManager.GetInstance().GetMaxSushiTier() < this.tier + 1)
			{
				Reg.LogEventNewSushi(this.tier + 1);
			}

			SetTier(tier + 1);
		}

		public void SetTier(int newTier)
		{
			this.tier = newTier;

			// The faded image shares the main sprite, so the resting copy always shows the current
			// tier.
			imageMain.overrideSprite = GameController.GetInstance().GetSushiSprite(tier);
			imageFaded.overrideSprite = imageMain.overrideSprite;
		}

		public int GetTier()
		{
			return tier;
		}

		public Transform GetImageTransform()
		{
			return imageMain.transform;
		}

		public void AnimateSnapToSlot()
		{		
			snapSpeed = SNAP_SPEED_GRID;
			// Eases from wherever the main image is now to the faded image in the slot.
			snapBeginPosition = imageMain.transform.position;
			snapTargetPosition = imageFaded.transform.position;
			snapTimer = 0;
		}

		public void AnimateSnapToSlot(Vector3 from)
		{		
			snapSpeed = SNAP_SPEED_GRID;
			imageMain.transform.position = from;
			AnimateSnapToSlot();
			snapTargetPosition = imageFaded.transform.position;
			snapTimer = 0;
		}

		public bool IsAnimating()
		{
			return snapTimer < 1.0f;
		}

		public void SnapToSlot()
		{
			// Puts the main image back under this piece and makes begin and target equal, so no
			// animation remains.
			imageMain.transform.SetParent(transform);

			snapBeginPosition = imageFaded.transform.position;
			snapTargetPosition = imageFaded.transform.position;

			imageMain.transform.localPosition = Vector3.zero;
			imageMain.transform.localScale = Vector3.one;
			snapTimer = 1.0f;
		}

		public bool IsDragged()
		{
			return isDragged;
		}

		public bool IsMaxTier()
		{
			return tier == EconomyManager.GetInstance().GetMaxSushiTier();
		}

		public bool CanBeUpgraded()
		{
			int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
			// Uses a strict comparison, so a piece already at the shop cap cannot be upgraded.
			return EconomyManager.GetInstance().GetMaxShopTier(maxSushiTier) > tier;
		}

		public void Upgrade()
		{
			int newTier = tier + 1;

			SetTier(newTier);
		}

		public void Remove()
		{
			FreeFromParentSlot();

			// The main image is destroyed on its own because during a drag it sits under the
			// dynamic container, outside this object's hierarchy.
			Destroy(imageMain.gameObject);
			Destroy(gameObject);
		}
	}
}
