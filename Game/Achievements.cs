/*
 * Maps game milestones to fixed indices in achievementList and reports each one through
 * LeaderBoard, using each entry's done flag so it is sent only once. Indices 0 to 5 match ball
 * counts, 6 to 10 completed rounds, 11 and 12 the game step, 13 three balls and 14 a video, so the
 * inspector array needs at least 15 entries in that order.
 */
using UnityEngine;

public class Achievements: MonoBehaviour
{
public ScoreAchievement [] achievementList;

    public void ReportAchievement(int id) {

        // An id past the end of the array throws IndexOutOfRangeException, and an entry already
        // marked done returns before anything is reported.
        if(achievementList[id].done) {
            return;
        }
      
        LeaderBoard.ReportAchievement(achievementList[id]);
        achievementList[id].done = true;
    }

	public void CheckBallAchievment() {
    
        var ballCount = Controller.Instance.BallController.BallCount;

		// Only exact counts match, so a ball count that jumps from 4 to 6 never reports index 1.
		if(ballCount == 1) {

			ReportAchievement(0);

        } else if(ballCount == 5) {
			
			ReportAchievement(1);

        } else if(ballCount == 10) {
			
			ReportAchievement(2);

        } else if(ballCount == 25) {
			
			ReportAchievement(3);

		} else if(ballCount == 100) {
			
			ReportAchievement(4);

        } else if(ballCount == 200) {

			ReportAchievement(5);
		}
    }

	public void CheckRoundAchievment() {

		// Counts completed rounds. Round is already one past the shown round, so Round 4 means 2
		// rounds done, which reports achievement 6.
		var rounds = GameConfig.Round - 2;

		if(rounds == 2) {

            ReportAchievement(6);

        } else if(rounds == 5) {

            ReportAchievement(7);

        } else if(rounds == 10) {

            ReportAchievement(8);

        } else if(rounds == 25) {

            ReportAchievement(9);

        } else if(rounds == 50) {

            ReportAchievement(10);

        }
    }



    public void CheckLostNextToLastRoundAchievement()
    {
        if (GameConfig.GameStep == 1)
            ReportAchievement(11);
    }

    public void CheckLoseLastRoundAchievement()
    {
        if (GameConfig.GameStep == 2)
            ReportAchievement(12);
    }

    public void Check3BallAchievement()
    {
        if (Controller.Instance.BallController.BallCount == 3)
            ReportAchievement(13);
    }

    public void CheckVideoAchievement()
    {
        ReportAchievement(14);
    }

}
