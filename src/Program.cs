using System;
using System.IO;
using HFramework.Ads.Implementation.Services;
using HFramework.Analytics;
using HFramework.API;
using SuperSushiMerge;
using UnityEngine;

/// <summary>
/// The program's start: sets up the framework's services with the stand-ins, loads the main scene
/// and hands it to the player, which takes typed commands until quit.
/// </summary>
public static class Program
{
    /// <summary>
    /// Names the PlayerPrefs file; by default it lies under the user's local data folder.
    /// </summary>
    public const string PREFS_FILE_VARIABLE = "PLAYERPREFS_FILE";

    public static PrintingAnalyticsService Analytics { get; private set; }
    public static AlwaysReadyAdsProvider Ads { get; private set; }

    public static int Main()
    {
        string prefsFile = Environment.GetEnvironmentVariable(PREFS_FILE_VARIABLE)
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Program", "playerprefs.json");
        PlayerPrefs.Load(prefsFile);
        Start();
        return Player.Run(Console.In);
    }

    public static void Start()
    {
        Analytics = new PrintingAnalyticsService();
        Ads = new AlwaysReadyAdsProvider();
        HApi.Gameplay = new GameplayService();
        HApi.Utils = new UtilsService(Ads, Analytics);
        HApi.Development = new DevelopmentService();
        MainScene.Load();
    }
}
