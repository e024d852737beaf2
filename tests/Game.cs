using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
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

    /// <summary>Runs the commands as typed, "wait" letting game time pass; returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                Player.Advance(Player.Execute(command));
            Player.Frame();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Empty(Player.Exceptions);
        return output.ToString();
    }

    public static Slot[] Slots => SlotsManager.GetInstance().GetSlots();

    /// <summary>Path of the first active board slot holding what the test asks for.</summary>
    public static string SlotWith(Func<Slot, bool> holds)
    {
        Slot slot = Slots.First(s => s.gameObject.activeSelf && holds(s));
        return "Board/Slots/" + Array.IndexOf(Slots, slot);
    }

    public static string Box() => SlotWith(s => s.GetSushiBox() != null);
    public static string Sushi(int tier) => SlotWith(s => s.GetSushiPiece() != null && s.GetSushiPiece().GetTier() == tier && !s.GetSushiPiece().IsOnBelt());
    public static string Free() => SlotWith(s => s.IsFree());
}
