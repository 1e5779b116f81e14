/*
 * Acts as the scene-wide hub, found through a lazily cached FindObjectOfType singleton. It caches
 * its sibling controller components and the Podest under the main camera, and the other scripts
 * reach each other through its properties. A state change happens in two phases: ChangeGameState
 * records _changeState, runs entry actions and calls UIController.StartChange, and HandleGameState
 * then runs commit-time work and stores the state in _gState. Both guards compare against _gState,
 * the committed state.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    private static Controller _instance;

    /// <summary>
    /// The committed state. It changes only through HandleGameState or the GameState setter, and
    /// BallController.CreateBall checks it for Play.
    /// </summary>
    public GameState _gState;

    //Controller
    private GameState _changeState;
    private UIController _uiController;
    private ScoreManager _scoreController;
    private TouchController _touchController;
    private BallController _ballController;
    private Podest _podestController;
    private Achievements _achievements;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        initComponents();
    }

    // Use this for initialization
    void Start()
    {
        ChangeGameState(GameState.Init);
        LeaderBoard.Login();
    }

    void OnGUI()
    {    

    }

    private void initComponents()
    {        
        _touchController = GetComponent<TouchController>();
        _ballController = GetComponent<BallController>();
        // Depends on the main camera having the Podest component on its first child.
        _podestController = Camera.main.transform.GetChild(0).GetComponent<Podest> ();
        _uiController = GetComponent<UIController>();
        _scoreController = GetComponent<ScoreManager>();
        _achievements = GetComponent<Achievements>();

        AudioPlayer.Instance.InitializeAudioSettings();        
    }

    /// <summary>
    /// Resets the static GameConfig counters and clears balls and UI. It runs on entering Play and
    /// again when Over is committed.
    /// </summary>
    private void ResetGameSettings()
    {
        GameConfig.GameStep = 0;
        GameConfig.Round = 1;
        GameConfig.LastCount = 0;
        GameConfig.LastTempCount = 0;
        GameConfig.OnGameStateChange = false;

        _ballController.Reset();
        _uiController.Reset();
    }

    public void ChangeGameState(GameState newState)
    {
        if (_gState == newState) {
            return;
        }

        _changeState = newState;

        switch (newState) {
            // On Init, input visibility is switched off.
            case GameState.Init:_touchController.Visibility(false);
                break;
            case GameState.Menu:
                break;
            case GameState.Play:
                // Counters, balls and UI are reset when the request is made, before
                // HandleGameState resets them again at commit.
                ResetGameSettings();
                break;
            case GameState.Rewarded:
                StopGameLoop(false);
                _achievements.CheckLostNextToLastRoundAchievement();
                _achievements.CheckLoseLastRoundAchievement();
                break;
            case GameState.Interstitial:
                // When no interstitial is shown, the nested call runs the Over actions and its own
                // StartChange. _changeState then ends as Over, and the StartChange below runs a
                // second time.
                if (!AdmobHelper.ShowInterstitial()) {
                    ChangeGameState(GameState.Over);
                }                
                break;
            case GameState.Over:              
                _scoreController.ShowScores();
                _touchController.SaveGhost();
                _uiController.elements.gameStepTimer.Reset();  
                StopGameLoop(false);
                break;
            case GameState.Result:
                _scoreController.ShowScores();
                _achievements.Check3BallAchievement();                
                _touchController.SaveGhost();
                StopGameLoop(false);
                break;
        }
        _uiController.StartChange();
    }

    /// <summary>
    /// Compared with ChangeGameState, this call is the one that actually sets _gState at its end.
    /// Play resets score, podest, balls and UI, and Over resets the game settings.
    /// </summary>
    public void HandleGameState(GameState newState)
    {
        if (_gState == newState) {
            return;
        }

        switch (newState) {
            case GameState.Init:
                break;
            case GameState.Menu:
                break;
            case GameState.Play:
                _scoreController.ResetScore();                
                _podestController.Reset();
                _ballController.Reset();
                _uiController.Reset();
                break;
            case GameState.Rewarded:
                break;
            case GameState.Interstitial:
                break;
            case GameState.Over:
                ResetGameSettings();
                break;
            case GameState.Result: 
                break;
        }

        _gState = newState;
    }

    public void StartGameLoop()
    {
        // Snapshots the running count so that later code can compare the counts from before and
        // after this round.
        GameConfig.LastTempCount = GameConfig.LastCount;

        _uiController.elements.gameStepTimer.Running = true;
        // Spawns only if the committed state is already Play; see BallController.CreateBall.
        _ballController.CreateBall();        
    }

    public void StopGameLoop(bool removeCurrentBall = false)
    {
        if (removeCurrentBall) {
            _ballController.RemoveCurrent();
        }
        // Cancels any pending WaitForCreate so that no ball spawns after the loop stops.
        Instance.BallController.StopAllCoroutines();
        _uiController.elements.gameStepTimer.Running = false;       
        _touchController.DisableInput();
    }

    #region Properties

    public GameState GameState {
        get {
            return _gState;
        }
        set {
            _gState = value;
        }
    }

    public GameState ChangeState {
        get {
            return _changeState;
        }
    }

    public TouchController TouchController {
        get {
            return _touchController;
        }
    }

    public BallController BallController {
        get {
            return _ballController;
        }
    }

    public UIController UIController {
        get {
            return _uiController;
        }
    }

    public Podest PodestController {
        get {
            return _podestController;
        }
    }

    public ScoreManager ScoreController {
        get { 
            return _scoreController;
        }
    }

    public Achievements Achievements {
        get {
            return _achievements;
        }
    }
    #endregion Properties

    #region singleton

    /// <summary>
    /// Cached after the first successful lookup. It returns null if no Controller exists in the
    /// scene.
    /// </summary>
    public static Controller Instance {
        //Get the instance 

        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(Controller)) as Controller;
            }

            return _instance;
        }
    }
    #endregion
}
