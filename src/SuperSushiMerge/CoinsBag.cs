/*
 * A clickable coin bag that rides the conveyor belt path and, when clicked, opens the coins bag
 * popup, hides itself and reports its use to GameController.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SuperSushiMerge
{
	public class CoinsBag : MonoBehaviour, IPointerClickHandler
	{
		float beltTimer = 0;

		void OnEnable ()
		{
			beltTimer = 0;
		}

		void Update ()
		{
			var controlPoints = ConveyorBelt.GetInstance ().beltControlPoints;
			var beltPositions = ConveyorBelt.GetInstance ().beltPositions;
			if (controlPoints == null || beltPositions == null)
				return;

			// Moves at 0.8 of belt speed; beltTimer is the fraction along the path, wrapping from
			// 1 back to 0.
			beltTimer = beltTimer + Time.deltaTime * ConveyorBelt.GetInstance().speed * 0.8f;
			if (beltTimer >= 1) {
				beltTimer--;
			}

			TweenManager.PutOnPath (transform, beltPositions, controlPoints, beltTimer);
		}

		public void OnPointerClick (PointerEventData pointerEventData)
		{
			PopupsManager.GetInstance ().ShowCoinsBagPopup ();
			this.gameObject.SetActive (false);

			GameController.GetInstance ().OnRareObjectUsed ();
		}
	}
}
