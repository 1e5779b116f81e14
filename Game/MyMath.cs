/*
 * Helpers that turn a mouse drag into an aim vector and an aim angle.
 */
using UnityEngine;

public static class MyMath
{
    
    public static Vector2 GetCurrentAimVector(Vector2 pushPoint, float throwPower)
    {
        Vector2 currentVector;

        // The vector points from the mouse back to the push point, scaled by screen size: on a
        // 1000-pixel-wide screen, a 100-pixel leftward drag with throwPower 50 gives x = 5.
        currentVector.x = (pushPoint.x - Input.mousePosition.x) / Screen.width * throwPower;
        currentVector.y = (pushPoint.y - Input.mousePosition.y) / Screen.height * throwPower;

        return currentVector;
    }

    // Algo is from : http://answers.unity3d.com/questions/301256/how-can-i-calculate-a-360-degree-angle-between-two.html
    public static float GetAimAngle(Vector2 aimVector)
    {
        Vector2 initialVector = new Vector2(0.0f, 1.0f);

        // Vector2.Angle is unsigned (0..180), so the cross-product sign picks the side and the
        // final flip measures counter-clockwise from up: (1,0) gives 270, (−1,0) gives 90, and
        // straight up gives 360.
        float angle = Vector2.Angle(initialVector, aimVector.normalized);

        if(Vector3.Cross(initialVector, aimVector.normalized).z > 0)
        angle = 360.0f - angle;

        angle = 360.0f - angle;

        return angle;
    }
}
