/*
 * Builds and runs the grid of merge slots, and answers queries about the sushi pieces and boxes
 * they hold. Awake creates the slot objects, collects them in child order and hides them all;
 * SetSlotsActive then decides how many are shown, and the visible count picks a grid scale that
 * Update eases toward. Other scripts reach the one live instance through GetInstance and read or
 * mark slots through the query methods below. Some queries skip hidden slots while others scan
 * every slot, so counts and lookups can differ in which slots they cover.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
	public class SlotsManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so GetInstance returns null until this component has awoken.
		/// </summary>
		private static SlotsManager instance;

		public GameObject slotPrefab;
		public int maxSlots = 30;
		/// <summary>
		/// Grid scale indexed by the number of active slots; counts past the end reuse the last
		/// entry.
		/// </summary>
		public float[] scalePerSlotsEnabled;

		/// <summary>
		/// Slots in child order; every index-based query and the active prefix follow this order.
		/// </summary>
		private Slot[] slots;
		private float gridScale = 1.0f;
		private float targetScale = 1.0f;

		public Transform dynamicContainer;
		private int slotsActive;

		public bool debugResetScale;

		public static SlotsManager GetInstance()
		{
			return instance;
		}

		void Awake()
		{
			instance = this;

			// The slots must be collected before they are hidden, because GetComponentsInChildren
			// without includeInactive skips inactive children; any Slot already under this
			// transform is collected as well.
			for(int i = 0; i < maxSlots; i ++)
			{
				GameObject.Instantiate(slotPrefab, Vector3.zero, Quaternion.identity, transform);
			}

			slots = GetComponentsInChildren<Slot>();
			SetSlotsActive(0);
		}

		void Start()
		{
			UpdateGridTargetScale();
			// Jumps straight to the target so the first frame shows no tween from the default
			// scale of 1.
			gridScale = targetScale;
			transform.localScale = new Vector3(gridScale, gridScale, gridScale);
		}

		void Update()
		{
			// Tween scale to target
			gridScale = Mathf.MoveTowards(gridScale, targetScale, Time.deltaTime);
			transform.localScale = new Vector3(gridScale, gridScale, gridScale);

			if(debugResetScale)
			{
				debugResetScale = false;
				// Re-applying the current count recomputes the target scale from the inspector
				// array.
				SetSlotsActive(slotsActive);
			}
		}

		/// <summary>
		/// Activates the first number slots and hides the rest, so the active slots always form a
		/// prefix of the array; a number of 0 or below hides them all.
		/// </summary>
		public void SetSlotsActive(int number)
		{
			slotsActive = number;

			UpdateGridTargetScale();

			for(int i = 0; i < slots.Length; i ++)
			{
				slots[i].gameObject.SetActive(i < number);
			}
		}

		private void UpdateGridTargetScale()
		{
			// Clamps to the last entry: with a four-entry array and 6 active slots, index 3 is
			// used.
			if(slotsActive >= scalePerSlotsEnabled.Length)
			{
				targetScale = scalePerSlotsEnabled[scalePerSlotsEnabled.Length - 1];
			}
			else
			{
				targetScale = scalePerSlotsEnabled[slotsActive];
			}
		}

		/// <summary>
		/// The random path picks only from active free slots, while the ordered path returns the
		/// first free slot by index and does not check whether it is active; both return null when
		/// nothing qualifies.
		/// </summary>
		public Slot GetFreeSlot(bool random = true)
		{
			List<Slot> freeSlots = GetFreeSlots();

			if(random)
			{
				if(freeSlots.Count < 1)
					return null;
				return freeSlots[Random.Range(0, freeSlots.Count)];
			}
			else
			{
				for(int i = 0; i < slots.Length; i ++)
				{
					if(slots[i].IsFree())
						return slots[i];
				}
			}

			return null;
		}

		public List<Slot> GetFreeSlots()
		{
			List<Slot> freeSlots = new List<Slot>();

			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].IsFree() && slots[i].gameObject.activeSelf)
				{
					freeSlots.Add(slots[i]);
				}
			}

			return freeSlots;
		}

		public Slot[] GetSlots()
		{
			return slots;
		}

		public Slot GetLastSlot()
		{
			for(int i = 0; i < slots.Length; i ++)
			{
				// Returns the slot before the first inactive one, or the final slot when all are
				// active; returns null only when the array is empty.
				if(!slots[i].gameObject.activeSelf && i > 0)
				{
					return slots[i - 1];
				}
			}
			return slots.Length > 0 ? slots[slots.Length - 1] : null;
		}

		public Transform GetDynamicContainer()
		{
			return dynamicContainer;
		}

		public Slot GetSlotFromPosition(Vector3 position)
		{
			for(int i = 0; i < slots.Length; i ++)
			{
				if(!slots[i].gameObject.activeSelf)
					continue;

				RectTransform imageTransform = slots[i].GetComponent<RectTransform>();
				if(RectTransformUtility.RectangleContainsScreenPoint(imageTransform, position))
				{
					return slots[i];
				}
			}

			return null;
		}

		/// <summary>
		/// The distance is measured to each active slot's transform position, and the strict
		/// comparison keeps the earlier slot on a tie; the result is null when no slot is active.
		/// </summary>
		public Slot GetClosestSlot(Vector3 position)
		{
			float distance = Mathf.Infinity;
			Slot closestSlot = null;

			for(int i = 0; i < slots.Length; i ++)
			{
				if(!slots[i].gameObject.activeSelf)
					continue;

				float newDistance = Vector3.Distance(position, slots[i].transform.position);
				if(newDistance < distance)
				{
					distance = newDistance;
					closestSlot = slots[i];
				}
			}

			return closestSlot;
		}

		public void DisableAllHighlights()
		{
			for(int i = 0; i < slots.Length; i ++)
			{
				slots[i].SetHighlight(false);
			}
		}

		/// <summary>
		/// Marks slots whose resting piece matches tier, skipping dragged and belt pieces, which
		/// fall back to the default. Empty slots are marked only when tier is negative and marked
		/// is true. With tier 3, only slots holding a resting tier-3 piece are marked; a call with
		/// marked false and the default tier clears the marks, unless a resting piece has tier -1.
		/// </summary>
		public void SetSlotsMarked(bool marked, int tier = -1)
		{
			for(int i = 0; i < slots.Length; i ++)
			{
				bool slotMarked = tier < 0 && marked;

				SushiPiece sushiPiece = slots[i].GetSushiPiece();
				if(sushiPiece != null && !sushiPiece.IsDragged() && !sushiPiece.IsOnBelt())
				{
					slotMarked = sushiPiece.GetTier() == tier;
				}

				slots[i].SetMarked(slotMarked);
			}
		}

		public int GetBoxesNum()
		{
			int number = 0;
			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiBox() != null)
				{
					number ++;
				}
			}

			return number;
		}

		public List<SushiBox> GetSushiBoxes()
		{
			List<SushiBox> boxes = new List<SushiBox>();
			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiBox() != null)
				{
					boxes.Add(slots[i].GetSushiBox());
				}
			}

			return boxes;
		}

		public int GetSushisNum()
		{
			int number = 0;
			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiPiece() != null)
				{
					number ++;
				}
			}

			return number;
		}

		public int GetSushisNum(int tier)
		{
			int number = 0;
			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiPiece() != null && slots[i].GetSushiPiece().GetTier() == tier)
				{
					number ++;
				}
			}

			return number;
		}

		public List<SushiPiece> GetSushiPieces()
		{
			List<SushiPiece> pieces = new List<SushiPiece>();
			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiPiece() != null)
				{
					pieces.Add(slots[i].GetSushiPiece());
				}
			}

			return pieces;
		}

		/// <summary>
		/// Returns 0 when the grid holds no pieces, so an empty grid reads the same as one whose
		/// highest piece is tier 0.
		/// </summary>
		public int GetMaxSushiTier()
		{
			int maxTier = 0;

			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiPiece() == null)
					continue;

				int tier = slots[i].GetSushiPiece().GetTier();
				if(tier > maxTier)
				{
					maxTier = tier;
				}
			}

			return maxTier;
		}

		/// <summary>
		/// Starts at -1 so that a tier-0 piece can win; returns null when no piece exists, and on
		/// equal tiers the lowest slot index wins.
		/// </summary>
		public SushiPiece GetHighestSushi()
		{
			int highestTier = -1;
			SushiPiece highestTierPiece = null;

			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiPiece() == null)
					continue;
				
				int tier = slots[i].GetSushiPiece().GetTier();
				if(tier > highestTier)
				{
					highestTier = tier;
					highestTierPiece = slots[i].GetSushiPiece();
				}
			}

			return highestTierPiece;
		}

		/// <summary>
		/// Same search as GetHighestSushi, but pieces on the belt are left out.
		/// </summary>
		public SushiPiece GetHighestSushiThatsNotOnBelt()
		{
			int highestTier = -1;
			SushiPiece highestTierPiece = null;

			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiPiece() == null || slots[i].GetSushiPiece().IsOnBelt())
					continue;
				
				int tier = slots[i].GetSushiPiece().GetTier();
				if(tier > highestTier)
				{
					highestTier = tier;
					highestTierPiece = slots[i].GetSushiPiece();
				}
			}

			return highestTierPiece;
		}

		/// <summary>
		/// Returns the first same-tier pair in slot order, pairing each slot only with later slots,
		/// or null if there is none. Only the first piece is checked against the max tier, and its
		/// partner has the same tier. Hidden slots and belt pieces are included.
		/// </summary>
		public List<SushiPiece> GetMergableSushisPair()
		{
			for(int i = 0; i < slots.Length; i ++)
			{
				SushiPiece sushi = slots[i].GetSushiPiece();

				if(sushi == null || sushi.IsMaxTier())
					continue;

				for(int j = i + 1; j < slots.Length; j ++)
				{
					SushiPiece other = slots[j].GetSushiPiece();

					if(other == null)
						continue;

					if(other.GetTier() == sushi.GetTier())
					{
						return new List<SushiPiece> { sushi, other };
					}
				}
			}
			return null;
		}

		public SushiBox GetFirstBox()
		{
			for(int i = 0; i < slots.Length; i ++)
			{
				if(slots[i].GetSushiBox() != null)
				{
					return slots[i].GetSushiBox();
				}
			}

			return null;
		}

		/// <summary>
		/// Stuck means every active slot holds a piece and no two share a tier; any empty active
		/// slot ends the check early.
		/// </summary>
		public bool IsPlayerStuck()
		{
			for(int i = 0; i < slots.Length; i ++)
			{
				if(!slots[i].gameObject.activeSelf)
					continue;

				SushiPiece sushi = slots[i].GetSushiPiece();

				if(sushi == null)
				{
					return false;
				}

				for(int j = i + 1; j < slots.Length; j ++)
				{
					SushiPiece other = slots[j].GetSushiPiece();

					if(other == null)
						continue;

					if(other.GetTier() == sushi.GetTier())
					{
						return false;
					}
				}
			}

			return true;
		}
	}
}
