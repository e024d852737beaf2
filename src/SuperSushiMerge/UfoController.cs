/*
 * Flies an object back and forth across the screen with a sine bob, counting passes and stopping
 * after the last one. passNumber starts at 1, and odd passes move left while even passes move
 * right. The passes run as follows: pass 1 goes left until the left turn point, pass 2 goes right
 * until the right turn point, and pass 3 goes left until the end point. Reaching pass 4
 * deactivates the object, resets it and notifies GameController.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class UfoController : MonoBehaviour
	{
		/// <summary>
		/// Pass number 3 is the last pass, and exceeding this value stops the flight.
		/// </summary>
		const int maxPasses = 3;
		
		private UfoManager.OfferType offer;
		public float travelSpeed = 0.1f;
		public float bounceAmplitude = 11f;
		public float bounceSpeed = 2.5f;
		
		public Transform startPosition;
		public Transform endPosition;
		public Transform leftSideTurnPosition;
		public Transform rightSideTurnPosition;
		
		/// <summary>
		/// Captured from startPosition in Start; until then it is zero, and Reset or StartAnimation
		/// would move the object to the origin.
		/// </summary>
		private Vector3 originalPosition = Vector3.zero;
		
		private float bounceTimer;
		private int passNumber;
		
		private void Start()
		{
			originalPosition = startPosition.position;
			StartAnimation();
		}

		private void Update()
		{
			//move pos
			var newPosition = transform.position;
			bounceTimer += Time.deltaTime * bounceSpeed;
			
			// Scaled by screen width, so travelSpeed 0.1 covers a tenth of the screen width per
			// second at any resolution.
			float moveDistance = Time.deltaTime * travelSpeed * Screen.width;
			bool oddPass = passNumber % 2 == 1;
			float delta = oddPass ? -moveDistance : moveDistance;

			// The height is computed from originalPosition each frame rather than added to, so the
			// bob never drifts; it swings 11 units each way by default.
			newPosition.y = originalPosition.y + Mathf.Sin(bounceTimer) * bounceAmplitude;
			newPosition.x += delta;

			transform.position = newPosition;

			HandleDirectionSwitching(oddPass, newPosition);
		}

		private void HandleDirectionSwitching(bool oddPass, Vector3 newPosition)
		{
			if (oddPass)
			{
				HandleOddPassDirectionSwitching(newPosition);
			}
			else
			{
				HandleEvenPassDirectionSwitching(newPosition);
			}
		}

		private void HandleEvenPassDirectionSwitching(Vector3 newPosition)
		{
			if (newPosition.x > rightSideTurnPosition.position.x)
			{
				IncrementPassNumber();
			}
		}

		private void HandleOddPassDirectionSwitching(Vector3 newPosition)
		{
			// The last pass ignores the left turn point and runs on to endPosition.
			if (IsLastPass())
			{
				HandleLastPass(newPosition);
			}
			else  if (newPosition.x < leftSideTurnPosition.position.x)
			{
				IncrementPassNumber();
			}
		}

		private bool IsLastPass()
		{
			return passNumber == maxPasses;
		}

		private void HandleLastPass(Vector3 newPosition)
		{
			if (newPosition.x < endPosition.position.x)
			{
				IncrementPassNumber();
			}
		}

		private void IncrementPassNumber()
		{
			passNumber++;

			OnPassNumberIncreased();
		}

		private void OnPassNumberIncreased()
		{
			// True only when passNumber reaches 4, one past the last pass.
			if (maxPasses < passNumber)
			{
				PauseFlying();
			}
		}

		/// <summary>
		/// Resets the timer, position and pass count before hiding, so the next activation starts a
		/// fresh flight at pass 1.
		/// </summary>
		private void PauseFlying()
		{
			StartAnimation();
			gameObject.SetActive(false);

			GameController.GetInstance().OnRareObjectUsed();
		}

		/// <summary>
		/// Moves back to the start and drops tweens, but leaves the pass count and bob timer
		/// untouched.
		/// </summary>
		public void Reset()
		{
			TweenManager.GetInstance().RemoveTweensFromTransform(transform, false);

			transform.position = originalPosition;
		}

		/// <summary>
		/// Shows the offer popup for the chosen offer and then ends the flight as a finished one.
		/// </summary>
		public void OnClicked()
		{
			PopupsManager.GetInstance().ShowPopupUfoOffer(offer);
			PauseFlying();
			gameObject.SetActive(false);
		}

		public void SetOffer(UfoManager.OfferType offerType)
		{
			offer = offerType;
		}

		public void StartAnimation()
		{
			bounceTimer = 0;
			transform.position = originalPosition;
			passNumber = 1;
		}

	}

}
