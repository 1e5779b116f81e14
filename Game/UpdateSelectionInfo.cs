/*
 * Holds two UI Text references, condition and price, for other code to fill, with no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSelectionInfo : MonoBehaviour {

	public Text condition;
	public Text price;
}
