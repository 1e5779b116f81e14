/*
 * Drives the menu and game UI as a state machine keyed by UIStates strings. SetState runs entry
 * actions and records currentState, and the tween component later calls AnimationComplete, which
 * acts on that recorded state. Almost every transition switches SpawnScript.canSpawn off and on
 * again. A round runs through ShowStageInfo, whose blend-out coroutine restarts the time bar and
 * spawning. A lost round can pass through REWARD (rewarded-video popup) and SAVE_IMAGE before
 * reaching OVER.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// PlayButtonPushedSound plays this for id 0 and BUTTON_PLAY_SOUND for any other id.
    /// </summary>
    private const string BUTTON_PUSH_SOUND = "buttonPushed";

    private const string BUTTON_PLAY_SOUND = "buttonPlay";

    private static UIManager _instance;

    /// <summary>
    /// Elements 0 and 1 are always shown opposite to each other; see UpperChildrenVisibility.
    /// </summary>
    public GameObject[] upperChildren;
    public Toggle[] toggleElements;
    public GameObject[] popups; // 0 -> popup , 1 -> popup_reward, 2 -> popup_image

    public GameObject[] tutorialElements;      // 0-> button , 1 -> tutorial_page
    public GameObject[] arrows;

    public GameObject particelLayer;
    public GameObject stageInfo;
    public Sprite[] stageImages;

    public GameObject crossPromoButton;

    public SnowIconField snowIcons;
    public TimeBar timeBar;

    /// <summary>
    /// Starts empty so that the first SetState(INTRO) is not rejected as a repeat.
    /// </summary>
    public string currentState = string.Empty;

    private PetTween pTween;
    
    /// <summary>
    /// Reset to 0 on entering PLAY and incremented by each ShowStageInfo. It appears in the stage
    /// info and feeds the bonus label value.
    /// </summary>
    public int roundCount = 0;

    public bool tutorialOpen = false;

    #region Singleton
    public static UIManager Instance {
        //Get the instance 

        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(UIManager)) as UIManager;
            }

            return _instance;
        }
    }
    #endregion

    public string CurrentState {
        get {
            return currentState;
        }
    }

    private void Awake()
    {
        pTween = GetComponent<PetTween>();
    }

    /// <summary>
    /// Tutorial button and page start hidden and the canvas groups disabled before INTRO's tween
    /// begins.
    /// </summary>
    private void Start()
    {
        tutorialElements[0].SetActive(false);
        tutorialElements[1].SetActive(false);
        pTween.EnableCanvasGroups(false);
        SetState(UIStates.INTRO);
    }

    /// <summary>
    /// Passing true shows element 0 and hides element 1, and passing false does the reverse.
    /// </summary>
    private void UpperChildrenVisibility(bool state)
    {
        upperChildren[0].SetActive(state);
        upperChildren[1].SetActive(!state);
    }

    private void PlayButtonPushedSound(int id = 0)
    {
        AudioPlayer.Instance.PlaySound(id == 0 ? BUTTON_PUSH_SOUND : BUTTON_PLAY_SOUND);
    }

    private void PlayGameOverSound()
    {
        // A new high score also turns on the particle layer and its camera.
        if (ScoreManager.Instance.NewHighscoreReached()) {
            AudioPlayer.Instance.PlaySound("NewHighscore");
            SetParticleVisibility(true);
        } else {
            AudioPlayer.Instance.PlaySound("NewScore");
        }
    }

    private void SetParticleVisibility(bool value)
    {
        particelLayer.SetActive(value);
        MenuManager.Instance.SetParticelCamera(value);
    }

    private bool CheckPlayerSkinValidation(int skinNumber)
    {
        // Skin 0 and below are always allowed. Skin N is allowed only if PlayerPrefs holds a
        // positive value under "purchasedSkin#N", so skin 3 with no stored key is refused.
        if ((PlayerPrefs.GetInt("purchasedSkin#" + skinNumber) > 0 || (skinNumber <= 0)))
            return true;
        
        return false;
    }

    public void SetState(string state, bool stillChange = false)
    {
        Debug.Log("Change State : " + state + " / " + currentState + " " + PlayerPrefs.GetInt("player"));

        // A request for the current state does nothing, not even the spawn reset.
        if (state == currentState) {
            return;
        }
        // Spawning stops for the transition unless the caller asks to keep it. AnimationComplete
        // re-enables it.
        if (!stillChange) SpawnScript.Instance.canSpawn = false;

        switch (state) {
            case UIStates.INTRO:
                pTween.TweenMenu(false);
                GetComponent<GameLayoutElements>().SetDirection(false);
                MenuManager.Instance.SetParticelCamera(false);
                SetParticleVisibility(false);
                UpperChildrenVisibility(false);
                stageInfo.SetActive(false);
                break;
            case UIStates.MAIN:
                break;
            case UIStates.PLAY:
                // Round, counters, timer size (120), pets and score are reset before the game
                // tween starts.
                roundCount = 0;
                SpawnScript.Instance.canSpawn = false;
                snowIcons.ReInit();
                timeBar.SetSize(120);
                SpawnScript.Instance.lastTempCount = SpawnScript.Instance.tempCount = 0;
                crossPromoButton.SetActive(false);
                stageInfo.SetActive(false);
                SpawnScript.Instance.RemoveAnimalGameObjects();
                ScoreManager.Instance.ResetScore();
                pTween.TweenGame();
                SetParticleVisibility(false);
                pTween.EnableCanvasGroups(false);
                break;
            case UIStates.OVER:    
                // SetGameOver runs here only when no interstitial is shown.
                if (!AdmobHelper.ShowInterstitial()) {
                    SetGameOver();
                }
                break;
            case UIStates.NEW_PET:
                break;
            case UIStates.REWARD:
                stageInfo.SetActive(false);
                timeBar.isRunning = false;

                // Without a connection the rewarded popup is never opened and the close path runs
                // at once; it returns early, so currentState ends as OVER.
                if (!AdmobHelper.HasConnection()) {
                    OnRewardedCloseButton();
                    return;
                } else { 
                    popups[1].SetActive(true);
                    popups[1].GetComponent<RewardedPopup>().StartRewardedCounter();
                }
                break;
            case UIStates.SAVE_IMAGE:
                // With no pets, the request is redirected to OVER and returns, so currentState
                // ends as OVER and never SAVE_IMAGE.
                if (SpawnScript.Instance.PetCount > 0) {
                    SpawnScript.Instance.canSpawn = false;
                    popups[2].SetActive(true);
                    popups[2].GetComponent<CapturePopup>().SetScore(ScoreManager.Instance.Score);
                    SpawnScript.Instance.RemoveAnimalGameObjects();
                } else {
                    SetState(UIStates.OVER);
                    return;
                }
                break;
        }

        // Skipped by the early returns in REWARD and SAVE_IMAGE, where a nested SetState has
        // already set the final state.
        currentState = state;

        Debug.Log("Current state ...............   " + currentState);
    }

    /// <summary>
    /// Spawning is re-enabled for every state but PLAY, where the stage info holds it until its
    /// blend-out. The switch reads currentState, so SetState must already have run for the state
    /// that finished animating.
    /// </summary>
    public void AnimationComplete()
    {
        Debug.Log("AnimationComplete " + currentState);
        SpawnScript.Instance.canSpawn = true;
        switch (currentState) {
            case UIStates.INTRO:
                pTween.EnableCanvasGroups(true);
                break;
            case UIStates.MAIN:
                break;
            case UIStates.PLAY:
                ShowHelpButton(true);
                // ShowStageInfo(false) starts the first round with three icons and a 120 time bar,
                // and its blend-out is what finally re-enables spawning.
                MenuManager.Instance.NewGame();
                ShowStageInfo(false);
                pTween.EnableCanvasGroups(false);
                SpawnScript.Instance.canSpawn = false;
                break;
            case UIStates.OVER:
                crossPromoButton.SetActive(true);
                UpperChildrenVisibility(true);
                pTween.EnableCanvasGroups(true);
                break;
            case UIStates.NEW_PET:
                break;
            case UIStates.REWARD:
                break;
            case UIStates.SAVE_IMAGE:
                Debug.Log("SAVE_IMAGE");
                break;
        }
    }

    public void SetGameOver()
    {
        Debug.Log("UIManager::Set Game Over ------------- ");
        // The score screen and menu tween are shown, and the upper children are switched to their
        // game-over arrangement.
        pTween.TweenMenu(true);
        ShowHelpButton(false);
        PlayGameOverSound();
        ScoreManager.Instance.ShowScores();
        stageInfo.SetActive(false);
        UpperChildrenVisibility(true);
        MenuManager.Instance.GameOver();
    }

    #region PressEvents
    public void OnAudioToggle()
    {
        PlayButtonPushedSound(0);

        // A toggle that is on means muted, so the code acts only when the toggle disagrees with
        // the current audio state. For example, with audio enabled and the toggle switched on,
        // audio is disabled and 1 is stored under "soundMuted".
        if (toggleElements[0].isOn != !AudioPlayer.Instance.isEnable) {
            bool muteValue = toggleElements[0].isOn;
            if (muteValue) {
                AudioPlayer.Instance.DisableAudio();
            } else {
                AudioPlayer.Instance.EnableAudio();
                // Background music restarts at volume 0.25 whenever audio is turned back on.
                AudioPlayer.Instance.PlayTrack("backgroundMusic", true , 0.25f);
            }
            PlayerPrefs.SetInt("soundMuted", Convert.ToInt32(muteValue));
        }

    }

    public void OnNativeShareButton()
    {
        PlayButtonPushedSound(0);
        Camera.main.GetComponent<ShareImage>().Share();
    }

    public void OnGameCenterButton()
    {
        PlayButtonPushedSound(0);
        LeaderBoard.ShowLeaderboard();
    }

    public void OnGameLayoutSwitchButton()
    {        
        PlayButtonPushedSound(0);
        GetComponent<GameLayoutElements>().SetDirection(true);
    }

    public void OnPlayButton()
    {
        PlayButtonPushedSound(1);

        int petNumber = PlayerPrefs.GetInt("player");

        // An unowned skin starts no game. Its number is sent to the main camera's PurchaseSkin
        // handler instead.
        if (CheckPlayerSkinValidation(petNumber))
            SetState(UIStates.PLAY);
        else {
            Camera.main.SendMessage("PurchaseSkin", petNumber);
        }
    }

    public void OnRewardedVideoButton()
    {
        // The popup's counter is stopped before the video so that it cannot run on meanwhile.
        popups[1].GetComponent<RewardedPopup>().StopInvoke();
        SpawnScript.Instance.canSpawn = false;
        // In the editor the completion path runs at once, and ShowRewardedVideo is still called
        // after it.
        if (Application.isEditor) { OnRewardedVideoComplete(); }

        AdmobHelper.ShowRewardedVideo();
    }


    public void OnRewardedVideoComplete()
    {
        Debug.Log("----- OnRewardedVideoComplete");
        popups[1].GetComponent<RewardedPopup>().StopInvoke();
        popups[1].SetActive(false);
        if (SpawnScript.Instance.CurrentPet == null)
            SpawnScript.Instance.LoadPlayerPrefab();

        // currentState is set directly, without SetState, so PLAY's entry resets are skipped and
        // the current round continues with a 50-size time bar.
        currentState = UIStates.PLAY;
        SpawnScript.Instance.lastTempCount = SpawnScript.Instance.tempCount = 0;
        SpawnScript.Instance.canSpawn = true;

        // The pet is reloaded only if none is present.
        timeBar.SetSize(50);
        timeBar.StartCounter();
    }

    public void OnRewardedCloseButton()
    {
        Debug.Log("----- OnRewardedCloseButton");
        popups[1].GetComponent<RewardedPopup>().StopInvoke();
        popups[1].SetActive(false);
        // Declining the reward goes to OVER, which shows an interstitial or the game-over screen.
        SetState(UIStates.OVER);
    }

    private void CloseRewardState()
    {
    }

    public void OnCaptureButtonClick()
    {
        // Both capture buttons close the popup and continue to OVER in the same way.
        popups[2].SetActive(false);
        SetState(UIStates.OVER);
    }

    public void OnCaptureButtonCloseClick()
    {
        popups[2].SetActive(false);
        SetState(UIStates.OVER);
    }

    #endregion

    public void UpdateHeartIconDisplay()
    {
        
    }

    public void HideSnowIconDisplay()
    {
        snowIcons.ClearChildren();
        timeBar.HideBars();
    }

    public void UpdateSnowIconDisplay()
    {
        snowIcons.CountIconDown();
    }
    
    public bool IsGamePlaying()
    {
        // Returns true only when currentState is neither PLAY nor REWARD.
        return CurrentState != UIStates.PLAY && CurrentState != UIStates.REWARD;      
    }

    #region Tutorial

    public void OnHelpButton()
    {
        // Each press flips the tutorial page and the background tween together.
        tutorialOpen = !tutorialOpen;
        tutorialElements[1].SetActive(tutorialOpen);
        pTween.TweenBackground(tutorialOpen);
    }

    public void ShowHelpButton(bool show)
    {
        // Hiding the button also closes an open page, but showing it leaves the page closed.
        tutorialElements[0].SetActive(show);
        if (!show)
            tutorialElements[1].SetActive(show);
    }
    #endregion

    #region StageInfo

    public void ShowStageInfo(bool changeStep = false)
    {
        // Does nothing outside PLAY.
        if (CurrentState != UIStates.PLAY)
            return;
        
        // A step change raises MenuManager.Step, gives one icon and a 50 time bar, and removes an
        // idle pet. A normal round gives three icons and 120.
        if (changeStep) {
            MenuManager.Instance.Step++;
            snowIcons.ResetField(1);
            timeBar.SetSize(50);

            if (SpawnScript.Instance.CurrentPet.State == CatState.Idle) {
                SpawnScript.Instance.RemoveCurrentPet(SpawnScript.Instance.CurrentPet, false);
            }
        } else {
            snowIcons.ResetField(3);
            timeBar.SetSize(120);
        }
        snowIcons.TweenIn();
        timeBar.TweenValue();
        // Snapshots the count at round start so the round's progress can be measured from here.
        SpawnScript.Instance.lastTempCount = SpawnScript.Instance.tempCount;
        roundCount++;
        stageInfo.SetActive(true);
        // Child 1 of the stage info must carry the Text that shows the round number. The first
        // round after PLAY shows "1".
        stageInfo.transform.GetChild(1).GetComponent<Text>().text = "" + roundCount;

        StartCoroutine(blendOut(stageInfo, 3.0f, changeStep));        
        AudioPlayer.Instance.PlaySound("round");
        // Spawning stays off until blendOut ends, three seconds later.
        SpawnScript.Instance.canSpawn = false;           
    }

    public IEnumerator blendOut(GameObject go, float waitTime = 1.0f, bool changeStep = false)
    {
        // After the wait, hides the object, starts the time bar and re-enables spawning.
        yield return new WaitForSeconds(waitTime);
        go.SetActive(false);
        timeBar.StartCounter();
        SpawnScript.Instance.canSpawn = true;
    }

    #endregion StageInfo


    public void WaitToShowMenu(string nUIState)
    {
        // Switches to the given state after two seconds, and the switch still goes through
        // SetState's checks.
        StartCoroutine(stepToState(nUIState, 2.0f));
    }

    public IEnumerator stepToState(string nUIState, float waitTime = 1.0f)
    {
        yield return new WaitForSeconds(waitTime);
        SetState(nUIState);
    }

    public void AddTweenLabel(Transform cat)
    {
        GameObject bonus = Instantiate(Resources.Load("Prefabs/BonusLabel"), Vector3.zero, Quaternion.identity) as GameObject;
        BonusLabelTween bonusTween = bonus.GetComponent<BonusLabelTween>();
        bonusTween.SetCanvasParent(cat.transform);
        // The label value is SCORE_FACTOR × roundCount × (Step + 1). For example, round 2 at Step
        // 1 gives 5 × 2 × 2 = 20.
        bonusTween.SetLabel(GameConfig.SCORE_FACTOR * Instance.roundCount * (MenuManager.Instance.Step + 1));
        bonusTween.StartTween();
    }
}

#region UIStates
/// <summary>
/// SetState and AnimationComplete compare currentState against these strings with switch
/// statements.
/// </summary>
public class UIStates
{
    public const string INTRO = "intro";
    public const string MAIN = "main";

    public const string PLAY = "play";
    public const string PLAY_AGAIN = "play_again";
    public const string OVER = "over";

    public const string NEW_PET = "new_pet";
    public const string REWARD = "reward";

    public const string SAVE_IMAGE = "saveImage";
}
#endregion
