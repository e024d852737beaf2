/*
 * Shows the UFO offer popup and lets the player take the offer by watching an ad or paying hard
 * currency. Setup records which offer is shown and activates its panel, and OnEnable shows only
 * the payment buttons that can currently be used. Both payment paths end in
 * OnOfferSuccessfullyAccepted, which hides the popup and passes currentOffer to UfoManager. Setup
 * must therefore run before either button is pressed, because the stored offer decides what
 * UfoManager enables. Every button press is logged as a UFO ad-offer event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge
{
	public class PopupUfoOffer : Popup
	{
		[SerializeField] private Button buttonWatchAd;
		[SerializeField] private Button buttonUpgradeHC;

		public UfoManager.OfferType currentOffer;

		public List<GameObject> offerPanels;

		//
		// Unity methods
		//

		void OnEnable()
		{
			// Button visibility is checked each time the popup is enabled, so it follows the
			// current ad and currency state on every showing.
			buttonWatchAd.gameObject.SetActive(AdManager.GetInstance().IsAdAvailable());
			buttonUpgradeHC.gameObject.SetActive(EconomyManager.GetInstance().IsHardCurrencyEnabled());
		}

		//
		// Public methods
		//

		public void Setup(UfoManager.OfferType offerType)
		{
			currentOffer = offerType;
			for (int i = 0; i < 2; i++)
			{
				// The panel index is the offer's enum value, so panel 0 matches the enum's first
				// member. Only the first two panels are toggled.
				offerPanels[i].SetActive(i == (int)currentOffer);
			}
		}

		//
		// On click
		//

		public void OnClickWatchAd()
		{
			Reg.LogEventCommonAdOffer(Reg.AdOffer.Ufo, Reg.AdAction.WatchAd);
			AdManager.GetInstance().ShowAd(OnAdFinished);
		}

		public void OnClickHardCurrency()
		{
			Reg.LogEventCommonAdOffer(Reg.AdOffer.Ufo, Reg.AdAction.PayWithHC);
			int cost = EconomyManager.GetInstance().GetHardCurrencyUfoOfferCost();
			// The offer is accepted only when SpendMoneyHard returns true. A failed spend leaves
			// the popup open.
			if (GameController.GetInstance().SpendMoneyHard((ulong)cost, true))
			{
				OnOfferSuccessfullyAccepted();
			}
		}

		public void OnClickClose()
		{
			Reg.LogEventCommonAdOffer(Reg.AdOffer.Ufo, Reg.AdAction.Close);
		}

		//
		// Private methods
		//

		private void OnAdFinished(bool success)
		{
			// A failed or skipped ad grants nothing and leaves the popup open.
			if (success)
			{
				OnOfferSuccessfullyAccepted();
			}
		}

		private void OnOfferSuccessfullyAccepted()
		{
			// Close popup
			PopupsManager.GetInstance().HidePopup(this);

			// Reward is host dependent, so we let the UfoManager handle it.
			UfoManager.GetInstance().EnableOffer(currentOffer);
		}
	}
}
