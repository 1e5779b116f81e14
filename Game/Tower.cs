/*
 * Watches the tilt of the tower base it is attached to. It marks the tower fallen once the base
 * leans more than 45 degrees either way, and plays a wobble sound while the lean exceeds 10
 * degrees. With a Controller it reads BallController's count and removes the next balls on a fall;
 * without one it reads SpawnScript's pet count. IsFallen is set false only in Start, and
 * SpawnScript.IsTowerFalling reads it.
 */
using UnityEngine;

public class Tower : MonoBehaviour {

    public bool IsFallen = false;

    private float MAX_ANGLE_LEFT = 45.0f;
    private float MAX_ANGLE_RIGHT = 315.0f;

    const int ROTATION_ANGLE = 45;

    private float _lastAngle = 0.0f;
    private bool _soundPlayed = false;

	// Use this for initialization
	void Start () 
    {
        IsFallen = false;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(Controller.Instance) { 
            // Checks start at two balls, or at three tracked pets, because SpawnScript's count
            // includes the pet being aimed.
            if(IsFallen || Controller.Instance.BallController.BallCount < 2)
                return;
        }else{
            if(IsFallen || SpawnScript.Instance.PetCount <= 2)
                return;
        }

        // eulerAngles.z runs from 0 to 360, so values above 180 are clockwise leans: 320 is a
        // 40-degree lean, and anything below 315 is past the limit.
        float currentAngle = transform.rotation.eulerAngles.z;

        if (currentAngle > 180)
        {
            if (transform.rotation.eulerAngles.z < MAX_ANGLE_RIGHT)
                SetTowerFall();

            // The wobble sound is allowed between 10 and 45 degrees of lean on either side; within
            // 10 degrees of upright the flag resets so the sound can play again.
            if (transform.rotation.eulerAngles.z < 350 && !IsFallen)
                CheckPlayAudio();
            else
                ResetAudio();
        }
        else
        {

            if (transform.rotation.eulerAngles.z > MAX_ANGLE_LEFT)
                SetTowerFall();

            if (transform.rotation.eulerAngles.z > 10 && !IsFallen)
                CheckPlayAudio();
            else
                ResetAudio();

        }
	}

    void SetTowerFall()
    {
        // Runs once; later calls are ignored. Without a Controller (the pet game) there are no balls.
        if(!IsFallen)
        {
            if(Controller.Instance)
                Controller.Instance.BallController.RemoveNextBalls();
            IsFallen = true;
        }
    }

    void CheckPlayAudio()
    {
        // Plays once per lean: _soundPlayed blocks repeats until ResetAudio runs, and the
        // AudioPlayer check avoids overlapping a wobble that is already playing.
        if (!AudioPlayer.Instance.IsSoundPlaying("towerWobbles") && !_soundPlayed)
        {
            _soundPlayed = true;
            AudioPlayer.Instance.PlaySound("towerWobbles", false);
        }
    }

    void ResetAudio()
    {
        _soundPlayed = false;
    }
}
