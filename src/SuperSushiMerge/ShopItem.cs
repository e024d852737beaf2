/*
 * Drives one sushi entry in the shop: its icon, name, discounted price, lock state and buy and ad
 * buttons. Init must run first, because it records the tier and shop and captures the colors the
 * item shows when it is active. Update re-checks affordability every frame to enable the buy
 * button. A purchase spends money, spawns a box, may offer an upgrade popup and resets every
 * discount in the shop. Any price change goes through UpdatePrice.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge
{
	public class ShopItem : MonoBehaviour
	{
		public Image imageIcon;
		public TextMeshProUGUI textItemName;
		public TextMeshProUGUI textPrice;
		public TextMeshProUGUI textBuy;
		public Button buttonBuy;
		public Button buttonAd;

		public Image imageCurrency;
		public Color iconInactiveColor;
		private Color iconActiveColor;
		
		public Color textBuyInactiveColor;
		private Color textBuyActiveColor;

		public Image imageLock;

		public Image imageDiscount;
		public TextMeshProUGUI textDiscount;

		private int tier;
		private PopupShop shop;

		private string itemName = string.Empty;
		private bool itemAvailable = true;
		private ulong price;

		private float discount;

		//
		// Unity methods
		//

		public void Update()
		{
			bool hasMoney = GameController.GetInstance().HasMoney(price);
			// The buy button needs both enough money and an unlocked item. The text color depends
			// only on money.
			buttonBuy.interactable = hasMoney && itemAvailable;
			textBuy.color = hasMoney ? textBuyActiveColor : textBuyInactiveColor;
		}

		//
		// Public methods
		//

		public void Init(int itemTier, PopupShop shopPopup)
		{
			tier = itemTier;
			shop = shopPopup;

			EconomyManager econ = EconomyManager.GetInstance();

			SushiTierDesc desc = econ.GetSushiTierDesc(tier);
			imageIcon.overrideSprite = econ.GetSushiIcon(tier);

			textItemName.text = itemName = desc.name;

			// The colors set in the editor are captured as the active colors, so Init must run
			// before SetEnabled(false) recolors them.
			iconActiveColor = imageIcon.color;
			textBuyActiveColor = textBuy.color;

			UpdatePrice();
		}

		public void SetEnabled(bool value)
		{
			itemAvailable = value;

			imageIcon.color = value ? iconActiveColor : iconInactiveColor;
			textItemName.text = value? itemName : "???";
			imageLock.gameObject.SetActive(!value);
			textPrice.gameObject.SetActive(value);
			textBuy.gameObject.SetActive(value);
			imageCurrency.gameObject.SetActive(value);
		}

		public void OnBuy()
		{
			// Check slots
			bool noSlotsLeft = !GameController.GetInstance().IsSpawnSlotAvailable();
			// A discounted item may be bought even with no free spawn slot. Only full-price
			// purchases are blocked by the popup.
			if (noSlotsLeft && !IsOnDiscount())
			{
				PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.NoMoreGridSlots);
				return;
			}

			// Buy it
			if (GameController.GetInstance().SpendMoney(price))
			{
				SushiBox box = GameController.GetInstance().SpawnSushiBox(tier);

				// Check if we can still upgrade and we have no more money
				bool canUpgrade = box.CanBeUpgraded(3) && !GameController.GetInstance().HasMoney(price) && (EconomyManager.GetInstance().IsHardCurrencyEnabled() || AdManager.GetInstance().IsAdAvailable());
				if (canUpgrade)
				{
					PopupsManager.GetInstance().ShowPopupLevelUpSushiFromShop(box);
				}

				// Check Special Sushi
				EconomyManager.GetInstance().OnSushiBought(tier);

				// Reset discounts
				shop.ResetDiscounts();

				// LOGEVENT
				Reg.LogEventSushiPurchased(tier, EconomyManager.GetInstance().GetSushiBuyCount(tier));
			}

			// The price is re-read after every attempt, successful or not, so any change from
			// EconomyManager shows up immediately.
			UpdatePrice();
		}

		public void OnClickWatchAd()
		{
			Reg.LogEventCommonAdOffer(Reg.AdOffer.ShopFreeSushi, Reg.AdAction.WatchAd);
			AdManager.GetInstance().ShowAd(OnAdFinished);
		}

		private void OnAdFinished(bool success)
		{
			if (success)
			{
				// The box is queued rather than spawned, so no free slot is needed here.
				GameController.GetInstance().AddQueuedSushiBox(tier, SushiBox.Type.Regular);
			}
		}

		public void SetAdEnabled(bool value)
		{
			buttonAd.gameObject.SetActive(value);
		}

		private void UpdatePrice()
		{
			price = EconomyManager.GetInstance().GetSushiPrice(tier);
			// The discount is a fraction of the base price. A base of 1000 with a discount of 0.25
			// costs 1000 − 250 = 750 and shows "-25%".
			price -= (ulong)(price * discount);
			textPrice.text = "" + Utils.FormatNumber(price);
			imageDiscount.gameObject.SetActive(IsOnDiscount());
			textDiscount.text = "-" + Mathf.RoundToInt(discount * 100f) + "%";
		}

		public int GetTier()
		{
			return tier;
		}

		public ulong GetPrice()
		{
			return price;
		}

		public void SetDiscount(float value)
		{
			discount = value;

			UpdatePrice();
		}

		public bool IsOnDiscount()
		{
			return discount > 0f;
		}

		public void ResetDiscount()
		{
			discount = 0;
			UpdatePrice();
		}
	}
}
