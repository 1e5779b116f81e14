/*
 * Turns a press-drag-release on the current idle pet into a clamped aim vector and raises
 * ValidInput only when that vector passes IsInputValid. The press stores the screen position in
 * PushPoint and sets IsAiming, and the release measures the drag and clears IsAiming. Reset
 * returns both to their starting values.
 */
using UnityEngine;
using System;

public class GameInput : MonoBehaviour
{
	#region variables

	private const float MIN_DRAG_DISTANCE = 7f;

	[MinMaxSlider(0, 360)]
	public Vector2 InvalidAimAngles;
	public float ThrowPower = 400;
    public float MinMagnitude = 15;
    public float MaxMagnitude = 50;

    [SerializeField]
    private bool _drawAngleDebug = true;

	//visibility
    public bool IsAiming { get; private set; }

	//input vector
    public Vector2 PushPoint { get; private set; }

	//event
    public event Action<Vector2> ValidInput;
	#endregion

	private void Awake() {
		//init
		PushPoint = Vector2.zero;
        IsAiming = false;
	}

    private void Update() {

        // No input is read while UIManager reports IsGamePlaying or the tutorial is open.
        if(UIManager.Instance.IsGamePlaying() || UIManager.Instance.tutorialOpen) {
            return;
        }

        if(SpawnScript.Instance.CurrentPet != null) {

            var pet = SpawnScript.Instance.CurrentPet;

            if(Input.GetKeyDown(KeyCode.Mouse0) && pet.State == CatState.Idle) {
                //start aiming
                PushPoint = Input.mousePosition;
                this.IsAiming = true;
            }
            else if(Input.GetKeyUp(KeyCode.Mouse0) && pet.State == CatState.Idle) {
                //tap check
                var dist = Vector2.Distance(PushPoint, Input.mousePosition);
                // A release within 7 pixels of the press counts as a tap and fires nothing.
                if(dist > MIN_DRAG_DISTANCE) {

                    var vector = MyMath.GetCurrentAimVector(PushPoint, ThrowPower);

                    //clamp vector by max magnitude
                    if(vector.magnitude > MaxMagnitude) {
                        // The direction is kept and only the length is capped, so a vector of
                        // length 80 with MaxMagnitude 50 becomes length 50.
                        vector = vector.normalized * MaxMagnitude;
                    }

                    //check invalid vector
                    var invalidInput = !IsInputValid(vector);

                    if(!invalidInput && this.ValidInput != null) {
                        this.ValidInput(vector);
                    }
                }

                // If the pet leaves Idle before release, this branch is skipped and IsAiming stays
                // true until a later idle release or Reset.
                this.IsAiming = false;
            }
        }
	}

    private bool IsInputValid(Vector2 currentAimVector) {

        var vectorValid = true;

        var aimAngle = MyMath.GetAimAngle(currentAimVector);
        //check if Vector is too low
        if(Mathf.Abs(currentAimVector.x) < 0.8f && Mathf.Abs(currentAimVector.y) < 0.8f) {
            vectorValid = false;
        }
        //check if the pushpoint, resulting in the vector is too low
        else if(PushPoint.magnitude < MinMagnitude) {
            // PushPoint is the press position in screen pixels, so this rejects presses that start
            // within MinMagnitude pixels of the bottom-left corner.
            vectorValid = false;
        }
        //check invalid aim angle
        else if(aimAngle >= InvalidAimAngles.x && aimAngle <= InvalidAimAngles.y) {
            // Both bounds are inclusive, so with InvalidAimAngles of (200, 340) an angle of
            // exactly 200 is rejected.
            vectorValid = false;
        }

        return vectorValid;
    }

    private bool IsTouchingScreenBorder() {
        var marginX = 4;
        if(Input.mousePosition.x < marginX || Screen.width - Input.mousePosition.x < marginX) {
            return true;
        }
        var marginY = 4;
        if(Input.mousePosition.y < marginY || Screen.height - Input.mousePosition.y < marginY) {
            return true;
        }
        return false;
    }

    public void Reset() {
        PushPoint = Vector2.zero;
        IsAiming = false;
    }
}
