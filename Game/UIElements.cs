/*
 * Inspector-filled references for UIController, which uses popups[0] as the rewarded popup,
 * popups[1] as the capture popup and toggleElements[0] as the mute toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElements : MonoBehaviour {

    public GameObject[] upperChildren;
    public Toggle[] toggleElements;
    public GameObject crossPromoButton;
    public GameObject[] popups;
    public GameObject[] tutorialElements;
    public GameObject[] particelElements;

    public RoundLabel roundLabel;
    public GameStepTimer gameStepTimer;
    public GameStepIcons gameStepIcons;
}
