/*
 * Hides this object's Image when noAdsPurchased is positive, otherwise enables its Button; Start
 * runs the check, and it can be called again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideIfNeeded : MonoBehaviour 
{
	void Start () 
	{
		CheckPurchaseStatus();
	}

	public void CheckPurchaseStatus()
	{
		if (PlayerPrefs.GetInt("noAdsPurchased") > 0)
		{
			gameObject.GetComponent<Image>().enabled = false;
		}
		else
		{
			gameObject.GetComponent<Button>().enabled = true;
		}
	}
}
