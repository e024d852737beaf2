using SuperSushiMerge;
using UnityEngine;
using Xunit;

/// <summary>The three slips mended: offline payout wrap, stuck check, last slot.</summary>
public class FaultTests
{
    [Fact]
    public void OfflinePayoutCountsNoMoreHappyHourSecondsThanTheAbsence()
    {
        Game.StartAway(130, 220);

        Assert.Equal("+1.04 k", Game.Text("Popups/PassiveIncome/textMoney"));
    }

    [Fact]
    public void FullBoardWithNothingToMergeShowsTheRemoveHint()
    {
        Game.StartAfterTutorial(s => { s.level = 6; for (int i = 0; i < 7; i++) s.slotTiers[i] = i; });
        Assert.True(SlotsManager.GetInstance().IsPlayerStuck());

        Game.Run("wait 6.2");

        Assert.Equal(TrashBin.GetInstance().transform.position, TutorialManager.GetInstance().tutorialHand.transform.position);
    }

    [Fact]
    public void LevelUpPopsTheLastSlotWhenEveryOneIsActive()
    {
        Game.StartAfterTutorial(s => { s.level = 17; s.slotTiers[0] = 17; s.slotTiers[1] = 17; });

        Game.Run("drag Board/Slots/0 Board/Slots/1");
        Slot[] slots = Game.Slots;
        Assert.True(slots[slots.Length - 1].gameObject.activeSelf);
        Assert.Same(slots[slots.Length - 1], SlotsManager.GetInstance().GetLastSlot());

        Game.StartAfterTutorial(s => { s.level = 13; s.slotTiers[0] = 13; s.slotTiers[1] = 13; });
        Game.Run("drag Board/Slots/0 Board/Slots/1");
        Assert.Same(Player.FindPath("Belt/Slots/7").transform, ConveyorBelt.GetInstance().GetLastSlotTransform());
    }
}
