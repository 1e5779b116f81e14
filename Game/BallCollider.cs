/*
 * Added to the tower's base ball by BaseBall.SetBaseTowerBall. A flying ball that touches it joins
 * the tower, while a ball in Normal state that touches it topples every ball.
 */
using UnityEngine;

public class BallCollider : MonoBehaviour
{


    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "BALL") {
            if (col.gameObject.GetComponent<BaseBall>().State == BallState.Flying) {
                Controller.Instance.BallController.ConnectBall();
            } else if (col.gameObject.GetComponent<BaseBall>().State == BallState.Normal) {
                Controller.Instance.BallController.RemoveAll();
            }
        }
    }


}
