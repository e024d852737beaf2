/*
 * Decides each frame whether the flying offer object should be visible, picks its offer, and
 * applies the offer when it is accepted. Update builds the list of available offers and checks the
 * tutorial, popups, and currency or ad availability. It then shows or hides the object, but
 * showing also needs the nextUfoAllowed permission granted by SpawnUfo. The same Update also bobs
 * the income-multiplier background effects while the multiplier timer runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperSushiMerge
{
	public class UfoManager : MonoBehaviour
	{
		/// <summary>
		/// End is never added to the offers in Update, and EnableOffer does nothing for it.
		/// </summary>
		[Serializable]
		public enum OfferType
		{
            CoinsMultiplier,
            GoldenBox,
			End
        }
		
		
	    public static UfoManager instance;

		public UfoController ufo;
		public CountdownTimer incomeMultiplierTimer;
		public GameObject[] incomeMultiplierBackgroundEffects;

		/// <summary>
		/// Base positions cached in Start; the bob is added to them each frame, so the offsets
		/// never accumulate.
		/// </summary>
		Vector3[] incomeMultiplierEffectsPosition;
		float incomeMultiplierEffectBounceTimer;
		/// <summary>
		/// Starts false, so no object appears until SpawnUfo or a hide grants permission.
		/// </summary>
		bool nextUfoAllowed;

		/// <summary>
		/// Consumed once: Update clears it and starts the multiplier.
		/// </summary>
		public bool debugEnableIncomeMultiplier;

		public static UfoManager GetInstance()
		{
			return instance;
		}

		void Awake()
		{
			instance = this;
		}

	    void Start()
	    {
		    incomeMultiplierEffectsPosition = new Vector3[incomeMultiplierBackgroundEffects.Length];
			for (int i = 0; i < incomeMultiplierEffectsPosition.Length; i++)
			{
				incomeMultiplierEffectsPosition[i] = incomeMultiplierBackgroundEffects[i].transform.position;
			}
	    }

	    void Update()
	    {
		    // Rebuilt every frame. The multiplier is offered only while it is not running, and
		    // golden boxes only when their tier is above 0.
		    var availableOffers = new List<OfferType>();

		    if (IsIncomeMultiplierEnabled() == false)
		    {
			    availableOffers.Add(OfferType.CoinsMultiplier);
		    }
		    
		    if (GetGoldBoxesTier() > 0)
		    {
			    availableOffers.Add(OfferType.GoldenBox);
		    }

		    var enableUfo = 
		    TutorialManager.GetInstance().IsTutorialCompleted()
		    && PopupsManager.GetInstance().IsAnyPopupVisible() == false
		    && availableOffers.Count > 0 
		    && (EconomyManager.GetInstance().IsHardCurrencyEnabled() || AdManager.GetInstance().IsAdAvailable());

		    // Compared every frame. While enableUfo is true and activation is refused, the object
		    // stays inactive, so Reset and the activation attempt repeat on each frame.
		    if (enableUfo != ufo.gameObject.activeSelf)
		    {
			    ufo.Reset();
			    // The object is shown only when SpawnUfo has allowed it since the last showing;
			    // otherwise the request is dropped. An object hidden before it was used is
			    // allowed again, so it comes back once nothing blocks it.
			    if (enableUfo)
			    {
				    ActivateUfo();
					// Runs even when ActivateUfo declined, so the offer is picked again on each
					// attempt until the object actually appears.
					ufo.SetOffer(availableOffers[UnityEngine.Random.Range(0, availableOffers.Count)]);
					ufo.StartAnimation();
			    }
			    else
			    {
				    ufo.gameObject.SetActive(false);
				    nextUfoAllowed = true;
				    
			    }
		    }
		    
		    // Uses indexes 0 and 1, so the effects array needs at least two entries; only the
		    // first effect is toggled here.
		    incomeMultiplierBackgroundEffects[0].SetActive(incomeMultiplierTimer.GetSecondsLeft() > 0);

		    if (incomeMultiplierTimer.GetSecondsLeft() > 0)
		    {
				float bounceSpeed = 1.5f;
				// Example: with a screen height of 1920 the amplitude is 19.2. The first effect
				// stays between 0.3 and 1.7 amplitudes above its base (5.76 to 32.64), and the
				// second swings 19.2 either way using cosine.
				float bounceAmplitude = Screen.height * 0.01f;
			    incomeMultiplierEffectBounceTimer += Time.deltaTime * bounceSpeed;
			    var newPosition = incomeMultiplierEffectsPosition[0];
			    newPosition.y += bounceAmplitude;
			    newPosition.y += Mathf.Sin(incomeMultiplierEffectBounceTimer) * bounceAmplitude * 0.7f;
			    incomeMultiplierBackgroundEffects[0].transform.position = newPosition;
				
			    newPosition = incomeMultiplierEffectsPosition[1];
			    newPosition.y += Mathf.Cos(incomeMultiplierEffectBounceTimer) * bounceAmplitude;
			    incomeMultiplierBackgroundEffects[1].transform.position = newPosition;
				
		    }
		    else
		    {
				// Restarts the bob phase at zero for the next multiplier.
				incomeMultiplierEffectBounceTimer = 0;
		    }

			if (debugEnableIncomeMultiplier)
			{
				debugEnableIncomeMultiplier = false;
				EnableIncomeMultiplier();
			}
	    }

		void ActivateUfo()
		{
			if (nextUfoAllowed)
			{
				ufo.gameObject.SetActive(true);
			    OnUfoActivated();
			}
		}

		void OnUfoActivated()
		{
			nextUfoAllowed = false;
		}
		
	    public void EnableOffer(OfferType offer)
	    {
			switch(offer)
			{
				case OfferType.CoinsMultiplier:
					EnableIncomeMultiplier();
					break;
				case OfferType.GoldenBox:
					SpawnGoldBoxes();
					break;
			}
	    }
		
	    /// <summary>
	    /// Overwrites any remaining time with the configured duration instead of adding to it.
	    /// </summary>
	    public void EnableIncomeMultiplier()
	    {
			incomeMultiplierTimer.SetSecondsLeft(EconomyManager.GetInstance().GetUfoIncomeMultiplierTime());
	    }

	    public bool IsIncomeMultiplierEnabled()
	    {
			return incomeMultiplierTimer.GetSecondsLeft() > 0;
	    }

	    public int GetSecondsLeft()
	    {
		    return incomeMultiplierTimer.GetSecondsLeft();
	    }

		/// <summary>
		/// Returns 0, not 1, when the multiplier is inactive, so callers must treat 0 as no
		/// multiplier.
		/// </summary>
		public float GetCurrentIncomeMultiplier()
		{
			if (IsIncomeMultiplierEnabled())
			{
				return EconomyManager.GetInstance().GetUfoIncomeMultiplier();
			}
			return 0;
		}

		public void SpawnGoldBoxes()
		{
			// Queues the configured number of golden boxes, all at the tier GetGoldBoxesTier
			// returns.
			for (int i = 0; i < EconomyManager.GetInstance().GetUfoGoldenBoxesNumber(); i++)
			{
				GameController.GetInstance().AddQueuedSushiBox(GetGoldBoxesTier(), SushiBox.Type.Golden);
			}
		}

		/// <summary>
		/// Example: a max shop tier of 5 with an offset of 2 gives tier 3; an offset of 7 clamps to
		/// 0, and at 0 Update does not offer golden boxes.
		/// </summary>
		int GetGoldBoxesTier()
		{
			var currentMaxTier = SlotsManager.GetInstance().GetMaxSushiTier();
			var maxTier = EconomyManager.GetInstance().GetMaxShopTier(currentMaxTier);
			return Mathf.Max(0, maxTier - EconomyManager.GetInstance().GetUfoGoldenBoxesTiersLessThanHighest());
		}

	    /// <summary>
	    /// Only grants permission; the object appears once Update's conditions also allow it.
	    /// </summary>
	    internal void SpawnUfo()
	    {
		    nextUfoAllowed = true;
	    }
	}
}
