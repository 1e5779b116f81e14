/*
 * Drives the two-layer step timer bar. FillBar tweens the back layer and then the front layer up
 * to full, plays a sound as the front fill starts, and on completion asks UIController to start
 * the round label blend. While Running is true, Update drains the front layer a little each frame.
 * When the bar is empty and, in later steps, no ball is still flying, StopCounter picks the next
 * game state from GameConfig.GameStep. Layout resizes both layers, and Reset stops both tweens and
 * empties the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStepTimer : MonoBehaviour {

    private const float TIMER_MINUS = GameConfig.TIMER_VALUE;

    private bool _running = false;
    private Image _layerFront;
    private Image _layerBack;
    private RectTransform _rectFront;
    private RectTransform _rectBack;
    private BarLayout _layout = BarLayout.Width;

    /// <summary>
    /// The drain per frame grows with the round: TIMER_VALUE times Round when Round is above zero,
    /// else TIMER_VALUE alone.
    /// </summary>
    private float TimeFactor
    {
        get
        {
            if (GameConfig.Round > 0)
            {
                return TIMER_MINUS * GameConfig.Round;
            }
            return TIMER_MINUS;
        }
    }

    #region MonoBehavior
    // Use this for initialization
    void Awake()
    {
        initComponents();
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        if (_running)
        {
            UpdateTimer();
        }
    }

    private void initComponents()
    {
        _layerFront = transform.GetChild(0).GetComponent<Image>();
        _layerBack = transform.GetChild(1).GetComponent<Image>();

        _rectFront = _layerFront.GetComponent<RectTransform>();
        _rectBack = _layerBack.GetComponent<RectTransform>();
    }

    private void SetLayoutMode()
    {
        Vector2 size = new Vector2(_layout == BarLayout.Width ? 55f : 100f, 16f);
        _rectFront.sizeDelta = size;
        _rectBack.sizeDelta = size;
        _layerFront.fillAmount = _layerBack.fillAmount = 0f;
    }

    private void UpdateTimer()
    {
        float timeFactor = TimeFactor;

        // Any factor above 0.0015 is replaced with 0.001; values up to 0.0015 pass through
        // unchanged.
        if (timeFactor > 0.0015f) timeFactor = 0.001f;

        if (_layerFront.fillAmount > 0f)
        {
            _layerFront.fillAmount -= timeFactor;
        }
        else if (_layerFront.fillAmount == 0f && WaitToLandedBall())
        {
            StopCounter();
        }
    }

    private bool WaitToLandedBall()
    {
        // Only later steps wait. In step 0 the timer stops as soon as the bar is empty, even with
        // a ball in the air.
        if (GameConfig.GameStep > 0 && Controller.Instance.BallController.CurrentBall && Controller.Instance.BallController.CurrentBall.State == BallState.Flying)
        {
            return false;
        }

        return true;
    }

    public void StopCounter()
    {
        if (_running)
        {
            if (GameConfig.GameStep == 0)
            {
                // Step 0 advances when the count grew or any score was made; if neither holds and
                // the counts are equal, the game ends, and other combinations leave the state
                // unchanged. Steps 1 and 2 both go to the rewarded state.
                if (GameConfig.LastCount > GameConfig.LastTempCount || Controller.Instance.ScoreController.Score > 0)
                {
                    GameConfig.GameStep++;
                    Controller.Instance.UIController.StartTweenInStepIcons();
                }
                else if (GameConfig.LastCount == GameConfig.LastTempCount)
                {
                    Controller.Instance.ChangeGameState(GameState.Over);
                }
            }
            else if (GameConfig.GameStep == 1)
            {
                Controller.Instance.ChangeGameState(GameState.Rewarded);
            }
            else if (GameConfig.GameStep == 2)
            {
                Controller.Instance.ChangeGameState(GameState.Rewarded);
            }
        }

        _running = false;
    }

    private void TweenValue()
    {
        _layerBack.fillAmount = 0f;

        iTween.ValueTo(
            _layerBack.gameObject,
            iTween.Hash(
                "from", 0.0f,
                "to", 1.0f,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    _layerBack.fillAmount = (float)newVal;
                }),
                "time", 0.5f,
                "delay", 0.5f
            )
        );

        _layerFront.fillAmount = 0f;

        // This tween targets this object rather than the front layer, so its oncomplete message
        // reaches FillBarComplete on this component.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 0.0f,
                "to", 1.0f,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    _layerFront.fillAmount = (float)newVal;
                }),
                "oncomplete", "FillBarComplete",
                "time", 1f,
                "delay", 1f
            )
        );

        Invoke("PlaySound", 1f);
    }

    private void PlaySound()
    {
        AudioPlayer.Instance.PlaySound("NewTime", 1.5f);
    }

    private void FillBarComplete()
    {
        Controller.Instance.UIController.StartRoundBlend();
    }

    public void FillBar()
    {
        TweenValue();
    }

    public void Visibility(bool show)
    {
        gameObject.SetActive(show);
    }

    public void Reset()
    {
        iTween.Stop(gameObject);
        iTween.Stop(_layerBack.gameObject);
        _running = false;
        _layerFront.fillAmount = _layerBack.fillAmount = 0f;
    }

    public bool Running
    {
        get { return _running; }
        set { _running = value; }
    }

    public BarLayout Layout
    {
        get { return _layout; }
        set {
            _layout = value;
            SetLayoutMode();
        } 
    }
}
