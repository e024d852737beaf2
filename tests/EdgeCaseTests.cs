/*
 * Drives the whole game through the Game and Player helpers to pin down boundary rules. Each test
 * starts from a chosen save or absence, runs tap, drag and wait commands, and then reads texts,
 * positions and manager state. The managers are static singletons and PlayerPrefs is global, so
 * every test begins with a fresh Game start.
 */
using System.IO;
using HFramework.API;
using SuperSushiMerge;
using UnityEngine;
using Xunit;

/// <summary>Edge cases of the rules: offline pay beside happy hour, a stuck board, the last slot, zero money, x2 offline pay, a hidden UFO, the trash price, saving.</summary>
public class EdgeCaseTests
{
    [Fact]
    public void OfflinePayoutCountsNoMoreHappyHourSecondsThanTheAbsence()
    {
        // Only the 130 seconds of absence count, not all 220 happy-hour seconds: 130 seconds at 4
        // a second, doubled, gives 130 × 8 = 1040, shown as "+1.04 k".
        Game.StartAway(130, 220);

        Assert.Equal("+1.04 k", Game.Text("Popups/PassiveIncome/textMoney"));
    }

    [Fact]
    public void FullBoardWithNothingToMergeShowsTheRemoveHint()
    {
        // Seven slots hold tiers 0 to 6, one of each, so no two pieces can merge.
        Game.StartAfterTutorial(s => { s.level = 6; for (int i = 0; i < 7; i++) s.slotTiers[i] = i; });
        Assert.True(SlotsManager.GetInstance().IsPlayerStuck());

        // After 6.2 idle seconds the hint hand must rest on the trash bin.
        Game.Run("wait 6.2");

        Assert.Equal(TrashBin.GetInstance().transform.position, TutorialManager.GetInstance().tutorialHand.transform.position);
    }

    [Fact]
    public void LevelUpPopsTheLastSlotWhenEveryOneIsActive()
    {
        // Merging two tier 17 pieces at level 17 must leave the last board slot active. The second
        // start, at level 13, checks the belt's last slot instead.
        Game.StartAfterTutorial(s => { s.level = 17; s.slotTiers[0] = 17; s.slotTiers[1] = 17; });

        Game.Run("drag Board/Slots/0 Board/Slots/1");
        Slot[] slots = Game.Slots;
        Assert.True(slots[slots.Length - 1].gameObject.activeSelf);
        Assert.Same(slots[slots.Length - 1], SlotsManager.GetInstance().GetLastSlot());

        Game.StartAfterTutorial(s => { s.level = 13; s.slotTiers[0] = 13; s.slotTiers[1] = 13; });
        Game.Run("drag Board/Slots/0 Board/Slots/1");
        Assert.Same(Player.FindPath("Belt/Slots/7").transform, ConveyorBelt.GetInstance().GetLastSlotTransform());
    }

    [Fact]
    public void SpendingAllMoneyLeavesAZeroThatBuysNothing()
    {
        // The money matches the tier 17 price after nine buys exactly, so this purchase leaves
        // zero.
        Game.StartAfterTutorial(s => { s.level = 19; s.slotTiers[0] = 19; s.sushiBuyCount[17] = 9; s.money = "1055362688"; });

        Game.Run("tap HUD/buttonShop");
        Player.Execute("tap Popups/Shop/scrollboxContent/17/buttonBuy");
        Player.Frame();
        // At zero the tier 1 buy must fail, so its buy count stays at 0.
        Game.Run("tap Popups/Shop/scrollboxContent/1/buttonBuy");

        Assert.Equal("0", GameController.GetInstance().GetMoneyText());
        Assert.Equal(0, EconomyManager.GetInstance().GetSushiBuyCount(1));
    }

    [Fact]
    public void DoubledOfflinePayConsumesTheOfflineHappyHourSeconds()
    {
        foreach (string button in new[] { "buttonWatchAd", "buttonWatchUpgradeHC" })
        {
            // One hard-currency unit pays for the second button, and each pass starts fresh so
            // both routes are checked from the same state.
            Game.StartAway(600, 240, s => s.moneyHard = 1);
            Game.Run("tap Popups/PassiveIncome/" + button, "wait 1.2", "tap Popups/FreeCoins/buttonClaim");

            Assert.Equal(0, HappyHourManager.GetInstance().GetUnconsumedSeconds());
            Assert.True(OfflineTimer.IsTimeConsumed());
        }
    }

    [Fact]
    public void UfoHiddenByAPopupFliesAgainOnceItCloses()
    {
        Game.StartAfterTutorial(s => { s.level = 6; s.slotTiers[0] = 6; });
        BonusTests.WaitFor("Ufo/UfoShip");

        Game.Run("tap HUD/buttonShop");
        Assert.False(Game.Active("Ufo/UfoShip"));
        Game.Run("tap Popups/Shop/buttonClose");

        Assert.True(Game.Active("Ufo/UfoShip"));
    }

    [Fact]
    public void TrashedSushiSellsForLessThanItCost()
    {
        // 150 buys one tier 1 box at its first price and leaves 0, so the final 86 is the trash
        // payout alone.
        Game.StartAfterTutorial(s => { s.level = 3; s.slotTiers[0] = 3; s.money = "150"; });

        Game.Run("tap HUD/buttonShop", "tap Popups/Shop/scrollboxContent/1/buttonBuy", "tap Popups/Shop/buttonClose");
        Game.Run("tap " + Game.Box());
        Game.Run("drag " + Game.Sushi(1) + " TrashBin", "wait 0.6");

        Assert.Equal("86", GameController.GetInstance().GetMoneyText());
    }

    [Fact]
    public void PurchaseIsWrittenToThePrefsFileAtOnce()
    {
        // The temp file is deleted so the prefs are loaded from a path that holds no file yet.
        string file = Path.GetTempFileName();
        File.Delete(file);
        Game.StartAfterTutorial(s => { PlayerPrefs.Load(file); PlayerPrefs.SetInt(Reg.PREFS_KEY_TUTORIAL_FINISHED, 1); });
        Game.Run("tap HUD/buttonOpenShopHard", "tap Popups/ShopMoneyHard/scrollboxContent/Gems50/buttonBuy");
        ulong moneyHard = GameController.GetInstance().GetMoneyHard();

        // Reading the file back without a pause or quit shows that the purchase alone wrote the
        // save.
        PlayerPrefs.Load(file);
        File.Delete(file);

        Assert.Contains("\"moneyHard\":" + moneyHard, PlayerPrefs.GetString(GameplayService.CUSTOM_SAVE_PREFS_KEY));
    }
}
