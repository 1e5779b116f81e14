using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup that offers a picture of the tower, with the score of the run. The score goes to the
/// score label, by default the first Text below the popup.
/// </summary>
public class CapturePopup : MonoBehaviour {

    [SerializeField] private Text scoreLabel;

    public void SetScore(int score)
    {
        if (scoreLabel == null) {
            scoreLabel = GetComponentInChildren<Text>();
        }
        scoreLabel.text = "" + score;
    }
}
