/*
 * Drives the ball-stacking game end to end through the test host's text commands: build and launch
 * the main scene, click controller methods, simulate touches, move and collide objects, and
 * advance simulated time. After each sequence the tests assert on scene objects, PlayerPrefs, the
 * debug log and the recorded social data. BallTest supplies the shared sequence: Play brings the
 * first ball onto the platform, Throw aims, launches and lands a ball on a target, and Base makes
 * the first ball the tower base. Later steps depend on earlier ones, because a ball must have
 * touched the platform before it can be thrown and each join targets a ball already in the tower.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Helpers shared with BallRulesTests; every one reads the scene that Launch builds, so they only
/// work after a launch.
/// </summary>
public abstract class BallTest : GameTest
{
    /// <summary>
    /// Falls back to scanning every engine object when GameObject.Find returns null, so objects
    /// Find does not return, such as inactive popups, can still be reached; First throws and fails
    /// the test when no object has the name.
    /// </summary>
    protected static GameObject Go(string n) => GameObject.Find(n) ?? Engine.AllObjects.First(g => g.name == n);
    protected static BaseBall Ball(string n) => Go(n).GetComponent<BaseBall>();
    /// <summary>
    /// Several objects can share a name such as "Highscore", so only the one carrying a Counter is
    /// read; its child Images, inactive ones included, are taken in hierarchy order and the last
    /// character of each sprite name is kept, e.g. sprites digit_0, digit_0, digit_1, digit_0 read
    /// as "0010".
    /// </summary>
    protected static string Digits(string n) => string.Concat(Engine.AllObjects.First(g => g.name == n && g.GetComponent<Counter>()).GetComponentsInChildren<Image>(true).Select(i => i.sprite.name.Last()));
    /// <summary>
    /// The trailing " at" keeps a count for achievement_1 from also matching achievement_13 or
    /// achievement_14 lines.
    /// </summary>
    protected static int Reports(string id) => Debug.Lines.Count(l => l.Contains("Social: achievement " + id + " at"));
    /// <summary>
    /// Polls in 0.1 s steps of host time, up to seconds * 10 steps (2000 for the default 200 s),
    /// then asserts, so a condition still false at the end fails the test.
    /// </summary>
    protected void Until(Func<bool> done, int seconds = 200) { for (int i = 0; i < seconds * 10 && !done(); i++) host.Wait(0.1f); Assert.True(done()); }

    /// <summary>
    /// The 4 s wait covers the first ball's arrival, which LaunchTests places between 2.5 and 3.1 s
    /// after the click; touching the platform is what makes the ball ready to aim.
    /// </summary>
    protected void Play() { Launch(); Run("click UIController OnPlayButton", "wait 4", "hit Ball_0_0 Plattform"); }
    /// <summary>
    /// The 100 px diagonal drag launches the ball; it is then placed at x (default 0.8, inside the
    /// layout-0 landing band 0.5..1.1) and y -2.9 before the collision with target, so only the
    /// band rule decides the landing.
    /// </summary>
    protected void Throw(string ball, string target, float x = 0.8f, float wait = 1.2f) =>
        Run("hit " + ball + " Plattform", "press 300 300", "drag 200 200", "release 200 200", $"move {ball} {x} -2.9", $"hit {ball} {target}", "wait " + wait);
    /// <summary>
    /// Landing on the podium turns the first ball into the tower base, which scores 10.
    /// </summary>
    protected void Base() => Throw("Ball_0_0", "Podium");
}

public class BallGameTests : BallTest
{
    // Aim and throw
    [Fact]
    public void AimAndThrow()
    {
        Play();
        Run("press 300 300", "drag 200 200");
        var arrow = Go("Arrow");
        Assert.True(arrow.activeSelf);
        // A scale of 0.5 is length 50, the top of the 10..50 clamp, since the arrow's y scale is
        // length / 100.
        Assert.Equal(0.5f, arrow.transform.localScale.y, 3);
        Assert.Equal(299, arrow.transform.eulerAngles.z, 0);
        Run("release 200 200");
        Assert.Equal(BallState.Flying, Ball("Ball_0_0").State);
        Assert.True(Logged("play catLunched"));
        // Touch input stays off while the ball flies, so a second drag cannot relaunch it.
        Assert.False(Controller.Instance.TouchController.isEnabled);
    }

    // Tower: base, join, score and label; the ghost from the second ball; a resting ball touching a tower ball brings it down
    [Fact]
    public void Tower()
    {
        Play();
        Base();
        Assert.Equal(BallState.BaseTower, Ball("Ball_0_0").State);
        Assert.Equal(50f, Ball("Ball_0_0").Rigid.mass);
        var ghost = Go("GhostSprite").GetComponent<SpriteRenderer>();
        // Touching the platform with the next ball fades in the ghost preview; its arrow carries
        // the same 299° as the real aim because the last drag was the same.
        Run("hit Ball_0_1 Plattform");
        Assert.True(ghost.color.a > 0);
        Assert.Equal(299, Go("GhostArrow").transform.eulerAngles.z, 0);
        // wait: 0 checks the join before any time passes.
        Throw("Ball_0_1", "Ball_0_0", wait: 0);
        // The joined ball is parented to the ball it hit and has no Rigidbody left, so it moves
        // with that ball instead of simulating on its own.
        Assert.Equal("+10", Go("Ball_0_1").GetComponentInChildren<Text>().text);
        Assert.Equal(Go("Ball_0_0").transform, Go("Ball_0_1").transform.parent);
        Assert.True(Ball("Ball_0_1").Rigid == null);
        // Base 10 plus one join of 10 gives 20.
        Assert.Equal("0020", Digits("GameScore"));
        // Ball_0_2 is not thrown; touching the resting tower ball Ball_0_1 brings the whole tower
        // down, leaving BallParent with no children.
        Run("wait 1.2", "hit Ball_0_2 Plattform", "hit Ball_0_2 Ball_0_1", "wait 1.2");
        Assert.Empty(Go("BallParent").transform.Cast<Transform>());
    }

    // Steps and rounds: three joins, each on the top ball, end the round; an empty timer after progress moves to step 1
    [Fact]
    public void StepsAndRounds()
    {
        Play();
        Base();
        // Each throw targets the current top ball, which is what the step rule counts.
        Throw("Ball_0_1", "Ball_0_0");
        Throw("Ball_0_2", "Ball_0_1");
        Run("wait 4");
        Assert.Equal("2", Go("RoundCount").GetComponent<Text>().text);
        Throw("Ball_0_3", "Ball_0_2");
        // The third join completes the round; letting the timer run out then moves to step 1, and
        // the first step icon is hidden.
        Until(() => GameConfig.GameStep == 1);
        Assert.False(Go("StepIcon1").activeSelf);
    }

    // Over: final score and highscore shown, kept and posted; shown again after restart
    [Fact]
    public void OverKeepsHighscore()
    {
        Play();
        // With the network off no rewarded offer is made, so the empty timer ends the game
        // directly.
        Run("net off");
        Base();
        Until(() => Controller.Instance.GameState == GameState.Over);
        // The score of 10 from the base beats the empty highscore, so it is saved, drawn on the
        // counter and posted as a leaderboard score.
        Assert.Equal(10, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal("0010", Digits("Highscore"));
        Assert.Contains(SocialRecord.Scores, s => s.Value == 10);
        Assert.True(Go("CrossPromoButton").activeSelf);
        // The second game scores nothing, yet the counter still reads 0010, loaded from
        // PlayerPrefs.
        Play();
        Until(() => Controller.Instance.GameState == GameState.Over);
        Assert.Equal("0010", Digits("Highscore"));
    }

    // Result: capture popup with the score after 1.5 s, closing it leads to Over
    [Fact]
    public void ResultOpensCapture()
    {
        Play();
        Base();
        Until(() => GameConfig.GameStep == 1);
        Run("wait 4");
        Throw("Ball_1_2", "Ball_0_0");
        Run("wait 4");
        Throw("Ball_2_3", "Ball_0_0");
        // ChangeState is the requested switch; the capture popup appears only after its 1.5 s
        // delay.
        Assert.Equal(GameState.Result, Controller.Instance.ChangeState);
        Assert.Equal("0100", Digits("Score"));
        Assert.Equal(100, SocialRecord.Achievements["achievement_13"]);
        // Throw already waited 1.2 s, so one more second puts the check at 2.2 s, past the 1.5 s
        // delay.
        Run("wait 1");
        Assert.Equal("100", Go("CapturePopup").GetComponentInChildren<Text>().text);
        // With the network off, closing the capture popup leads to Over within 2 s without an
        // interstitial.
        Run("net off", "click UIController OnCaptureClosePopup", "wait 2");
        Assert.Equal(GameState.Over, Controller.Instance.GameState);
    }

    /// <summary>
    /// The network stays on, so the empty timer after the base opens the rewarded offer instead of
    /// ending the game.
    /// </summary>
    protected void ToRewarded()
    {
        Play();
        Base();
        Until(() => Controller.Instance.GameState == GameState.Rewarded);
    }

    // Rewarded continue: finished video closes the popup, reports the achievement, refills the timer
    [Fact]
    public void RewardedContinue()
    {
        ToRewarded();
        Assert.True(Go("RewardedPopup").activeSelf);
        Run("wait 1", "click UIController OnRewardedShowVideo", "wait 3");
        Assert.False(Go("RewardedPopup").activeSelf);
        Assert.Equal(100, SocialRecord.Achievements["achievement_14"]);
        Assert.Equal(GameState.Play, Controller.Instance.GameState);
        // A finished video refills the timer bar to more than 0.9.
        Assert.True(Go("BarFront").GetComponent<Image>().fillAmount > 0.9f);
    }

    // Interstitial: loaded and shown online, its close ends the game
    [Fact]
    public void Interstitial()
    {
        ToRewarded();
        // Closing the offer does not leave Rewarded at once; within 2 s the interstitial is shown
        // and its close ends the game.
        Run("click UIController OnRewardedClosePopup");
        Assert.Equal(GameState.Rewarded, Controller.Instance.GameState);
        Run("wait 2");
        Assert.True(Logged("InterstitialAd: showing"));
        Assert.Equal(GameState.Over, Controller.Instance.GameState);
    }

    // Achievements: first ball, lost at step 1
    [Fact]
    public void Achievements()
    {
        ToRewarded();
        Assert.Equal(100, SocialRecord.Achievements["achievement_0"]);
        Assert.Equal(100, SocialRecord.Achievements["achievement_11"]);
    }

    // Boards
    [Fact]
    public void Boards()
    {
        Launch();
        // Two of the three clicks open the leaderboard UI, hence the count of 2; the achievements
        // click logs its own line.
        Run("click UIController OnLeaderBoard", "click UIController OnAchivementBoard", "click UIManager OnGameCenterButton");
        Assert.Equal(2, Debug.Lines.Count(l => l.Contains("leaderboard UI shown for YOUR_LEADERBOARD_ID")));
        Assert.True(Logged("achievements UI shown"));
    }

    // Sound toggle
    [Fact]
    public void SoundToggle()
    {
        Launch();
        Run("toggle AudioToggle", "click UIController OnAudioToggle");
        Assert.Equal(1, PlayerPrefs.GetInt("soundMuted"));
        // Clearing the log leaves only the play click's lines, so a muted play must log no
        // "[audio] play".
        Debug.Lines.Clear();
        Run("click UIController OnPlayButton");
        Assert.False(Logged("[audio] play"));
        // Relaunching reads the saved mute: the toggle is on and the player disabled.
        Launch();
        Assert.True(Go("AudioToggle").GetComponent<Toggle>().isOn);
        Assert.False(AudioPlayer.Instance.isEnable);
        // Turning the toggle back through UIManager's handler stores 0 and starts the background
        // music.
        Run("toggle AudioToggle", "click UIManager OnAudioToggle");
        Assert.Equal(0, PlayerPrefs.GetInt("soundMuted"));
        Assert.True(Logged("play backgroundMusic"));
        Assert.True(AudioPlayer.Instance.IsSoundPlaying("backgroundMusic"));
    }

    // Layout switch
    [Fact]
    public void LayoutSwitch()
    {
        Launch();
        // Layout 1 mirrors the playfield: spawn at +0.8 and podium at -0.8, the reverse of layout
        // 0.
        Run("click UIController OnPlatformPositionSwitch");
        Assert.Equal(0.8f, Go("SpawnPoint").transform.position.x);
        Assert.Equal(-0.8f, Go("Podium").transform.position.x);
        Assert.Equal(1, PlayerPrefs.GetInt("layout_direction"));
        // UIManager's switch goes back to layout 0.
        Run("click UIManager OnGameLayoutSwitchButton");
        Assert.Equal(0.8f, Go("Podium").transform.position.x);
        Assert.Equal(0, GameConfig.layoutDirection);
    }

    // Tutorial
    [Fact]
    public void Tutorial()
    {
        Launch();
        Run("click UIController ShowIngameTutorialButton true", "click UIController OnInGameTutorial", "wait 1");
        Assert.True(Go("TutorialPanel").activeSelf);
        Run("click UIController ShowIngameTutorialButton false");
        Assert.False(Go("TutorialPanel").activeSelf || Go("TutorialButton").activeSelf);
        Run("click UIManager OnHelpButton");
        Assert.True(Go("HelpPage").activeSelf);
    }

    // Background tiles
    [Fact]
    public void Background()
    {
        Launch();
        var bm = Go("BackgroundManager");
        Assert.Equal(new[] { 0f, 10f }, bm.transform.Cast<Transform>().Select(t => t.position.y));
        // After Reset and one frame the two tiles are back at y 0 and 10.
        bm.GetComponent<BackgroundManager>().Reset();
        host.Frames(1);
        Assert.Equal(new[] { 0f, 10f }, bm.transform.Cast<Transform>().Select(t => t.position.y));
    }

    // Cheat console
    [Fact]
    public void CheatConsole()
    {
        Launch();
        PlayerPrefs.SetInt("Highscore", 50);
        PlayerPrefs.SetInt("noAdsPurchased", 1);
        // ResetAds clears the purchase flag, so the no-ads button shows again; ShowReward reports
        // achievement_14 as a finished video does.
        Run("click CheatConsole ResetHighScore", "click CheatConsole ResetSkins", "click CheatConsole ResetAds", "click CheatConsole ShowReward", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(0, PlayerPrefs.GetInt("noAdsPurchased"));
        Assert.True(Go("NoAdsButton").GetComponent<Image>().enabled);
        Assert.Equal(100, SocialRecord.Achievements["achievement_14"]);
        Assert.Equal("intro", Go("Log").GetComponent<Text>().text);
        // A console created with show false removes its own object once enabled; a destroyed Unity
        // object converts to false.
        var off = new GameObject("Hidden console");
        off.SetActive(false);
        off.AddComponent<CheatConsole>().show = false;
        off.SetActive(true);
        host.Frames(1);
        Assert.False(off);
    }

    // Back key
    [Fact]
    public void BackKey()
    {
        Launch();
        Run("key Escape");
        Assert.Equal(2, AndroidJavaObject.Calls.Count(c => c.Contains("moveTaskToBack")));
        InputManager.Instance.BlockInputs = true;
        // With inputs blocked, Escape still reaches the activity: the call count goes from 2 to 3.
        Run("key Escape");
        Assert.Equal(3, AndroidJavaObject.Calls.Count(c => c.Contains("moveTaskToBack")));
    }

    // Share
    [Fact]
    public void Share()
    {
        Launch();
        Run("click UIManager OnNativeShareButton", "wait 0.1");
        // Sharing writes exactly one PNG into the save folder and sends it through an Android send
        // intent.
        Assert.Single(Directory.GetFiles(dataPath, "*.png"));
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("ACTION_SEND"));
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("startActivity"));
    }

    // Sounds
    [Fact]
    public void Sounds()
    {
        Launch();
        Run("click AudioController PlaySound Kugel_Flug");
        Assert.True(Logged("play Kugel_Flug"));
        // A one-shot sound gets its own object named after the clip, which is gone again within 1
        // s.
        var go = Go("Audio: Kugel_Flug");
        Run("wait 1");
        Assert.DoesNotContain(go, Engine.AllObjects);
    }

    // Counters
    [Fact]
    public void Counters()
    {
        Launch();
        var c = Go("Highscore").GetComponent<Counter>();
        c.currentValue = 1234;
        // 10000 needs five digits, so the four-digit display keeps showing 1234.
        c.currentValue = 10000;
        Assert.Equal("1234", Digits("Highscore"));
        var single = Go("RewardedCounter").GetComponent<CounterSingle>();
        single.currentValue = 1;
        // Starting from 1, two updates end at 0 with digit_0 shown.
        single.UpdateDisplay(); single.UpdateDisplay();
        Assert.Equal("digit_0", Go("Digit").GetComponent<Image>().sprite.name);
        Assert.Equal(0, single.currentValue);
        var gc = Go("GameCounter").GetComponent<GameCounter>();
        gc.StartCounter();
        // At 57.6 s the time counter reads 0002; 3 s later it has stopped and its CanvasGroup is
        // fully transparent.
        Run("wait 57.6");
        Assert.Equal("0002", Digits("TimeCounter"));
        Run("wait 3");
        Assert.False(gc.isRunning);
        Assert.Equal(0, Go("TimeCounter").GetComponent<CanvasGroup>().alpha);
    }

    // Small parts
    [Fact]
    public void SmallParts()
    {
        PlayerPrefs.SetInt("noAdsPurchased", 1);
        var t = DateTime.Now;
        Launch();
        // Launch waits only 1 s of host time, yet at least 2 s of real time pass.
        Assert.True((DateTime.Now - t).TotalSeconds >= 2);
        Assert.Equal(new Vector2(720, 1280), ((RectTransform)Go("Background Fill").transform).sizeDelta);
        // A saved no-ads purchase hides the button's image at launch.
        Assert.False(Go("NoAdsButton").GetComponent<Image>().enabled);
        var d = new MultiKeyDictionary<int, string, int>();
        d[1]["a"] = 2;
        Assert.True(d.ContainsKey(1, "a"));
        Assert.False(d.ContainsKey(2, "a"));
        // Reading a missing first key returns an empty inner dictionary and stores it, so Count,
        // which counts first keys, is 2: key 1 and key 2.
        Assert.Empty(d[2]);
        Assert.Equal(2, d.Count);
    }
}
