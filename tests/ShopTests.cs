/*
 * Covers the HUD and both shops end to end. Tests start from a set save, open popups with HUD
 * buttons and buy through item buttons. They then check money text, board box tiers, popups and
 * the saved data. Shop entries are found by tier under the scroll content.
 */
using System.Linq;
using HFramework.API;
using SuperSushiMerge;
using UnityEngine;
using Xunit;
using Type = SuperSushiMerge.PopupsManager.Type;

/// <summary>The HUD, the coin shop and the hard-currency shop.</summary>
public class ShopTests
{
    static ShopItem Item(int tier) => Player.FindPath("Popups/Shop/scrollboxContent/" + tier).GetComponent<ShopItem>();

    [Fact]
    public void HudShowsMoneyIncomeMultiplierHardCurrencyAndUfoTimer()
    {
        // One tier 2 piece on the belt earns 8 a second, and 1234 shows in short form as "1.23 k".
        Game.StartAfterTutorial(s => { s.level = 2; s.slotTiers[0] = 2; s.itemOnBelt[0] = true; s.money = "1234"; s.moneyHard = 5; });

        Assert.Equal("1.23 k", Game.Text("HUD/textMoney"));
        Assert.Equal("8/sec", Game.Text("HUD/textMoneyPerSecond"));
        Assert.Equal("5", Game.Text("HUD/textMoneyHard"));
        Assert.False(Game.Active("HUD/imageMoneyMultiplierBadge"));
        Assert.True(Game.Active("HUD/buttonShop") && Game.Active("HUD/buttonOpenShopHard"));

        // The coin multiplier offer raises income ×5, from 8 to 40 a second, and starts a 3-minute
        // counter that may already read 02:59.
        UfoManager.GetInstance().EnableOffer(UfoManager.OfferType.CoinsMultiplier);
        Game.Run("wait 0");
        Assert.Equal("x5", Game.Text("HUD/textMoneyMultiplier"));
        Assert.True(Game.Active("HUD/imageMoneyMultiplierBadge") && Game.Active("HUD/ufoActivatedIcon"));
        Assert.Equal("40/sec", Game.Text("HUD/textMoneyPerSecond"));
        Assert.Matches("^0(3:00|2:59)$", Game.Text("HUD/ufoActivatedIcon/ufoTimeCounter"));
    }

    [Fact]
    public void ShopListsTiersAndSellsBoxesAtRisingPrices()
    {
        Game.StartAfterTutorial(s => { s.level = 6; s.slotTiers[0] = 6; s.money = "100000"; });

        Game.Run("tap HUD/buttonShop");
        // At level 6, tier 0 is not sold, tier 5 shows "???", and the list ends at tier 17.
        Assert.False(Item(0).gameObject.activeSelf);
        Assert.Equal("Salmon Nigiri", Game.Text("Popups/Shop/scrollboxContent/1/textItemName"));
        Assert.Equal("???", Game.Text("Popups/Shop/scrollboxContent/5/textItemName"));
        Assert.True(Item(17).gameObject.activeSelf);
        Assert.False(Item(18).gameObject.activeSelf);
        Assert.Equal(2500UL, Item(4).GetPrice());

        // Buying tier 4 at 2500 leaves 97.5 k and a tier 4 box. Its price then rises to 2875,
        // shown as "2.87 k".
        Game.Run("tap Popups/Shop/scrollboxContent/4/buttonBuy");
        Assert.Equal("97.5 k", GameController.GetInstance().GetMoneyText());
        Assert.Equal(4, SlotsManager.GetInstance().GetFirstBox().tier);
        Assert.Equal("2.87 k", Game.Text("Popups/Shop/scrollboxContent/4/textPrice"));
        // Buying tier 5 adds no box, so the board still holds a single box.
        Game.Run("tap Popups/Shop/scrollboxContent/5/buttonBuy");
        Assert.Single(SlotsManager.GetInstance().GetSushiBoxes());
    }

    [Fact]
    public void BuyingTheLastAffordableLowBoxOffersAnUpgrade()
    {
        Game.StartAfterTutorial(s => { s.level = 6; s.slotTiers[0] = 6; s.money = "150"; });

        // 150 buys the tier 1 box exactly, which brings up the offer to upgrade it to Egg Nigiri.
        // Upgrading turns the box into tier 4 and hides the button.
        Game.Run("tap HUD/buttonShop", "tap Popups/Shop/scrollboxContent/1/buttonBuy");
        Assert.True(Game.Visible(Type.PopupLevelUpSushiFromShop));
        Assert.Equal("Egg Nigiri", Game.Text("Popups/PopupLevelUpSushiFromShop/textSushiNameUpgraded"));
        Game.Run("tap Popups/PopupLevelUpSushiFromShop/buttonUpgrade");

        Assert.Equal(4, SlotsManager.GetInstance().GetFirstBox().tier);
        Assert.False(Game.Active("Popups/PopupLevelUpSushiFromShop/buttonUpgrade"));
    }

    [Fact]
    public void ShopAdsGiveAFreeSushiAndFreeCoins()
    {
        Game.StartAfterTutorial(s => { s.level = 6; s.slotTiers[0] = 6; });

        Game.Run("tap HUD/buttonShop");
        // The ad button is hidden for tier 4 but shown for tier 3, whose ad gives a free tier 3
        // box.
        Assert.False(Item(4).buttonAd.gameObject.activeSelf);
        Game.Run("tap Popups/Shop/scrollboxContent/3/buttonAd");
        Assert.Equal(3, SlotsManager.GetInstance().GetFirstBox().tier);

        // The free-coins ad pays 5 k on claim, and both ads count in AdsShown.
        Assert.Equal("+5 k", Game.Text("Popups/Shop/panelFreeCoinsAd/textFreeCoinsValue"));
        Game.Run("tap Popups/Shop/panelFreeCoinsAd/buttonWatchFreeCoinsAd");
        Assert.True(Game.Visible(Type.FreeCoins));
        Game.Run("tap Popups/FreeCoins/buttonClaim");
        Assert.Equal("5 k", GameController.GetInstance().GetMoneyText());
        Assert.Equal(2, Program.Ads.AdsShown);
    }

    [Fact]
    public void FreeGiftIsClaimedThenSpedUpByAdsAndTakenNow()
    {
        Game.StartAfterTutorial(s => { s.level = 4; s.slotTiers[0] = 4; });
        Game.Run("tap HUD/buttonShop");
        CountdownTimer timer = Player.FindPath("Popups/Shop/panelGiftBox").GetComponent<CountdownTimer>();

        // Claiming the gift gives a premium box and starts a 180 s cooldown.
        Game.Run("tap Popups/Shop/panelGiftBox/buttonGet");
        Assert.Equal(SushiBox.Type.Premium, SlotsManager.GetInstance().GetFirstBox().GetBoxType());
        Assert.True(Game.Visible(Type.FreeGiftReceived));
        Assert.InRange(timer.GetSecondsLeft(), 179, 180);
        // Tapping get again during the cooldown adds nothing. The ad halves the wait to 90 s and
        // hides its own button.
        Game.Run("tap Popups/Shop/panelGiftBox/buttonGet", "tap Popups/Shop/panelGiftBox/buttonWatchAd");
        Assert.InRange(timer.GetSecondsLeft(), 89, 90);
        Assert.False(Game.Active("Popups/Shop/panelGiftBox/buttonWatchAd"));
        // Closing and reopening the shop, and tapping the hidden ad button in between, must keep
        // that button hidden.
        Game.Run("tap Popups/Shop/buttonClose", "tap HUD/buttonShop", "tap Popups/Shop/panelGiftBox/buttonWatchAd", "tap Popups/Shop/buttonClose", "tap HUD/buttonShop");
        Assert.False(Game.Active("Popups/Shop/panelGiftBox/buttonWatchAd"));
        // Get now ends the cooldown at once and shows the get button again, but adds no second
        // box.
        Game.Run("tap Popups/Shop/panelGiftBox/buttonGetNow");

        Assert.Equal(0, timer.GetSecondsLeft());
        Assert.True(Game.Active("Popups/Shop/panelGiftBox/buttonGet"));
        Assert.Single(SlotsManager.GetInstance().GetSushiBoxes());
    }

    [Fact]
    public void FullBoardStopsShopAndGiftWithThePopup()
    {
        // Six slots holding tiers 0, 1, 2, 3, 4, 0 fill the board.
        Game.StartAfterTutorial(s => { s.level = 4; for (int i = 0; i < 6; i++) s.slotTiers[i] = i % 5; s.money = "1000"; });

        // With no free slot, the buy shows NoMoreGridSlots and takes no money. The gift is refused
        // the same way, and its button stays.
        Game.Run("tap HUD/buttonShop", "tap Popups/Shop/scrollboxContent/1/buttonBuy");
        Assert.True(Game.Visible(Type.NoMoreGridSlots));
        Assert.Equal("1 k", GameController.GetInstance().GetMoneyText());
        Game.Run("tap Popups/NoMoreGridSlots/buttonClose", "tap Popups/Shop/panelGiftBox/buttonGet");
        Assert.True(Game.Visible(Type.NoMoreGridSlots));
        Assert.True(Game.Active("Popups/Shop/panelGiftBox/buttonGet"));
    }

    [Fact]
    public void HardCurrencyShopSellsPacksDoubleIncomeAndBoxLevelsAndSaves()
    {
        Game.StartAfterTutorial(s => { s.level = 2; s.slotTiers[0] = 2; s.itemOnBelt[0] = true; });

        // Buying Gems10 shows 10 and writes moneyHard to the save at once.
        Game.Run("tap HUD/buttonOpenShopHard", "tap Popups/ShopMoneyHard/scrollboxContent/Gems10/buttonBuy");
        Assert.Equal("10", Game.Text("Popups/ShopMoneyHard/textMoney"));
        Assert.Equal(10UL, HApi.Gameplay.GetCustomSave<SaveData>().moneyHard);

        // DoubleIncome doubles 8 to 16 a second, and its buy button then disappears.
        Game.Run("tap Popups/ShopMoneyHard/scrollboxContent/DoubleIncome/buttonBuy");
        Assert.Equal("16/sec", Game.Text("HUD/textMoneyPerSecond"));
        Assert.False(Game.Active("Popups/ShopMoneyHard/scrollboxContent/DoubleIncome/buttonBuy"));

        // One UpgradeBoxes buy makes the shown amount 3 and saves level 1.
        Assert.Equal("1.09€", Game.Text("Popups/ShopMoneyHard/scrollboxContent/UpgradeBoxes/textPrice"));
        Game.Run("tap Popups/ShopMoneyHard/scrollboxContent/UpgradeBoxes/buttonBuy");
        Assert.Equal("3", Game.Text("Popups/ShopMoneyHard/scrollboxContent/UpgradeBoxes/textAmount"));
        Assert.Equal(1, HApi.Gameplay.GetCustomSave<SaveData>().upgradeBoxesLevel);
    }
}
