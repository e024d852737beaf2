using UnityEngine;

namespace SuperSushiMerge
{
	/// <summary>
	/// Moves thingToReparent under targetParent and back, remembering its previous parent and world
	/// position. Enabling and disabling can trigger either move, and Update can pin the object to
	/// that saved position while it is parented.
	/// </summary>
	public class ReparentObject : MonoBehaviour
	{
		public Transform thingToReparent;
		public Transform targetParent;
		public bool reparentOnEnable = false;
		public bool backToParentOnDisable = false;
		public bool keepWorldPositionWhenReparented = false;

		Transform originalParent;
		Vector3 originalPosition = Vector3.zero;

		void OnEnable ()
		{
			if (reparentOnEnable) {
				Reparent ();
			}
		}

		void OnDisable ()
		{
			if (backToParentOnDisable) {
				MoveBackToOriginalParent ();
			}
		}

		void Update ()
		{
			if (thingToReparent == null || targetParent == null)
				return;

			if (keepWorldPositionWhenReparented) {
				if (thingToReparent.parent == targetParent) {
					// Reapplying the saved world position each frame cancels any movement coming
					// from the new parent.
					thingToReparent.position = originalPosition;
				}
			}
		}

		public void Reparent ()
		{
			if (thingToReparent == null || targetParent == null || thingToReparent.parent == targetParent)
				return;

			originalParent = thingToReparent.parent;
			originalPosition = thingToReparent.position;
			thingToReparent.SetParent (targetParent);
		}

		public void MoveBackToOriginalParent ()
		{
			// originalParent is only set by Reparent, so this does nothing before the first
			// Reparent.
			if (thingToReparent == null || originalParent == null || thingToReparent.parent == originalParent)
				return;

			thingToReparent.SetParent (originalParent);
			thingToReparent.position = originalPosition;
		}
	}
}
