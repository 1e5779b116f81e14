/*
 * When a ball hits the ground and it is a tower ball while more than one ball exists, the whole
 * tower topples. Any other ball is destroyed with recreate, so a new one follows.
 */
using UnityEngine;

public class GroundCollider : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "BALL") {            
            if (col.gameObject.GetComponent<BaseBall>().State == BallState.Tower && Controller.Instance.BallController.BallCount > 1) {
                Controller.Instance.BallController.RemoveAll();
            } else {
                col.gameObject.GetComponent<BaseBall>().DestroyWithPhysicForce();
            }
        }
    }
}
