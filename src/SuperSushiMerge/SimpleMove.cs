/*
 * Procedural idle motion: bounceTimer advances by deltaTime times bounceSpeed and drives a sine
 * bounce of local y around a rest height, a sine scale around the starting scale, and a constant
 * rotation. Play and Pause toggle updates, Stop also restores the rest height, and LerpToDefault
 * eases back to it.
 */
using UnityEngine;
using System.Collections;

namespace SuperSushiMerge
{
	public class SimpleMove : MonoBehaviour
	{
		public bool bounce;
		public float bounceAmplitude;
		public float bounceSpeed;
		public float bounceInitialTime;
		public bool rotate;
		public Vector3 rotationSpeed = Vector3.zero;
		public bool bounceScale;
		public Vector3 scaleAmplitude = Vector3.zero;

		float positionY;							//only vertical
		float bounceTimer = 0;
		Vector3 scale;
		bool stopped = false;

		void Start ()
		{
			bounceTimer = bounceInitialTime;
			positionY = transform.localPosition.y;
			scale = transform.localScale;
		}

		void Update ()
		{
			if (stopped)
				return;

			// With bounceSpeed 2 a full sine cycle takes about 3.14 seconds.
			bounceTimer += Time.deltaTime * bounceSpeed;

			//bouncing movement
			if (bounce) {
				var position = transform.localPosition;
				position.y = positionY;
				position.y += Mathf.Sin (bounceTimer) * bounceAmplitude;
				transform.localPosition = position;				
			}

			//bouncing scale
			if (bounceScale) {
				Vector3 scl = scale + (scaleAmplitude * Mathf.Sin (bounceTimer));
				transform.localScale = scl;
			}

			//constant rotation
			if (rotate) {
				// rotationSpeed is in degrees per second, scaled by frame time.
				transform.Rotate (rotationSpeed * Time.deltaTime);
			}
		}

		public void Play ()
		{
			stopped = false;
		}

		public void Pause ()
		{
			stopped = true;
		}

		public void ZeroPosition ()
		{
			transform.localPosition = Vector3.zero;
			positionY = transform.localPosition.y;
		}

		public void Stop ()
		{
			stopped = true;
			var position = transform.localPosition;
			position.y = positionY;
			transform.localPosition = position;
		}

		public void LerpToDefault (float time)
		{
			StartCoroutine(CLerpToDefault(time));
		}

		IEnumerator CLerpToDefault (float time)
		{
			stopped = true;
			float progress = 0;

			do {
				progress += Time.deltaTime;
				float v = progress / time;

				if (v > 1) 
					v = 1;

				// Each frame lerps from the current position by progress/time, so the motion eases
				// out and lands exactly at the rest height when v reaches 1.
				var defaultPos = transform.localPosition;
				var currentPos = transform.localPosition;

				defaultPos.y = positionY;

				var newPosition = Vector3.Lerp (currentPos, defaultPos, v);
				transform.localPosition = newPosition;

				yield return null;
			} while(progress < time);

			Stop ();
		}
	}
}
