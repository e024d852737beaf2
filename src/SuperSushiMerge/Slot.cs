/*
 * Holds at most one Slotable on the board, reparenting it under itemContainer and keeping the
 * two-way link with the item's parentSlot. SetItem moves an item in, ClearItem destroys it, and
 * the getters report whether it is a sushi piece or a box. Every frame the arrow shows only when
 * the slot holds a sushi piece that is on the belt.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
	public class Slot : MonoBehaviour
	{
		public Color highlightedColor;
		public GameObject markObject;
		public Transform itemContainer;
		public GameObject imageArrow;

		private Slotable item;
		private Image image;

		//
		// Unity methods
		//

		private void Awake()
		{
			// Members
			image = GetComponentInChildren<Image>(true);
		}

		private void Update()
		{
			if (item != null)
			{
				SushiPiece piece = item.GetComponent<SushiPiece>();
				imageArrow.SetActive(piece != null && piece.IsOnBelt());
			}
			else 
			{
				imageArrow.SetActive(false);
			}
		}

		//
		// Public methods
		//

		public void SetItem(Slotable piece)
		{
			// item is set before the old parent is released. If the piece already belonged to this
			// slot, FreeFromParentSlot calls SetItem(null) here and clears item, so the line after
			// it sets item again. Passing null only drops the reference and does not destroy
			// anything.
			item = piece;
			if (piece != null)
			{
				item.FreeFromParentSlot();
				item = piece;
				item.transform.SetParent(itemContainer);
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = Vector3.zero;

				item.SetParentSlot(this);
			}
		}

		public void ClearItem()
		{
			if (item != null)
			{
				SushiPiece sushi = item.GetComponent<SushiPiece>();
				if (sushi != null)
				{
					// The sushi is taken off the belt before it is destroyed.
					sushi.SetOnBelt(false);
				}

				Destroy(item.gameObject);
				item = null;
			}
		}

		public SushiPiece GetSushiPiece()
		{
			if(item == null) return null;

			return item.GetComponent<SushiPiece>();
		}

		public SushiBox GetSushiBox()
		{
			if (item == null) return null;

			return item.GetComponent<SushiBox>();
		}

		public bool IsFree()
		{
			return item == null;
		}

		public void SetHighlight(bool value)
		{
			image.color = value? highlightedColor : Color.white;
		}

		public void SetMarked(bool value)
		{
			if (markObject != null)
			{
				markObject.SetActive(value);
			}
		}
	}
}
