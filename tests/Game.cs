using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using HFramework.API;
using SuperSushiMerge;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's own scene from empty PlayerPrefs and drives it with the player's commands.
/// </summary>
public static class Game
{
    public static void Start(Action beforeLoad = null)
    {
        PlayerPrefs.Load(null);
        Reg.upgradeDoubleIncome = false;
        Reg.upgradeBoxesLevel = 0;
        Time.timeScale = 1f;
        UnityEngine.Random.InitState(7);
        NotificationManager.Scheduled.Clear();
        beforeLoad?.Invoke();
        Player.Exceptions.Clear();
        Program.Start();
        Player.Frame();
    }

    /// <summary>Starts with the tutorial finished and the save that edit makes, as the program loads it.</summary>
    public static void StartAfterTutorial(Action<SaveData> edit = null)
    {
        Start(() =>
        {
            PlayerPrefs.SetInt(Reg.PREFS_KEY_TUTORIAL_FINISHED, 1);
            var save = new SaveData { moneyHard = 0 };
            edit?.Invoke(save);
            PlayerPrefs.SetString(GameplayService.CUSTOM_SAVE_PREFS_KEY, JsonUtility.ToJson(save));
        });
    }

    /// <summary>Starts after the tutorial with a tier-2 sushi on the belt, back from an absence that happy hour covered for the given seconds.</summary>
    public static void StartAway(int seconds, int happyHourSeconds = 0, Action<SaveData> edit = null)
    {
        StartAfterTutorial(s =>
        {
            s.level = 2;
            s.slotTiers[0] = 2;
            s.itemOnBelt[0] = true;
            edit?.Invoke(s);
            PlayerPrefs.SetInt("happy_hour_uncosumed_seconds", happyHourSeconds);
            PlayerPrefs.SetInt("offline_time_consumed", 0);
            PlayerPrefs.SetInt("last_remembered_time", Utils.GetEpochTime() - seconds);
        });
    }

    /// <summary>A small scene of its own holding the component that setUp adds or leaves to add.</summary>
    public static T Build<T>(Action<GameObject> setUp = null) where T : Component
    {
        T component = null;
        Player.Exceptions.Clear();
        Player.LoadScene("Test", () =>
        {
            var go = new GameObject("Subject");
            setUp?.Invoke(go);
            component = go.GetComponent<T>() ?? go.AddComponent<T>();
        });
        return component;
    }

    /// <summary>Runs the commands as a player types them, a tenth of a second apart, "wait" letting game time pass; returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                Player.Advance(Player.Execute(command) + 0.1f);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Empty(Player.Exceptions);
        return output.ToString();
    }

    /// <summary>The economy config that the running scene loaded, for a test to change.</summary>
    public static SuperSushiMergeEconomyConfig EconomyConfig => (SuperSushiMergeEconomyConfig)typeof(EconomyManager).GetField("config", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(EconomyManager.GetInstance());

    public static Slot[] Slots => SlotsManager.GetInstance().GetSlots();

    /// <summary>Path of the first active board slot holding what the test asks for.</summary>
    public static string SlotWith(Func<Slot, bool> holds)
    {
        Slot slot = Slots.First(s => s.gameObject.activeSelf && holds(s));
        return "Board/Slots/" + Array.IndexOf(Slots, slot);
    }

    public static string Box() => SlotWith(s => s.GetSushiBox() != null);
    public static string Sushi(int tier, int skip = 0) => SlotWith(s => s.GetSushiPiece() != null && s.GetSushiPiece().GetTier() == tier && !s.GetSushiPiece().IsOnBelt() && skip-- == 0);

    public static int Count(Func<Slot, bool> holds) => Slots.Count(s => s.gameObject.activeSelf && holds(s));

    public static bool Visible(PopupsManager.Type popup) => PopupsManager.GetInstance().IsPopupVisible(popup);

    public static string[] Repeat(int times, string command) => Enumerable.Repeat(command, times).ToArray();

    public static string Text(string path) => Player.FindPath(path).GetComponent<TMPro.TextMeshProUGUI>().text;

    public static bool Active(string path) => Player.FindPath(path).activeInHierarchy;
}
