/*
 * Mirrors three layout objects around x = 0 according to a 0/1 direction stored in PlayerPrefs,
 * and copies the result to GameConfig.layoutDirection and currentDirection. SetDirection(true)
 * flips and saves the stored value before applying it; SetDirection(false) only reapplies the
 * stored value.
 */
using UnityEngine;

public class GameLayoutElements : MonoBehaviour {

	public Transform[] layoutObjects;
	public int currentDirection;
		
	public void SetDirection(bool setDirection)
	{
		// A missing key reads as 0, so the default layout puts objects 0 and 1 at x = −0.8 and
		// object 2 at 0.8.
		int prefDirection = PlayerPrefs.GetInt("layout_direction");
		
		if (setDirection)
		{
			prefDirection = prefDirection == 1 ? 0 : 1;
			
			PlayerPrefs.SetInt("layout_direction", prefDirection);
		}
		
		// Only x changes, and y and z are kept; afterwards the arrow's current position is stored
		// again so SpawnScript measures aim offsets from the new layout.
		if (prefDirection == 1)
		{
			layoutObjects[0].transform.position = new Vector3(0.8f,layoutObjects[0].transform.position.y, layoutObjects[0].transform.position.z);
			layoutObjects[1].transform.position = new Vector3(0.8f,layoutObjects[1].transform.position.y, layoutObjects[1].transform.position.z);
			layoutObjects[2].transform.position = new Vector3(-0.8f,layoutObjects[2].transform.position.y, layoutObjects[2].transform.position.z);
			SpawnScript.Instance.SetArrowDefaultPosition();
		}
		else
		{
			layoutObjects[0].transform.position = new Vector3(-0.8f,layoutObjects[0].transform.position.y, layoutObjects[0].transform.position.z);
			layoutObjects[1].transform.position = new Vector3(-0.8f,layoutObjects[1].transform.position.y, layoutObjects[1].transform.position.z);
			layoutObjects[2].transform.position = new Vector3(0.8f,layoutObjects[2].transform.position.y, layoutObjects[2].transform.position.z);
			SpawnScript.Instance.SetArrowDefaultPosition();
		}
		
		GameConfig.layoutDirection = currentDirection = prefDirection;
	}
}
