/*
 * Drives the bonus features by scripted input and checks popups, HUD text, money and scheduled
 * notifications: happy hour timing and its reminder, offline income on return and its doubling,
 * and the UFO and coin bag that arrive over time. WaitFor skips game time in 61-second steps and
 * clears the rare object not wanted, and Game_ reaches the GameController instance apart from the
 * Game helper.
 */
using Assets.SimpleAndroidNotifications;
using SuperSushiMerge;
using UnityEngine;
using Xunit;
using Type = SuperSushiMerge.PopupsManager.Type;

/// <summary>Happy hour, offline income and the rare objects.</summary>
public class BonusTests
{
    static GameController Game_ => GameController.GetInstance();

    [Fact]
    public void HappyHourIsActivatedAndExtendedByAdsUpToTheCapAndReminded()
    {
        Game.StartAfterTutorial(s => { s.level = 3; s.slotTiers[0] = 3; s.itemOnBelt[0] = true; });

        Game.Run("tap HappyHour/buttonActivate");
        Assert.True(Game.Active("Popups/HappyHour/LayoutInactive"));
        // Activation gives 120 s; 119 is allowed because the clock may tick before the check.
        Game.Run("tap Popups/HappyHour/LayoutInactive/buttonActivate");
        Assert.InRange(HappyHourManager.GetInstance().GetSecondsLeft(), 119, 120);
        Assert.Equal("40/sec", Game.Text("HUD/textMoneyPerSecond"));
        Assert.True(Game.Active("HUD/imageMoneyMultiplierBadge"));
        Assert.Matches(@"^00:0(2:00|1:59)$", Game.Text("HappyHour/textTimeLeft"));
        // Nine extensions stop at the 1080 s cap, after which the popup shows the layout without
        // ads.
        Game.Run(Game.Repeat(9, "tap Popups/HappyHour/LayoutActive/buttonExtend"));
        Assert.InRange(HappyHourManager.GetInstance().GetSecondsLeft(), 1079, 1080);
        Assert.True(Game.Active("Popups/HappyHour/LayoutActiveNoAds"));
        Assert.Equal("x6", Game.Text("HappyHour/buttonActivate/textIncomeMultiplier"));

        // Pausing schedules a single reminder due 1018 to 1020 s ahead, and resuming cancels it.
        Game.Run("pause");
        Assert.Single(NotificationManager.Scheduled);
        Assert.StartsWith("\U0001F363", NotificationManager.Scheduled[0].title);
        Assert.InRange(NotificationManager.Scheduled[0].delay.TotalSeconds, 1018, 1020);
        Game.Run("resume");
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void OfflineIncomeWelcomesBackWithMoneyAndBoxes()
    {
        // StartAway(300, …) pays +1.20 k and brings 4 boxes, and closing the popup banks it and
        // marks the time used; StartAway(110) brings no popup but still leaves it marked used.
        Game.StartAway(300, 0, s => s.moneyHard = 1);

        Assert.True(Game.Visible(Type.PassiveIncome));
        Assert.Equal("+1.20 k", Game.Text("Popups/PassiveIncome/textMoney"));
        Assert.Equal("Get x2", Game.Text("Popups/PassiveIncome/buttonWatchAd"));
        Assert.Equal(4, SlotsManager.GetInstance().GetBoxesNum());
        Game.Run("tap Popups/PassiveIncome/buttonClose");
        Assert.Equal("1.20 k", Game_.GetMoneyText());
        Assert.True(OfflineTimer.IsTimeConsumed());

        Game.StartAway(110);
        Assert.False(Game.Visible(Type.PassiveIncome));
        Assert.True(OfflineTimer.IsTimeConsumed());
    }

    [Fact]
    public void OfflineIncomeIsDoubledByAdOrHardCurrency()
    {
        Game.StartAway(300, 0, s => s.moneyHard = 1);
        // The ad doubles 1.20 k to 2.40 k, shown after the 1.2 s wait; the hard-currency button
        // gives the same 2.40 k and spends the one unit.
        Game.Run("tap Popups/PassiveIncome/buttonWatchAd", "wait 1.2");
        Assert.True(Game.Visible(Type.FreeCoins));
        Assert.Equal("+2.40 k", Game.Text("Popups/FreeCoins/textCoins"));
        Game.Run("tap Popups/FreeCoins/buttonClaim");
        Assert.Equal("2.40 k", Game_.GetMoneyText());

        Game.StartAway(300, 0, s => s.moneyHard = 1);
        Game.Run("tap Popups/PassiveIncome/buttonWatchUpgradeHC", "tap Popups/FreeCoins/buttonClaim");
        Assert.Equal("2.40 k", Game_.GetMoneyText());
        Assert.Equal(0UL, Game_.GetMoneyHard());
    }

    /// <summary>Lets rare objects come, clearing the other kind away, until the one asked for flies.</summary>
    internal static void WaitFor(string path)
    {
        // At most ten rounds of 61 s: a coin bag in the way is claimed, a UFO in the way is waited
        // out for 30 s, and the final assert fails the test if the wanted object never flew.
        for (int i = 0; i < 10 && !Game.Active(path); i++)
        {
            Game.Run("wait 61");
            if (path != "CoinsBag" && Game.Active("CoinsBag"))
                Game.Run("tap CoinsBag", "tap Popups/BagCoins/buttonClaim");
            else if (path != "Ufo/UfoShip" && Game.Active("Ufo/UfoShip"))
                Game.Run("wait 30");
        }
        Assert.True(Game.Active(path));
    }

    [Fact]
    public void RareObjectUnlockedDuringTheTutorialComesOnceItEnds()
    {
        Game.Start();
        // Unlocks from tier 0 while the tutorial runs; the UFO then flies 1 s after the tutorial
        // flag is set, not a further 61 s later.
        Game.EconomyConfig.rareObjectsUnlockTier = 0;

        Game.Run("wait 61");
        PlayerPrefs.SetInt(Reg.PREFS_KEY_TUTORIAL_FINISHED, 1);
        Game.Run("wait 1");

        Assert.True(Game.Active("Ufo/UfoShip"));
    }

    [Fact]
    public void UfoFliesItsPassesAndOffersItsRewardWhenTapped()
    {
        Game.StartAfterTutorial(s => { s.level = 6; s.slotTiers[0] = 6; });

        WaitFor("Ufo/UfoShip");
        float x = Player.FindPath("Ufo/UfoShip").transform.position.x;
        Game.Run("wait 1");
        // The ship moves left as time passes.
        Assert.True(Player.FindPath("Ufo/UfoShip").transform.position.x < x);
        Game.Run("tap Ufo/UfoShip");
        Assert.False(Game.Active("Ufo/UfoShip"));
        Assert.True(Game.Visible(Type.PopupUfoOffer));
        UfoManager.OfferType offer = Player.FindPath("Popups/PopupUfoOffer").GetComponent<PopupUfoOffer>().currentOffer;
        Game.Run("tap Popups/PopupUfoOffer/buttonWatchAd");

        Assert.False(Game.Visible(Type.PopupUfoOffer));
        // Either reward may come, so the check follows the offer read before the tap: a x5 income
        // multiplier or four tier-2 golden boxes.
        if (offer == UfoManager.OfferType.CoinsMultiplier)
            Assert.Equal("x5", Game.Text("HUD/textMoneyMultiplier"));
        else
            Assert.Equal(4, SlotsManager.GetInstance().GetSushiBoxes().FindAll(b => b.GetBoxType() == SushiBox.Type.Golden && b.tier == 2).Count);
    }

    [Fact]
    public void CoinsBagRidesTheBeltAndPaysOutByAdWithACountUp()
    {
        Game.StartAfterTutorial(s => { s.level = 6; s.slotTiers[0] = 6; });

        WaitFor("CoinsBag");
        Vector3 position = Player.FindPath("CoinsBag").transform.position;
        Game.Run("wait 1");
        Assert.NotEqual(position, Player.FindPath("CoinsBag").transform.position);
        Game.Run("tap CoinsBag");
        Assert.True(Game.Visible(Type.BagCoins));
        // The bag offers 2.50 k and the ad multiplies it by 5; FreeCoins starts its count-up at
        // 3.50 k and reaches 12.5 k within a second.
        Assert.Equal("+2.50 k", Game.Text("Popups/BagCoins/textCoins"));
        Assert.Equal("Get x5", Game.Text("Popups/BagCoins/upgradeButtonText"));
        Game.Run("tap Popups/BagCoins/buttonWatchAd");
        Assert.True(Game.Visible(Type.FreeCoins));
        Assert.Equal("+3.50 k", Game.Text("Popups/FreeCoins/textCoins"));
        Game.Run("wait 1");
        Assert.Equal("+12.5 k", Game.Text("Popups/FreeCoins/textCoins"));
        Game.Run("tap Popups/FreeCoins/buttonClaim");

        Assert.Equal("12.5 k", Game_.GetMoneyText());
    }
}
