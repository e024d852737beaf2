/*
 * Moves sushi pieces around a looping spline path, pays out once per lap when each piece passes a
 * score point, and drives the slot markers and the belt highlight. AddItem wraps a piece in a
 * MovingItem whose lap progress starts at 0. Update advances every progress by item speed times
 * belt speed, slows crowded pieces, wraps at 1 and places each image with TweenManager.PutOnPath.
 * It uses control points that InitIfNeeded rebuilds from beltPoints. CanAddItem stays false until
 * SetSlotsAvailable gives a positive slot count, and a static instance set in Awake is returned by
 * GetInstance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
    public class ConveyorBelt : MonoBehaviour
    {
        /// <summary>
        /// Measured in lap progress, not world units: 0.05 is a twentieth of a lap, so ten evenly
        /// spread pieces sit 0.1 apart and never trigger a slowdown.
        /// </summary>
        private const float MIN_SUSHI_DISTANCE = 0.05f;

        /// <summary>
        /// Assigned in Awake, so when several belts exist the last one to wake is the one
        /// GetInstance returns.
        /// </summary>
        private static ConveyorBelt instance;

        [Serializable]
        public class MovingItem
        {
            public Transform transform;
            public float speed = 1f;
    
            /// <summary>
            /// Fraction of the lap, kept below 1 by the wrap in Update; 0 is the first belt point.
            /// </summary>
            [HideInInspector] public float progress;

            [HideInInspector] public bool slowedDown;
            /// <summary>
            /// Seconds left at 70% speed; while positive, this item is also skipped as an obstacle
            /// in the other items' spacing checks.
            /// </summary>
            [HideInInspector] public float slowdownTimer;

            /// <summary>
            /// Income rate for the piece's tier, cached on add and refreshed by
            /// UpdateSushiIfOnBelt; only GetMoneyPerSecond reads it, the score-point payout does
            /// not.
            /// </summary>
            [HideInInspector] public float moneyPerSecond;

            public SushiPiece sushiPiece;
        }

        /// <summary>
        /// Order matters: UpdateSlotsVisuals marks the first items.Count slots full, and the
        /// spacing check slows the earlier item of a close pair.
        /// </summary>
        public List<MovingItem> items = new List<MovingItem>();

        /// <summary>
        /// Multiplies each item's speed; progress grows by item speed × this per second, so 0.2
        /// with item speed 1 completes a lap in 5 seconds.
        /// </summary>
        public float speed;
        /// <summary>
        /// Lap progress at which a passing item pays; it is compared against progress before the
        /// wrap, so values up to 1 can be crossed.
        /// </summary>
        public float scorePoint;
        public RectTransform[] dropAreas;

        public Transform[] beltPoints;
        /// <summary>
        /// World positions copied from beltPoints by each InitIfNeeded call; moving a belt point
        /// later has no effect until it runs again.
        /// </summary>
        public Vector3[] beltPositions;
        /// <summary>
        /// beltPositions padded with one extra point at each end for Catmull-Rom evaluation; must
        /// be rebuilt whenever beltPositions changes.
        /// </summary>
        public Vector3[] beltControlPoints;

        public Transform dropAreaCenter;
        public Image imageBeltHightlight;

        /// <summary>
        /// ConveyorBeltSlot children in hierarchy order, inactive ones included; slot i is the i-th
        /// one shown as filled.
        /// </summary>
        private ConveyorBeltSlot[] slots;

        /// <summary>
        /// Count of leading slots that are active and usable; it must not exceed slots.Length
        /// because UpdateSlotsVisuals indexes slots by it.
        /// </summary>
        private int slotsAvailable;

        public float sushiScaleWhenOnBelt = 1f;
        
        private bool highlightFreeSlot;
        private bool highlightBelt;

        /// <summary>
        /// Inspector color of the highlight image, captured in Start and reused as the
        /// full-visibility color.
        /// </summary>
        private Color beltHighlightColor = Color.white;

        /// <summary>
        /// Latched to true and never reset here; set in Update, and read through
        /// WasAtLeastOneItemAddedEver and WasAnyIncomeGenerated.
        /// </summary>
        private bool atLeastOneItemWasAdded;
        private bool anyIncomeGenerated;

        public static ConveyorBelt GetInstance()
        {
            return instance;
        }

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            if (imageBeltHightlight != null)
            {
                // Keep the designed color, then zero its alpha so the highlight starts hidden.
                beltHighlightColor = imageBeltHightlight.color;

                Color color = beltHighlightColor;
                color.a = 0;
                imageBeltHightlight.color = color;
            }
            
            InitIfNeeded();
        }

        void InitIfNeeded()
        {
            // Slots are fetched once, with inactive ones included, because SetSlotsAvailable
            // deactivates slots that must still be found later.
            if (slots == null)
            {
                slots = GetComponentsInChildren<ConveyorBeltSlot>(true);
            }

            // On the first call from Start slotsAvailable is still 0 unless SetSlotsAvailable
            // already ran, so no slot is touched.
            UpdateSlotsVisuals();

            // init belt positions
            beltPositions = new Vector3[beltPoints.Length];

            for (int i = 0; i < beltPoints.Length; ++i)
            {
                beltPositions[i] = beltPoints[i].position;
            }

            // create control points
            beltControlPoints = TweenManager.GeneratePathControlPoints(beltPositions);
        }

        void Update()
        {
            if (items.Count > 0)
            {
                // Set here rather than in AddItem, so an item added and removed before the next
                // Update is not counted.
                atLeastOneItemWasAdded = true;
            }
            
            // check progresses
            for (int i = 0; i < items.Count; ++i)
            {
                float currentProgress = items[i].progress;
                float addedSpeed = items[i].speed * speed;

                // check if we need to slow down to not overlap with other item
                for (int j = 0; j < items.Count; ++j)
                {
                    // Items that are already slowing are skipped, so of two close items only the
                    // first in list order gets the timer and its partner keeps full speed, which
                    // opens the gap. Distance ignores the wrap: items at 0.98 and 0.01 count as
                    // 0.97 apart.
                    if (i == j || items[j].slowdownTimer > 0)
                        continue;

                    float distance = Mathf.Abs(items[i].progress - items[j].progress);

                    if (distance < MIN_SUSHI_DISTANCE)
                    {
                        // Re-armed every frame while still too close, so the slowdown ends 0.25 s
                        // after the items separate.
                        items[i].slowdownTimer = 0.25f;
                        break;
                    } 
                }

                if (items[i].slowdownTimer > 0)
                {
                    items[i].slowdownTimer -= Time.deltaTime;
                    // Example: belt speed 0.2 and item speed 1 give 0.2 lap per second, cut to
                    // 0.14; a full 0.25 s timer widens the gap by 0.015 lap.
                    addedSpeed *= 0.7f;
                }

                items[i].progress += Time.deltaTime * addedSpeed;

                // income
                if (currentProgress < scorePoint && items[i].progress >= scorePoint)
                {
                    // Reached only on the frame progress crosses scorePoint upward, comparing
                    // against the value saved before this frame's step, so a step that jumps past
                    // it still pays.
                    GameController.GetInstance().AddMoneyForSushi(items[i].sushiPiece, true);
                    PatronsManager.GetInstance().GetPatron().PlayAnim(PatronController.Anim.Eating);
                    anyIncomeGenerated = true;
                }

                // if finished
                if (items[i].progress >= 1)
                {
                    // Subtracting 1 keeps the overshoot, so 1.03 becomes 0.03 and fast items do
                    // not lose distance on each lap.
                    items[i].progress--;
                }

                // move
                TweenManager.PutOnPath(items[i].sushiPiece.GetImageTransform(), beltPositions, beltControlPoints, items[i].progress);
            }

            // highlight slots
            bool highlighted = false;

            // Only the first active slot that is not full can light up, and only while
            // highlightFreeSlot is set; every other slot is switched off each frame.
            for (int i = 0; i < slots.Length; ++i)
            {
                bool highlight = false;

                if (!highlighted && !slots[i].GetIsFull() && slots[i].gameObject.activeSelf)
                {
                    highlighted = true;

                    if (highlightFreeSlot)
                    {
                        highlight = true;
                    }
                }

                slots[i].SetHighlight(highlight, false);
            }

            // highlight belt
            if (imageBeltHightlight != null && slotsAvailable > 0)
            {
                // While highlightBelt is set the image shows the captured color; once it is
                // cleared, alpha falls by 2 per second, so full opacity fades out in 0.5 s.
                // Nothing here runs while slotsAvailable is 0.
                if (highlightBelt)
                {
                    imageBeltHightlight.color = beltHighlightColor;
                }
                else if (imageBeltHightlight.color.a > 0)
                {
                    // Starting from the captured color restores RGB so that only alpha changes.
                    Color color = beltHighlightColor;
                    color.a = Mathf.MoveTowards(imageBeltHightlight.color.a, 0, Time.deltaTime * 2);
                    imageBeltHightlight.color = color;
                }
            }
        }

        public Vector3 GetFreeSlotPosition()
        {
            // Scans in hierarchy order for the first active slot that is not full; Vector3.zero is
            // returned when none qualifies.
            for (int i = 0; i < slots.Length; ++i)
            {
                if (!slots[i].GetIsFull() && slots[i].gameObject.activeSelf)
                {
                    return slots[i].transform.position;
                }
            }

            return Vector3.zero;
        }

        public Transform GetLastSlotTransform()
        {
            for (int i = 0; i < slots.Length; ++i)
            {
                // Returns the slot before the first inactive one, or the last slot when all are
                // active.
                if (i > 0 && !slots[i].gameObject.activeSelf)
                {
                    return slots[i - 1].transform;
                }
            }

            // Null only when the belt has no slots at all.
            return slots.Length > 0 ? slots[slots.Length - 1].transform : null;
        }

        public void SetSlotsAvailable(int value)
        {
            // Also rebuilds the belt path from the current beltPoints positions.
            InitIfNeeded();

            slotsAvailable = value;

            // turn off slots markers
            for (int i = 0; i < slots.Length; ++i)
            {
                // Example: value 3 with 5 slots activates slots 0–2 and deactivates 3–4.
                slots[i].gameObject.SetActive(i < slotsAvailable);
            }

            UpdateSlotsVisuals();
        }

        public void HighlightFreeSlot(bool value = true)
        {
            highlightFreeSlot = value;
        }

        public void SetBeltHighlight(bool value)
        {
            highlightBelt = value;
        }

        public void UpdateSlotsVisuals()
        {
            // Example: with 4 slots available and 2 items, slots 0–1 show full and 2–3 empty;
            // slots beyond slotsAvailable keep their state.
            for (int i = 0; i < slotsAvailable; ++i)
            {
                slots[i].SetState(i < items.Count);
            }
        }

        public bool CanAddItem()
        {
            // AddItem does not check capacity itself, so callers check here first.
            return items.Count < slotsAvailable;
        }

        public MovingItem AddItem(SushiPiece sushiPiece)
        {
            // New items start at progress 0, the first belt point, which is also where the flash
            // particle plays.
            MovingItem movingItem = new MovingItem();
            movingItem.transform = sushiPiece.GetImageTransform();
            movingItem.sushiPiece = sushiPiece;
            movingItem.speed = 1;
            movingItem.progress = 0;
            movingItem.moneyPerSecond = EconomyManager.GetInstance().GetSushiValuePerSecond(sushiPiece.GetTier());

            // set item visuals
            movingItem.transform.SetParent(transform);
            // Scale is set after parenting, so it is relative to the belt transform.
            movingItem.transform.localScale = new Vector3(sushiScaleWhenOnBelt, sushiScaleWhenOnBelt, sushiScaleWhenOnBelt);
            movingItem.transform.SetParent(transform, true);

            items.Add(movingItem);

            // update slots visuals
            UpdateSlotsVisuals();

            ParticlesManager.GetInstance().PlayFlashParticle(beltPoints[0].position);
            
            PatronsManager.GetInstance().GetPatron().PlayAnim(PatronController.Anim.SushiAdded);

            return movingItem;
        }

        public void RemoveItem(SushiPiece item)
        {
            // Only the first match is removed; the break is needed because Remove shifts later
            // entries. Slot visuals are refreshed even when nothing matches.
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].sushiPiece == item)
                {
                    items[i].sushiPiece.AnimateSnapToSlot();
                    // Scale is restored to one because AddItem changed it to sushiScaleWhenOnBelt.
                    items[i].transform.localScale = Vector3.one;
                    
                    items.Remove(items[i]);
                    
                    PatronsManager.GetInstance().GetPatron().PlayAnim(PatronController.Anim.SushiRemoved);
                    break;
                }
            }

            // update slots visuals
            UpdateSlotsVisuals();
        }
        
        public void UpdateSushiIfOnBelt(SushiPiece sushi)
        {
            // Refreshes the cached rate from the piece's current tier for every matching entry;
            // its position and progress are left unchanged.
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].sushiPiece == sushi)
                {
                    items[i].moneyPerSecond = EconomyManager.GetInstance().GetSushiValuePerSecond(sushi.GetTier());
                }
            }
        }

        public int GetItemsNum()
        {
            return items.Count;
        }

        public SushiPiece GetSushi(int idx)
        {
            return items[idx].sushiPiece;
        }

        public void CleanUp()
        {
            for (int i = 0; i < items.Count; ++i)
            {
                // Destroys the image object recorded in AddItem; Unity defers the destruction to
                // the end of the frame, while the list is cleared at once so Update stops moving
                // these items.
                Destroy(items[i].transform.gameObject);
            }
            items.Clear();

            UpdateSlotsVisuals();
        }

        public void SetBeltProgress(SushiPiece item, float progress)
        {
            // Affects the first matching item and does not clamp; a value of 1 or more is reduced
            // by 1 on the next Update. Jumping across scorePoint here does not pay, because the
            // next Update takes the new value as its starting point.
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].sushiPiece == item)
                {
                    items[i].progress = progress;
                    break;
                }
            }
        }

        public bool IsPointInDropArea(Vector3 point)
        {
            // The point is in screen coordinates, and this overload uses no camera; false when
            // there are no drop areas.
            for (int i = 0; i < dropAreas.Length; ++i)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(dropAreas[i], point))
                {
                    return true;
                }
            }
            
            return false;
        }

        public Vector3 GetDropAreaCenter()
        {
            return dropAreaCenter.position;
        }

        public float GetSpeed()
        {
            return speed;
        }

        public float GetMoneyPerSecond()
        {
            // Adds up the cached rates of items currently on the belt; 0 when the belt is empty.
            float sum = 0;

            for (int i = 0; i < items.Count; ++i)
            {
                sum += items[i].moneyPerSecond;
            }

            return sum;
        }

        public bool WasAtLeastOneItemAddedEver()
        {
            return atLeastOneItemWasAdded;
        }
        
        public bool WasAnyIncomeGenerated()
        {
            return anyIncomeGenerated;
        }
        
        public Vector3 GetMovePointsStartPosition()
        {
            return beltPoints[0].position;
        }
    }
}
