/*
 * Shows the aiming arrow while the player drags and keeps a ghost arrow of the previous shot.
 * Awake takes the TouchInput from defaultSpawnPoint and the arrow and ghost from its first two
 * children, then starts with input disabled. Update copies angle, length and validity from
 * TouchInput onto the arrow only while input is enabled and the game is in Play.
 */
using UnityEngine;

public class TouchController : MonoBehaviour {

	public Transform defaultSpawnPoint;
	private AimingArrow _arrow;
	private AimingArrowGhost _ghostArrow;
    private bool _isEnabled;
    private TouchInput _tInput;

    #region MonoBehavior
	void Awake()
	{
		_tInput = defaultSpawnPoint.GetComponent<TouchInput>();
		_arrow = defaultSpawnPoint.GetChild (0).GetComponent<AimingArrow> ();
		_ghostArrow = defaultSpawnPoint.GetChild (1).GetComponent<AimingArrowGhost> ();

        _arrow.UpdateGeometry();
        DisableInput();
    }

    void Start()
    {
    }

    #endregion

    void Update()
    {
        if ( _isEnabled && Controller.Instance.GameState == GameState.Play && _arrow.gameObject != null)
        {
            UpdateArrow();
        }
    }

    private void UpdateArrow() {
        _arrow.gameObject.SetActive(_tInput.IsAiming);
        
        // Geometry changes only while the current ball is still at its start, so the arrow freezes
        // once the ball leaves.
        if (_tInput.IsAiming && Controller.Instance.BallController.CurrentBall.State == BallState.ToStart)
        {
            _arrow.SetColor(_tInput.IsAimingValid);
            _arrow.transform.eulerAngles = _tInput.ArrowAngle;
            _arrow.Length = _tInput.ArrowScaling;
            _arrow.Position = AdjustArrowPosition(false);
            _arrow.UpdateGeometry();
        }
    }

    private Vector3 AdjustArrowPosition(bool ghost) {
        Vector3 vec = defaultSpawnPoint.position;
        vec.x = Controller.Instance.BallController.CurrentBall.transform.position.x;
        // The ghost sits at z -4, behind the live arrow at z -3, and both take the current ball's
        // x.
        vec.z = ghost ? -4f : -3f;
        return vec;
    }

    public void EnableInput() {
        _isEnabled = true;

        // The ghost is placed and shown only when BallIndex is above 1.
        if (Controller.Instance.BallController.BallIndex > 1) {
            _ghostArrow.Position = AdjustArrowPosition(true);
            _ghostArrow.Show();
        }
    }

    public void DisableInput() {
        _isEnabled = false;
        _arrow.gameObject.SetActive(false);
    }

    public void SaveGhost() {
        _ghostArrow.Hide();
        _arrow.SaveArrowInGhost();
    }

    public void Visibility(bool show) {
        _arrow.gameObject.SetActive(show);
        if (Controller.Instance.BallController.BallCount > 1)
            _ghostArrow.gameObject.SetActive(show);
    }

    public bool isEnabled
    {
        get { return _isEnabled; }
    }
}
