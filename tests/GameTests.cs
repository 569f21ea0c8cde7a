/*
 * xUnit tests that start the game the way example/Program.cs does and drive it with the same
 * command lines through Host.Run. Each test then checks what the game printed to Engine.log, which
 * objects are active, their texts and positions, Time.timeScale and the saved prefs. Engine, Time
 * and PlayerPrefs are static and shared by every test, so parallel runs are turned off, and each
 * test begins from a fresh Reset and an empty prefs file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as example/ does and drives it with the same commands.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test. The prefs file is
    /// deleted before loading, so no saved balance carries over from an earlier test.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        File.Delete(PlayerPrefs.file);
        Engine.build = Host.Build;
        Engine.Load("ads");
    }

    static void Run(params string[] lines) { foreach (string line in lines) Host.Run(line); }
    static GameObject Find(string name) { return Host.Find(name); }
    static bool On(string name) { return Find(name).activeSelf; }
    static string Text(string name) { return Find(name).GetComponent<Text>().text; }
    static int Logged(string line) { return Engine.log.Count(l => l == line); }
    static void AssertGameOver(string message, bool restartShown)
    {
        Assert.Equal(message, Text("Messages"));
        Assert.True(On("GameOverGUI"));
        Assert.Equal(restartShown, On("RestartBtn"));
        Assert.False(On("InGameGUI"));
    }

    /// <summary>
    /// 0.1 s lets the ads level start and load the menu; Play loads "loading", and 5.1 s outlasts
    /// its waitForAds of 5, so the game level is loaded.
    /// </summary>
    static void ToGame() { Run("wait 0.1", "Menu OnPlayBtn", "wait 5.1"); }

    [Fact]
    public void AdHubStartsOnceAndLoadsTheMenu()
    {
        Run("wait 0.1");
        Assert.True(UnityEngine.Advertisements.Advertisement.IsReady());
        Assert.True(AdColony.IsVideoAvailable("zone-demo"));
        Run("Menu OnExitBtn", "wait 0.1");
        // Leaving the menu loads "ads" again. Single then checks that this second build still
        // leaves one AdsManager and one Chartboost, not two of each.
        Assert.Equal("level: ads", Engine.log.Last());
        Assert.Equal(1, Logged("level: menu"));
        Assert.Single(Engine.objects, g => g.name == "AdsManager");
        Assert.Single(Engine.objects, g => g.name == "Chartboost");
    }

    [Fact]
    public void AdsAtGarageQuitAndMoreGames()
    {
        Run("wait 0.1", "AdsManager ShowAds Garage");
        Assert.Equal(1, Logged("ad: Chartboost interstitial"));
        Run("AdsManager ShowAds MoreGames");
        Assert.Equal(new[] { "ad: Unity Ads video", "ad: Chartboost more apps" }, Engine.log.TakeLast(2));
        // More-games state is still on at 59.9 s and is off by 60.1 s.
        Run("wait 59.9");
        Assert.True(AdsManager.Instance.isMoreGames);
        Run("wait 0.2");
        Assert.False(AdsManager.Instance.isMoreGames);
        // The quit happens between 4.9 s and 5.1 s after the Quit ad.
        Run("AdsManager ShowAds Quit", "wait 4.9");
        Assert.Equal(2, Logged("ad: Unity Ads video"));
        Assert.False(Engine.quit);
        Run("wait 0.2");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void AdFlagsAndAdsDisable()
    {
        Run("wait 0.1", "set AdsManager adsInGarage false", "AdsManager ShowAds Garage");
        Run("set AdsManager adsDisable true", "AdsManager ShowAds Pause", "AdsManager ShowAds MoreGames");
        Assert.Equal("ad: Chartboost more apps", Engine.log.Last());
        // Garage is off by its flag and Pause by adsDisable, so the more-apps line is the only
        // non-AdColony ad.
        Assert.Equal(1, Engine.log.Count(l => l.StartsWith("ad:") && !l.Contains("AdColony")));
    }

    [Fact]
    public void MainMenuButtons()
    {
        Run("wait 0.1", "Menu OnRateBtn", "Menu OnMoreBtn", "Menu OnPlayBtn", "wait 0.1");
        Assert.Equal(1, Logged("https://play.google.com/store/apps/details?id=com.example.shooter"));
        Assert.Equal(1, Logged("ad: Chartboost more apps"));
        Assert.Equal(1, Logged("level: loading"));
    }

    [Fact]
    public void MainMenuChoosesChartboostWithoutAdColonyAndRateNeedsALink()
    {
        // "set" with no value sets the app id to the empty string. It is done before "wait 0.1",
        // so the change is in place before the game's first frame.
        Run("set AdsManager AdcolonyAppId", "wait 0.1", "set Menu bundleIdentifier", "Menu OnRateBtn");
        Assert.Equal(0, Logged("ad: AdColony video zone-demo"));
        Assert.Equal(1, Logged("ad: Chartboost interstitial"));
        Assert.Equal("Google Play Game Link not defined", Engine.log.Last());
    }

    [Fact]
    public void LoadingShowsAnAdThenLoadsTheGame()
    {
        Run("wait 0.1", "Menu OnPlayBtn", "wait 4.9");
        Assert.Equal(1, Logged("ad: Chartboost interstitial"));
        Assert.Equal(0, Logged("level: game"));
        Run("wait 0.2");
        Assert.Equal(1, Logged("level: game"));
    }

    [Fact]
    public void WaitAdsHoldsAndReleases()
    {
        Run("wait 0.1", "Menu OnPlayBtn", "wait 0.1", "Loading WaitAds true", "wait 6");
        Assert.Equal(0, Logged("level: game"));
        Run("Loading WaitAds false", "wait 0.1");
        Assert.Equal(1, Logged("level: game"));
    }

    [Fact]
    public void EscapeLeavesTheMenuButNotWhileMoreGamesShows()
    {
        // The first Escape comes while more games shows and is ignored. The second press at 50 s
        // starts the wait again, so Escape at 65 s (15 s after it) is ignored too.
        Run("wait 0.1", "Menu OnMoreBtn", "key Escape", "wait 50", "Menu OnMoreBtn", "wait 15", "key Escape");
        Assert.Equal(1, Logged("level: ads"));
        // 15 + 45.1 = 60.1 s after the second press, so this Escape leaves the menu.
        Run("wait 45.1", "key Escape");
        Assert.Equal(2, Logged("level: ads"));
    }

    [Fact]
    public void PauseTogglesAndRestartAndMenuResetTime()
    {
        ToGame();
        Run("key Escape");
        Assert.True(On("PauseGUI"));
        Assert.False(On("InGameGUI"));
        Assert.Equal(0, Time.timeScale);
        // One interstitial is from the loading level and the second from the pause.
        Assert.Equal(2, Logged("ad: Chartboost interstitial"));
        Run("Main OnContinueBtn");
        Assert.False(On("PauseGUI"));
        Assert.True(On("InGameGUI"));
        Assert.Equal(1, Time.timeScale);
        Run("key Escape", "Main OnRestartBtn", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, Logged("level: loading"));
        Run("wait 5.1", "key Escape", "Main OnMenuBtn", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, Logged("level: menu"));
    }

    [Fact]
    public void PauseInTheCarHidesTheTiltControlsAndEscapeIsIgnoredAfterGameOver()
    {
        ToGame();
        Run("CarEntrance OnTriggerEnter Player", "Main EnterExitCar", "key Escape");
        Assert.False(On("CarTiltControls"));
        Assert.False(On("InGameGUI"));
        Run("key Escape", "Main PlayerDie", "wait 1.1", "key Escape");
        Assert.False(On("PauseGUI"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void KillsPayAndTheMissionIsWonAtExactlyZero()
    {
        ToGame();
        Run("Main EnemyDie", "Main EnemyDie");
        // Two kills at a killReward of 10 make 20.
        Assert.Equal("20", Text("Money"));
        Assert.Equal("+10", Text("FloatingMessage(Clone)"));
        Assert.False(On("GameOverGUI"));
        // Three enemies start active, so the third kill brings the count to exactly zero.
        Run("Main EnemyDie");
        AssertGameOver("MISSION COMPLETE !", false);
        Run("wait 1.1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, Logged("ad: Chartboost interstitial"));
    }

    [Fact]
    public void AKillPastZeroDoesNotWin()
    {
        ToGame();
        // The count is set to 0 first, so this kill takes it below zero.
        Run("Main SetEnemiesCount 0", "Main EnemyDie");
        Assert.False(On("GameOverGUI"));
    }

    [Fact]
    public void DeathEndsTheMission()
    {
        ToGame();
        Run("Main PlayerDie");
        AssertGameOver("YOU DIE !", true);
        // Time still runs at 0.9 s after the death and stops by 1.1 s.
        Run("wait 0.9");
        Assert.Equal(1, Time.timeScale);
        Run("wait 0.2");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, Logged("ad: Chartboost interstitial"));
    }

    [Fact]
    public void CarInAndOut()
    {
        ToGame();
        Run("CarEntrance OnTriggerEnter Player");
        Assert.True(On("CarEnterBtn"));
        Assert.False(On("UseBtn"));
        Run("Main EnterExitCar", "wait 1");
        Assert.False(On("Pistol"));
        Assert.False(On("Player"));
        Assert.Equal("(0.0, 0.0, 0.0)", Find("Player").transform.position.ToString());
        Assert.All(Find("Car").GetComponents<AudioSource>(), a => Assert.True(a.enabled));
        Assert.True(On("CarTiltControls"));
        Assert.True(On("CarCamera"));
        Assert.Equal(Find("Car").transform, Find("CarCamera").GetComponent<AutoCam>().target);
        Assert.Equal(Find("Car").transform, Find("MapCamera").GetComponent<SmoothFollowCSharp>().target);
        // The car starts at z 10 and runs at speed 5 for 1 s, which is 50 frames of 0.02 s, so it
        // reaches z 15.
        Assert.Equal("(10.0, 0.0, 15.0)", Find("Car").transform.position.ToString());
        Run("Main EnterExitCar", "wait 1");
        Assert.True(On("Pistol"));
        Assert.True(On("Player"));
        // The player comes out at the car's x minus 2, where CarEntrance sits, and the car stays
        // at z 15, so it has stopped.
        Assert.Equal("(8.0, 0.0, 15.0)", Find("Player").transform.position.ToString());
        Assert.Equal("(10.0, 0.0, 15.0)", Find("Car").transform.position.ToString());
        Assert.All(Find("Car").GetComponents<AudioSource>(), a => Assert.False(a.enabled));
        Assert.False(On("CarTiltControls"));
        Assert.True(On("InGameGUI"));
        Assert.False(On("CarCamera"));
        Assert.Equal(Find("Player").transform, Find("MapCamera").GetComponent<SmoothFollowCSharp>().target);
        Run("CarEntrance OnTriggerExit Player", "Main ShowEnterExitCarBtn true", "CarEntrance GetOnTriggerState");
        Assert.True(On("UseBtn"));
        Assert.False(On("CarEnterBtn"));
    }

    [Fact]
    public void EnteringTheCarOutsideItsTriggerDoesNothing()
    {
        ToGame();
        Run("Main EnterExitCar", "wait 1");
        Assert.True(On("Player"));
        Assert.False(On("CarCamera"));
        Assert.Equal("(10.0, 0.0, 10.0)", Find("Car").transform.position.ToString());
    }

    [Fact]
    public void CoinsAreSavedAndSurviveARestart()
    {
        ToGame();
        Run("Money AddMoney 5 true");
        Assert.Equal("sound: coin_bay", Engine.log.Last());
        Assert.Equal("5", Text("Money"));
        // Reset drops the cached prefs but keeps the file, so the rebuilt game reads the 5 back
        // from disk.
        Engine.Reset();
        Engine.Load("game");
        Run("wait 0.1");
        Assert.Equal("5", Text("Money"));
    }

    [Fact]
    public void ABalanceWhoseHashDoesNotMatchGoesBackToZero()
    {
        // The stored hash is of "400" but the balance is 500, so they don't match; the game resets
        // the balance to 0 and rewrites the hash as that of "0".
        File.WriteAllText(PlayerPrefs.file, "money=500\n" + Utilities.moneyVerifyField + "=" + Utilities.Md5Sum("400"));
        ToGame();
        Assert.Equal("0", Text("Money"));
        Assert.Equal(Utilities.Md5Sum("0"), PlayerPrefs.GetString(Utilities.moneyVerifyField));
        File.Delete(PlayerPrefs.file);
        Engine.Reset();
        Engine.Load("game");
        Run("wait 0.1");
        // With no prefs file at all, starting a game does not write a money key.
        Assert.False(PlayerPrefs.HasKey("money"));
    }

    [Fact]
    public void MessagesShowRiseAndHide()
    {
        ToGame();
        Run("Main ShowMessage hello true", "Main ShowFloatingMessage +1", "wait 1");
        Assert.Equal("hello", Text("Messages"));
        // Messages rests at y 100, so after 1 s it has risen by more than 50.
        Assert.True(Find("Messages").transform.localPosition.y > 150);
        GameObject floating = Find("FloatingMessage(Clone)");
        Assert.Equal(Find("HUD").transform, floating.transform.parent);
        Assert.Equal("+1", Text("FloatingMessage(Clone)"));
        Assert.Equal("(0.0, 100.0, 0.0)", floating.transform.localPosition.ToString());
        Run("wait 1.1");
        Assert.False(On("Messages"));
        Assert.Equal("(0.0, 100.0, 0.0)", Find("Messages").transform.localPosition.ToString());
        // The implicit bool of the stub's Object is false once the clone has been destroyed.
        Assert.False(floating);
        // The second message comes while the first is still up; 1 s later it still shows and
        // Messages is back at its resting spot.
        Run("Main ShowMessage first true", "wait 1.5", "Main ShowMessage second false", "wait 1");
        Assert.True(On("Messages"));
        Assert.Equal("(0.0, 100.0, 0.0)", Find("Messages").transform.localPosition.ToString());
    }

    [Fact]
    public void MapCameraFollowsItsTarget()
    {
        ToGame();
        Run("wait 5");
        Transform camera = Find("MapCamera").transform;
        // In 5 s the camera has moved from its start at (0, 20, -10) down to height 6 and tilted
        // down more than 20 degrees.
        Assert.Equal("(0.0, 6.0, -10.0)", camera.position.ToString());
        Assert.True(camera.eulerAngles.x > 20);
        // With no target and a new height, the camera holds its place.
        Run("set MapCamera target", "set MapCamera height 50", "wait 1");
        Assert.Equal("(0.0, 6.0, -10.0)", camera.position.ToString());
    }
}
