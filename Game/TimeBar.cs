/*
 * Two-image fill bar for the round timer, driven through Image.fillAmount on this object's first
 * two children. TweenValue animates both in with a sound, and StopCounter uses the spawner's pet
 * count to decide what the UI shows when time is up.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeBar : MonoBehaviour {
    private const int timeMax = 60;

    public bool isRunning = true;

    private float timeLeft;
    private CanvasGroup uiElement;
    private int nAlpha = 0;
    private bool isBlink;

    private Image bar;
    private Image barImage;
    private float sizeCount;

    // Use this for initialization
    void Start () {
        
        // Child order matters: index 0 becomes bar and index 1 becomes barImage.
        bar = transform.GetChild(0).GetComponent<Image>();
        barImage = transform.GetChild(1).GetComponent<Image>();
        StartCounter();
    }
	
	// Update is called once per frame
	void Update () {
        
	}

    public void TweenValue() {
        // The second image fills in half a second. The main bar is emptied first, then fills over
        // two seconds after a one-second delay, and the sound is timed to that delay.
        iTween.ValueTo(barImage.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", (System.Action<object>)((newVal) =>
        {
            barImage.fillAmount = (float)newVal;
        }),
          "time", 0.5f, "easetype", "spring"));
        bar.fillAmount = 0;
        iTween.ValueTo(bar.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", (System.Action<object>)((newVal) =>
            {
                bar.fillAmount = (float)newVal;
            }),
            "time", 2f, "delay", 1f, "easetype", "spring"));

        Invoke("PlaySound", 1f);
    }

    void PlaySound() {
        AudioPlayer.Instance.PlaySound("NewTime",1.0f);
    }

    public void StartCounter()
    {

        timeLeft = timeMax;        
        bar.fillAmount = 1f;
        isRunning = true;
        nAlpha = 0;
    }

    public void StopCounter()
    {
        Debug.Log("Stop Counter ++  " + UIManager.Instance.currentState);
        // Acts only on the first call after a start; isRunning is cleared at the end either way,
        // so later calls do nothing until StartCounter runs again.
        if (isRunning)
        {            
            if (SpawnScript.Instance.PetCount == 1)         // when not enough animals display game over
            {
                UIManager.Instance.SetState("over",false);
            }else if (SpawnScript.Instance.PetCount > 0)    //otherwise if timer is out because of pet loss just end the game now.
            {
                // With more than one pet left, stage info is shown if tempCount rose past its last
                // recorded value and the menu step is 1 or less; otherwise the reward state is
                // entered. A pet count of 0 or less leaves the UI untouched.
                if(SpawnScript.Instance.tempCount > SpawnScript.Instance.lastTempCount && MenuManager.Instance.Step <= 1)
                {
                    UIManager.Instance.ShowStageInfo(true);
                }else {
                    UIManager.Instance.SetState("reward", false);
                }                
            }
        }
        isRunning = false;
    }

    public void SetSize(int barWidth = 50)
    {
        RectTransform rt = bar.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(barWidth, rt.sizeDelta.y);
        // Both widths are set and both heights are taken from bar; the bars are then emptied until
        // TweenValue or StartCounter fills them.
        barImage.GetComponent<RectTransform>().sizeDelta = new Vector2(barWidth, rt.sizeDelta.y);

        bar.fillAmount = 0f;
        barImage.fillAmount = 0f;
    }

    public void HideBars(){
        bar.fillAmount = 0f;
        barImage.fillAmount = 0f;
    }

}
