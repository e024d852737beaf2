/*
 * Checks the game's rule code: HInt arithmetic, comparison and short form, Utils formatting and
 * lookups, TweenManager curves and tween lifetimes, CountdownTimer, and EconomyManager values. The
 * tween tests build a lone TweenManager and advance Player time by hand, so positions are read at
 * known seconds. The economy and passive-income tests start a full game first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SuperSushiMerge;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Interpolation = SuperSushiMerge.Tween.InterpolationType;

/// <summary>HInt, Utils, TweenManager, CountdownTimer and EconomyManager's rules.</summary>
public class RulesTests
{
    /// <summary>
    /// Builds an HInt from decimal text through FromString, for values larger than the literals the
    /// operators accept.
    /// </summary>
    static HInt Parse(string text)
    {
        HInt value = new HInt(0);
        value.FromString(text);
        return value;
    }

    [Fact]
    public void HIntCarriesAndBorrowsAcrossGroups()
    {
        // 999999 + 1 must carry into a new group and 1000000 - 1 must borrow back, while million
        // itself stays unchanged.
        Assert.Equal("1000000", (Parse("999999") + 1).ToString());
        HInt million = Parse("1000000");
        Assert.Equal("999999", (million - 1).ToString());
        Assert.Equal("1000000", million.ToString());
        // 5 - 10 gives a negative HInt, so subtraction keeps a sign instead of clamping at zero.
        Assert.Equal("-5", ((HInt)5 - 10).ToString());
        Assert.Equal("500", (Parse("1000") * 0.5).ToString());
        // 3 × 2.5 = 7.5 comes out as 7, so multiplying by a double drops the fraction.
        Assert.Equal("7", ((HInt)3 * 2.5).ToString());
        Assert.Throws<DivideByZeroException>(() => (HInt)3 / 0);
    }

    [Fact]
    public void HIntComparesBySignThenLengthThenGroups()
    {
        // Both values are negative, and the longer -1000 must sort below -5, so length order
        // reverses for negatives.
        HInt minusFive = (HInt)5 - 10, minusThousand = (HInt)0 - 1000;

        Assert.True(minusFive < 3);
        Assert.True(minusThousand < minusFive);
        Assert.True(Parse("1000") > 999);
        Assert.True(Parse("2001") > Parse("2000"));
        Assert.True(Parse("1500") >= 1500 && Parse("1500") <= 1500);
        Assert.Equal(Parse("42"), HInt.Min(Parse("42"), Parse("420")));
        // The HashSet lookup needs equal values built in different ways to share a hash.
        Assert.Contains((HInt)1000, new HashSet<HInt> { Parse("1000") });
    }

    [Fact]
    public void HIntShortFormUsesRankSuffixes()
    {
        // The short form keeps three significant digits and moves up one suffix every three
        // digits: 12345 is "12.3 k" and 1234567 is "1.23 m". Trailing zeros drop, so 10^9 is "1
        // b".
        Assert.Equal("999", Parse("999").Repr());
        Assert.Equal("12.3 k", Parse("12345").Repr());
        Assert.Equal("123 k", Parse("123456").Repr());
        Assert.Equal("1.23 m", Parse("1234567").Repr());
        Assert.Equal("1 b", Parse("1000000000").Repr());
        Assert.Equal("1 t", Parse("1000000000000").Repr());
        Assert.Equal("1 aa", Parse("1000000000000000").Repr());
        // ulong.MaxValue prints in full, so the constructor takes all 64 bits.
        Assert.Equal("18446744073709551615", new HInt(ulong.MaxValue).ToString());
    }

    [Fact]
    public void UtilsFormatTimesAndNumbersAndWrapAngles()
    {
        // 3725 s is 1 h 2 min 5 s. Passing false drops the hours field, so 65 s is "01:05".
        Assert.Equal("01:02:05", Utils.FormatTime(3725));
        Assert.Equal("00:00:59", Utils.FormatTime(59));
        Assert.Equal("01:05", Utils.FormatTime(65, false));
        // FormatNumber keeps two decimals ("2.50 k"), unlike Repr's three significant digits.
        Assert.Equal("2.50 k", Utils.FormatNumber(2500));
        // Wrapping maps 270 to -90 but leaves -270 as it is. Unwrapping maps -90 to 270 and -360
        // to 360.
        Assert.Equal(-90f, Utils.WrapAngle(270));
        Assert.Equal(-270f, Utils.WrapAngle(-270));
        Assert.Equal(270f, Utils.UnwrapAngle(-90));
        Assert.Equal(360f, Utils.UnwrapAngle(-360));
        Assert.Equal(2f, Utils.GetAverage(new List<float> { 1, 2, 3 }));
        Assert.Equal(new Vector3(1, 2), Utils.GetAverage(new List<Vector3> { new Vector3(0, 2), new Vector3(2, 2) }));
        Assert.Single(Utils.RemoveAllNulls(new List<string> { null, "a" }));
    }

    [Fact]
    public void UtilsFindObjectsIncludingInactiveOnes()
    {
        Game.Start();

        // The started scene must hold exactly three CountdownTimer components, inactive ones
        // included.
        Assert.Equal(3, Utils.FindObjectsOfTypeAll<CountdownTimer>().Count);
        Assert.NotNull(Utils.FindObjectOfTypeAll<PopupShop>());
        Assert.Equal("closeButton", Utils.FindIncludingInactive("closeButton").name);
        Assert.Null(Utils.FindIncludingInactive("nothing"));
    }

    [Fact]
    public void TweenCurvesHitTheirKnownPoints()
    {
        Assert.Equal(0.5f, TweenManager.Interpolate(0.5f, Interpolation.Linear));
        // These points match smoothstep 3t² - 2t³ (0.1875 - 0.03125 = 0.15625 at 0.25), 1 - (1 -
        // t)² for EaseTo and t² for EaseFrom.
        Assert.Equal(0.15625f, TweenManager.Interpolate(0.25f, Interpolation.Smooth));
        Assert.Equal(0.75f, TweenManager.Interpolate(0.5f, Interpolation.EaseTo));
        Assert.Equal(0.25f, TweenManager.Interpolate(0.5f, Interpolation.EaseFrom));
        // Bounce already reaches 1 at t = 1/2.75 as well as at 1. Three decimal places absorb
        // float error.
        Assert.Equal(1f, TweenManager.Interpolate(1 / 2.75f, Interpolation.Bounce), 3);
        Assert.Equal(1f, TweenManager.Interpolate(1f, Interpolation.Bounce), 3);
        Assert.Equal(0f, TweenManager.Interpolate(0f, Interpolation.Elastic));
        Assert.Equal(1f, TweenManager.Interpolate(1f, Interpolation.Elastic));
        // Elastic is fixed at 0 and 1 at its ends but may overshoot in between, so its midpoint is
        // only checked to within 0.032 of 1.
        Assert.InRange(TweenManager.Interpolate(0.5f, Interpolation.Elastic), 0.968f, 1.032f);
    }

    [Fact]
    public void TweensMoveAfterTheirDelayAndRepeatOrFinish()
    {
        TweenManager tweens = Game.Build<TweenManager>();
        Transform mover = new GameObject("Mover").transform, bouncer = new GameObject("Bouncer").transform;
        int turns = 0;

        // The mover waits 0.5 s and then moves for 1 s. The bouncer scales from 1 to 2 and back
        // with no delay, counting turns in its callback.
        Tween move = tweens.AddTween(mover, Tween.Type.Position, Vector3.zero, new Vector3(10, 0), 1f, Interpolation.Linear, Tween.RepeatMode.Once, 0.5f);
        tweens.AddTween(bouncer, Tween.Type.Scale, Vector3.one, Vector3.one * 2, 1f, Interpolation.Linear, Tween.RepeatMode.Bounce, 0, t => turns++);
        Player.Advance(0.4f);
        Assert.Equal(Vector3.zero, mover.position);
        // At 1.0 s the mover is 0.5 s into its move, so x is about 5.
        Player.Advance(0.6f);
        Assert.InRange(mover.position.x, 4f, 6f);
        // At 1.6 s the bouncer has turned once and is 0.6 s into its way back: 2 - 0.6 = 1.4.
        Player.Advance(0.6f);
        Assert.Equal(1, turns);
        Assert.InRange(bouncer.localScale.x, 1.3f, 1.5f);

        // Passing true snaps the removed tween to its end value. Later frames neither move it nor
        // call its callback again.
        tweens.RemoveTweensFromTransform(bouncer, true);
        Assert.Equal(Vector3.one * 2, bouncer.localScale);
        Player.Advance(1f);
        Assert.Equal(Vector3.one * 2, bouncer.localScale);
        Assert.Equal(new Vector3(10, 0), mover.position);
        Assert.Equal(1, turns);
        // Finishing and then removing a tween that has already ended must not fail.
        tweens.FinishTween(move);
        tweens.RemoveTween(move);
    }

    [Fact]
    public void FinishedAndRemovedTweensStopAtTheirEnds()
    {
        TweenManager tweens = Game.Build<TweenManager>();
        Transform waiting = new GameObject("Waiting").transform, moving = new GameObject("Moving").transform;
        Vector3 end = new Vector3(10, 0);

        // Finishing a tween that is still in its delay jumps it straight to its end.
        tweens.FinishTween(tweens.AddTween(waiting, Tween.Type.Position, Vector3.zero, end, 1f, Interpolation.Linear, Tween.RepeatMode.Once, 0.5f));
        tweens.AddTween(moving, Tween.Type.Position, Vector3.zero, end, 1f, Interpolation.Linear);
        Player.Advance(0.5f);
        // The moving tween has no delay, so this call leaves it running, and the extra frame puts
        // it near x = 5.
        tweens.RemoveDelaysFromTransformTweens(moving);
        Player.Frame();
        Assert.Equal(end, waiting.position);
        Assert.InRange(moving.position.x, 4.5f, 6.5f);

        // Removing every tween with true puts each one at its end value.
        tweens.RemoveAllTweens(true);
        Assert.Equal(end, moving.position);
        moving.position = Vector3.zero;
        // This loop tween removes itself from inside its own callback, next to a second tween on
        // the same transform. The following frames must raise nothing and leave moving untouched.
        tweens.AddTween(waiting, Tween.Type.Scale, Vector3.one, Vector3.one * 2, 1f, Interpolation.Linear, Tween.RepeatMode.Loop, 0, tweens.RemoveTween);
        tweens.AddTween(waiting, Tween.Type.Rotation, Vector3.zero, end, 5f);
        Player.Advance(1.2f);
        Assert.Empty(Player.Exceptions);
        Assert.Equal(Vector3.zero, moving.position);
    }

    [Fact]
    public void TweenColoursAndPathsReachTheirEnds()
    {
        TweenManager tweens = Game.Build<TweenManager>();
        Image image = new GameObject("Image", typeof(Image)).GetComponent<Image>();
        CanvasGroup group = new GameObject("Group", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Vector3[] path = { new Vector3(0, 0), new Vector3(10, 0), new Vector3(10, 10), new Vector3(0, 10) };

        // Fades the alpha from 1 to 0 over 1 s, so it is near 0.5 after 0.5 s.
        tweens.AddColorTween(image.transform, Color.white, new Color(1, 1, 1, 0), 1f);
        // On a CanvasGroup, setting a colour writes its alpha.
        TweenManager.SetObjectColor(group.transform, new Color(0, 0, 0, 0.25f));
        Player.Advance(0.5f);
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Assert.Equal(0.25f, group.alpha);
        // Progress 0 and 1 land on the first and last path points. A path of transforms works the
        // same way, so 1 puts the image at group's position.
        TweenManager.PutOnPath(image.transform, path, 0f);
        Assert.Equal(path[0], image.transform.position);
        TweenManager.PutOnPath(image.transform, path, 1f);
        Assert.Equal(path[3], image.transform.position);
        TweenManager.PutOnPath(image.transform, new[] { image.transform, group.transform }, 1f);
        Assert.Equal(group.transform.position, image.transform.position);
    }

    [Fact]
    public void CountdownTimerCountsFromItsSavedStartAndWarnsOfSharedKeys()
    {
        // Two timers sit under one parent, and the first frame reports this setup with a "same
        // prefs key" warning.
        CountdownTimer timer = Game.Build<CountdownTimer>(go =>
        {
            var parent = new GameObject("Parent");
            go.transform.SetParent(parent.transform);
            go.AddComponent<CountdownTimer>().delayBetweenUses = 100;
            new GameObject("Other", typeof(CountdownTimer)).transform.SetParent(parent.transform);
        });
        // A timer that was never reset has no time left.
        Assert.Equal(0, timer.GetSecondsLeft());

        // Resetting starts a 100 s countdown from delayBetweenUses, and 99 allows for a second
        // ticking over.
        timer.ResetTimer();
        Assert.InRange(timer.GetSecondsLeft(), 99, 100);
        timer.SetSecondsLeft(30);
        Assert.Equal("00:00:30", timer.GetFormattedTime());
        // Negative values clamp to 0.
        timer.SetSecondsLeft(-5);
        Assert.Equal(0, timer.GetSecondsLeft());

        // The warning goes to the console, so stdout is swapped for a StringWriter for one frame
        // and restored before the check.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Player.Frame();
        Console.SetOut(console);
        Assert.Contains("same prefs key", output.ToString());
    }

    [Fact]
    public void EconomyPricesShopRangesHappyHourAndDiscounts()
    {
        Game.StartAfterTutorial();
        EconomyManager economy = EconomyManager.GetInstance();

        // Each purchase raises the price by about 15 percent, rounded down: 150, then 172, then
        // 197.
        Assert.Equal(150UL, economy.GetSushiPrice(1));
        economy.OnSushiBought(1);
        Assert.Equal(172UL, economy.GetSushiPrice(1));
        economy.OnSushiBought(1);
        Assert.Equal(197UL, economy.GetSushiPrice(1));
        // An argument of 1 gives the tier range -1 to 0, and 6 gives 1 to 4.
        Assert.Equal(-1, economy.GetMinShopTier(1));
        Assert.Equal(1, economy.GetMinShopTier(6));
        Assert.Equal(0, economy.GetMaxShopTier(1));
        Assert.Equal(4, economy.GetMaxShopTier(6));
        Assert.Equal("Emperor Platter", economy.GetSushiName(25));
        // The multiplier is 2 from 0 s and still at 121 s, 3 at 241 s, and 6 for very long times.
        Assert.Equal(2f, economy.GetHappyHourMultiplierForTime(0));
        Assert.Equal(2f, economy.GetHappyHourMultiplierForTime(121));
        Assert.Equal(3f, economy.GetHappyHourMultiplierForTime(241));
        Assert.Equal(6f, economy.GetHappyHourMultiplierForTime(99999));
        Assert.Equal(0.5f, economy.GetShopDiscountPercentForAd());
        // The discount is read from the live config on every call, so a change shows at once.
        Game.EconomyConfig.shopDiscountPercentForAd = 0.3f;
        Assert.Equal(0.3f, economy.GetShopDiscountPercentForAd());
    }

    [Fact]
    public void PassiveIncomeIsCappedAndPaysHappyHourChunksWithTheirMultipliers()
    {
        // The absence is 7200 s, but pay stops at 3600 s, the 3300 + 300 of the breakdown below.
        Game.StartAway(7200, 300);

        // 3300 plain seconds at 4 a second, then 120, 120 and 60 seconds at x2, x2 and x3.
        Assert.Equal("15.8 k", Game.Text("Popups/PassiveIncome/textMoney").Substring(1));
        // 3300 × 4 + 120 × 8 + 120 × 8 + 60 × 12 = 15840, shown as "15.8 k". Closing the popup
        // must consume all the happy-hour seconds.
        Game.Run("tap Popups/PassiveIncome/buttonClose");
        Assert.Equal(0, HappyHourManager.GetInstance().GetUnconsumedSeconds());
    }
}
