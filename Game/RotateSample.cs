using UnityEngine;

//This script rotates the object this script is attached to around the x axis a quarter of a way clockwise
public class RotateSample : MonoBehaviour {

	void Start () {
		// A .25 turn on x, reversed each cycle by pingPong, after 0.4 s.
		iTween.RotateBy(this.gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
