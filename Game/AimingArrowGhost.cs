using UnityEngine;

/// <summary>
/// The faint copy of the arrow of the last shot. It shows only a saved arrow, and a Block keeps it
/// hidden until the next arrow is saved, because the tower has moved.
/// </summary>
public class AimingArrowGhost : MonoBehaviour {

    private static AimingArrowGhost _instance;

    public Color ghostColor = new Color(1f, 1f, 1f, 0.35f);

    private SpriteRenderer _renderer;
    private Vector3 _defaultScale;
    private bool _initialized = false;

    private bool _hasArrow = false;
    private bool _blocked = false;

    private float _angle;
    private float _length = 1.0f;
    private Vector3 _position;

    #region Singleton
    /// <summary>
    /// Set in Awake and otherwise looked up on first access.
    /// </summary>
    public static AimingArrowGhost Instance
    {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<AimingArrowGhost>();
            }
            return _instance;
        }
    }
    #endregion

    #region MonoBehavior
    void Awake()
    {
        if (_instance == null) {
            _instance = this;
        }
        InitComponents();
    }

    void OnDestroy()
    {
        if (_instance == this) {
            _instance = null;
        }
    }
    #endregion

    private void InitComponents()
    {
        if (_initialized) {
            return;
        }

        _renderer = GetComponentInChildren<SpriteRenderer>();
        // The authored scale is the ghost at length 1, as for the arrow.
        _defaultScale = transform.localScale;
        _initialized = true;
    }

    private void SetVisible(bool visible)
    {
        InitComponents();

        if (_renderer != null) {
            _renderer.color = new Color(ghostColor.r, ghostColor.g, ghostColor.b, visible ? ghostColor.a : 0f);
        }
    }

    /// <summary>
    /// Keeps the arrow of a shot and lifts a Block.
    /// </summary>
    public void SaveArrow(float angle, float length, Vector3 position)
    {
        _angle = angle;
        _length = length;
        _position = position;
        _hasArrow = true;
        _blocked = false;
    }

    public void Show()
    {
        if (!_hasArrow || _blocked) {
            return;
        }

        InitComponents();

        transform.eulerAngles = new Vector3(0f, 0f, _angle);
        transform.localScale = new Vector3(_defaultScale.x, _defaultScale.y * _length, _defaultScale.z);
        transform.position = _position;

        gameObject.SetActive(true);
        SetVisible(true);
    }

    public void Hide()
    {
        SetVisible(false);
    }

    public void Block()
    {
        _blocked = true;
        Hide();
    }

    public void Disable()
    {
        _hasArrow = false;
        _blocked = false;
        Hide();
    }

    /// <summary>
    /// Where the next Show puts the saved arrow.
    /// </summary>
    public Vector3 Position
    {
        get { return _position; }
        set { _position = value; }
    }
}
