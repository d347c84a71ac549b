/*
 * Drives the game end to end by starting the built play program as a child process on its own save
 * file, feeding it commands and asserting on the printed screens; two tests instead run Engine,
 * the rotators and Globals inside the test process. Output is split at "> ", so index 0 holds the
 * launch screen and index n holds the n-th command's echo, its printed lines and the screen after
 * it. Parallel runs are off because the in-process tests share the engine's static lists, the ad
 * availability flags and Console.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Four commands: the first Start opens the vehicle picker, the second confirms and opens the
    /// level list, and Level1 goes through Loading, which wait 6 carries into MainGame.
    /// </summary>
    const string menuToLevel1 = "click Start;click Start;click Level1;wait 6;";
    /// <summary>
    /// Three commands, so the level list is screens[3]; toLevel1 has five, so MainGame's first
    /// screen is screens[5].
    /// </summary>
    const string toLevels = "wait 6;click Start;click Start;";
    const string toLevel1 = "wait 6;" + menuToLevel1;

    static string Touches(int count) => string.Concat(Enumerable.Repeat("touch;", count));

    // Runs play on a save file with commands split at ';' and returns what it printed at launch
    // (index 0) and after each command.
    static string[] Play(string commands, string prefs = null)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Play.dll"))
            { RedirectStandardInput = true, RedirectStandardOutput = true };
        // A new temp file is empty, which reads as no saved values, so each run without prefs
        // starts as a first launch.
        start.Environment["PLAYERPREFS_FILE"] = prefs ?? Path.GetTempFileName();
        using var play = Process.Start(start);
        play.StandardInput.Write(commands.Replace(';', '\n'));
        play.StandardInput.Close();
        return play.StandardOutput.ReadToEnd().Split("> ");
    }

    [Fact]
    public void LaunchShowsTheBannerOpensTheMenuAfterFiveSecondsAndGlobalsSurvivesAlone()
    {
        // 4.9 s is 147 frames and still Loading; the next 0.2 s crosses five seconds, so
        // screens[2] is the menu, and screens[6], after the last wait, is MainGame.
        var screens = Play("wait 4.9;wait 0.2;click Start;click Start;click Level1;wait 6");
        Assert.Contains("banner: top\n", screens[1]);
        Assert.Contains("scene Loading, music 1", screens[1]);
        Assert.Contains("scene Menu, music 1", screens[2]);
        Assert.Contains("scene MainGame, music 0.4", screens[6]);
        Assert.Single(screens, s => s.Contains("banner"));
    }

    [Fact]
    public void FirstLaunchWritesTheDefaultsAndALaterLaunchKeepsProgress()
    {
        var prefs = Path.GetTempFileName();
        Play("wait 6", prefs);
        var saved = File.ReadAllText(prefs);
        foreach (var pref in new[] { "level1Locked=0", "level2Locked=1", "level18Locked=1", "car1Locked=0", "car3Locked=1", "level18Coins=142" })
            Assert.Contains(pref + "\n", saved);
        File.WriteAllText(prefs, saved.Replace("level2Locked=1", "level2Locked=0"));
        Assert.Contains("shown: Level1 Level2 Level3 Level3Lock", Play(toLevels, prefs)[3]);
    }

    [Fact]
    public void PickerStepsThroughTheVehiclesAndBackRestoresTheMenu()
    {
        // Screens 3 and 4 follow the first two NextCar clicks (Car2, Car3); on Car3 NextCar is
        // hidden, so the third finds no button; the two PreviousCar clicks reach Car1 at 7, Back
        // is 8 and Start is 9.
        var screens = Play("wait 6;click Start;click NextCar;click NextCar;click NextCar;click PreviousCar;click PreviousCar;click Back;click Start");
        Assert.Contains("sound: ClickSound\nadvert: HZVideoAd", screens[2]);
        Assert.Contains("shown: SelectBikeCanvas Start[NextSprite] Back NextCar\nvehicle: Car1", screens[2]);
        Assert.Contains("Back PreviousCar\nvehicle: Car3", screens[5]);
        Assert.Contains("Back NextCar\nvehicle: Car1", screens[7]);
        Assert.Contains("shown: MenuCanvas Logo Start[StartSprite] MoreGames RateUs RestorePurchase RemoveAds\n", screens[8]);
        Assert.DoesNotContain("vehicle", screens[8]);
        Assert.Contains("vehicle: Car1", screens[9]);
    }

    [Fact]
    public void ConfirmSavesTheVehicleAndOpensTheLevelScene()
    {
        var prefs = Path.GetTempFileName();
        // One NextCar picks the second vehicle, saved as carSelected=1.
        Assert.Contains("scene Level", Play("wait 6;click Start;click NextCar;click Start", prefs)[4]);
        Assert.Contains("carSelected=1", File.ReadAllLines(prefs));
    }

    [Fact]
    public void RotatorsTurnThreeQuartersOfADegreeAFrame()
    {
        var car = new GameObject("Car").AddComponent<Car_Rotator>();
        var coin = new GameObject("Coin").AddComponent<Coin_Rotator>();
        // The first frame sends Start and then Update, so two frames give two updates: 2 × 0.75 =
        // 1.5 degrees.
        Engine.Frame(1 / 30f);
        Engine.Frame(1 / 30f);
        Assert.InRange(car.transform.localEulerAngles.y, 1.5f, 1.52f);
        var tilt = coin.transform.localEulerAngles;
        Assert.Equal((90f, -58f), (tilt.x, tilt.z));
        Assert.InRange(tilt.y, 1.5f, 3f);
    }

    [Fact]
    public void LockedLevelIsRefusedAndAnUnlockedOneOpensMainGameThroughLoading()
    {
        // Level2 is locked on a new save, so its click only sounds and the scene stays Level
        // (screens[4]); Level1 then loads through Loading.
        var screens = Play(toLevels + "click Level2;click Level1;wait 6");
        Assert.Contains("shown: Level1 Level2 Level2Lock Level3 Level3Lock", screens[3]);
        Assert.Contains("sound: ClickSound\nscene Level", screens[4]);
        Assert.Contains("scene Loading", screens[5]);
        Assert.Contains("scene MainGame", screens[6]);
    }

    [Fact]
    public void LevelStartsWithTheSavedVehicleAndTheLevelsTarget()
    {
        // Two NextCar clicks pick Car3, the one with the siren; screens[7] is MainGame with the
        // objective open, and Continue at 8 closes it.
        var screens = Play("wait 6;click Start;click NextCar;click NextCar;click Start;click Level1;wait 6;click Continue");
        Assert.Contains("music 0.4\ntexts: 0/12 | 60 | Collect 12 Coins before Timer Ends!", screens[7]);
        Assert.Contains("Objective Continue\nvehicle: Car3, touch control, driving, siren on; camera on Car3 and Car3Rider", screens[7]);
        Assert.DoesNotContain("Objective", screens[8]);
    }

    [Fact]
    public void CollectingTheLevelsCoinsStopsDrivingAndCompletesTheLevelAfterThreeAndAHalfSeconds()
    {
        var prefs = Path.GetTempFileName();
        // Touches are screens 6 to 17; after the last one about 3.4 s have passed at screens[18],
        // short of 3.5, and about 3.6 s at screens[19].
        var screens = Play(toLevel1 + Touches(12) + "wait 3.4;wait 0.2", prefs);
        Assert.Contains("sound: CoinSound\nscene MainGame, music 0.4\ntexts: 1/12", screens[6]);
        Assert.Contains("texts: 12/12", screens[17]);
        Assert.Contains("stopped", screens[17]);
        Assert.DoesNotContain("CompletePanel", screens[18]);
        Assert.Contains("advert: HZVideoAd", screens[19]);
        Assert.Contains("CompletePanel NextLevel Replay MainMenu", screens[19]);
        Assert.Contains("level2Locked=0", File.ReadAllLines(prefs));
    }

    [Fact]
    public void NextLevelTakesTheFollowingLevelsTargetAndWrapsFrom18To1()
    {
        var prefs = Path.GetTempFileName();
        Play("wait 6", prefs);
        File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("level18Locked=1", "level18Locked=0"));
        // Level 18 needs 142 coins; NextLevel then wraps to level 1 (12) and, after its 12 coins,
        // moves on to level 2 (17), with each wait 4 covering the 3.5 s delay.
        var screens = Play(toLevels + "click Level18;wait 6;" + Touches(142) + "wait 4;click NextLevel;wait 6;"
            + Touches(12) + "wait 4;click NextLevel;wait 6", prefs);
        var targets = screens.Select(s => Regex.Match(s, @"texts: 0/(\d+)").Groups[1].Value).Where(t => t != "").Distinct();
        Assert.Equal(new[] { "142", "12", "17" }, targets);
    }

    [Fact]
    public void TimerCountsDownExceptWhenPausedAndRunningOutShowsTheFailPanel()
    {
        // Indices: 5 is the new game, 6 is after one second, 8 is after ten paused seconds, 10 is
        // after the 60 s wait, and 12 is after Replay's reload.
        var screens = Play(toLevel1 + "wait 1;click Pause;wait 10;click Resume;wait 60;click Replay;wait 6");
        var timers = screens.Select(s => Regex.Match(s, @"texts: 0/12 \| (\d+)").Groups[1].Value).ToArray();
        Assert.Equal(("60", "59", "59"), (timers[5], timers[6], timers[8]));
        Assert.Contains("FailPanel Replay MainMenu", screens[10]);
        Assert.Equal("60", timers[12]);
    }

    [Fact]
    public void CompletedLevelDoesNotFailWhenTheTimeRunsOut()
    {
        // 61 s passes the 60 s limit after all 12 coins, and the last screen must still be the
        // complete panel.
        var screens = Play(toLevel1 + Touches(12) + "wait 61");
        Assert.Contains("CompletePanel", screens.Last());
        Assert.DoesNotContain("FailPanel", screens.Last());
    }

    [Fact]
    public void PauseShowsItsPanelAndAnAdvertAndResumeHidesIt()
    {
        var screens = Play(toLevel1 + "click Pause;click Resume");
        Assert.Contains("advert: HZVideoAd", screens[6]);
        Assert.Contains("PausePanel Resume", screens[6]);
        Assert.DoesNotContain("PausePanel", screens[7]);
    }

    [Fact]
    public void ReplayAndMainMenuFromThePausedGameUnfreezeTime()
    {
        // screens[8] is the replayed level at 0/12 and screens[14] is MainGame reached again from
        // the menu; both need the waits to advance after a pause has been left.
        var screens = Play(toLevel1 + "click Pause;click Replay;wait 6;click Pause;click MainMenu;" + menuToLevel1);
        Assert.Contains("scene MainGame, music 0.4\ntexts: 0/12", screens[8]);
        Assert.Contains("scene Menu", screens[10]);
        Assert.Contains("scene MainGame", screens[14]);
    }

    [Fact]
    public void StoreButtonsOpenTheirPagesAndPurchaseButtonsOnlyClick()
    {
        var screens = Play("wait 6;click MoreGames;click RateUs;click RestorePurchase;click RemoveAds");
        Assert.Contains("open URL https://play.google.com/store/apps/developer?id=Sample+Studio", screens[2]);
        Assert.Contains("open URL market://details?id=com.samplestudio.racing", screens[3]);
        // StartsWith checks that only the click sound comes between the echo and the screen.
        Assert.StartsWith("click RestorePurchase\nsound: ClickSound\nscene Menu", screens[4]);
        Assert.StartsWith("click RemoveAds\nsound: ClickSound\nscene Menu", screens[5]);
    }

    [Fact]
    public void AdvertShowsAVideoBeforeAnInterstitial()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        var inactive = new GameObject("Globals");
        inactive.SetActive(false);
        // Added to an inactive object, Globals gets no Awake, so only the calls below act on it.
        var globals = inactive.AddComponent<Globals>();
        // Fetch marks an ad available only after Start has set a publisher id.
        Heyzap.HeyzapAds.Start("id", 0);
        Heyzap.HZInterstitialAd.Fetch();
        globals.showInterstitialAd();
        Heyzap.HZVideoAd.Fetch();
        globals.showInterstitialAd();
        globals.showInterstitialAd();
        Assert.Equal("advert: HZInterstitialAd\nadvert: HZVideoAd\nadvert: HZVideoAd\n", output.ToString());
    }
}
