/*
 * Sets this RectTransform's size to the screen's pixel dimensions once, in Start.
 */
using UnityEngine;

public class ScaleToFillScreen : MonoBehaviour 
{
	void Start()
	{
		GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
	}
}
