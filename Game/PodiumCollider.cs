/*
 * A flying ball that hits the podium becomes the tower base only when it is the only ball and
 * lands inside the side band set by GameConfig.layoutDirection. Otherwise it is destroyed and
 * replaced.
 */
using UnityEngine;

public class PodiumCollider : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "BALL") {
            if (col.gameObject.GetComponent<BaseBall>().State == BallState.Flying && Controller.Instance.BallController.BallCount == 1 && PositionCheck(col.gameObject)) {
                Controller.Instance.BallController.ConnectFirstTowerBall();
            } else if (col.gameObject.GetComponent<BaseBall>().State == BallState.Flying) {
                col.gameObject.GetComponent<BaseBall>().DestroyWithPhysicForce();
            }
        }
    }

    /// <summary>
    /// Layout 0 accepts x in the open range 0.5 to 1.1, and layout 1 accepts -1.1 to -0.5. For
    /// example, x = 0.8 passes only with layout 0, and x = 1.2 fails with either layout.
    /// </summary>
    private bool PositionCheck(GameObject go)
    {
        if (go.transform.position.x > 0.5f) {
            if (go.transform.position.x < 1.1f && GameConfig.layoutDirection == 0) {
                return true;
            }
        }
        if (go.transform.position.x < -0.5f) {
            if (go.transform.position.x > -1.1f && GameConfig.layoutDirection == 1) {
                return true;
            }
        }


        return false;
    }
}
