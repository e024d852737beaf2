/*
 * Tests single components in isolation: Game.Build runs a lambda that adds the component to a
 * fresh object with its children and fields and returns it, and the test then advances time with
 * Player.Advance or runs one frame with Player.Frame before checking positions, activity, sprites
 * or sounds. Destroyed components are checked with == null, as Unity's equality for destroyed
 * objects allows.
 */
using System.Collections.Generic;
using SuperSushiMerge;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's small components, each in a small scene of its own.</summary>
public class ComponentTests
{
    [Fact]
    public void ObjectPoolCopiesThePrefabWithReferencesIntoEachCopyAndExpiresThem()
    {
        ObjectPool pool = Game.Build<ObjectPool>(go =>
        {
            var holder = new GameObject("Holder");
            holder.SetActive(false);
            FloatingText prefab = new GameObject("Text", typeof(FloatingText)).GetComponent<FloatingText>();
            prefab.transform.SetParent(holder.transform);
            var label = new GameObject("Label", typeof(TextMeshProUGUI));
            label.transform.SetParent(prefab.transform);
            prefab.text = label.GetComponent<TextMeshProUGUI>();
            ObjectPool p = go.AddComponent<ObjectPool>();
            p.prefab = prefab.gameObject;
            p.numberOfCopies = 2;
            p.lifetime = 0.5f;
        });

        GameObject first = pool.GetFreeObject();
        GameObject second = pool.GetFreeObject();

        // With numberOfCopies 2, a third request gets null rather than a new copy.
        Assert.Null(pool.GetFreeObject());
        Assert.Equal("Text(Clone)", first.name);
        // The copy's text field points at its own child label, not the prefab's, and the two
        // copies hold different labels.
        Assert.Same(first.transform.GetChild(0).GetComponent<TextMeshProUGUI>(), first.GetComponent<FloatingText>().text);
        Assert.NotSame(first.GetComponent<FloatingText>().text, second.GetComponent<FloatingText>().text);
        // 0.6 s passes the 0.5 s lifetime, so the handed-out copy is deactivated.
        Player.Advance(0.6f);
        Assert.False(first.activeSelf);
    }

    [Fact]
    public void CanvasAnimStepsItsFramesAndPingPongs()
    {
        var frames = new[] { new Sprite("a"), new Sprite("b"), new Sprite("c") };
        CanvasAnim anim = Game.Build<CanvasAnim>(go =>
        {
            CanvasAnim a = go.AddComponent<CanvasAnim>();
            a.frames = frames;
            a.framesDelay = 0.1f;
            a.loopType = CanvasAnim.LoopType.PingPong;
        });
        Image image = anim.GetComponent<Image>();
        var seen = new List<string>();

        // Each 0.1 s step moves one frame, and ping-pong shows the end frame twice at the turn: b,
        // c, c, b, a.
        for (int i = 0; i < 5; i++)
        {
            Player.Advance(0.1f);
            seen.Add(image.overrideSprite.name);
        }

        Assert.Equal(new[] { "b", "c", "c", "b", "a" }, seen);
    }

    [Fact]
    public void SetActiveAfterDelayActivatesAndDestroysItself()
    {
        GameObject target = null;
        SetActiveAfterDelay delay = Game.Build<SetActiveAfterDelay>(go =>
        {
            target = new GameObject("Target");
            target.SetActive(false);
            SetActiveAfterDelay d = go.AddComponent<SetActiveAfterDelay>();
            d.delay = 1f;
            d.objectToActivate = target;
        });

        // 0.9 s is short of the 1 s delay; 0.2 s more crosses it.
        Player.Advance(0.9f);
        Assert.False(target.activeSelf);
        Player.Advance(0.2f);

        Assert.True(target.activeSelf);
        // Compared with == rather than Assert.Null, since a destroyed component equals null only
        // through UnityEngine.Object's overloaded operator.
        Assert.True(delay == null);
    }

    [Fact]
    public void InstantiatePrefabReplacesItself()
    {
        GameObject prefab = null;
        InstantiatePrefab spawner = Game.Build<InstantiatePrefab>(go =>
        {
            prefab = new GameObject("Thing");
            prefab.SetActive(false);
            go.transform.position = new Vector3(3, 4);
            go.AddComponent<InstantiatePrefab>().prefab = prefab;
        });

        // One frame is enough: the spawner is gone and a clone named after the prefab stands at
        // the spawner's (3, 4).
        Player.Frame();

        Assert.True(spawner == null);
        GameObject copy = Player.FindPath("Thing(Clone)");
        Assert.Equal(new Vector3(3, 4), copy.transform.position);
    }

    [Fact]
    public void FollowersTrackTheirTargets()
    {
        Transform target = null;
        FollowTransform follow = Game.Build<FollowTransform>(go =>
        {
            target = new GameObject("Target").transform;
            go.AddComponent<FollowTransform>().target = target;
            go.GetComponent<FollowTransform>().offset = new Vector3(1, 0);
        });
        target.position = new Vector3(10, 20);

        Player.Frame();

        // Target (10, 20) plus offset (1, 0).
        Assert.Equal(new Vector3(11, 20), follow.transform.position);
    }

    [Fact]
    public void FollowCanvasTransformTakesTheTargetAsAScreenPoint()
    {
        RectTransform target = null;
        FollowCanvasTransform follow = Game.Build<FollowCanvasTransform>(go =>
        {
            target = (RectTransform)new GameObject("Target").transform;
            go.AddComponent<FollowCanvasTransform>().target = target;
        });
        target.position = new Vector3(5, 6);

        Player.Frame();

        // Camera.main maps screen points to the same world points, so the follower ends at the
        // target's own position.
        Assert.Equal(new Vector3(5, 6), follow.transform.position);
    }

    [Fact]
    public void ReparentObjectMovesAndReturnsKeepingThePosition()
    {
        Transform thing = null, target = null, home = null;
        ReparentObject reparent = Game.Build<ReparentObject>(go =>
        {
            home = new GameObject("Home").transform;
            thing = new GameObject("Thing").transform;
            thing.SetParent(home);
            thing.position = new Vector3(7, 7);
            target = new GameObject("Target").transform;
            target.position = new Vector3(100, 0);
            ReparentObject r = go.AddComponent<ReparentObject>();
            r.thingToReparent = thing;
            r.targetParent = target;
            r.reparentOnEnable = true;
            r.backToParentOnDisable = true;
        });

        // Reparenting on enable happens during Build, with no frame run, and keeps the world
        // position; disabling the object sends the thing back home.
        Assert.Same(target, thing.parent);
        Assert.Equal(new Vector3(7, 7), thing.position);
        reparent.gameObject.SetActive(false);
        Assert.Same(home, thing.parent);
    }

    [Fact]
    public void SimpleMoveBobsAndLerpsBackToItsBase()
    {
        SimpleMove move = Game.Build<SimpleMove>(go =>
        {
            SimpleMove m = go.AddComponent<SimpleMove>();
            m.bounce = true;
            m.bounceAmplitude = 10;
            m.bounceSpeed = Mathf.PI;
        });
        Player.Frame();

        Player.Advance(0.5f);
        // Half a second in, the bob is near its amplitude of 10.
        Assert.InRange(move.transform.localPosition.y, 9f, 10f);
        move.LerpToDefault(0.2f);
        Player.Advance(0.5f);

        // After LerpToDefault(0.2) and 0.5 s the height is back at 0 to three decimals.
        Assert.Equal(0f, move.transform.localPosition.y, 3);
    }

    [Fact]
    public void NicerGridLayoutGroupCentresRowsOfActiveChildren()
    {
        NicerGridLayoutGroup grid = Game.Build<NicerGridLayoutGroup>(go =>
        {
            for (int i = 0; i < 5; i++)
            {
                var child = (RectTransform)new GameObject("" + i).transform;
                child.sizeDelta = new Vector2(100, 100);
                child.SetParent(go.transform);
            }
            // Five 100 by 100 children, at most three per row.
            go.AddComponent<NicerGridLayoutGroup>().maxColumns = 3;
        });

        Player.Frame();

        // Rows are evened out: five children fall in rows of 2, 2 and 1, the first row at y 100
        // and the last at −100, each row centred so the lone fifth sits at x 0; with the fifth
        // hidden, two rows of 2 start at y 50.
        Assert.Equal(new Vector3(-50, 100), grid.transform.GetChild(0).localPosition);
        Assert.Equal(new Vector3(50, 100), grid.transform.GetChild(1).localPosition);
        Assert.Equal(new Vector3(0, -100), grid.transform.GetChild(4).localPosition);
        grid.transform.GetChild(4).gameObject.SetActive(false);
        Player.Frame();
        Assert.Equal(new Vector3(-50, 50), grid.transform.GetChild(0).localPosition);
    }

    [Fact]
    public void AudioManagerRestartsOnlyWhatWasPlayingAfterAPause()
    {
        AudioManager audio = Game.Build<AudioManager>(go =>
        {
            AudioManager a = go.AddComponent<AudioManager>();
            a.music = go.AddComponent<AudioSource>();
            a.sfxCoin = new GameObject("Coin", typeof(AudioSource)).GetComponent<AudioSource>();
            a.sfxCoin.transform.SetParent(go.transform);
            a.sfxCrash = new GameObject("Crash", typeof(AudioSource)).GetComponent<AudioSource>();
            a.sfxCrash.transform.SetParent(go.transform);
        });
        audio.PlayMusic();
        audio.PlaySound(AudioManager.Sfx.Coin);

        // Pausing stops what plays; Crash, played while paused, is not playing after the unpause,
        // which restarts only music and Coin.
        audio.SetPause(true);
        audio.PlaySound(AudioManager.Sfx.Crash);
        Assert.False(audio.sfxCoin.isPlaying);
        audio.SetPause(false);

        Assert.True(audio.music.isPlaying && audio.sfxCoin.isPlaying);
        Assert.False(audio.sfxCrash.isPlaying);
        // An Sfx value with no sound gives null.
        Assert.Null(audio.GetSound((AudioManager.Sfx)99));
    }

    [Fact]
    public void EventExtensionsFireOnlyWithSubscribers()
    {
        EventDelegate<int, string> none = null;
        // Fire on a null delegate does nothing, so events without subscribers need no null check;
        // 5 from one plus 1 from the parameterless delegate make 6.
        none.Fire(1, "a");
        int sum = 0;
        EventDelegate<int> one = value => sum += value;

        one.Fire(5);
        ((EventDelegate)(() => sum++)).Fire();

        Assert.Equal(6, sum);
    }
}
