/*
 * Represents one ball. On creation it copies GameConfig.GameStep into _type, instantiates the
 * matching prefab from BallController.snowBalls and adds a Rigidbody2D. Its state moves from
 * Normal to Flying (BallController.LaunchBall), then to BaseTower or Tower when it connects, or to
 * Destroy when it is knocked away. When the object is destroyed it reports to
 * BallController.RemoveBall and passes _recreate, which decides whether a replacement is spawned.
 */
using UnityEngine;

public class BaseBall : MonoBehaviour
{
    private bool isFirst;

    private Rigidbody2D _rigid;
    private GameObject _visual;

    /// <summary>
    /// The step in force when this ball was created. SetTowerBall compares it with the step in
    /// force at the moment of connection.
    /// </summary>
    private int _type;

    /// <summary>
    /// Defaults to true. DestroyOnly and DestroyWithPhysicForce(false) clear it so that no
    /// replacement ball follows.
    /// </summary>
    private bool _recreate = true;

    #region Unity

    public BallState _state;

    private void Awake()
    {
        InitComponents();
    }

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // Skipped when no Controller can be found, in which case nothing is reported.
        if (Controller.Instance) {
            Controller.Instance.BallController.RemoveBall(this, _recreate);
        }
    }
    #endregion Unity

    #region Init

    private void InitComponents()
    {
        _type = GameConfig.GameStep;
        _state = BallState.Normal;

        InitVisual();
        AddRigidBody();
    }

    private void AddRigidBody()
    {
        _rigid = this.gameObject.AddComponent<Rigidbody2D>();
        // Also used by DestroyWithPhysicForce to re-add a body to a tower ball that lost its own
        // in SetTowerBall.
        _rigid.mass = 7f;
        _rigid.drag = 0f;
        _rigid.angularDrag = 10f;
        _rigid.gravityScale = 0.7f;
        _rigid.freezeRotation = true;
    }

    private void InitVisual()
    {
        // GameStep must be a valid index into snowBalls when the ball is created.
        _visual = Instantiate(Controller.Instance.BallController.snowBalls[_type]);
        _visual.transform.SetParent(transform);
        _visual.transform.localPosition = Vector3.zero;
    }
    #endregion Init

    /// <summary>
    /// Wraps Object.Destroy with an optional delay in seconds. Calls that pass an object instead of
    /// a float still resolve to Object.Destroy.
    /// </summary>
    private void Destroy(float waitToKill = 0.0f)
    {
        Destroy(gameObject, waitToKill);
    }

    #region Tween

    public void AddTweenLabel()
    {
        GameObject bonus = Instantiate(Resources.Load("Prefabs/BonusLabel"), Vector3.zero, Quaternion.identity) as GameObject;
        BonusLabelTween bonusTween = bonus.GetComponent<BonusLabelTween>();
        bonusTween.SetCanvasParent(transform);
        // The label shows the ScoreManager's CalculateScore value at the moment of the call.
        bonusTween.SetLabel(Controller.Instance.ScoreController.CalculateScore());
        bonusTween.StartTween();
    }
    #endregion

    #region Public Functions
    public void SetBaseTowerBall()
    {
        _state = BallState.BaseTower;
        // Mass 50 against 7 for a normal ball, with rotation unfrozen, so the base can tip under
        // the weight of the balls stacked on it.
        _rigid.mass = 50f;
        _rigid.freezeRotation = false;

        this.gameObject.AddComponent<BallCollider>();
        this.gameObject.AddComponent<Tower>();
        AudioPlayer.Instance.PlaySound("catLanded");
    }

    public bool SetTowerBall()
    {
        _state = BallState.Tower;
        // The ball loses its own body and is parented to the base, so it moves with the base's
        // physics from then on.
        Destroy(_rigid);
        transform.SetParent(Controller.Instance.BallController.FirstBall.transform);
        AudioPlayer.Instance.PlaySound("catLanded");

        // A step completes when a ball created in step 1 connects during step 1, which raises
        // GameStep to 2, or when a step-2 ball connects during step 2, which moves the game to
        // Result and freezes the base's rotation. Both cases return false. Step-0 balls never
        // match, so they always return true.
        if (_type == 1 && GameConfig.GameStep == 1) {
            GameConfig.GameStep++;            
            Controller.Instance.UIController.StartTweenInStepIcons();
            return false;
        } else if (_type == 2 && GameConfig.GameStep == 2) {
            Controller.Instance.ChangeGameState(GameState.Result);
            Controller.Instance.BallController.FirstBall.Rigid.freezeRotation = true;

            return false;
        }
        return true;
    }

    public void DestroyWithPhysicForce(bool recreate = true, bool limitSound = false)
    {
        _recreate = recreate;
        _state = BallState.Destroy;
        // Removing the visual's collider lets the ball fall through everything while the random
        // impulse (x in -10..10, y in 15..20) throws it off.
        Destroy(_visual.GetComponent<Collider2D>());
        Vector2 forceVector = new Vector2(Random.Range(-10.0f, 10.0f), Random.Range(15.0f, 20.0f));

        if (!_rigid) {
            AddRigidBody();
        }
        _rigid.AddForce(forceVector, ForceMode2D.Impulse);
        // Destroyed one second later, after which OnDestroy reports to BallController using the
        // recreate value set above.
        Destroy(1.0f);       
        AudioPlayer.Instance.PlaySound("catLandedGround");
    }

    public void DestroyOnly()
    {
        _recreate = false;
        Destroy(this.gameObject);
    }
#endregion Property

    public Rigidbody2D Rigid {
        get {
            return _rigid;
        }
    }

    public BallState State {
        get {
            return _state;
        }
        set {
            _state = value;
        }
    }
}
