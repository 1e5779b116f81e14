/*
 * Row of three heart icons that count down lives. Start creates the hearts from a prefab under
 * this object, CountHeartDown greys them from the last toward the first with a short pulse, and
 * the reset and extra-life methods restore sprites. heartCount holds the index of the last
 * still-full heart (-1 once all are spent), and HeartCount exposes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartIconField : MonoBehaviour {

    public GameObject heartPrefab;
    public Sprite imageA;
    public Sprite imageB;

    private GameObject[] children;
    /// <summary>
    /// Every array size and reset index derives from this count of three.
    /// </summary>
    private int childCount = 3;
    private int heartCount = 2;
    private bool animated = true;

    void Start()
    {
        initElements();
    }

    void initElements()
    {
        children = new GameObject[childCount];
        for (int i = 0; i < childCount; i++)
        {
            // SetParent with false keeps the prefab's local layout values instead of preserving
            // its world position.
            GameObject go = (GameObject)Instantiate(heartPrefab);
            go.transform.SetParent(transform, false);
            children[i] = go;
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.localScale = new Vector3(1, 1, 1);            
        }

        heartCount = childCount - 1;
    }

    void SetVisibility(bool state){
        foreach(GameObject go in children)
            SetImage(go.GetComponent<Image>(), true);
            
    }

    void SetImageAlpha(Image image, float value)
    {
        Color c = image.color;
        c.a = value;
        image.color = c;
    }

    void SetImage(Image image, bool valid)
    {
        // Full hearts get imageA at full alpha; spent ones get imageB at half alpha.
        image.sprite = (valid) ? imageA : imageB;
        SetImageAlpha(image, (valid) ? 1.0f : 0.5f);
    }

    public void CountHeartDown()
    {
        // The index goes 2, 1, 0 and then -1, after which further calls do nothing.
        if (heartCount >= 0)
        {
            // The index is spent at once, so another call during the quarter-second tween takes
            // the next heart.
            GameObject heart = children[heartCount--];
            if (animated)
            {
                // The scale pulses up to 1.15 and then TweenReady greys the heart and resets its
                // scale.
                iTween.ValueTo(heart, iTween.Hash("from", 1, "to", 1.15f, "onupdate", (System.Action<object>)((newVal) =>
                {
                    heart.transform.localScale = new Vector3((float)newVal, (float)newVal, (float)newVal);
                }),
                     "oncomplete", "TweenReady",
                    "oncompleteparams", heart,
                    "onCompleteTarget", gameObject,
                     "time", 0.25f, "easetype", "spring"));

            }else
            { 
                TweenReady(heart);   // skip effect                
            }
        }
    }
    /// <summary>
    /// Runs as the tween's completion callback, called by name on this object with the heart as its
    /// parameter, or directly when animation is off. It shows the spent sprite and restores scale 1
    /// after the pulse.
    /// </summary>
    void TweenReady(GameObject heart)
    {
        SetImage(heart.GetComponent<Image>(), false);
        heart.transform.localScale = new Vector3(1, 1, 1);
    }

    public void ResetHeartIcons()
    {
        SetVisibility(true);
        // Back to index 2, so the next CountHeartDown spends the last heart again.
        heartCount = childCount - 1;

        foreach (GameObject go in children)
            go.GetComponent<Image>().transform.localScale = new Vector3(1, 1, 1);
    }

    public void AddExtraLife()
    {
        // Leaves exactly one full heart, the first, with heartCount 0, so one more CountHeartDown
        // empties the row.
        heartCount = 0;
        foreach (GameObject go in children)
            SetImage(go.GetComponent<Image>(), false);
        SetImage(children[heartCount].GetComponent<Image>(), true);        
    }

    public int HeartCount {
        get { return heartCount; }
    }
}
