/*
 * Turns a mouse press and drag into a throw. On press it stores the start point and begins aiming.
 * Each frame while aiming it recomputes the throw vector, its angle, the arrow scale and whether
 * the aim is valid. On release a valid aim launches the current ball and saves the ghost arrow,
 * and Reset clears everything either way. TouchController reads IsAiming, IsAimingValid,
 * ArrowAngle and ArrowScaling to draw the arrow.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour {
    private const float MIN_DRAG_DISTANCE = 7f;
    private const float ARROW_SCALING = 0.01f;

    [MinMaxSliderAttribute(0f, 360f)]
    public Vector2 InvalidAimAngles;
    public float ThrowPower = 400f;
    public float MinMagnitude = 15f;
    public float MaxMagnitude = 50f;
    public float MinArrowLength = 10f;
    
    private Vector2 tempVector = Vector2.zero;

    #region EditorSwitches
    [SerializeField] private bool _drawAngleDebug = true;

#endregion

    public bool IsAimingValid
    {
        get;
        set;
    }

    public bool IsAiming
    {
        get;
        set;
    }
    private Vector2 ThrowingVector
    {
        get;
        set;
    }
    private float ThrowingScale
    {
        get;
        set;
    }
    private float ThrowingAngle
    {
        get;
        set;
    }
    private Vector2 PushPoint
    {
        get;
        set;
    }

    #region MonoBehavior
    void Awake()
    {
        Reset();
    }
    #endregion
    
    // Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        // Input is read only while TouchController is enabled and no state change is running.
        // UIController sets the flag during the step intro and RoundLabel clears it.
        if (Controller.Instance.TouchController.isEnabled && Controller.Instance.BallController && !GameConfig.OnGameStateChange)
        {
            CheckTouchInput();
        }
    }
    
    private void CheckTouchInput()
    {
        // This runs before the release check, so the release frame launches with a vector computed
        // from the current mouse position.
        if (IsAiming)
        {
            ThrowingVector = CalculateThrowing();
            ThrowingAngle = MyMath.GetAimAngle(ThrowingVector);
            ThrowingScale = ThrowingVector.magnitude * ARROW_SCALING;
            IsAimingValid = IsInputValid();
        }

        if (Input.GetKeyDown(KeyCode.Mouse0) && !IsAiming) //PushStartPoint
        {
            PushPoint = Input.mousePosition;
            IsAiming = true;
        }
        else if (Input.GetKeyUp(KeyCode.Mouse0) && IsAiming) //PushEndPoint
        {
            IsAiming = false;
            if (IsAimingValid)
            {
                Controller.Instance.BallController.LaunchBall(ThrowingVector);
                Controller.Instance.TouchController.SaveGhost();
            }
            Reset();
        }
    }
    
    private Vector2 CalculateThrowing()
    {
        Vector2 temp = tempVector;
        if (IsAiming)
        {
            temp = MyMath.GetCurrentAimVector(PushPoint, ThrowPower);
            // A zero vector has no direction, so it becomes straight up before the clamp below.
            if (temp.magnitude == 0)
            {
				temp = new Vector2(0f, 1f);
            }

            // Clamps the length to between MinArrowLength and MaxMagnitude. With the defaults a
            // length of 80 becomes 50 and a length of 4 becomes 10, giving arrow scales of 0.5 and
            // 0.1.
            if (temp.magnitude > MaxMagnitude)
            {
                temp = temp.normalized * MaxMagnitude;
            }
            else if (temp.magnitude < MinArrowLength)
            {
                temp = temp.normalized * MinArrowLength;
            }
        }
        return temp;
    }

    private bool IsInputValid()
    {
        bool valid = true;

        // Drag distance is measured in screen pixels from the press point, independent of the
        // clamped vector.
        if (Vector2.Distance(PushPoint, Input.mousePosition) < MinMagnitude)
        {
            valid = false;
        }
        else if(ThrowingAngle >= InvalidAimAngles.x && ThrowingAngle <= InvalidAimAngles.y)
        {
            valid = false;
        }

        return valid;
    }

    public void Reset()
    {
        PushPoint = ThrowingVector = Vector2.zero;
        ThrowingScale = ARROW_SCALING;
        ThrowingAngle = 0f;
        
        IsAiming = false;
        IsAimingValid = false;
    }

    public Vector3 ArrowAngle
    {
        get {
            return new Vector3(0, 0, ThrowingAngle);
        }
    }

    public float ArrowScaling
    {
        get { return ThrowingScale; }
    }
}
