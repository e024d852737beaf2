/*
 * A tutorial pointer that either slides repeatedly from one point to another or pulses in place. A
 * slide cycle hides the image, moves it after the delay, turns it visible, and fades it out after
 * the move. The fade's callback starts the next cycle, so the slide loops until Hide or another
 * Show clears the tweens. With the defaults and no delay, one cycle takes 2 s: a 1.5 s move and a
 * 0.5 s fade.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
	public class TutorialHand : MonoBehaviour
	{
		enum MovementType
		{
			Slide,
			Scaling,
			End,
		}

		public Sprite spriteDown;
		public Sprite spriteUp;

		public Image image;

		public float moveTime = 1.5f;
		public float fadeTime = 0.5f;

		public float currentMovementDelay;

		private MovementType currentMovement = MovementType.End;
		private Vector3 from;
		private Vector3 to;

		/// <summary>
		/// Clears earlier tweens first, so a new call replaces the current animation instead of
		/// stacking on it.
		/// </summary>
		public void Show(Vector3 moveFrom, Vector3 moveTo, float delay = 0)
		{
			ResetTweens();

			gameObject.SetActive(true);

			from = moveFrom;
			to = moveTo;

			currentMovementDelay = delay;
			StartMovementTween(currentMovementDelay);

			currentMovement = MovementType.Slide;
		}

		public void ShowScaling(Vector3 position)
		{
			ResetTweens();
			// Pulses the scale between 1 and 1.25 every 0.5 s, bouncing back and forth.
			TweenManager.GetInstance().AddTween(transform, Tween.Type.Scale, Vector3.one, Vector3.one * 1.25f, 0.5f, Tween.InterpolationType.EaseTo, Tween.RepeatMode.Bounce);

			gameObject.SetActive(true);

			transform.position = position;

			currentMovement = MovementType.Scaling;
		}

		public void Hide()
		{
			ResetTweens();

			gameObject.SetActive(false);
		}

		private void StartMovementTween(float delay = 0)
		{
			TweenManager.SetObjectColor(image.transform, new Color(1, 1, 1, 0));
			TweenManager.GetInstance().AddTween(transform, Tween.Type.Position, from, to, moveTime, Tween.InterpolationType.EaseTo, Tween.RepeatMode.Once, delay);
			// A near-instant tween that turns the image visible once the delay has passed.
			TweenManager.GetInstance().AddColorTween(image.transform, Color.white, Color.white, 0.01f, delay);
			TweenManager.GetInstance().AddColorTween(image.transform, Color.white, new Color(1, 1, 1, 0), fadeTime, moveTime + delay, OnMoveTweenFinished);
		}

		private void OnMoveTweenFinished(Tween tween)
		{
			StartMovementTween(currentMovementDelay);
		}

		private void ResetTweens()
		{
			TweenManager.GetInstance().RemoveTweensFromTransform(transform, false);
			TweenManager.GetInstance().RemoveTweensFromTransform(image.transform, false);
			// Restores full opacity in case a fade was cut off partway.
			TweenManager.SetObjectColor(image.transform, Color.white);
		}
	}
}
