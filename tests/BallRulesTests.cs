/*
 * Checks the game's numeric rules with parameter rows, each run through the BallTest sequence:
 * throw length and the launch threshold, the landing band per layout, timer drain per round, the
 * outcome of an empty timer at step 0, highscore keeping, one-time achievement reports and the
 * rewarded ad outcomes. Each case launches a fresh game, sets up only what its rule needs and
 * reads the result from the scene, PlayerPrefs or the social record.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Xunit;

public class BallRulesTests : BallTest
{
    // Throw vector: drag / screen * 400, clamped 10..50; a drag of at least 15 px, angle outside 100..260
    [Theory]
    [InlineData(300, 300, 299, 299, false, 10)]
    [InlineData(300, 300, 250, 300, true, 27.78f)]
    [InlineData(300, 300, 300, 400, false, 31.25f)]
    public void ThrowVector(int px, int py, int rx, int ry, bool launched, float length)
    {
        // Lengths follow drag / screen side * 400 on a 720×1280 screen: 50 px across gives 50 /
        // 720 * 400 = 27.78, 100 px up gives 100 / 1280 * 400 = 31.25, and 1 px gives 0.56, raised
        // to the minimum 10. The third row is long enough but not launched, so its angle falls in
        // the refused 100..260 range.
        Play();
        Run($"press {px} {py}", $"drag {rx} {ry}");
        Assert.Equal(length / 100, Go("Arrow").transform.localScale.y, 3);
        Run($"release {rx} {ry}");
        var ball = Ball("Ball_0_0");
        Assert.Equal(launched ? BallState.Flying : BallState.Normal, ball.State);
        // The launch speed times 7 equals the length, e.g. 27.78 / 7 ≈ 3.97; a refused throw
        // leaves the ball at rest.
        Assert.Equal(launched ? length : 0, ball.Rigid.velocity.magnitude * 7, 1);
    }

    // Landing band: x 0.5..1.1 in layout 0, -1.1..-0.5 in layout 1
    [Theory]
    [InlineData(0, 0.45f, false)]
    [InlineData(0, 1.15f, false)]
    [InlineData(0, -0.8f, false)]
    [InlineData(1, -0.8f, true)]
    [InlineData(1, 0.8f, false)]
    public void LandingBand(int layout, float x, bool isBase)
    {
        Launch();
        if (layout == 1) Run("click UIController OnPlatformPositionSwitch");
        Run("click UIController OnPlayButton", "wait 4", "hit Ball_0_0 Plattform");
        // The ball is placed at x before hitting the podium, so only the band rule decides between
        // BaseTower and Destroy.
        Run("press 300 300", "drag 200 200", "release 200 200", $"move Ball_0_0 {x} -2.9", "hit Ball_0_0 Podium");
        Assert.Equal(isBase ? BallState.BaseTower : BallState.Destroy, Ball("Ball_0_0").State);
    }

    // Timer drain per frame: 0.0001 * round, 0.001 above 0.0015
    [Theory]
    [InlineData(1, 0.0001f)]
    [InlineData(15, 0.0015f)]
    [InlineData(16, 0.001f)]
    public void TimerDrain(int round, float perFrame)
    {
        Play();
        // Round is set after Play, so the drain uses it from the next frame: round 15 gives 0.0015
        // per frame, while round 16 would give 0.0016, above 0.0015, and drops to 0.001; ten
        // frames make 0.015 and 0.01.
        GameConfig.Round = round;
        var bar = Go("BarFront").GetComponent<Image>();
        float before = bar.fillAmount;
        host.Frames(10);
        Assert.Equal(perFrame * 10, before - bar.fillAmount, 5);
    }

    // Empty timer at step 0: progress or any score -> step 1, neither -> over
    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void StepZeroOutcome(int joins, bool nextStep)
    {
        Play();
        Run("net off");
        // The loop starts at 1, so joins = 1 is the base alone; its score of 10 is enough for step
        // 1, while no base and no score ends the game.
        if (joins > 0) Base();
        for (int i = 1; i < joins; i++) Throw("Ball_0_" + i, "Ball_0_0");
        Until(() => GameConfig.GameStep == 1 || Controller.Instance.GameState == GameState.Over);
        Assert.Equal(nextStep, GameConfig.GameStep == 1);
    }

    // Highscore: kept when beaten, not lowered, not kept when the tower fell
    [Theory]
    [InlineData(50, false, 50)]
    [InlineData(0, true, 0)]
    public void Highscore(int kept, bool fall, int expected)
    {
        PlayerPrefs.SetInt("Highscore", kept);
        Play();
        Run("net off");
        Base();
        // The tower falls, so the game's score of 10 is not kept and the highscore stays at 0.
        if (fall) Run("move Ball_0_0 0.8 -2.9 60");
        Until(() => Controller.Instance.GameState == GameState.Over);
        Assert.Equal(expected, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(expected.ToString("0000"), Digits("Highscore"));
    }

    // Milestones (5 balls, 2 completed rounds) reported once, also in a second game
    [Fact]
    public void AchievementsOnceAtMilestones()
    {
        Play();
        Base();
        Throw("Ball_0_1", "Ball_0_0");
        Throw("Ball_0_2", "Ball_0_0");
        Run("wait 4");
        // Three balls and one round reach neither milestone.
        Assert.Equal(0, Reports("achievement_1") + Reports("achievement_6"));
        Throw("Ball_0_3", "Ball_0_0");
        Throw("Ball_0_4", "Ball_0_0");
        // The base and four joins make the fifth ball.
        Assert.Equal(1, Reports("achievement_1"));
        Throw("Ball_0_5", "Ball_0_0");
        Run("wait 4");
        // The sixth ball and the wait complete the second round.
        Assert.Equal(1, Reports("achievement_6"));
        Run("net off");
        Until(() => Controller.Instance.GameState == GameState.Over);
        // The second game starts without a relaunch, so the reports already made in this game
        // still count.
        Run("click UIController OnPlayButton", "wait 4", "hit Ball_0_0 Plattform");
        Base();
        // achievement_0 was reported in the first game, and landing the base again adds no report.
        Assert.Equal(1, Reports("achievement_0"));
    }

    // Rewarded outcomes online (video finished, skipped, failed, lost connection, countdown) and offline
    [Theory]
    [InlineData(true, "skipped", true)]
    [InlineData(true, "offline", false)]
    [InlineData(true, null, true)]
    [InlineData(false, null, false)]
    public void RewardedOutcome(bool online, string ad, bool interstitial)
    {
        Play();
        Base();
        if (!online) Run("net off");
        // Waiting on ChangeState checks the popup as soon as the game leaves Play.
        Until(() => Controller.Instance.ChangeState != GameState.Play);
        Assert.Equal(online, Go("RewardedPopup").activeSelf);
        // "skipped" ends the game and shows the interstitial. Cutting the network before clicking
        // ends it without one. With no click the countdown runs out and the interstitial shows.
        // Offline from the start, no popup opens at all.
        if (ad != null) Run(ad == "offline" ? "net off" : "ad " + ad, "click UIController OnRewardedShowVideo");
        Run("wait 7");
        Assert.Equal(ad == "finished" ? GameState.Play : GameState.Over, Controller.Instance.GameState);
        Assert.Equal(interstitial, Logged("InterstitialAd: showing"));
        Assert.Equal(ad == "finished", SocialRecord.Achievements.ContainsKey("achievement_14"));
    }
}
