/*
 * A tower ball touching the platform topples every ball. A waiting or thrown ball that lands on it
 * returns to Normal and has input re-enabled, so it can be thrown again.
 */
using UnityEngine;

public class PlatformCollider : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "BALL") {
            if (col.gameObject.GetComponent<BaseBall>().State == BallState.Tower || col.gameObject.GetComponent<BaseBall>().State == BallState.BaseTower) {
                Controller.Instance.BallController.RemoveAll();
            } else if (col.gameObject.GetComponent<BaseBall>().State == BallState.Normal || col.gameObject.GetComponent<BaseBall>().State == BallState.Flying) {
                col.gameObject.GetComponent<BaseBall>().State = BallState.Normal;
                Controller.Instance.TouchController.EnableInput();
            }
        }
    }
}
