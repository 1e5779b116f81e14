/*
 * Drives a Counter as a 60-second countdown: StartCounter shows and fills it, Update subtracts
 * frame time and writes the rounded seconds, and StopCounter hides it and tells the UI manager to
 * hide stage info once time runs out. In the last seconds, a coroutine toggles the counter's
 * CanvasGroup alpha to make it blink.
 */
using UnityEngine;
using System.Collections;

public class GameCounter : MonoBehaviour {

    private const int timeMax = 60;

    public Counter counter;
    public bool isRunning = false;

    private float timeLeft;
    private CanvasGroup uiElement;
    private int nAlpha = 0;
    private bool isBlink;

    // Use this for initialization
    void Start () {
        uiElement = counter.GetComponent<CanvasGroup>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!isRunning) return;
        timeLeft -= Time.deltaTime;        
        if (timeLeft >= 0.0f)
        {
            // Because of rounding, the display reads 3 from just under 3.5 down to 2.5 seconds
            // left, so blinking starts about 3.5 seconds before the end.
            counter.currentValue = Mathf.RoundToInt(timeLeft);
            if(counter.currentValue <= 3 && !isBlink)
            {
                StartCoroutine(blinkOut());
            }
        }else if(timeLeft < 0.0f)
        {
            StopCounter();
        }
	}

    public void StartCounter()
    {
        uiElement.alpha = 1.0f;
        timeLeft = timeMax;
        counter.currentValue = timeMax;
        isRunning = true;
        nAlpha = 0;
        isBlink = false;
    }

    public void StopCounter()
    {
        isRunning = false;   
        uiElement.alpha = 0.0f;  
        UIManager.Instance.ShowStageInfo(false);        
    }

    public IEnumerator blinkOut(float waitTime = 0.4f){
        isBlink = true;
        uiElement.alpha = nAlpha;
        nAlpha = (nAlpha == 0 ? 1 : 0);
        yield return new WaitForSeconds(waitTime);
        isBlink = false;
    }
}
