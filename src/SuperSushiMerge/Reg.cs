/*
 * Holds shared game constants, static upgrade flags and the helpers that send analytics events.
 * Each logger first checks that HApi.Utils exists and silently sends nothing when it is null, so
 * logging is harmless before the framework is ready. SaveManager copies upgradeDoubleIncome and
 * upgradeBoxesLevel into and out of SaveData, so these statics carry live game state across a save
 * and load. The tutorial and ad-offer loggers turn enum values into fixed event or parameter
 * strings before sending.
 */
using UnityEngine;

using HFramework;
using HFramework.API;
using TapjoyUnity;

namespace SuperSushiMerge
{
	public class Reg : MonoBehaviour
	{
		public enum AdAction
		{
			Close,
			WatchAd,
			PayWithHC
		}

		public enum AdOffer
		{
			Ufo,
			MoneyBag,
			MysteryBox,
			WelcomeBack,
			ShopGiftBoxSpeedUp,
			ShopFreeCoins,
			ShopFreeSushi,
			ShopUpgradeSushi
		}

		/// <summary>
		/// Sizes every per-slot array in SaveData, so it caps the number of slots that can be
		/// saved.
		/// </summary>
		public const int MAX_SUSHI_TIERS = 100;
		public const string PREFS_KEY_TUTORIAL_FINISHED = "tutorial_finished";

		/// <summary>
		/// Static and shared process-wide. LoadGame overwrites these fields and SaveGame reads
		/// them.
		/// </summary>
		public static bool upgradeDoubleIncome = false;
		public static int upgradeBoxesLevel = 0;

		public static void LogEventNewSushi(int tier)
		{
			if (HApi.Utils != null)
			{
				HApi.Utils.SendAnalyticsEvent("new_sushi_discovered", new AnalyticsParamData("tier", tier));
			}
		}

		public static void LogEventWatchedHappyHourAd(int numberOfAds)
		{
			if (HApi.Utils != null)
			{
				HApi.Utils.SendAnalyticsEvent("happy_hour", new AnalyticsParamData("number_of_ads", numberOfAds));
			}
		}

		public static void LogEventGameOpened()
		{
			if (HApi.Utils != null)
			{
				HApi.Utils.SendAnalyticsEvent("open_game");
			}
		}

		public static void LogEventLoadingFinished()
		{
			if (HApi.Utils != null)
			{
				HApi.Utils.SendAnalyticsEvent("finish_loading_screen");
			}
		}

		public static void LogEventTutorialStep(TutorialManager.Step step)
		{
			// A step with no case below keeps this empty string and is still sent as the "step"
			// parameter.
			string stepName = string.Empty;

			switch (step)
			{
				case TutorialManager.Step.TapBox:
					stepName = "01_tap-box";
				break;
				case TutorialManager.Step.MergeTier1sFirst:
					stepName = "02_merge";
				break;
				case TutorialManager.Step.GenerateBoxes:
					stepName = "03_generate_boxes";
				break;
				case TutorialManager.Step.TapGeneratedBox1:
					stepName = "04_open_box_1";
				break;
				case TutorialManager.Step.TapGeneratedBox2:
					stepName = "05_open_box_2";
				break;
				case TutorialManager.Step.MergeTier1sSecond:
					stepName = "06_merge";
				break;
				case TutorialManager.Step.MergeTier2s:
					stepName = "07_merge";
				break;
				case TutorialManager.Step.DragSushiOnBelt:
					stepName = "08_put_sushi_on_belt";
				break;
				case TutorialManager.Step.WaitForIncome:
					stepName = "09_wait_for_income";
				break;
				case TutorialManager.Step.OpenShop:
					stepName = "10_open_shop";
				break;
				case TutorialManager.Step.BuySushiFromShop:
					stepName = "11_buy_sushi";
				break;
				case TutorialManager.Step.CloseShop:
					stepName = "12_close_shop";
				break;
				case TutorialManager.Step.Finished:
					stepName = "13_finished";
				break;
			}

			if (HApi.Utils != null)
			{
				HApi.Utils.SendAnalyticsEvent("tutorial_step", new AnalyticsParamData("step", stepName));
			}
		}

		public static void LogEventSushiPurchased(int tier, int timesBought)
		{
			if (HApi.Utils != null)
			{
				// The purchase count is sent under the parameter name "timer".
				HApi.Utils.SendAnalyticsEvent("sushi_purchased_in_shop", new AnalyticsParamData("tier", tier), new AnalyticsParamData("timer", timesBought));
			}
		}

		public static void LogEventGotFreeGift()
		{
			if (HApi.Utils != null)
			{
				HApi.Utils.SendAnalyticsEvent("gift_box_free");
			}
		}

		public static void LogEventPassiveIncomeClaimed(HInt amount)
		{
			if (HApi.Utils != null)
			{
				// The amount is sent in its string form rather than as a number.
				HApi.Utils.SendAnalyticsEvent("passive_income_claimed", new AnalyticsParamData("amount", amount.ToString()));
			}
		}

		/// <summary>
		/// The offer picks the event name and the action becomes its "action" parameter, so one
		/// call sends one event. For example, Ufo with WatchAd sends the Ufo event name with action
		/// "Watch Ad". An enum value with no case leaves its string empty.
		/// </summary>
		public static void LogEventCommonAdOffer(AdOffer offerType, AdAction action)
		{
			string offerName = string.Empty;
			string actionName = string.Empty;

			switch (offerType)
			{
				case AdOffer.Ufo:
					// UFO Offer
					offerName = "triggered _amp";
				break;
				case AdOffer.MoneyBag:
					offerName = "triggered_purse";
					break;
				case AdOffer.MysteryBox:
					offerName = "triggered_mystery box";
					break;
				case AdOffer.WelcomeBack:
					offerName = "welcome_back";
					break;
				case AdOffer.ShopGiftBoxSpeedUp:
					offerName = "gift_box_speed up";
					break;
				case AdOffer.ShopFreeCoins:
					offerName = "free_coins";
					break;
				case AdOffer.ShopFreeSushi:
					offerName = "free_sushi_in_shop";
					break;
				case AdOffer.ShopUpgradeSushi:
					offerName = "upgrade_purchased_sushi_3_tiers";
					break;
			}

			switch (action)
			{
				case AdAction.Close:
					actionName = "Closed";
				break;
				case AdAction.WatchAd:
					actionName = "Watch Ad";
				break;
				case AdAction.PayWithHC:
					actionName = "Used HC";
				break;
			}

			if (HApi.Utils != null)
			{
				HApi.Utils.SendAnalyticsEvent(offerName, new AnalyticsParamData("action", actionName));
			}
		}
	}
}
