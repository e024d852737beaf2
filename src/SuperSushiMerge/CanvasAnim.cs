/*
 * Flipbook animation for a UI Image: every framesDelay seconds of scaled time it steps
 * currentFrame by direction and sets the Image's overrideSprite, handling the end of the array as
 * loopType says.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
	[RequireComponent (typeof(Image))]
	public class CanvasAnim : MonoBehaviour
	{
		[System.Serializable]
		public enum LoopType
		{
			Once,
			Loop,
			PingPong
		}

		public Sprite[] frames;
		[SerializeField]
		public float framesDelay = 0.033f;
		[SerializeField]
		public LoopType loopType = LoopType.Loop;

		public bool paused = false;
		private float timer = 0.0f;
		private int currentFrame = 0;
		private int direction = 1;
		private bool stopped = false;
		private Image image;

		void Start ()
		{
			image = GetComponent<Image> ();
		}

		void Update ()
		{
			if (frames == null || stopped || paused)
				return;

			timer += Time.deltaTime;
			if (timer >= framesDelay) {
				// Subtracting rather than zeroing keeps leftover time, though at most one frame
				// advances per Update.
				timer -= framesDelay;

				currentFrame += direction;

				switch (loopType) {
				case LoopType.Once:
					if (IsAnimFinished ()) {
						// Once holds the final frame and sets stopped, which nothing in this class
						// clears.
						currentFrame = frames.Length - 1;
						stopped = true;
					}
					break;

				case LoopType.Loop:
					if (IsAnimFinished ()) {
						currentFrame = 0;
					}
					break;

				case LoopType.PingPong:
					if (IsAnimFinished ()) {
						// PingPong reverses at either end and shows the end frame again, so each
						// end frame is shown for two steps.
						direction = -direction;
						if (direction > 0) {
							currentFrame = 0;
						}
						else {
							currentFrame = frames.Length - 1;
						}
					}
					break;
				}

				image.overrideSprite = frames [currentFrame];
			}
		}

		private bool IsAnimFinished ()
		{
			if (direction < 0) {
				return currentFrame < 0;
			}
			else {
				return currentFrame >= frames.Length;
			}
		}
	}
}
