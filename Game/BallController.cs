/*
 * Spawns balls, tracks them and assembles them into a tower. _ballList keeps creation order: its
 * last entry is the ball in play (CurrentBall) and its first is the tower base (FirstBall). The
 * collider scripts call ConnectFirstTowerBall, ConnectBall and RemoveAll. Each BaseBall's
 * OnDestroy reports back through RemoveBall. After a successful connection or a replaceable
 * removal, WaitForCreate spawns the next ball one second later. Once _towerFalling is set, no new
 * ball is made until Reset clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BallController : MonoBehaviour
{
    #region GameObjects
    public GameObject[] snowBalls;
    #endregion

    /// <summary>
    /// Post-incremented for every instantiated ball so that object names stay distinct. Reset sets
    /// it back to 0.
    /// </summary>
    public int BallIndex;

    private Transform _ballParent;
    /// <summary>
    /// Entries leave this list through RemoveBall, RemoveCurrent, RemoveImmediate or Reset.
    /// </summary>
    private List<BaseBall> _ballList;
    /// <summary>
    /// Highest y reached by a connected ball. Each new maximum increments the podest counter once.
    /// </summary>
    private float _highestPosition;
    /// <summary>
    /// Set only by RemoveNextBalls and cleared only by Reset. While it is true, CreateBall and
    /// InstantiateBall both return without spawning.
    /// </summary>
    private bool _towerFalling = false;

    private void Awake()
    {
        initComponents();
    }

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    void OnGUI()
    {
        

    }

    private void initComponents()
    {
        _ballParent = new GameObject("BallParent").transform;
        _ballList = new List<BaseBall>();
    }

    /// <summary>
    /// Runs as a coroutine, which StopAllCoroutines in Reset and in Controller.StopGameLoop
    /// cancels. It skips spawning while GameConfig.OnGameStateChange is set.
    /// </summary>
    private IEnumerator WaitForCreate(float waitTime = 1.0f)
    {
        yield return new WaitForSeconds(waitTime);
        if (!GameConfig.OnGameStateChange) {
            CreateBall();
        }
    }

    private void InstantiateBall()
    {
        if (_towerFalling) {
            return;
        }

        // For example, GameStep 1 with BallIndex 3 gives the name "Ball_1_3" and leaves BallIndex
        // at 4.
        GameObject go = new GameObject("Ball_" + GameConfig.GameStep + "_" + BallIndex++);
        go.tag = "BALL";
        // The tag is set first so the collider scripts recognise the ball. BaseBall.Awake runs
        // inside AddComponent and reads GameConfig.GameStep to choose its visual.
        BaseBall Ball = go.AddComponent<BaseBall>();
        go.transform.position = Controller.Instance.TouchController.defaultSpawnPoint.position;
        go.transform.SetParent(BallParent);

        _ballList.Add(Ball);
    }
    #region Public Functions

    /// <summary>
    /// Reads CurrentBall, so it must run while the connected ball is still last in the list.
    /// </summary>
    private void CheckTowerHigh()
    {
        if (_highestPosition < CurrentBall.transform.position.y) {
            _highestPosition = CurrentBall.transform.position.y;
            Controller.Instance.PodestController.IncreaseCounter();
        }
    }

    private void UpdateBallCounter()
    {
        Controller.Instance.UIController.elements.gameStepIcons.CountIcon();
        Controller.Instance.ScoreController.IncreaseScore();
        CurrentBall.AddTweenLabel();
        GameConfig.LastCount++;
    }

    public void CreateBall()
    {
        // A ball is created only while the committed game state is Play and the tower is not
        // falling.
        if (Controller.Instance.GameState != GameState.Play || _towerFalling) {
            return;
        }
        InstantiateBall();
    }

    /// <summary>
    /// After the impulse, input stays disabled until PlatformCollider re-enables it, which happens
    /// when a ball in Normal or Flying state lands on the platform.
    /// </summary>
    public void LaunchBall(Vector2 ThrowingVector)
    {
        if (CurrentBall == null || CurrentBall.Rigid == null) {
            return;
        }

        CurrentBall.State = BallState.Flying;
        CurrentBall.Rigid.AddForce(ThrowingVector, ForceMode2D.Impulse);
        Controller.Instance.TouchController.DisableInput();
        AudioPlayer.Instance.PlaySound("catLunched");
    }

    /// <summary>
    /// PodiumCollider calls this when the only ball lands within the allowed band. That ball
    /// becomes the base that later balls attach to.
    /// </summary>
    public void ConnectFirstTowerBall()
    {
        if (CurrentBall) {
            CurrentBall.SetBaseTowerBall();
            StartCoroutine(WaitForCreate());
            UpdateBallCounter();
            Controller.Instance.Achievements.CheckBallAchievment();
        }
    }

    /// <summary>
    /// The counter and score update before SetTowerBall. SetTowerBall returns false when the ball
    /// completes a step, and in that case no next ball is scheduled and no height is checked.
    /// </summary>
    public void ConnectBall()
    {
        UpdateBallCounter();

        if (CurrentBall.SetTowerBall()) {
            StartCoroutine(WaitForCreate());
            CheckTowerHigh();
            Controller.Instance.Achievements.CheckBallAchievment();
        }
    }

    /// <summary>
    /// BaseBall.OnDestroy calls this with its _recreate flag. If recreate is false and the list
    /// becomes empty while the state is not Rewarded, the game moves to Interstitial.
    /// </summary>
    public void RemoveBall(BaseBall ball, bool recreate = true)
    {
        _ballList.Remove(ball);

        if (recreate) {
            StartCoroutine(WaitForCreate());
        } else if (BallCount == 0 && Controller.Instance.GameState != GameState.Rewarded) {
            Controller.Instance.ChangeGameState(GameState.Interstitial);
        }

        Controller.Instance.TouchController.Visibility(false);
    }

    public void RemoveCurrent()
    {
        // Only a ball that is still waiting to be thrown (Normal) is removed.
        if (_ballList.Count == 0 || CurrentBall.State != BallState.Normal) {
            return;
        }

        // DestroyOnly clears _recreate. Object.Destroy takes effect at the end of the frame, so
        // the Remove on the next line runs first, and the later OnDestroy → RemoveBall(…, false)
        // finds nothing to remove. If the list is empty by then and the state is not Rewarded,
        // that call switches to Interstitial.
        CurrentBall.DestroyOnly();
        _ballList.Remove(CurrentBall);

        Controller.Instance.TouchController.Visibility(false);
    }

    public void RemoveAll()
    {
        AudioPlayer.Instance.PlaySound("towerCrashes");

        // Every ball gets recreate false, so no replacement is spawned. The last one destroyed
        // empties the list, which triggers Interstitial in RemoveBall unless the state is
        // Rewarded.
        foreach (BaseBall ball in _ballList) {
            if (ball.State != BallState.Destroy) {
                ball.DestroyWithPhysicForce(false, true);
            }
        }
        Controller.Instance.TouchController.Visibility(false);
    }

    /// <summary>
    /// Destroys every child of BallParent and starts a fresh list without going through each ball's
    /// physics removal.
    /// </summary>
    public void RemoveImmediate()
    {
        List<GameObject> child = new List<GameObject>();
        foreach (Transform go in BallParent) {
            child.Add(go.gameObject);
        }

        child.ForEach(list => {
            Destroy(list);
        });
        _ballList = new List<BaseBall>();
        Controller.Instance.TouchController.Visibility(false);
    }

    public void RemoveNextBalls()
    {
        // Only acts when there is more than one ball. The flag is set before RemoveAll so that any
        // pending WaitForCreate call cannot add a ball during the collapse.
        if (BallCount > 1) {
            _towerFalling = true;
            RemoveAll();
        }
    }

    public void Reset()
    {
        // Coroutines are stopped first so that a pending WaitForCreate cannot spawn into the
        // emptied tower.
        StopAllCoroutines();
        RemoveImmediate();
        _towerFalling = false;
        BallIndex = 0;
        _highestPosition = 0;
        _ballList = new List<BaseBall>();
    }
    #endregion

    #region Property

    public Transform BallParent {
        get {
            return _ballParent;
        }
    }

    /// <summary>
    /// Returns the most recently added ball, or null when the list is empty.
    /// </summary>
    public BaseBall CurrentBall {
        get {
            if (BallCount >= 1) {
                return _ballList[BallCount - 1];
            }
            return null;
        }
    }

    public BaseBall FirstBall {
        get {
            if (_ballList.Count > 0) {
                return _ballList[0];
            }
            return null;
        }
    }

    public int BallCount {
        get {
            return _ballList.Count;
        }
    }

    public float HighestPosition {
        get {
            return _highestPosition;
        }
    }

    public bool TowerFall {
        get { 
            return _towerFalling;
        }
    }
    #endregion Property

}
