/*
 * Holds economy tuning values as a ScriptableObject asset that can be created from the Create
 * menu, with Header attributes grouping the fields in the inspector. The class holds data only and
 * defines no methods, and its initializers serve as default values.
 */
using System;
using UnityEngine; 
using HFramework.Config; 

namespace SuperSushiMerge {

    [Serializable]
    [CreateAssetMenu (fileName = "SuperSushiMergeEconomyConfig.asset", menuName = "Dorrania/Config/SuperSushiMergeEconomyConfig" )]
    public class SuperSushiMergeEconomyConfig : AbstractConfig
    {
        [Header("Experience levels")] 
        public ExperienceLevelDesc[] experienceLevels ;

        [Header("Items tiers")] 
        public SushiTierDesc[] sushiTiers ;

        [Header("Hard currency config")] 
        public bool hardCurrencyActive ;

        [Header("More gameplayish thingies")] 
        public bool unlockAllFeaturesAfterTutorial ;

        /// <summary>
        /// Initializers such as 1.15 apply only when an asset is created; existing assets keep
        /// their serialized values, so editing a default here does not change assets that already
        /// exist.
        /// </summary>
        [Header("Shop stuff")] 
        public float shopPriceIncreaseFactor  = 1.15f ;
        public int shopUnlockTier  = 6 ;
        public int freeGiftsFrequency  = 180 ;
        public int freeGiftSecondsBeforGetNowAppears  = 300 ;
        public float shopDiscountPercentForAd  = 50f ;
        public float shopFreeCoinsMultiplier  = 100f ;
        public int freeCoinsAdUnlockTier  = 6 ;
        public int randomUpgradeOfferChance  = 25 ;
        public int upgradeOfferTiersAdvance  = 3 ;
        public int itemForAdUnlockTier  = 7 ;
        public int hardCurrencySushiUpgradeCost  = 1 ;
        public int hardCurrencyPassiveMoneyUpgradeCost  = 1 ;
        public int hardCurrencyUfoOfferCost  = 1 ;
        public int initialHardCurrency  = 3 ;

        [Header("Suprise boxes")] 
        public int randomSupriseBoxFrequency  = 10 ;
        public int supriseBoxesUnlockTier  = 4 ;

        [Header("Gift boxes")] 
        public int giftBoxesUnlockTier  = 5 ;
        public int passiveIncomeSecondsLimit  = 3600 ;
        public float passiveIncomeMultiplier  = 0.1f ;
        public float trashingMoneyMultiplier  = 0.5f ;

        [Header("Happy Hour")] 
        public int happyHourTime  = 120 ;
        /// <summary>
        /// Nine entries that stay 0 unless set in the asset.
        /// </summary>
        public float[] happyHourMultipliers  = new float[9];
        public int happyHourUnlockTier  = 5 ;

		[Header("Welcome Back")]
		public float adMulitipler = 2;
		public float hardCurrencyMulitipler = 2;

		[Header("Rare objects")] 
        public int secondsBetweenAppearancesOfRareObjects  = 120 ;
        public int rareObjectsUnlockTier  = 4 ;

        [Header("UFO Offers")] 
        public float ufoIncomeMultiplier  = 5f ;
        public int ufoIncomeMultiplierTime  = 180 ;
        public int ufoGoldenBoxesNumber  = 4 ;
        public int ufoGoldenBoxesTiersLessThanHighest  = 4 ;

        [Header("Bag of coins")] 
        public float coinsBagScaledValueFraction  = 0.5f ;
        public float coinsBagAdMultiplier  = 5f ;
        public float coinsBagHardCurrencyMultiplier  = 10f ;

    }
}
