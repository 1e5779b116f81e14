/*
 * Static wrappers over Unity's Social API that authenticate the local user, report scores, fully
 * unlock achievements and log each asynchronous result. Calls go to whatever platform
 * Social.Active holds at that moment, which is why LeaderBoard.Login activates Play Games before
 * it calls AuthenticateToGameCenter. A successful login chains into LoadAchievements, which only
 * logs what the service returns.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterLeaderBoard
{

    //
    // Player authentication
    //
    public static void AuthenticateToGameCenter()
    {
		// Authenticate returns at once and the lambda runs later with the outcome, so code after
		// this call cannot assume the user is signed in.
		Debug.Log("LeaderBoard --------> AuthenticateToGameCenter");
        // Authenticate and register a ProcessAuthentication callback
        // This call needs to be made before we can proceed to other calls in the Social API
        Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    Debug.Log("Authentication successful");
                    //determine the status of each earned achievement
                    LoadAchievements();
                }
                else
                    Debug.Log("Authentication failed");
            });
    }


    public static void ReportScore(long score, string leaderboardID)
    {
		Social.ReportScore (score, leaderboardID, result =>
        {
            if (result)
                Debug.Log("Reported score successfully");
            else
                Debug.Log("Failed to report score");

            Debug.Log(result ? "Reported score successfully" : "Failed to report score");

            Debug.Log("New Score:" + score);
        });
    }


	public static void ReportAchievement(string achievementID){

		// A progress of 100.0f marks the achievement as fully completed in one report, not as
		// partial progress.
		Social.ReportProgress (achievementID, 100.0f, success => {
			if(success)
				Debug.Log("Reported achievement " + achievementID + " successfully");
			else
				Debug.Log("Failed to report achievement " + achievementID);
		});
	}


    public static void LoadAchievements()
    {
        Social.LoadAchievements(achievements =>
        {
            if (achievements.Length > 0)
            {
                Debug.Log("Got " + achievements.Length + " achievement instances");
                string myAchievements = "My achievements:\n";
                // Each achievement adds one tab-indented line holding its id, percent completed,
                // completed flag and last reported date, separated by spaces.
                foreach (IAchievement achievement in achievements)
                    myAchievements += "\t" +
                        achievement.id + " " +
                         achievement.percentCompleted + " " +
                         achievement.completed + " " +
                         achievement.lastReportedDate + "\n";

                Debug.Log(myAchievements);
            }
            else
                Debug.Log("No achievements returned");
        });
    }



    public static void ShowLeaderboard()
    {
        Debug.Log("GameCenterLeaderBoard::ShowLeaderboard");
        Social.ShowLeaderboardUI();
    }
}
