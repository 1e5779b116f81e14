/*
 * Runs the UI side of game state changes and the in-game step sequence. StartChange begins the
 * visual transition for Controller.ChangeState, and CompleteChange maps that state to the one
 * handed to Controller.HandleGameState. Each step begins in StartTweenInStepIcons, which blocks
 * touch input. The icons then call StartTweenInStepTimer, the filled timer calls StartRoundBlend,
 * and the round label reopens input when it hides. The public On methods are button and ad
 * callbacks that play click sounds, toggle popups and request state changes.
 */
using UnityEngine;
using System;

public class UIController : MonoBehaviour {

    private const string BUTTON_PUSH_SOUND = "buttonPushed";
    private const string BUTTON_PLAY_SOUND = "buttonPlay";

	public UIElements elements;

    private PetTween				_tween;

	#region MonoBehaviour
	// Use this for initialization
	void Awake () {
        _tween = GetComponent<PetTween>();
	}

    void Start()
    {
        initElements();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion

    /// <summary>
    /// Starts with all in-game UI hidden and canvas groups disabled; CompleteChange for Init
    /// enables the canvas groups again.
    /// </summary>
    private void initElements()
    {
        elements.tutorialElements[0].SetActive(false);
        elements.tutorialElements[1].SetActive(false);
        elements.roundLabel.Visibility(false);
        elements.gameStepIcons.Visibility(false);
        elements.gameStepTimer.Visibility(false);
        SetParticelLayer(false);
        GetComponent<GameLayoutElements>().SetDirection(false);
        _tween.EnableCanvasGroups(false);
    }

    public void StartChange()
    {
        switch (Controller.Instance.ChangeState)
        {
            case GameState.Init:
                _tween.TweenMenu(false);
                UpperChildrenVisibility(false);
                break;
            case GameState.Menu:
                break;
            case GameState.Play:
                CrossPromoVisibility(false);
                _tween.EnableCanvasGroups(false);
                _tween.TweenGame();
                break;
            // The rewarded state is completed at once. With no connection the popup is skipped and
            // the game moves on to the interstitial; otherwise popups[0] shows its counter.
            case GameState.Rewarded:
                CompleteChange();

                if (!AdmobHelper.HasConnection())
                {
                    OnRewardedClosePopup();
                }
                else
                {
                    elements.popups[0].SetActive(true);
                    elements.popups[0].GetComponent<RewardedPopup>().StartRewardedCounter();
                }
                break;
            case GameState.Interstitial:
                break;
            case GameState.Over:
                _tween.TweenMenu(true);
                elements.roundLabel.Visibility(false);
                elements.gameStepIcons.Visibility(false);
                elements.gameStepTimer.Visibility(false);
                elements.tutorialElements[0].SetActive(false);
                elements.tutorialElements[1].SetActive(false);
                break;
            case GameState.Result:
                _tween.TweenInGameScore(true);
                elements.roundLabel.Visibility(false);
                elements.gameStepIcons.Visibility(false);
                elements.gameStepTimer.Visibility(false);
                // The result popup opens 1.5 seconds after the score tween starts.
                Invoke("StartResultScreen", 1.5f);
                break;
            default:
                break;
        }
    }

    public void CompleteChange()
    {
        // Stays None for Menu, Interstitial and any unlisted state, which throws below, so only
        // Init, Play, Rewarded, Over and Result may be completed here.
        GameState state = GameState.None;

        switch (Controller.Instance.ChangeState)
        {
            case GameState.Init:
                state = GameState.Menu;
                _tween.EnableCanvasGroups(true);
                break;
            case GameState.Menu:
                break;
            case GameState.Play:
                // Entering Play clears the timer and starts the first step intro.
                state = GameState.Play;
                elements.gameStepTimer.Reset();
                StartTweenInStepIcons();
                break;
            case GameState.Rewarded:
                state = GameState.Rewarded;
                break;
            case GameState.Interstitial:
                break;
            case GameState.Over:
                state = GameState.Over;
                CrossPromoVisibility(true);
                UpperChildrenVisibility(true);
                _tween.EnableCanvasGroups(true);
                break;
            case GameState.Result:
                state = GameState.Result;
                break;
            default:
                break;
        }

        if (state == GameState.None)
        {
            throw new NotImplementedException("UIController::CompleteChange Valid GameState Needed -- " + Controller.Instance.ChangeState);
        }

        Controller.Instance.HandleGameState(state);
    }

    /// <summary>
    /// Passes the current score to the CapturePopup on popups[1].
    /// </summary>
    private void StartResultScreen()
    {
        elements.popups[1].SetActive(true);
        elements.popups[1].GetComponent<CapturePopup>().SetScore(Controller.Instance.ScoreController.Score);
    }

    private void UpperChildrenVisibility(bool state)
    {
        // The two upper children are always shown opposite each other: true shows element 0 and
        // hides element 1.
        elements.upperChildren[0].SetActive(state);
        elements.upperChildren[1].SetActive(!state);
    }

    private void SetParticelLayer(bool value)
    {
        elements.particelElements[0].SetActive(value);
        elements.particelElements[1].SetActive(value);
    }

    /// <summary>
    /// Id 0 plays the push sound and any other id plays the play sound.
    /// </summary>
    private void PlayButtonPushedSound(int id = 0)
    {
        AudioPlayer.Instance.PlaySound(id == 0 ? BUTTON_PUSH_SOUND : BUTTON_PLAY_SOUND);
    }

    private void CrossPromoVisibility(bool show)
    {
        elements.crossPromoButton.SetActive(show);
    }

    private void RewardedPopupVisibility(bool show)
    {
    }

    public void StartTweenInStepIcons()
    {
        // Stopping the timer first keeps its Update from calling StopCounter while the next step's
        // intro plays.
        elements.gameStepTimer.Running = false;

        // Blocks TouchInput until RoundLabel clears the flag at the end of the blend.
        GameConfig.OnGameStateChange = true;
        Controller.Instance.BallController.RemoveCurrent();
        // Step 0 uses the Full layout, and later steps use Width. GameStepTimer repeats this rule.
        elements.gameStepIcons.Layout = GameConfig.GameStep == 0 ? BarLayout.Full : BarLayout.Width;
        elements.gameStepIcons.Visibility(true);
        elements.gameStepIcons.TweenIn();
    }

    public void StartTweenInStepTimer()
    {
        elements.gameStepTimer.Layout = GameConfig.GameStep == 0 ? BarLayout.Full : BarLayout.Width;
        elements.gameStepTimer.Visibility(true);
        elements.gameStepTimer.FillBar();
    }

    public void StartRoundBlend()
    {
        elements.roundLabel.StartBlend();
    }

    public void Reset()
    {
        elements.gameStepIcons.Reset();
        elements.gameStepTimer.Reset();
    }

#region CallBackMethods.

    public void OnAudioToggle()
    {
        // The toggle's isOn means muted, and the branch runs only when it disagrees with the audio
        // state: e.g. with audio enabled and the toggle on, audio is muted. The choice is stored
        // as 1 or 0 under soundMuted.
        if (elements.toggleElements[0].isOn != !AudioPlayer.Instance.isEnable) {
            bool muted = elements.toggleElements[0].isOn;

            if (muted) {
                AudioPlayer.Instance.DisableAudio();
            } else {
                AudioPlayer.Instance.EnableAudio();
                AudioPlayer.Instance.PlayTrack("backgroundMusic", true, 0.25f);
            }

            PlayerPrefs.SetInt("soundMuted", Convert.ToInt32(muted));
        }

        PlayButtonPushedSound();
	}

    public void OnLeaderBoard()
    {
        PlayButtonPushedSound();
        LeaderBoard.ShowLeaderboard();
    }

    public void OnAchivementBoard()
    {
        PlayButtonPushedSound();
        LeaderBoard.ShowAchivementboard();
    }

    public void OnPlatformPositionSwitch()
    {
        PlayButtonPushedSound();
        GetComponent<GameLayoutElements>().SetDirection(true);
    }

    public void OnInGameTutorial()
    {
        // Flips the tutorial panel and tweens the background to match its new visibility.
        bool invert = !elements.tutorialElements[1].activeInHierarchy;
        elements.tutorialElements[1].SetActive(invert);
        _tween.TweenBackground(invert);
    }

    public void ShowIngameTutorialButton(bool show)
    {
        elements.tutorialElements[0].SetActive(show);
        // Hiding the button also closes an open tutorial panel, while showing it leaves the panel
        // as it was.
        if(!show)
            elements.tutorialElements[1].SetActive(show);
    }

	public void OnPlayButton()
	{
        PlayButtonPushedSound(1);
		Controller.Instance.ChangeGameState(GameState.Play);
	}

    public void OnRewardedShowVideo()
    {
        elements.popups[0].GetComponent<RewardedPopup>().StopInvoke();

        // The state is set directly instead of through ChangeGameState. If the ad cannot be shown,
        // the popup closes and the game moves to the interstitial.
        Controller.Instance.StopGameLoop(false);
        Controller.Instance.GameState = GameState.Rewarded;
        if (!AdmobHelper.ShowUnitysAd())
            OnRewardedClosePopup();
    }

	public void OnRewardedVideoComplete()
	{
        elements.popups[0].GetComponent<RewardedPopup>().StopInvoke();
        elements.popups[0].SetActive(false);
        Controller.Instance.Achievements.CheckVideoAchievement();

        // A ball still waiting at its start is removed before the timer refills; play resumes with
        // the timer, not with the icon intro.
        if (Controller.Instance.BallController.CurrentBall && Controller.Instance.BallController.CurrentBall.State == BallState.ToStart)
		{
			Controller.Instance.BallController.RemoveCurrent();
		}

        Controller.Instance.GameState = GameState.Play;
        StartTweenInStepTimer();
	}

    public void OnRewardedClosePopup()
    {
        elements.popups[0].GetComponent<RewardedPopup>().StopInvoke();
        elements.popups[0].SetActive(false);
        Controller.Instance.ChangeGameState(GameState.Interstitial);
    }

    public void OnCaptureImage()
    {
        // Only closes the capture popup; unlike OnCaptureClosePopup it requests no state change.
        elements.popups[1].SetActive(false);
    }

    public void OnCaptureClosePopup()
    {
        elements.popups[1].SetActive(false);
        Controller.Instance.ChangeGameState(GameState.Interstitial);
    }
#endregion
}
