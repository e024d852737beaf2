/*
 * On Awake, swaps itself for a prefab copy with the same position, rotation and parent.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class InstantiatePrefab : MonoBehaviour
	{
		public GameObject prefab;

		private void Awake ()
		{
			Instantiate (prefab, transform.position, transform.rotation, transform.parent);
			Destroy (gameObject);
		}
	}
}
