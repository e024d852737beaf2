/*
 * Each frame moves this object to the main camera's world point for the target's screen-space
 * position, plus offset.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class FollowCanvasTransform : MonoBehaviour
	{
		public RectTransform target;
		public Vector3 offset = Vector3.zero;

		private void Update ()
		{
			if (target != null) {
				Vector3 pos = Camera.main.ScreenToWorldPoint (target.position) + offset;
				transform.position = pos;
			}
		}
	}
}
