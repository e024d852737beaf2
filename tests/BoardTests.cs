/*
 * Plays the board through scripted input: each test starts a game with Game.StartAfterTutorial or
 * Game.Start, whose lambda edits the starting save (level, slot tiers, box kinds and tiers, hard
 * money), then sends tap, drag and wait commands through Game.Run and checks slots, popups and
 * texts. Piece reads a board slot's sushi for the tier checks.
 */
using System.Linq;
using SuperSushiMerge;
using UnityEngine;
using Xunit;
using Type = SuperSushiMerge.PopupsManager.Type;

/// <summary>Boxes, the sushi button, merging, moving, the belt and the trash bin.</summary>
public class BoardTests
{
    /// <summary>
    /// Callers dereference the result at once, so it is only used on slots expected to hold a
    /// piece.
    /// </summary>
    static SushiPiece Piece(int slot) => Game.Slots[slot].GetSushiPiece();

    [Fact]
    public void TappedBoxesOpenAndPremiumOnesOfferUpgrades()
    {
        Game.StartAfterTutorial(s =>
        {
            s.level = 6;
            s.slotTiers[0] = 6;
            s.slotBoxType[1] = (int)SushiBox.Type.Regular;
            s.slotBoxTier[1] = 2;
            s.slotBoxType[2] = (int)SushiBox.Type.Premium;
            s.slotBoxTier[2] = 1;
            s.moneyHard = 1;
        });

        // A regular box opens straight into a sushi of its box tier, 2, with no popup, while the
        // premium box in slot 2 opens GiftBoxOpened naming the tier-1 sushi.
        Game.Run("tap Board/Slots/1");
        Assert.Equal(2, Piece(1).GetTier());
        Assert.False(Game.Visible(Type.GiftBoxOpened));

        Game.Run("tap Board/Slots/2");
        Assert.True(Game.Visible(Type.GiftBoxOpened));
        Assert.Equal("Salmon Nigiri", Game.Text("Popups/GiftBoxOpened/textSushiName"));
        // The plain upgrade lifts tier 1 to 2 and the hard-currency one spends the single unit for
        // 2 to 3; with 0 left, a second tap keeps tier 3 and opens the hard-money shop.
        Game.Run("tap Popups/GiftBoxOpened/buttonUpgrade");
        Assert.Equal(2, Piece(2).GetTier());
        Game.Run("tap Popups/GiftBoxOpened/buttonUpgradeHC");
        Assert.Equal(3, Piece(2).GetTier());
        Assert.Equal(0UL, GameController.GetInstance().GetMoneyHard());
        Game.Run("tap Popups/GiftBoxOpened/buttonUpgradeHC");
        Assert.Equal(3, Piece(2).GetTier());
        Assert.True(Game.Visible(Type.ShopMoneyHard));
    }

    [Fact]
    public void SushiButtonGeneratesBoxesBySurpriseAndStopsWhenFull()
    {
        Game.StartAfterTutorial(s => { s.level = 14; s.slotTiers[0] = 14; });

        // One box arrives by itself within 20 seconds, before any tap.
        Game.Run("wait 20");
        Assert.Equal(1, Game.Count(s => s.GetSushiBox() != null));
        // Generation stops with ten boxes, exactly one premium and every regular at tier 3, no
        // slot free and the button reading Full.
        Game.Run(Game.Repeat(90, "tap SushiButton"));
        var boxes = SlotsManager.GetInstance().GetSushiBoxes();
        Assert.Equal(10, boxes.Count);
        Assert.Single(boxes, b => b.GetBoxType() == SushiBox.Type.Premium);
        Assert.All(boxes.Where(b => b.GetBoxType() == SushiBox.Type.Regular), b => Assert.Equal(3, b.tier));
        Assert.Equal(0, Game.Count(s => s.IsFree()));
        Assert.Equal("Full", Game.Text("SushiButton/textMessage"));
    }

    [Fact]
    public void MergingEqualSushiMakesTheNextTierAndLevelsUp()
    {
        Game.StartAfterTutorial(s => { s.level = 1; s.slotTiers[0] = 1; s.slotTiers[1] = 1; });
        Assert.Equal(4, Game.Count(s => true));

        // Merging two tier-1 pieces empties the source slot, makes tier 2 in the target, shows the
        // discovery popup and raises the level to 2, the board from 4 to 5 slots and the second
        // belt slot.
        Game.Run("drag Board/Slots/0 Board/Slots/1");

        Assert.True(Game.Slots[0].IsFree());
        Assert.Equal(2, Piece(1).GetTier());
        Assert.True(Game.Visible(Type.NewSushiDiscovered));
        Assert.Equal("Tuna Nigiri", Game.Text("Popups/NewSushiDiscovered/textSushiName"));
        Assert.Equal(2, GameController.GetInstance().GetLevel());
        Assert.Equal(5, Game.Count(s => true));
        Assert.True(Game.Active("Belt/Slots/1"));
    }

    [Fact]
    public void DraggingMovesToAFreeSlotAndSwapsWithAnotherTier()
    {
        Game.StartAfterTutorial(s => { s.level = 1; s.slotTiers[0] = 0; s.slotTiers[1] = 1; });

        Game.Run("drag Board/Slots/0 Board/Slots/2");
        Assert.True(Game.Slots[0].IsFree());
        Assert.Equal(0, Piece(2).GetTier());

        // Dropping on a different tier swaps the pieces and shows no discovery popup.
        Game.Run("drag Board/Slots/2 Board/Slots/1");
        Assert.Equal(1, Piece(2).GetTier());
        Assert.Equal(0, Piece(1).GetTier());
        Assert.False(Game.Visible(Type.NewSushiDiscovered));

        // Setting a slot to the piece it already holds must leave that piece intact.
        Game.Slots[1].SetItem(Piece(1));
        Assert.Equal(0, Piece(1).GetTier());
    }

    [Fact]
    public void BeltCarriesSushiToIncomeUntilFullAndGivesThemBack()
    {
        Game.StartAfterTutorial(s => { s.level = 2; s.slotTiers[0] = 2; s.slotTiers[1] = 2; s.slotTiers[2] = 0; });
        GameController game = GameController.GetInstance();

        // Only two pieces fit on the belt at level 2; the third drop opens NoMoreBeltSlots.
        Game.Run("drag Board/Slots/0 Belt/DropArea", "drag Board/Slots/1 Belt/DropArea", "drag Board/Slots/2 Belt/DropArea");
        Assert.Equal(2, ConveyorBelt.GetInstance().GetItemsNum());
        Assert.True(Game.Visible(Type.NoMoreBeltSlots));
        Assert.Equal("16/sec", Game.Text("HUD/textMoneyPerSecond"));

        Game.Run("wait 4");
        // Steps single frames, at most 60, until the first floating text shows, so the patron is
        // eating while money still reads 0; 2 s later it reads 160.
        for (int i = 0; i < 60 && Player.FindPath("Particles/TextPool").GetComponentsInChildren<FloatingText>().Length == 0; i++)
            Player.Frame();
        Assert.Equal("patron_eating", Player.FindPath("Patron").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("0", game.GetMoneyText());
        Game.Run("wait 2");
        Assert.Equal("160", game.GetMoneyText());

        Game.Run("tap Board/Slots/0");
        Assert.False(Piece(0).IsOnBelt());
        Assert.Equal(1, ConveyorBelt.GetInstance().GetItemsNum());

        ConveyorBelt.GetInstance().CleanUp();
        Game.Run("wait 0.2");
        Assert.True(ConveyorBelt.GetInstance().CanAddItem() && ConveyorBelt.GetInstance().GetItemsNum() == 0);
    }

    [Fact]
    public void TrashBinSellsAfterTheTutorialOnly()
    {
        Game.Start();
        Game.Run("tap " + Game.Box());
        string sushi = Game.Sushi(0);
        // During the tutorial the bin only opens FinishTutorial and the sushi stays; after it, a
        // tier-1 piece is sold for 75 by the end of the 0.6 s wait.
        Game.Run("drag " + sushi + " TrashBin");
        Assert.True(Game.Visible(Type.FinishTutorial));
        Assert.NotNull(Player.FindPath(sushi).GetComponentInChildren<SushiPiece>());

        Game.StartAfterTutorial(s => s.slotTiers[0] = 1);
        Game.Run("drag Board/Slots/0 TrashBin", "wait 0.6");

        Assert.True(Game.Slots[0].IsFree());
        Assert.Equal("75", GameController.GetInstance().GetMoneyText());
    }
}
