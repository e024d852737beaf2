/*
 * A screen-space drop target for selling pieces. It reports whether a screen point is over it,
 * swaps to a marked sprite while a drag is active, and plays an elastic scale bounce after a sale.
 * The singleton is set in Awake, and Start caches the rect, the image, the normal sprite and the
 * scale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
	public class TrashBin : MonoBehaviour
	{
		public static TrashBin instance;

		public Sprite spriteMarked;

		private RectTransform dropArea;
		private bool marked = false;
		private Image image;
		private Sprite spriteRegular;
		private Vector3 originalScale;

		public static TrashBin GetInstance()
		{
			return instance;
		}

		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			dropArea = GetComponent<RectTransform>();
			image = GetComponent<Image>();
			spriteRegular = image.sprite;
			originalScale = transform.localScale;
		}

		public bool IsPointOver(Vector2 point)
		{
			return RectTransformUtility.RectangleContainsScreenPoint(dropArea, point);
		}

		/// <summary>
		/// Also restores the original scale. OnEndDrag calls this before Bounce, so the bounce
		/// always ends at the original scale.
		/// </summary>
		public void SetMarked(bool value)
		{
			if(value == marked)
				return;

			marked = value;
			image.overrideSprite = marked ? spriteMarked : spriteRegular;
			transform.localScale = originalScale;
		}

		public void Bounce()
		{
			TweenManager.GetInstance().RemoveTweensFromTransform(transform, false);
			// Restarts any running bounce: the scale springs from half size back to the current
			// scale over 0.5 s.
			TweenManager.GetInstance().AddTween(transform, Tween.Type.Scale, Vector3.one / 2.0f, transform.localScale, 0.5f, Tween.InterpolationType.Elastic, Tween.RepeatMode.Once);
		}
	}
}
