/*
 * Checks the app launch and the start of a game on the main scene: the launch reaches an
 * interactive menu with the saved mute honoured and the social platform signed in. Pressing play
 * brings the first ball between 2.5 and 3.1 s later, with the round label shown and then removed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests : GameTest
{
    // Launch to the menu.
    [Fact]
    public void LaunchReachesTheMenu()
    {
        PlayerPrefs.SetInt("soundMuted", 1);
        Launch(2);
        Assert.Equal(GameState.Menu, Controller.Instance.GameState);
        Assert.True(GameObject.Find("MenuButtons").GetComponent<CanvasGroup>().interactable);
        Assert.False(AudioPlayer.Instance.IsSoundPlaying("backgroundMusic"));
        Assert.True(GameObject.Find("AudioToggle").GetComponent<Toggle>().isOn);
        Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
        Assert.True(Logged("Authentication successful"));
        Assert.Equal("intro", UIManager.Instance.CurrentState);
        Assert.Null(GameObject.Find("Spawner"));
    }

    // OnPlayButton to the first ball at the spawn point, round label at 1.
    [Fact]
    public void PlayButtonBringsTheFirstBall()
    {
        Launch(2);
        Run("click UIController OnPlayButton", "wait 2.5");
        Assert.Equal(0, Controller.Instance.BallController.BallCount);
        Run("wait 0.6");
        var ball = Controller.Instance.BallController.CurrentBall;
        // x -0.8 is the spawn point of the default layout 0.
        Assert.Equal(new Vector3(-0.8f, -2.5f, 0), ball.transform.position);
        Assert.Equal("1", GameObject.Find("RoundLabel").transform.GetChild(1).GetComponent<Text>().text);
        Assert.True(GameConfig.OnGameStateChange);
        Assert.Equal(3, GameObject.Find("GameStepIcons").transform.childCount);
        Run("wait 1");
        // One second later the round label has been removed and the state-change flag is cleared.
        Assert.Null(GameObject.Find("RoundLabel"));
        Assert.False(GameConfig.OnGameStateChange);
        Assert.Equal(0, Controller.Instance.ScoreController.Score);
    }
}
