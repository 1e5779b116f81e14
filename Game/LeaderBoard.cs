/*
 * Entry point for the game's online features: Login activates Google Play Games as the Social
 * platform and then authenticates through GameCenterLeaderBoard, and the other methods show its
 * UIs or forward scores and achievements.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

[System.Serializable]
public class ScoreAchievement
{
    public string appleID;
    public string androidID;
    public int scoreValue;
    /// <summary>
    /// Achievements sets this after reporting, so the same entry is not reported twice.
    /// </summary>
    public bool done;
}

public class LeaderBoard
{
    static string leaderBoardID = "YOUR_LEADERBOARD_ID";

    public static void Login()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        GameCenterLeaderBoard.AuthenticateToGameCenter();
        Debug.Log("LeaderBoard::Login");
    }

    public static void ShowLeaderboard()
    {
        // The cast throws InvalidCastException unless Social.Active is the Play Games platform, so
        // Login must run first.
        Debug.Log("LeaderBoard::ShowLeaderboard");
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderBoardID);
    }

    public static void ShowAchivementboard()
    {
        Debug.Log("LeaderBoard::Achievementboard");
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowAchievementsUI();
    }


    public static void PostScore(int score)
    {
        GameCenterLeaderBoard.ReportScore(score, leaderBoardID);
    }


    public static void ReportAchievement(ScoreAchievement achievement) {

        // Only androidID is sent; appleID and scoreValue are not read here.
        GameCenterLeaderBoard.ReportAchievement(achievement.androidID);
    }


    public static void ResetAchievment() {

    }

}
