/*
 * Shows the round number, hides itself a second later and reopens input by clearing
 * GameConfig.OnGameStateChange. Awake takes the Text from the second child.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RoundLabel : MonoBehaviour {
    
    private Text _counterLabel;

    #region MonoBehavior
    void Awake()
    {
        _counterLabel = transform.GetChild(1).GetComponent<Text>();
    }
    // Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
    }
    #endregion

    private void ChangeRoundLabel(string labelText)
    {
        _counterLabel.text = labelText;
    }

   
    private IEnumerator OnStopBlend(float waitTime = 1f)
    {
        yield return new WaitForSeconds(waitTime);
        Visibility(false);
        GameConfig.OnGameStateChange = false;
    }

    public void StartBlend()
    {
        // Post-increment shows the current round and then advances it, e.g. Round 3 displays 3 and
        // leaves Round at 4.
        ChangeRoundLabel(GameConfig.Round++ + "");
        Visibility(true);

        AudioPlayer.Instance.PlaySound("NewRound");
        Controller.Instance.Achievements.CheckRoundAchievment();

        StartCoroutine(OnStopBlend());
        // The game loop starts now, not after the label hides.
        Controller.Instance.StartGameLoop();
    }

    public void Visibility(bool show)
    {
        gameObject.SetActive(show);    
    }
}
