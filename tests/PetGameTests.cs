/*
 * Drives the pet-stacking game through scripted commands and checks scene objects, manager state,
 * saved preferences and logged events. Each test calls Launch, then passes command strings to Run:
 * clicks on component methods, waits, presses, drags, releases, forced hits, moves and network
 * toggles. It then reads results through static lookups by object name. Start and Throw are shared
 * setup. Start enters play and waits until a pet sits at the spawner, and Throw lands the
 * spawner's current pet on a named target, so a test that throws must call Start first.
 * PlayerPrefs values set before Launch seed the state the game reads when it starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Xunit;

public class PetGameTests : GameTest
{
    /// <summary>
    /// GameObject.Find only returns active objects, so a null here means the object was destroyed
    /// or deactivated; several asserts rely on that.
    /// </summary>
    protected static GameObject Go(string name) => GameObject.Find(name);
    /// <summary>
    /// Throws if the object is absent or has no Text component, so call it only where the object
    /// must exist.
    /// </summary>
    protected static string Text(string name) => Go(name).GetComponent<Text>().text;
    /// <summary>
    /// Read fresh on every access: CurrentPet changes once a pet is thrown, so tests copy it into a
    /// local before acting on it.
    /// </summary>
    protected static SpawnScript Spawner => SpawnScript.Instance;
    protected static string State => UIManager.Instance.CurrentState;
    /// <summary>
    /// Counts icon children present, not how many are still open; open icons are counted by sprite
    /// name where that matters.
    /// </summary>
    protected static int Icons => Go("SnowIconField").transform.childCount;

    protected void Start()
    {
        // The 3.1 s wait at the end covers the delay before the first pet appears;
        // PlayStartsThePetGame shows AnimalParent empty just after AnimationComplete and Pet_0
        // present only after that wait.
        Launch(2);
        Run("click UIManager OnPlayButton", "wait 1", "click UIManager AnimationComplete", "wait 3.1");
    }

    protected CatScript Throw(string target)
    {
        // Captured before the input because the spawner may hold a new pet once this one lands.
        var pet = Spawner.CurrentPet;
        // A 100 px drag on each axis is well past the launch threshold, and the forced hit makes
        // the landing independent of the flight path.
        Run("press 300 300", "drag 200 200", "release 200 200", "hit " + pet.name + " " + target);
        return pet;
    }

    // OnPlayButton -> play, AnimationComplete -> NewGame, stage info 1, then the player's pet at the spawner.
    [Fact]
    public void PlayStartsThePetGame()
    {
        Launch(2);
        Run("click UIManager OnPlayButton", "wait 1", "click UIManager AnimationComplete");
        Assert.Equal("play", State);
        Assert.Equal(0, MenuManager.Instance.Step);
        Assert.True(Go("StageInfo").activeSelf);
        Assert.Equal("1", Text("StageCount"));
        Assert.Equal(3, Icons);
        Assert.Equal(0, ScoreManager.Instance.Score);
        // No pet exists yet; the spawn happens only after the 3.1 s wait below.
        Assert.Equal(0, Go("AnimalParent").transform.childCount);
        Run("wait 3.1");
        Assert.Equal(new Vector3(-0.8f, -2f, 0), Go("AnimalParent/Pet_0").transform.position);
    }

    // A locked skin asks the store, which answers unpaid.
    [Fact]
    public void LockedSkinGoesToTheStore()
    {
        // Selecting skin 1 with no purchase recorded makes Play send one store request for skin 1,
        // and the reply leaves the game at intro.
        PlayerPrefs.SetInt("player", 1);
        Launch(2);
        Run("click UIManager OnPlayButton", "wait 1");
        Assert.Equal(new[] { 1 }, StoreStandIn.Requests);
        Assert.Equal("intro", State);
    }

    // A valid drag launches the idle pet, the arrow follows and stays as ghost; idle pets hop, park and are thrown again.
    [Fact]
    public void DragLaunchesThePet()
    {
        Start();
        var pet = Spawner.CurrentPet;
        Run("press 300 300", "drag 200 200");
        // The arrow angle is compared to the nearest whole degree (precision 0).
        Assert.Equal(299, Go("Spawner/Arrow").transform.eulerAngles.z, 0);
        Run("release 200 200");
        Assert.Equal(CatState.Flying, pet.State);
        var v = pet.GetComponent<Rigidbody2D>().velocity;
        // An equal 100 px drag on both axes yields vx/vy of about 1.33 (0.75 × 1280 / 720),
        // checked to two decimals.
        Assert.Equal(0.75f * 1280 / 720, v.x / v.y, 2);
        Assert.True(Logged("play catLunched"));
        var tilt = pet.transform.GetChild(0).eulerAngles.z;
        // eulerAngles wrap into 0..360, so a small negative tilt reads as 335 or more; together
        // the two bounds allow ±25°.
        Assert.True(tilt <= 25 || tilt >= 335);
        Run("hit " + pet.name + " Podium", "wait 0.1");
        // The ghost keeps the last aim angle after the pet has landed.
        Assert.Equal(299, AimingArrowGhost.Instance.transform.eulerAngles.z, 0);
        var next = Spawner.CurrentPet;
        // Left idle for 8.1 s, the next pet takes off without any input.
        Run("wait 8.1");
        Assert.Equal(CatState.Flying, next.State);
        // After parking on Plattform, a press at (420, 520) and release at (320, 380) throws it
        // again; x falls during the drag, yet velocity x is positive.
        Run("hit " + next.name + " Plattform", "press 420 520", "release 320 380");
        Assert.Equal(CatState.Flying, next.State);
        Assert.True(next.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    // Base on the podium, a flying pet joins with a label, a pet on the podium after the base dies.
    [Fact]
    public void PetsBuildATower()
    {
        Start();
        var base0 = Throw("Podium");
        Assert.NotNull(base0.tower);
        // A base pet on the podium carries a mass of 80.
        Assert.Equal(80, base0.GetComponent<Rigidbody2D>().mass);
        // The score is still 0 after 1.9 s and positive by 2.1 s, so scoring lands about 2 s after
        // the landing.
        Run("wait 1.9");
        Assert.Equal(0, ScoreManager.Instance.Score);
        Run("wait 0.2");
        Assert.True(ScoreManager.Instance.Score > 0);
        var second = Throw(base0.name);
        // A pet caught by the tower is reparented under the base and loses its Rigidbody2D, so it
        // moves with the tower. Its score label is the last Text in its children.
        Assert.Same(base0.transform, second.transform.parent);
        Assert.Null(second.GetComponent<Rigidbody2D>());
        Assert.Equal("+5", second.GetComponentsInChildren<Text>().Last().text);
        var third = Throw("Podium");
        // A second pet reaching the podium while a base already stands is killed.
        Assert.Equal(CatState.Killed, third.State);
        Run("wait 1.1");
        var far = Spawner.CurrentPet;
        // No drag step here; moving the flying pet to (4.5, 0) is enough to kill it.
        Run("press 300 300", "release 200 200", "move " + far.name + " 4.5 0");
        Assert.Equal(CatState.Killed, far.State);
    }

    // A stage step by the time bar, then a type-2 pet at step 2 leads to the save image.
    [Fact]
    public void StagesLeadToTheSaveImage()
    {
        Start();
        var base0 = Throw("Podium");
        // After scoring, stopping the time bar advances the step to 1, shows stage 2 and cuts the
        // snow field to one icon.
        Run("wait 2.1", "click TimeBar StopCounter");
        Assert.Equal(1, MenuManager.Instance.Step);
        Assert.Equal("2", Text("StageCount"));
        Assert.Equal(1, Icons);
        Run("wait 3.1");
        // The step-1 pet has type 1, and landing it on the base moves the step to 2.
        Assert.Equal(1, Throw(base0.name).type);
        Assert.Equal(2, MenuManager.Instance.Step);
        Run("wait 3.1");
        Assert.Equal(2, Throw(base0.name).type);
        // About 2 s after the type-2 pet lands, the game switches to saveImage, and the popup
        // shows the current score.
        Run("wait 2.1");
        Assert.Equal("saveImage", State);
        Assert.Equal(ScoreManager.Instance.Score.ToString(), Go("PetCapturePopup").GetComponentInChildren<Text>().text);
        Run("click UIManager OnCaptureButtonClick", "wait 0.2");
        Assert.Equal("over", State);
        // The capture button leads to over and an interstitial ad.
        Assert.True(Logged("InterstitialAd: showing"));
    }

    // The reward popup counts down, its video hands the reward on; offline it is game over.
    [Fact]
    public void RewardAndOver()
    {
        Start();
        Run("click UIManager SetState reward", "wait 1.1");
        // 1.1 s into the reward popup, the countdown image shows digit_3.
        Assert.Equal("digit_3", Go("PetRewardedPopup").GetComponentInChildren<Image>().sprite.name);
        Run("click UIManager OnRewardedVideoButton", "wait 0.5");
        Assert.True(Logged("HandleRewardBasedVideoLoaded"));
        Run("wait 1");
        // After the video loads and one more second passes, achievement_14 is reported at 100.
        Assert.Equal(100, SocialRecord.Achievements["achievement_14"]);
        // Offline, entering reward goes straight to over, removing the popup and spawner, showing
        // the upper menu and reporting the highscore.
        Run("net off", "click UIManager SetState play", "click UIManager SetState reward");
        Assert.Equal("over", State);
        Assert.Null(Go("PetRewardedPopup"));
        Assert.Null(Go("Spawner"));
        Assert.True(Go("PetUpperMenu").activeSelf);
        Assert.True(Logged("play NewScore"));
        Assert.Contains(SocialRecord.Scores, s => s.Value == ScoreManager.Instance.Highscore);
    }

    // The picker centres the kept cat, unlocks bought skins; CheckUnlock -> ShowUnlockedCats -> ClosePopup.
    [Fact]
    public void CatPickerAndUnlocks()
    {
        PlayerPrefs.SetInt("Highscore", 25);
        Launch(2);
        // The centred cat is scaled to 1.1 and a cat further away to 0.66.
        Assert.Equal(1.1f, Go("Cat (0)").transform.localScale.x, 2);
        Assert.Equal(0.66f, Go("Cat (2)").transform.localScale.x, 2);
        var popup = Go("NewCatsPopup").GetComponent<DisplayNewCats>();
        // With a highscore of 25 and no skin bought, CheckUnlock picks cat 1. ShowUnlockedCats
        // then records purchasedSkin#1 = 1 and shows NewCat1.
        Run("click DisplayNewCats ShowUnlockedCats " + popup.CheckUnlock());
        Assert.Equal(1, PlayerPrefs.GetInt("purchasedSkin#1"));
        Assert.True(Go("NewCat1").activeSelf);
        // Moving Content to x = -160 and checking purchases makes the cat there the kept player
        // skin, 1.
        Run("click DisplayNewCats ClosePopup", "move Content -160 640", "click SliderBehaviour CheckPurchases", "wait 0.2");
        Assert.False(Go("Cat (2)").transform.GetChild(0).GetComponent<Image>().enabled);
        Assert.True(Go("Cat (3)").transform.GetChild(0).GetComponent<Image>().enabled);
        Assert.Null(Go("NewCatFrame"));
        Assert.Equal(1, PlayerPrefs.GetInt("player"));
        // With the drag released, the slider settles Content from 0 to x = -520 within 5 s.
        Run("move Content 0 640", "click SliderBehaviour ToggleDrag false", "wait 5");
        Assert.Equal(-520, Go("Content").transform.localPosition.x, 0);
    }

    // Hearts and snow icons.
    [Fact]
    public void IconRows()
    {
        Launch(2);
        // The null-conditional returns null for an Image with no sprite, which is how the first
        // heart reads after the count-down.
        string Sprite(string field, int i) => Go(field).transform.GetChild(i).GetComponent<Image>().sprite?.name;
        // Two CountHeartDown calls empty hearts from the right: after 0.3 s the row reads null,
        // empty, empty.
        Run("click HeartIconField CountHeartDown", "click HeartIconField CountHeartDown", "wait 0.3");
        Assert.Equal(new[] { null, "heart_empty", "heart_empty" }, Enumerable.Range(0, 3).Select(i => Sprite("HeartIconField", i)));
        Run("click HeartIconField ResetHeartIcons");
        Assert.Equal("heart_full", Sprite("HeartIconField", 2));
        Run("click HeartIconField AddExtraLife");
        // AddExtraLife after the reset leaves only the first heart full.
        Assert.Equal(new[] { "heart_full", "heart_empty", "heart_empty" }, Enumerable.Range(0, 3).Select(i => Sprite("HeartIconField", i)));
        Run("click SnowIconField TweenIn", "wait 1.5", "click SnowIconField CountIconDown");
        // TweenIn brings icon 0 to scale 1 within 1.5 s.
        Assert.Equal(1, Go("SnowIconField").transform.GetChild(0).localScale.x, 2);
        Assert.Equal("snow_open", Sprite("SnowIconField", 2));
        Run("click SnowIconField ResetIcons", "click SnowIconField CountIconDown");
        // After ResetIcons, one CountIconDown leaves the first two icons used and the last one
        // open.
        Assert.Equal(new[] { "snow_used", "snow_used", "snow_open" }, Enumerable.Range(0, 3).Select(i => Sprite("SnowIconField", i)));
        // ResetField keeps the given number of icons, and ReInit restores three.
        Run("click SnowIconField ResetField 1");
        Assert.Equal(1, Icons);
        Run("click SnowIconField ReInit");
        Assert.Equal(3, Icons);
    }

    // Blend panel, particle camera, GameOver.
    [Fact]
    public void MenuExtras()
    {
        Start();
        Throw("Podium");
        Run("click MenuManager BlendPanelVisibility true");
        Assert.True(Go("BlendPanel").activeSelf);
        // The panel shows without a BlendCat0 object.
        Assert.Null(Go("BlendCat0"));
        Run("click MenuManager BlendPanelVisibility false", "click MenuManager SetParticelCamera true");
        Assert.Null(Go("BlendPanel"));
        Assert.NotNull(Go("ParticleCamera"));
        Assert.NotNull(Go("ParticleImage"));
        Run("click MenuManager GameOver");
        Assert.Null(Go("Spawner"));
        // GameOver removes the spawner and kills every pet at once. The dead pets are cleared from
        // AnimalParent within 1.1 s, and the highscore is reported.
        Assert.All(Object.FindObjectsOfType<CatScript>(), c => Assert.Equal(CatState.Killed, c.State));
        Run("wait 1.1");
        Assert.Equal(0, Go("AnimalParent").transform.childCount);
        Assert.Contains(SocialRecord.Scores, s => s.Value == ScoreManager.Instance.Highscore);
    }

    // Rule: GameInput launches only drags longer than 7 px whose angle is outside 100..260.
    [Theory]
    [InlineData(307, 300, false)]
    [InlineData(308, 300, true)]
    [InlineData(300, 400, false)]
    public void TapsAndRejectedAnglesThrowNothing(int x, int y, bool launched)
    {
        Start();
        var pet = Spawner.CurrentPet;
        Run("press 300 300", $"release {x} {y}");
        Assert.Equal(launched ? CatState.Flying : CatState.Idle, pet.State);
    }

    // Rule: which contacts bring all pets down; a collapse ends the game once the pets are gone.
    [Theory]
    [InlineData(false, "Ground", false)]
    [InlineData(true, "Ground", true)]
    [InlineData(true, "Plattform", true)]
    public void ContactsThatBringTheTowerDown(bool stack, string other, bool allDown)
    {
        Start();
        // Offline, as RewardAndOver shows, a lost game goes straight to over without the reward
        // popup.
        Run("net off");
        var pet = Throw("Podium");
        if (stack) pet = Throw(pet.name);
        Run("hit " + pet.name + " " + other);
        Assert.Equal(CatState.Killed, pet.State);
        // A lone base hitting Ground dies alone and play continues. A stacked pet hitting Ground
        // or Plattform kills every pet, and 2 s later the state is over.
        Assert.Equal(allDown, Object.FindObjectsOfType<CatScript>().All(c => c.State == CatState.Killed));
        Run("wait 2");
        Assert.Equal(allDown ? "over" : "play", State);
    }

    // Rule: the third scoring pet spends the last snow icon and shows the next stage.
    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void SnowIconsCountToTheNextStage(int scoring, bool nextStage)
    {
        Start();
        var base0 = Throw("Podium");
        // The base itself scores after 2.1 s; the loop then lands scoring - 1 more pets on it.
        Run("wait 2.1");
        for (int i = 1; i < scoring; i++) Throw(base0.name);
        // The stage-1 StageInfo is gone by now, so a non-null result means a new stage was shown.
        Assert.Equal(nextStage, Go("StageInfo") != null);
        Assert.Equal(nextStage ? 0 : 2, Go("SnowIconField").GetComponentsInChildren<Image>().Count(i => i.sprite?.name == "snow_open"));
        if (nextStage) Assert.Equal("2", Text("StageCount"));
    }

    // Rule: TimeBar.StopCounter -> over with one pet, else reward after the next step (the step itself: StagesLeadToTheSaveImage).
    [Theory]
    [InlineData(false, 1, "over", 0)]
    [InlineData(true, 2, "reward", 1)]
    public void TimeBarStopOutcomes(bool land, int stops, string state, int step)
    {
        Start();
        if (land) Throw("Podium");
        // Each stop follows a 3.1 s wait. With no pet landed, one stop ends the game at step 0.
        // With a base landed, the first stop advances to step 1 and the second opens reward.
        for (int i = 0; i < stops; i++) Run("wait 3.1", "click TimeBar StopCounter");
        Assert.Equal(state, State);
        Assert.Equal(step, MenuManager.Instance.Step);
    }

    // Rule: CheckUnlock picks the lowest locked cat whose stackCount (0, 10, 20) the highscore reaches.
    [Theory]
    [InlineData(5, 0, 0)]
    [InlineData(25, 1, 2)]
    [InlineData(15, 1, 0)]
    public void CheckUnlockChoice(int highscore, int bought1, int expected)
    {
        PlayerPrefs.SetInt("Highscore", highscore);
        PlayerPrefs.SetInt("purchasedSkin#1", bought1);
        Launch(1);
        // Traced: 5 gives 0. 25 with cat 1 bought gives 2, since 25 ≥ 20. 15 with cat 1 bought
        // gives 0, since 15 < 20.
        Assert.Equal(expected, Go("NewCatsPopup").GetComponent<DisplayNewCats>().CheckUnlock());
    }
}
