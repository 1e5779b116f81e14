/*
 * Keeps the running score and a highscore saved in PlayerPrefs under "Highscore", and writes them
 * into Counter displays: index 0 for the highscore, 1 for the final score and 2 for the running
 * score. IncreaseScore adds a round-based amount until the score reaches 9999. ShowScores saves
 * and posts a new highscore unless the tower fell.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

	private static ScoreManager _instance;
	public int Score {get; private set;}
	public int Highscore {get; private set;}
	private bool _maxScoreReached;
	private int scores;

	public Counter[] Scores;

	public static ScoreManager Instance {
		get {
			return _instance;
		}
	}
	
	void Awake() {
		_instance = this;
	}

	// Use this for initialization
	void Start () {   
		InitializeHighscore();
		ResetScore();
	}

    private void SetHighscore(int highscore) {
        Scores[0].currentValue = highscore;
    }

    private void SetCurrentScore(int currentScore) {

        Scores[1].currentValue = currentScore;
    }

    private int CheckHighscore() {
        var oldHighscore = Highscore;
        if(Score > Highscore) {
            Highscore = Score;
            PlayerPrefs.SetInt("Highscore", Highscore);
        }
        // Returns the value from before the update so the caller can still tell whether a new
        // record was set.
        return oldHighscore;
    }


	private void InitializeHighscore() {
		Highscore = 0;

		if(!PlayerPrefs.HasKey("Highscore")) {
			PlayerPrefs.SetInt("Highscore", Highscore);
		} 
		else {
			Highscore = PlayerPrefs.GetInt("Highscore");
		}
    }

    private bool CheckMaxScoreReached() {
        var maxScoreReached = false;
        if(Score >= 9999) {
            // The flag makes later IncreaseScore calls return at once, so the score stops at the
            // first value at or above 9999 while the display keeps the last value below it.
            _maxScoreReached = maxScoreReached = true;
        }

        return maxScoreReached;
    }


    /// <summary>
    /// For example, Round 3 and GameStep 1 give SCORE_FACTOR times 6.
    /// </summary>
    public int CalculateScore() {
        // score grows with the round and the game step
        return GameConfig.SCORE_FACTOR * GameConfig.Round * (GameConfig.GameStep + 1);
    }
   
	public void CountScores() {
     
	}

	public void ShowScores() {

		this.SetCurrentScore(Score);

        if(!Controller.Instance.BallController.TowerFall) {
            NewHighscoreReached();
            LeaderBoard.PostScore(Highscore);
        }
        this.SetHighscore(Highscore);

    }


	public bool NewHighscoreReached() {

    var isNewHighscore = false;
        //Check and eventually increase hightscore
        var oldHighscore = this.CheckHighscore();

		if(Score > oldHighscore) {
            Highscore = Score;
            PlayerPrefs.SetInt("Highscore", Highscore);
            isNewHighscore = true;
		}
        return isNewHighscore;
    }

    public void ResetScore() {
        Score = 0;
        _maxScoreReached = false;
        if(Scores.Length > 0) {
            Scores[2].currentValue = Score;
        }
    }

	public void IncreaseScore() {
        if(_maxScoreReached) {
            return;
        }
		Score += CalculateScore();

        if(!CheckMaxScoreReached()) {
            Scores[2].currentValue = Score;
        }
    }
}
