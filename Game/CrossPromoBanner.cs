/*
 * Holds a banner's images and link, which CrossPromoUI fills and reads on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossPromoBanner : MonoBehaviour {
	public Image imgBg = null;
	public Image imgBanner = null;
	public string link = null;


	void Start () {	
	}
	
	void Update () {
	}
}
