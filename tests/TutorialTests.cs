/*
 * Plays the opening from a fresh start: the first scene and HUD, every tutorial step in order up
 * to the saved finish flag, and the idle hints that move the tutorial hand afterwards. Current
 * reads the step after each action, so each assertion pins one transition.
 */
using SuperSushiMerge;
using UnityEngine;
using Xunit;
using Step = SuperSushiMerge.TutorialManager.Step;

/// <summary>The start, the tutorial and the idle hints after it.</summary>
public class TutorialTests
{
    static Step Current => TutorialManager.GetInstance().GetCurrentStep();

    [Fact]
    public void StartLoadsTheSceneConfigAndHud()
    {
        // A fresh start shows no money and hides the shop until the tutorial reaches it.
        Game.Start();

        string screen = Game.Run("show");

        Assert.Contains("HUD/textMoney  \"0\"", screen);
        Assert.Contains("Board/Slots/0  <slot>", screen);
        Assert.Equal(0.1f, ConveyorBelt.GetInstance().speed);
        Assert.Contains(Program.Analytics.Events, e => e.Name == "open_game");
        Assert.False(Game.Active("HUD/buttonShop"));
    }

    [Fact]
    public void TutorialFollowsTheBoardToTheEnd()
    {
        Game.Start();
        Assert.Equal(Step.TapBox, Current);
        Assert.True(Game.Active("Tutorial/Hand"));

        // Tapping SushiButton first brings up FinishTutorial, and the boxes are then opened one by
        // one.
        Game.Run("tap SushiButton");
        Assert.True(Game.Visible(PopupsManager.Type.FinishTutorial));
        Game.Run("tap Popups/FinishTutorial/buttonClose", "tap " + Game.Box());
        Game.Run("tap " + Game.Box());
        Assert.Equal(Step.MergeTier1sFirst, Current);
        Game.Run("drag " + Game.Sushi(0) + " " + Game.Sushi(0, 1));
        Assert.Equal(Step.GenerateBoxes, Current);
        // Twenty taps generate the boxes the next steps open.
        Game.Run(Game.Repeat(20, "tap SushiButton"));
        Assert.Equal(Step.TapGeneratedBox1, Current);
        Game.Run("tap " + Game.Box());
        Assert.Equal(Step.TapGeneratedBox2, Current);
        Game.Run("tap " + Game.Box());
        Assert.Equal(Step.MergeTier1sSecond, Current);
        Game.Run("drag " + Game.Sushi(0) + " " + Game.Sushi(0, 1));
        Assert.Equal(Step.MergeTier2s, Current);
        Game.Run("drag " + Game.Sushi(1) + " " + Game.Sushi(1, 1));
        Assert.Equal(Step.DragSushiOnBelt, Current);
        // Dropping the merged piece on the belt starts income, and 6 s bring the shop step.
        Game.Run("drag " + Game.Sushi(2) + " Belt/DropArea");
        Assert.Equal(Step.WaitForIncome, Current);
        Game.Run("wait 6");
        Assert.Equal(Step.OpenShop, Current);
        Game.Run("tap HUD/buttonShop");
        Assert.Equal(Step.BuySushiFromShop, Current);
        // The close button stays hidden until a sushi is bought.
        Assert.False(Game.Active("Popups/Shop/buttonClose"));
        Game.Run("tap Popups/Shop/scrollboxContent/1/buttonBuy");
        Assert.Equal(Step.CloseShop, Current);
        Game.Run("tap Popups/Shop/buttonClose");

        // Finishing writes the tutorial flag to PlayerPrefs and sends tutorial_step with
        // "13_finished".
        Assert.True(TutorialManager.GetInstance().IsTutorialCompleted());
        Assert.Equal(1, PlayerPrefs.GetInt(Reg.PREFS_KEY_TUTORIAL_FINISHED));
        Assert.Contains(Program.Analytics.Events, e => e.Name == "tutorial_step" && (string)e.Params[0].Value == "13_finished");
    }

    [Fact]
    public void IdleHintsShowTheHandAfterTheDelayInPriorityOrder()
    {
        Game.StartAfterTutorial(s =>
        {
            s.slotTiers[0] = 0;
            s.slotTiers[1] = 0;
            // Slot 2 holds an unopened box next to two mergeable tier 0 pieces.
            s.slotBoxType[2] = (int)SushiBox.Type.Regular;
        });
        Transform hand = TutorialManager.GetInstance().tutorialHand.transform;

        // The hand stays hidden for 2 s and by 4 s appears over the box, so the box hint comes
        // before the merge.
        Game.Run("wait 2");
        Assert.False(hand.gameObject.activeSelf);
        Game.Run("wait 2");
        Assert.True(hand.gameObject.activeSelf);
        Assert.Equal(Game.Slots[2].transform.position, hand.position);

        // After the box is tapped the hand returns, and 1.5 s later it lies between slots 0 and 1,
        // the merge pair.
        Game.Run("tap Board/Slots/2", "wait 3.5");
        Assert.True(hand.gameObject.activeSelf);
        Game.Run("wait 1.5");
        Assert.InRange(hand.position.x, Game.Slots[0].transform.position.x + 1, Game.Slots[1].transform.position.x - 1);
    }
}
