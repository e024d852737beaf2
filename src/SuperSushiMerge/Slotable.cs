/*
 * Links a board item to the Slot holding it, so the item can detach itself from that slot.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class Slotable : MonoBehaviour
	{
		protected Slot parentSlot;

		//
		// Public methods
		//

		public void SetParentSlot(Slot slot)
		{
			parentSlot = slot;
		}

		public void FreeFromParentSlot()
		{
			if (parentSlot != null)
			{
				parentSlot.SetItem(null);
				parentSlot = null;
			}
		}
	}
}
