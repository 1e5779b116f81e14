using UnityEngine;

//This script moves the cubeObject to the right by two units over one second and then back again
public class MoveSample : MonoBehaviour {

	void Start () {
		// pingPong returns the relative 2-unit move each cycle, starting after 0.1 s.
		iTween.MoveBy(this.gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", 0.1));
	}

}
