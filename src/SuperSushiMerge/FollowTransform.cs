/*
 * Each frame copies the target's world position plus a fixed offset and leaves rotation untouched.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class FollowTransform : MonoBehaviour
	{
		public Transform target;
		public Vector3 offset = Vector3.zero;

		private void Update ()
		{
			if (target != null) {
				var pos = target.position + offset;
				transform.position = pos;
			}
		}
	}
}
