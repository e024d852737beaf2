using UnityEngine;

public class SetActiveAfterDelay : MonoBehaviour
{
	public bool targetState = true;
	public float delay = 3f;
	public bool selfDestructWhenDone = true;
	public bool useUnscaledTime = true;
	public GameObject objectToActivate;
	float timer = 0;

	void Update ()
	{
		// Fires once until Reset rearms it; a delay of zero or less fires on the first frame.
		if (timer >= delay && timer > 0)
			return;

		// Unscaled time keeps counting while Time.timeScale is zero.
		timer += useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (timer >= delay) {
			objectToActivate.SetActive (targetState);
			if (selfDestructWhenDone) {
				Destroy (gameObject);
			}
		}
	}

	public void Reset ()
	{
		timer = 0;
	}
}
