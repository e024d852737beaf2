/*
 * Serves the game's economy tuning values through a static instance. On Awake it takes a
 * serialized config, replaced by one from HFramework utils when that API is present, and copies
 * its sushi tier and experience level tables. Most methods return one config value. The rest look
 * up tier or level entries with clamping, raise shop prices by past purchases, and map happy hour
 * time to a multiplier. Per-tier buy counts live in one int array that callers can read or replace
 * as a whole.
 */
using UnityEngine;
using SuperSushiMerge.Scripts.Configs;

namespace SuperSushiMerge
{
	public class EconomyManager : MonoBehaviour
	{
		private static EconomyManager instance;

		private SushiTierDesc[] sushiTiers;
		private ExperienceLevelDesc[] experienceLevels;
		

		[SerializeField] private SuperSushiMergeEconomyConfig config;
		[SerializeField] private SushiImagesConfig imagesConfig;
		
		private int[] sushiBuyCount;
		


		public static EconomyManager GetInstance()
		{
			return instance;
		}


		void Awake()
		{
			// The instance is set in Awake, so GetInstance returns null before this component
			// wakes, and a later instance overwrites it.
			instance = this;

			if (HFramework.API.HApi.Utils != null)
				config = HFramework.API.HApi.Utils.GetConfig<SuperSushiMergeEconomyConfig>();

			sushiTiers = config.sushiTiers;
			experienceLevels = config.experienceLevels;
			
			// The array is sized by Reg.MAX_SUSHI_TIERS rather than by the tier table, so every
			// tier index used with it must stay below that constant.
			sushiBuyCount = new int[Reg.MAX_SUSHI_TIERS];
			for (int i = 0; i < sushiBuyCount.Length; i++)
			{
				sushiBuyCount[i] = 0;
			}


		}

		internal float GetCoinsBagScaledValueFraction()
        {
			return config.coinsBagScaledValueFraction;
        }

        public void OnSushiBought(int tier)
		{
			// There is no bounds check, so a tier outside the array throws.
			sushiBuyCount[tier]++;
		}

		public int[] GetSushiBuyCount()
		{
			// This returns the live array, so a caller's edits change the stored counts.
			return sushiBuyCount;
		}

		public int GetSushiBuyCount(int tier)
		{
			return sushiBuyCount[tier];
		}

		public void SetSushiBuyCount(int[] newCount)
		{
			// This keeps the given array itself, and its length then replaces the
			// Reg.MAX_SUSHI_TIERS sizing.
			sushiBuyCount = newCount;
		}

		public int GetMaxSushiTier()
		{
			return  sushiTiers.Length-1;
		}

		//////////////////
		//// SUSHIS /////
		////////////////

		public SushiTierDesc GetSushiTierDesc(int tier)
		{
			// Tiers above the last entry clamp to it. Negative tiers are not clamped.
			int t = Mathf.Min(tier, GetMaxSushiTier());
			return sushiTiers[t];
		}

		internal bool IsHardCurrencyEnabled()
        {
			return config.hardCurrencyActive;
		}

		public Sprite GetSushiIcon(int tier)
		{
			return imagesConfig.GetImageByName(GetSushiTierDesc(tier).name);
		}

		internal float GetCoinsBagHardCurrencyMultiplier()
		{
			return config.coinsBagHardCurrencyMultiplier;
		}

        public string GetSushiName(int tier)
		{
			return GetSushiTierDesc(tier).name;
		}

		internal float GetCoinsBagAdMultiplier()
		{
			return config.coinsBagAdMultiplier;
		}

        public float GetSushiValuePerSecond(int tier)
		{
			return GetSushiTierDesc(tier).coinsPerSecond;
		}

		public ulong GetSushiPrice(int tier)
		{
			ulong price = GetSushiTierDesc(tier).shopPrice;
			if (price == 0)
				return 0;
			// The factor compounds once per past purchase and is truncated to whole coins at each
			// step. For example, price 100, factor 1.5 and 2 buys gives 100, then 150, then 225.
			// The buy count is read with the unclamped tier.
			for (int i = 1; i <= sushiBuyCount[tier]; i++)
			{
				price = (ulong)(price * config.shopPriceIncreaseFactor);
			}
			return price;
		}

        //////////////////
        //// LEVELS /////
        ////////////////



        public int GetMaxLevel()
		{
			return experienceLevels.Length - 1;
		}

		public int GetSlotsAvailableForLevel(int level)
		{
			int l = Mathf.Min(level, GetMaxLevel());
			return experienceLevels[l].gridSlotsCount;
		}

		internal int GetItemForAdUnlockTier()
		{
			return config.itemForAdUnlockTier;
		}

		public int GetBeltSlotsAvailableForLevel(int level)
		{
			int l = Mathf.Min(level, GetMaxLevel());
			return experienceLevels[l].beltSlotCount;
		}

		public int GetMinShopTier(int unlockedTier)
		{
			// Here -1 means none found. Only positive tierInShopUnlocked values are taken, so the
			// result is the lowest positive value over tiers 0 to unlockedTier, or -1 if there is
			// none.
			int minShopTier = -1;
			for (int i = 0; i <= unlockedTier; i++)
			{
				if(sushiTiers[i].tierInShopUnlocked < minShopTier || minShopTier == -1)
				{
					if(sushiTiers[i].tierInShopUnlocked > 0)
						minShopTier = sushiTiers[i].tierInShopUnlocked;
				}
			}
			return minShopTier;
		}

		public int GetMaxShopTier(int unlockedTier)
		{
			// Because the search starts at 0, the result is 0 when no tier up to unlockedTier has
			// a positive shop tier.
			int maxShopTier = 0;
			for (int i = 0; i <= unlockedTier; i++)
			{
				if (sushiTiers[i].tierInShopUnlocked > maxShopTier)
				{
					maxShopTier = sushiTiers[i].tierInShopUnlocked;
				}
			}
			return maxShopTier;
		}

		internal int GetHappyHourUnlockTier()
		{
			return config.happyHourUnlockTier;
		}

		public int GetShopUnlockTier()
		{
			return config.shopUnlockTier;
		}


		public int GetAutogeneratedSushiTier(int unlockedTier)
		{
			return GetSushiTierDesc(unlockedTier).autogeneratedTier;
		}

		public int GetSupriseBoxFrequency()
		{
			return config.randomSupriseBoxFrequency;
		}

		public int GetSupriseBoxUnlockTier()
		{
			return config.supriseBoxesUnlockTier;
		}

		public int GetPassiveIncomeLimit()
        {
			return config.passiveIncomeSecondsLimit;
		}

		public float GetPassiveIncomeMultiplier()
		{
			return config.passiveIncomeMultiplier;
		}

        internal int GetGiftBoxUnlockTier()
        {
			return config.giftBoxesUnlockTier;
        }

        public float GetTrashingMoneyMultiplier()
        {
            return config.trashingMoneyMultiplier;
        }

        public int GetFreeGiftsFrequency()
        {
			return config.freeGiftsFrequency;
        }

        public int GetFreeGiftSecondsBeforGetNowAppears()
        {
			return config.freeGiftSecondsBeforGetNowAppears;
        }

        public float GetShopDiscountPercentForAd()
		{
			float value = config.shopDiscountPercentForAd;
			// The config value may be a fraction or a percent: 0.3 stays 0.3 and 30 becomes 0.3.
			// Exactly 1 counts as a fraction.
			if (value <= 1)
				return value;
			else
				return value / 100.0f;
		}

		public ulong GetShopFreeCoinsMultiplier()
        {
			// The cast drops any fraction of the multiplier, so 2.7 becomes 2.
			return (ulong)config.shopFreeCoinsMultiplier;
		}

        internal int GetRareObjectsUnlockTier()
        {
			return config.rareObjectsUnlockTier;
        }

		public int GetRandomUpgradeOfferChance()
        {
			return config.randomUpgradeOfferChance;
        }

        internal int GetFreeCoinsAdUnlockTier()
        {
			return config.freeCoinsAdUnlockTier;
        }

        public int GetUpgradeOfferTiersAdvance()
        {
			return config.upgradeOfferTiersAdvance;
		}

        public int GetHappyHourTime()
        {
			return config.happyHourTime;
        }

		public float GetHappyHourMultiplierForTime(float time)
        {
			int hhTime = EconomyManager.GetInstance().GetHappyHourTime();
			// Time is split into hhTime-long blocks. With hhTime 60, times from 0 to 60 use index
			// 0, 61 to 120 use index 1, and anything past the table uses the last multiplier.
			int idx = Mathf.CeilToInt(time / hhTime);
			idx--;
			idx = Mathf.Clamp(idx, 0, GetHappyHourMaxAds() - 1);

			return config.happyHourMultipliers[idx];
		}

		public float GetHappyHourMultiplier(int idx)
		{
			// An index out of range falls back to the first or last multiplier.
			idx = Mathf.Clamp(idx, 0, GetHappyHourMaxAds() - 1);
			return config.happyHourMultipliers[idx];
		}

		public int GetHappyHourMaxAds()
        {
			return config.happyHourMultipliers.Length;
		}

        public int GetHardCurrencySushiUpgradeCost()
		{
			return config.hardCurrencySushiUpgradeCost;
		}

		public int GetHardCurrencyPassiveMoneyUpgradeCost()
		{
			return config.hardCurrencyPassiveMoneyUpgradeCost;
		}

		public int GetHardCurrencyUfoOfferCost()
        {
			return config.hardCurrencyUfoOfferCost;
		}

		public int GetMaxBoxesLevelShopUpgrade()
        {
			// This cap is fixed here rather than read from the config.
			return 5;
        }

		public float GetWelcomeBackHardCurrencyMultiplier()
		{
			return config.hardCurrencyMulitipler;
		}

		public float GetWelcomeBackAdMultiplier()
		{
			return config.adMulitipler;
		}

		public float GetUfoIncomeMultiplier()
        {
			return config.ufoIncomeMultiplier;
        }

		public float GetSecondsBetweenAppearancesOfRareObjects()
        {
			return config.secondsBetweenAppearancesOfRareObjects;
        }

        public int GetUfoIncomeMultiplierTime()
        {
			return config.ufoIncomeMultiplierTime;
		}

		public int GetUfoGoldenBoxesNumber()
        {
			return config.ufoGoldenBoxesNumber;
        }

		public int GetUfoGoldenBoxesTiersLessThanHighest()
        {
			return config.ufoGoldenBoxesTiersLessThanHighest;
        }

        internal bool ShouldUnlockAllFeaturesAfterTutorial()
        {
            return config.unlockAllFeaturesAfterTutorial;
        }
    }
}
