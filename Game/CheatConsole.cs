/*
 * Debug panel whose public methods clear saved PlayerPrefs values (skins, high score, ad purchase,
 * achievements) and trigger test ads, while Update prints the UI manager's current state into a
 * text field each frame. Rewarded ads go through ShowAd, and only a finished video reaches the
 * achievement check in HandleShowResult.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class CheatConsole : MonoBehaviour {
    
    public Text log;
    public bool show = true;
    
    void Awake () {
		// Destroys the whole GameObject, not just this component, so setting show to false removes
		// the panel before Update ever runs.
		if (!show) Destroy(this.gameObject);
	}
	
	void Update () {
	    if(log) log.text = "" + UIManager.Instance.CurrentState;
	}

    public void ResetSkins()
    {
        // Clears skin keys 1 through 11 and selects player 0; skins numbered above 11 keep their
        // purchase state.
        for (int i = 1; i <= 11; i++)
        {
            PlayerPrefs.SetInt("purchasedSkin#" + i, 0);
        }
        PlayerPrefs.SetInt("player", 0);
    }

    public void ResetHighScore()
    {
        PlayerPrefs.SetInt("Highscore", 0);
    }

    public void ResetAds()
    {
        PlayerPrefs.SetInt("noAdsPurchased", 0);
        // Found by name, so the button's image and click handling come back only if an active
        // object called NoAdsButton exists in the scene.
        GameObject button = GameObject.Find("NoAdsButton");
        if(button)
        {
            button.GetComponent<Image>().enabled = true;
            button.GetComponent<Button>().enabled = true;
        }
    }

    public void ResetAchievments()
    {
        PlayerPrefs.SetInt("Highscore", 0);
        LeaderBoard.ResetAchievment();
    }

    public void ShowInterstitial()
    {
        AdmobHelper.ShowInterstitial();
    }

    public void ShowReward()
    {
        ShowAd("rewardedVideo");
    }

    public void ShowAd(string zone = "rewardedVideo")
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        // If the zone is not ready, nothing is shown and HandleShowResult is never called, so no
        // reward follows.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
   }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                Controller.Instance.Achievements.CheckVideoAchievement();
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                break;
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                break;
        }
    }
}
