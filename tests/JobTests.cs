/*
 * Drives the game through a scripted host: the constructor starts a fresh run, each test feeds
 * text commands such as clicks, drags, waits and key presses through Host.Do, and then checks
 * scene objects, controller fields, PlayerPrefs and what was written to standard error. One
 * StringWriter captures console error output for the whole test, so Logged counts text from every
 * launch since construction. Dispose fails the test if any "Exception" text appeared. Parallel
 * runs are turned off for the whole assembly because the tests share static singletons, the
 * console and one prefs file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the player does, played through the host example's scene and typed input.
/// </summary>
public class JobTests : IDisposable
{
    // Turns each hurdle's gap under the object before it gets there, then falls onto the finish line.
    static readonly string[] WinLevel =
        { "click Start", "drag 0.5 1", "wait 1", "drag 0.5 0.75", "wait 1", "drag 0.5 0.25", "wait 1.5", "wait 2.5" };

    /// <summary>
    /// Must be installed as the error writer before the first Launch, or output written while the
    /// scene loads is lost to Logged and Dispose.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        // Capturing from here means messages written during the first scene load are counted as
        // well, such as the ad initialisation checked in the Ads tests.
        Console.SetError(log);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests.playerprefs");
        // Removing the file before the first launch gives every test default saves: best score 0
        // and level 1, as the launch test checks first.
        File.Delete(PlayerPrefs.path);
        Launch();
    }

    /// <summary>
    /// Runs after each test, so a logged exception fails it even when every assertion in the test
    /// passed.
    /// </summary>
    public void Dispose() => Assert.DoesNotContain("Exception", log.ToString());

    /// <summary>A new run of the game: only the saved PlayerPrefs are left of the one before.</summary>
    static void Launch()
    {
        // These statics survive between runs in the same process, so they are cleared by hand
        // before Host.Launch loads the game again.
        HasLaunched.hasLaunched = false;
        GameController.gamerestarted = false;
        Host.Launch();
    }

    static void Play(params string[] lines)
    {
        // Lines go to Host.Do strictly in order, and the tests depend on that order: a drag placed
        // before a wait turns a hurdle before the object reaches it.
        foreach (var line in lines) Host.Do(line);
    }

    static GameController Game => GameController.instance;
    static BallController Ball => BallController.Instance;
    /// <summary>
    /// Looked up on each access instead of cached, because a launch or restart replaces the scene's
    /// objects.
    /// </summary>
    static MenuController Menu => UnityEngine.Object.FindObjectOfType<MenuController>();
    static List<GameObject> Hurdles => PlatformsControllerLevel.Instance.HurdlesGenerated;
    /// <summary>
    /// GameObject.Find skips inactive objects, so this throws a NullReferenceException when the
    /// named text is hidden or absent.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Escaping makes '.' in names such as "activity.ShowInterAD" match literally. The count covers
    /// all output so far, including earlier launches in the same test.
    /// </summary>
    int Logged(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;

    [Fact]
    public void Launch_LoadsTheSavedGameAndStartsAnalyticsAndCrashReporting()
    {
        Assert.Equal("最佳分数: 0", Text("BestScore"));
        Assert.Equal("关卡 1", Menu.CurrentLevelGamePlay.text);

        PlayerPrefs.SetInt("currentlevel", 3);
        PlayerPrefs.SetInt("currentscore", 42);
        PlayerPrefs.Save();
        BuglyAgent.exceptionHandler = false;
        // Clearing these fields first means the assertions after Launch can pass only if the new
        // launch sets them again.
        TalkingDataGA.channelId = null;
        TDGAAccount.current = null;
        Launch();

        Assert.Equal("最佳分数: 42", Text("BestScore"));
        Assert.Equal("42", Menu.ScoreText.text);
        Assert.Equal("关卡 3", Menu.CurrentLevelGamePlay.text);
        // The labels show the saved level and the level after it, so 3 gives "3" and "4".
        Assert.Equal(("3", "4"), (Menu.CurrentLevel.text, Menu.NextLevel.text));
        Assert.Equal(0, Menu.ProgressBarImage.fillAmount);
        Assert.Equal("xiaomi", TalkingDataGA.channelId);
        Assert.Equal(TalkingDataGA.GetDeviceId(), TDGAAccount.current.accountId);
        Assert.True(BuglyAgent.exceptionHandler);
    }

    [Fact]
    public void StartButtons_HideTheStartScreenAndStartPlay()
    {
        foreach (var button in new[] { "Start", "Start2" })
        {
            Launch();
            Assert.False(Game.GameInPlay);
            Play("click " + button);
            Assert.Null(GameObject.Find("StartCanvas"));
            Assert.NotNull(GameObject.Find("HUD"));
            Assert.True(Game.GameInPlay);
        }
    }

    [Fact]
    public void InPlay_TheObjectFallsAtItsSpeedAndTheCameraFollows()
    {
        Play("wait 0.5");
        // Before Start the object has not moved, so all of the fall checked next comes after the
        // click.
        Assert.Equal(0, Ball.transform.position.y);

        Play("click Start", "wait 0.5");
        Assert.Equal(-17 * Ball.speed / 30, Ball.transform.position.y, 3);
        float cameraY = GameObject.Find("Camera").transform.position.y;
        Assert.InRange(cameraY - (Ball.transform.position.y + Game.CameraYOffset), -1, 1);
    }

    [Fact]
    public void Dragging_TurnsTheHurdleToTurn_OrAllOfThemWithRotateall()
    {
        Play("click Start", "drag 0.5 0.75");
        Assert.Equal(90, Host.GapAngle(Hurdles[0]), 1);
        Assert.Equal(90, Host.GapAngle(Hurdles[1]), 1);
        Assert.True(Hurdles[0].GetComponent<RotationDetection>().rotating);

        Game.rotateall = true;
        Play("drag 0.5 0.625");
        // With rotateall, one drag turns all three hurdles. Each gap angle is rounded to whole
        // degrees before the comparison.
        Assert.Equal(new[] { 45.0, 45, -135 }, Hurdles.ConvertAll(h => Math.Round(Host.GapAngle(h))));
    }

    [Fact]
    public void PassingAHurdle_BreaksItScoresAndHandsOnTheNextOne()
    {
        Ball.RotationPercentage = 100;
        Play("click Start", "drag 0.5 1", "wait 1");

        Assert.Equal(1, Game.NumberOfDonutsBroken);
        Assert.Equal("1", Menu.ScoreText.text);
        // One broken hurdle out of the three gives a fill of 1/3, compared to three decimals.
        Assert.Equal(1 / 3f, Menu.ProgressBarImage.fillAmount, 3);
        Assert.Same(Hurdles[1], UnityEngine.Object.FindObjectOfType<PlatformsController>().HurdletoRotate);
        Assert.NotEqual(0, Ball.currentplayerrotation);
        var piece = Hurdles[0].transform.GetChild(0).GetComponent<Rigidbody>();
        Assert.NotEqual(Vector3.zero, piece.velocity);

        // One more second deactivates the broken hurdle and leaves its piece with zero velocity.
        Play("wait 1");
        Assert.False(Hurdles[0].activeSelf);
        Assert.Equal(Vector3.zero, piece.velocity);
    }

    [Fact]
    public void Combo_GrowsWithinComboTimeoutAndStartsAgainAfterIt()
    {
        Play("click Start", "drag 0.5 1", "wait 1", "drag 0.5 0.75", "wait 1");
        // The first pass scores 1 and the second, inside the combo timeout, scores 2.
        Assert.Equal(1 + 2, Game.CurrentScore);
        Assert.Equal("组合 2X", Text("Combo"));

        // The third pass comes a second after the second, longer than the new 0.5 s timeout, so it
        // scores only 1: 1 + 2 + 1 = 4.
        Game.ComboTimeout = 0.5f;
        Play("drag 0.5 0.25", "wait 1");
        Assert.Equal(1 + 2 + 1, Game.CurrentScore);
        Assert.Null(GameObject.Find("Combo"));
    }

    [Fact]
    public void HittingAHurdle_StopsTheObjectAndLosesAfterTimeforGameOver()
    {
        Game.Perfect = true;
        // Only the first hurdle's gap is turned, so the object passes it and stops on the next
        // one, between y -10 and -9.
        Play("click Start", "drag 0.5 1", "wait 2");

        Assert.InRange(Ball.transform.position.y, -10, -9);
        Assert.False(Game.Perfect);
        Color tint = Ball.CurrentActiveObject.GetComponent<Renderer>().materials[0].color;
        Assert.True(tint.g < 0.5f);
        Assert.Equal(tint.g, GameObject.Find("Outline").GetComponent<Renderer>().materials[0].color.g);
        Assert.NotEqual(0, GameObject.Find("Camera").transform.position.x);
        Assert.True(Game.GameInPlay);

        // The loss comes within 1.2 more seconds, but the lose panel only appears a second after
        // that.
        Play("wait 1.2");
        Assert.False(Game.GameInPlay);
        Assert.False(Ball.gameObject.activeSelf);
        Assert.Null(GameObject.Find("LoseGamePanel"));
        Play("wait 1");
        // One of three hurdles was broken, so 67 is the share left, rounded: 100 - 33.
        Assert.Equal("好可惜，还差67%", Text("Comment"));
    }

    [Fact]
    public void ReachingTheFinish_SavesTheScoreAndOpensTheWinPanel_AndNoLossFollows()
    {
        Play(WinLevel);

        Assert.NotNull(GameObject.Find("Canvas2"));
        var menu = Menu;
        foreach (var hidden in new[] { menu.ProgressBarImage.transform.parent.gameObject, menu.CurrentLevel.gameObject,
                     menu.NextLevel.gameObject, menu.reastartButtonObject })
            Assert.False(hidden.activeSelf);
        Assert.True(Ball.GetComponent<Rigidbody>().isKinematic);
        // The three combo passes score 1 + 2 + 3 = 6.
        Assert.Equal(6, PlayerPrefs.GetInt("currentscore"));
        Assert.Equal(1, Logged("activity.ShowInterAD"));

        // Two more seconds pass without a lose panel, and the object stays active after the
        // finish.
        Play("wait 2");
        Assert.Null(GameObject.Find("LoseGamePanel"));
        Assert.True(Ball.gameObject.activeSelf);
    }

    [Fact]
    public void NextLevelButtons_SaveTheNextLevelAndPlayItAtOnce()
    {
        Play(WinLevel);
        Play("click NextLevel");
        Assert.Equal(2, PlayerPrefs.GetInt("currentlevel"));
        Assert.True(Game.GameInPlay);
        Assert.Null(GameObject.Find("StartCanvas"));
        Assert.Equal("关卡 2", Text("CurrentLevelGamePlay"));

        Play(WinLevel);
        Play("click NextLevel2");
        Assert.Equal(3, PlayerPrefs.GetInt("currentlevel"));
        // Level 2's run adds twice level 1's 6, for 18 in all.
        Assert.Equal((6 + 2 * 6).ToString(), Text("Score"));
    }

    [Fact]
    public void RestartButtons_ReplayTheLevelWithTheScoreLastSaved()
    {
        Play(WinLevel);
        Play("click NextLevel");
        foreach (var button in new[] { "Restart", "Restart2" })
        {
            // One pass on level 2 brings the saved 6 to 8.
            Play("drag 0.5 1", "wait 1");
            Assert.Equal("8", Text("Score"));
            // The wait lets the object stop on the unturned hurdle and the loss bring up the lose
            // panel before the button is clicked.
            Play("wait 3", "click " + button);
            Assert.Null(GameObject.Find("LoseGamePanel"));
            Assert.True(Game.GameInPlay);
            Assert.Equal("关卡 2", Text("CurrentLevelGamePlay"));
            // The restart drops the unsaved 2 points and goes back to the saved 6.
            Assert.Equal("6", Text("Score"));
        }

        // In play the lose panel is not shown: both restarts reload all the same.
        Play("drag 0.5 1", "wait 1", "click HudRestart");
        Assert.Equal("6", Text("Score"));
        Play("drag 0.5 1", "wait 1");
        // Called directly instead of clicked. The short wait gives the reload time before Score
        // and GameInPlay are read.
        Menu.RestartButton2();
        Play("wait 0.1");
        Assert.Equal(("6", true), (Text("Score"), Game.GameInPlay));
    }

    [Fact]
    public void Pause_FreezesTimeUntilResume()
    {
        Play("click Start", "click Pause");
        Assert.NotNull(GameObject.Find("PausePanel"));
        float y = Ball.transform.position.y;
        Play("wait 1");
        // While paused, a full second of waiting leaves the object where it was.
        Assert.Equal(y, Ball.transform.position.y);

        Play("click Resume", "wait 0.1");
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.True(Ball.transform.position.y < y);
    }

    [Fact]
    public void BackKey_OpensTheExitDialog()
    {
        Play("key escape");
        Assert.NotNull(GameObject.Find("ExitUI"));
        Play("click ExitNo");
        Assert.Null(GameObject.Find("ExitUI"));
        Assert.False(Engine.quit);

        // Only ExitYes sets Engine.quit; ExitNo just closes the dialog.
        Play("key escape", "click ExitYes");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SoundButton_TurnsMusicOffAndOn_AndTheChoiceIsKept()
    {
        AudioSource Music() => GameObject.Find("Sound").GetComponent<AudioSource>();
        string Sprite() => GameObject.Find("Sound").GetComponent<Image>().sprite.name;
        Assert.Equal((1, true, "sound on"), (PlayerPrefs.GetInt("AUDIO_STATE"), Music().isPlaying, Sprite()));
        Play("click Sound");
        Assert.Equal((0, false, "sound off"), (PlayerPrefs.GetInt("AUDIO_STATE"), Music().isPlaying, Sprite()));
        Play("click Sound");
        Assert.Equal((1, true, "sound on"), (PlayerPrefs.GetInt("AUDIO_STATE"), Music().isPlaying, Sprite()));

        // Turning sound off and then quitting must store the choice, because the relaunch reads it
        // back.
        Play("click Sound", "key escape", "click ExitYes");
        Launch();
        Assert.Equal((false, "sound off"), (Music().isPlaying, Sprite()));
    }

    [Fact]
    public void Ads_ShowOncePerSceneLoad_ThroughOneSDKManager()
    {
        var sdk = GameObject.Find("SDKManager");
        Assert.Equal(1, Logged("activity.InitInterAD"));
        // Both texts are logged exactly once by the first launch alone.
        Assert.Equal(1, Logged("222222222"));

        Play("click Start", "wait 3");
        Assert.Equal(1, Logged("activity.ShowInterAD"));
        Assert.Equal(1, Logged("1111111111111"));
        Assert.Equal(1, Logged("onAdClose"));
        // Showing the ad leaves "bo" at 0; the next restart sets it to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("bo"));

        Play("click Restart");
        Assert.Equal(1, PlayerPrefs.GetInt("bo"));
        // The restart keeps the same SDKManager object and does not log its initialisation again.
        Assert.Same(sdk, GameObject.Find("SDKManager"));
        Assert.Equal(1, Logged("activity.InitInterAD"));
    }

    [Fact]
    public void Ads_WaitNinetySecondsOfPlayAfterOneIsShown()
    {
        // After 85 seconds, with a pause in between, only one ad has shown and "bo" is still 0.
        Play("click Start", "click Pause", "click Resume", "wait 85");
        Assert.Equal(1, Logged("activity.ShowInterAD"));
        Assert.Equal(0, PlayerPrefs.GetInt("bo"));

        Play("wait 6");
        // 85 + 6 = 91 seconds of play passes the 90 in the test's name, and "bo" becomes 1.
        Assert.Equal(1, PlayerPrefs.GetInt("bo"));
    }
}
