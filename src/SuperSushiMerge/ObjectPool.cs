/*
 * Fixed-size pool: Awake creates numberOfCopies inactive prefab copies under this object, and
 * GetFreeObject activates the first inactive one. Objects are freed by deactivating them, either
 * through ReturnObject or when their lifetime runs out.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class ObjectPool : MonoBehaviour
	{
		struct poolEntry
		{
			public GameObject gameObject;
			public float lifetime;
		}

		public GameObject prefab;
		public int numberOfCopies;
		public float lifetime;

		poolEntry[] pool;

		void  Awake ()
		{
			pool = new poolEntry[numberOfCopies];

			for (int i = 0; i < numberOfCopies; ++i) {
				pool [i].gameObject = Instantiate (prefab, Vector3.zero, Quaternion.identity, transform);
				pool [i].gameObject.SetActive (false);
			}
		}

		void Update ()
		{
			// A lifetime of zero or less turns off expiry, so objects stay active until returned.
			if (lifetime > 0) {
				int poolLength = pool.Length;
				for (int i = 0; i < poolLength; ++i) {
					if (pool [i].gameObject.activeSelf && pool [i].lifetime > 0) {
						pool [i].lifetime -= Time.deltaTime;
						if (pool [i].lifetime <= 0) {
							pool [i].gameObject.SetActive (false);
						}
					}
				}
			}
		}

		public GameObject GetFreeObject ()
		{
			int poolLength = pool.Length;
			for (int i = 0; i < poolLength; ++i) {
				if (!pool [i].gameObject.activeSelf) {
					pool [i].gameObject.SetActive (true);
					pool [i].lifetime = lifetime;
					return pool [i].gameObject;
				}
			}

			// Returns null when every copy is active; the pool never grows.
			return null;
		}

		static public void ReturnObject (GameObject obj)
		{
			obj.SetActive (false);
		}
	}
}
