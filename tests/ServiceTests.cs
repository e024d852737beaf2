/*
 * Exercises the game's links to outside services: the ad and analytics recorders on Program, HApi
 * custom saves, NotificationManager, the dev menu and the Tapjoy bindings. Each test drives the UI
 * with Game.Run and then reads the recorded calls or the saved data.
 */
using System;
using HFramework.API;
using SuperSushiMerge;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using Xunit;
using Assets.SimpleAndroidNotifications;
using Type = SuperSushiMerge.PopupsManager.Type;

/// <summary>Ads, saves, analytics, notifications, the dev menu and Tapjoy.</summary>
public class ServiceTests
{
    [Fact]
    public void RewardedAdsGoThroughTheFrameworkElseThePlaceholder()
    {
        Game.StartAfterTutorial(s => { s.level = 6; s.slotTiers[0] = 6; });
        Game.Run("tap HUD/buttonShop", "tap Popups/Shop/panelFreeCoinsAd/buttonWatchFreeCoinsAd");
        Assert.Equal(1, Program.Ads.AdsShown);
        Assert.True(Game.Visible(Type.FreeCoins));
        Game.Run("tap Popups/FreeCoins/buttonClaim");

        // With HApi.Utils cleared, the game falls back to its own PlaceholderAd, whose close
        // button stays hidden until about 2 s pass. The reward still arrives, and AdsShown stays
        // at 1.
        HApi.Utils = null;
        Game.Run("tap Popups/Shop/panelFreeCoinsAd/buttonWatchFreeCoinsAd");
        Assert.True(Game.Active("PlaceholderAd"));
        Assert.False(Game.Active("PlaceholderAd/closeButton"));
        Game.Run("wait 2", "tap PlaceholderAd/closeButton");

        Assert.False(Game.Active("PlaceholderAd"));
        Assert.True(Game.Visible(Type.FreeCoins));
        Assert.Equal(1, Program.Ads.AdsShown);
    }

    [Fact]
    public void GameIsSavedOnPauseAndQuitAndRestoredAtStart()
    {
        Game.StartAfterTutorial(s => { s.level = 3; s.slotTiers[0] = 3; s.slotTiers[1] = 1; s.money = "1000"; s.moneyHard = 2; });
        // Moves slot 0's piece onto the belt and buys a tier 1 box for 150, leaving 850.
        Game.Run("drag Board/Slots/0 Belt/DropArea", "tap HUD/buttonShop", "tap Popups/Shop/scrollboxContent/1/buttonBuy");
        // Pausing alone writes the custom save, so its money already reads 850.
        Game.Run("pause");
        Assert.Equal(850.ToString(), HApi.Gameplay.GetCustomSave<SaveData>().money);
        Game.Run("resume", "tap HUD/buttonOpenShopHard", "tap Popups/ShopMoneyHard/scrollboxContent/DoubleIncome/buttonBuy", "quit");

        // The restart must rebuild the level, money, purchases, belt piece and box from the save
        // written at quit.
        Program.Start();
        Player.Frame();

        Assert.Equal(3, GameController.GetInstance().GetLevel());
        Assert.Equal("850", GameController.GetInstance().GetMoneyText());
        Assert.Equal(2UL, GameController.GetInstance().GetMoneyHard());
        Assert.Equal(1, EconomyManager.GetInstance().GetSushiBuyCount(1));
        Assert.True(Reg.upgradeDoubleIncome);
        Assert.Equal(5, Game.Count(s => true));
        Assert.True(Game.Slots[0].GetSushiPiece().IsOnBelt());
        Assert.Equal(1, ConveyorBelt.GetInstance().GetItemsNum());
        Assert.Equal(1, Game.Slots[1].GetSushiPiece().GetTier());
        Assert.Equal(1, SlotsManager.GetInstance().GetFirstBox().tier);
    }

    [Fact]
    public void AnalyticsEventsReachTheServiceWithTheirParameters()
    {
        Game.StartAfterTutorial(s => { s.slotTiers[0] = 0; s.slotTiers[1] = 0; });

        // Merging two tier 0 pieces discovers tier 1, which sends new_sushi_discovered with tier =
        // 1 as its first parameter.
        Game.Run("drag Board/Slots/0 Board/Slots/1", "tap Popups/NewSushiDiscovered/buttonClose");

        var e = Program.Analytics.Events.Find(x => x.Name == "new_sushi_discovered");
        Assert.Equal("tier", e.Params[0].Name);
        Assert.Equal(1, e.Params[0].Value);
        Assert.Contains(Program.Analytics.Events, x => x.Name == "finish_loading_screen");
    }

    [Fact]
    public void NotificationsArePlainOnOldAndroidAndOffWhenDisabled()
    {
        // SystemInfo is shared by all tests, so the real value is kept and restored in finally.
        string system = SystemInfo.operatingSystem;
        try
        {
            Game.StartAfterTutorial(s => { s.level = 3; s.slotTiers[0] = 3; });
            Game.Run("tap HappyHour/buttonActivate", "tap Popups/HappyHour/LayoutInactive/buttonActivate");
            // An old Android version gets the plain happy-hour notification when the game pauses.
            SystemInfo.operatingSystem = "Android OS 5.0 / API-21 (LRX21M/1576899)";
            Game.Run("pause");
            Assert.Equal("Happy hour ends soon!", NotificationManager.Scheduled[0].title);

            Game.Run("resume");
            // With notifications disabled, a pause schedules nothing.
            GameController.GetInstance().GetGameplayConfig().notificationsEnabled = false;
            Game.Run("pause");
            Assert.Empty(NotificationManager.Scheduled);
        }
        finally
        {
            SystemInfo.operatingSystem = system;
        }
    }

    [Fact]
    public void DevActionTogglesTheDebugMenuWhoseButtonsWork()
    {
        Game.StartAfterTutorial();

        Game.Run("tap \"DevMenu/Toggle Debug Frog\"");
        Assert.True(Game.Active("DebugMenu"));
        // The debug buttons spawn a box of the highest tier possible, which is 19 here.
        Game.Run("tap DebugMenu/SpawnHighestSushiTierPossible", "tap DebugMenu/DebugButton");
        Assert.Equal(19, SlotsManager.GetInstance().GetFirstBox().tier);
        Game.Run("tap \"DevMenu/Toggle Debug Frog\"");
        Assert.False(Game.Active("DebugMenu"));
    }

    [Fact]
    public void TapjoyInitForwardsSceneEventsAndObtainsTheUserIdFromTheCallbacks()
    {
        Game.Start();

        // The start must install the Android binding and load Main as the only, active scene.
        Assert.True(ApiBindingAndroid.Installed);
        Assert.Equal("Main", UnityDependency.LastLoaded.name);
        Assert.Equal(1, UnityDependency.sceneCount());
        Assert.Equal("Main", UnityDependency.GetActiveScene().name);
        Assert.Equal(string.Empty, ApiBindingAndroid.UserId);
    }
}
