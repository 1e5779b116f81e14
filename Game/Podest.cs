/*
 * Moves the main camera upward in steps as the stack grows. IncreaseCounter raises a target
 * position by MovementDistance once BallController's highest position is MaxDistance away from
 * this object, and FixedUpdate eases the camera toward that target. Awake sets the singleton and
 * Start captures the camera and its start position, so Reset and FixedUpdate rely on Start having
 * run.
 */
using UnityEngine;

public class Podest : MonoBehaviour {

	#region Singleton

	private static Podest _instance;

	public static Podest Instance
	{
		get
		{
			return _instance;
		}
	}

	#endregion

	#region Public Members

	public int MovementStep = 1;
	public float StepMovementDistance = 0.25f;
	public float StepMovementSmoothing = 0.4f;

	public float MaxDistance = 2.0f;
	public float MovementDistance = 2.0f;
	public float MovementSmoothing = 0.08f;

	public bool IsMoving;

	#endregion
	#region PrivateMembers

	private float _currentMovementSmoothing;

	private Vector3 _initialPosition;
	private Transform _mainCameraTransform;
	private Vector3 _targetPosition;

	#endregion

	#region Public Functions

	public void IncreaseCounter()
	{
		// This path reads Controller.Instance.BallController. With MaxDistance 2, a highest
		// position 2.3 above this object raises the target by MovementDistance and blocks the
		// ghost arrow.
		if (CheckMaxDistanceReached())
		{
			AudioPlayer.Instance.PlaySound("platformMovesUp");
			_targetPosition = new Vector3(_targetPosition.x, _targetPosition.y + MovementDistance, _targetPosition.z);
			_currentMovementSmoothing = MovementSmoothing;

			AimingArrowGhost.Instance.Block();
		}
	}

	public void Reset()
	{
		// Snaps the camera straight back to its start instead of easing it there.
		_mainCameraTransform.position = _targetPosition = _initialPosition;
	}

	#endregion
	
	#region MonoBehaviour functions

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		_mainCameraTransform = Camera.main.transform;
		_initialPosition = _targetPosition = _mainCameraTransform.position;
	} 
	
	void FixedUpdate()
	{
		// The Slerp factor is the step time multiplied by the smoothing, for example 0.02 × 0.08 =
		// 0.0016 of the remaining gap per step. The smoothing is 0 until the first IncreaseCounter
		// raise, so until then the camera stays still.
		_mainCameraTransform.position = Vector3.Slerp(_mainCameraTransform.position, _targetPosition, Time.deltaTime * _currentMovementSmoothing);
		
		// IsMoving stays true until the camera is within 0.2 units of its target.
		IsMoving = Vector3.Distance(_targetPosition, _mainCameraTransform.position) > 0.2f;
	}

	#endregion

	#region Private Functions

	bool CheckMaxCatDistanceReached()
	{
		bool state = false;	

		float distance = Mathf.Abs(transform.position.y - CatScript.HighestCatPosition.y);	

		if (distance >= MaxDistance)
		{
			state = true;
		}

		return state;		
	}

    bool CheckMaxDistanceReached()
    {
        bool state = false;

        float distance = Mathf.Abs(transform.position.y - Controller.Instance.BallController.HighestPosition);

        if (distance >= MaxDistance)
        {
            state = true;
        }

        return state;
    }

	#endregion
}
