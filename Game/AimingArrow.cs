using UnityEngine;

/// <summary>
/// The live aiming arrow. Callers turn it through transform.eulerAngles and set Length and
/// Position; UpdateGeometry applies them. It points along its local y axis, as aim angle 0 is up.
/// </summary>
public class AimingArrow : MonoBehaviour {

    public Color validColor = new Color(1f, 1f, 1f, 1f);
    public Color invalidColor = new Color(1f, 0.25f, 0.25f, 1f);

    public AnimalInfo _currentAnimal;

    private SpriteRenderer _renderer;
    private Vector3 _defaultScale;
    private bool _initialized = false;

    private float _length = 1.0f;
    private Vector3 _position;
    private bool _positionChanged = false;

    #region MonoBehavior
    void Awake()
    {
        InitComponents();
    }
    #endregion

    /// <summary>
    /// Runs on first use too, since TouchController calls UpdateGeometry from its own Awake.
    /// </summary>
    private void InitComponents()
    {
        if (_initialized) {
            return;
        }

        _renderer = GetComponentInChildren<SpriteRenderer>();
        // The authored scale is the arrow at Length 1.
        _defaultScale = transform.localScale;
        _initialized = true;
    }

    public void SetColor(bool valid)
    {
        InitComponents();

        if (_renderer != null) {
            _renderer.color = valid ? validColor : invalidColor;
        }
    }

    /// <summary>
    /// Length stretches the arrow along its y axis; a position set since the last call is moved
    /// to, otherwise the arrow stays where its transform was put.
    /// </summary>
    public void UpdateGeometry()
    {
        InitComponents();

        transform.localScale = new Vector3(_defaultScale.x, _defaultScale.y * _length, _defaultScale.z);

        if (_positionChanged) {
            transform.position = _position;
            _positionChanged = false;
        }
    }

    /// <summary>
    /// Hands the arrow as it is now (angle, length and position) to the ghost of the last shot.
    /// </summary>
    public void SaveArrowInGhost()
    {
        if (AimingArrowGhost.Instance != null) {
            AimingArrowGhost.Instance.SaveArrow(transform.eulerAngles.z, _length, Position);
        }
    }

    public float Length
    {
        get { return _length; }
        set { _length = value; }
    }

    public Vector3 Position
    {
        get { return _positionChanged ? _position : transform.position; }
        set {
            _position = value;
            _positionChanged = true;
        }
    }
}
