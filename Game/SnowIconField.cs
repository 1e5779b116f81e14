/*
 * Row of icons that pop in one after another and are spent from the last back to the first;
 * spending the final one asks the UI manager to show stage info. Icons are built from a prefab at
 * scale zero, so TweenIn must run before they are visible, and ResetField or ReInit rebuild the
 * row with a new count. iconCount is the index of the next icon to spend, -1 once all are gone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SnowIconField : MonoBehaviour {

    public GameObject iconPrefab;
    public Sprite imageA;
    public Sprite imageB;

    private GameObject[] children;
    /// <summary>
    /// Public so the Inspector can set the first row's size; ResetField and ReInit change it later.
    /// </summary>
    public int childCount = 3;
    private int iconCount = 2;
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
            GameObject go = (GameObject)Instantiate(iconPrefab);
            go.transform.SetParent(transform, false);
            children[i] = go;
            RectTransform rt = go.GetComponent<RectTransform>();
            // Hidden until TweenIn scales it up.
            rt.localScale = Vector3.zero;
        }

        iconCount = childCount - 1;
    }

    void SetVisibility(bool state)
    {
        foreach (GameObject go in children)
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
        image.sprite = (!valid) ? imageA : imageB;  // weirdly enough the current pattern seems backwards, but that's just how it's done
    }

    public void TweenIn() {
        for (int i = 0; i < childCount; i++)
        {
            GameObject go = children[i];
            go.transform.localScale = Vector3.zero;
            // The delay works out to 0.4 × i, giving 0, 0.4 and 0.8 seconds for three icons; the
            // coroutine below plays the sound at the moment each icon starts growing.
            float delay = 0.5f * i - 0.1f * i;
            iTween.ValueTo(go, iTween.Hash("from", 0f, "to", 1f, "onstart", "PlaySound", "onupdate", (System.Action<object>)((newVal) =>
                {
                    go.transform.localScale = new Vector3((float)newVal, (float)newVal, (float)newVal);
                }),
                "time", 0.5f,"delay",delay, "easetype", "spring"));
                StartCoroutine(PlaySound(delay));
        }       
    }

    IEnumerator PlaySound(float waitTime = 1.0f) {
        yield return new WaitForSeconds(waitTime);
        AudioPlayer.Instance.PlaySound("NewBall",1.5f);
    }

    public void CountIconDown()
    {
        // Both branches spend children[iconCount]; only the last icon, at index 0, also triggers
        // stage info, passing whether the menu is on step 1.
        if (iconCount > 0)
        {
                TweenReady(children[iconCount]);   // skip effect                
        }else {
            TweenReady(children[iconCount]);
            UIManager.Instance.ShowStageInfo(MenuManager.Instance.Step == 1);
        }
    }
    void TweenReady(GameObject icon)
    {
        SetImage(icon.GetComponent<Image>(), false);
        icon.transform.localScale = new Vector3(1, 1, 1);
        // The decrement happens here, so the count always drops together with the icon actually
        // spent.
        iconCount--;
    }

    public void ResetIcons()
    {
        // Restores every icon to imageB and sets the index back to the last icon.
        SetVisibility(true);
        iconCount = childCount - 1;

        foreach (GameObject go in children)
            go.GetComponent<Image>().transform.localScale = new Vector3(1, 1, 1);
    }

    public void AddExtraLife()
    {
        // Leaves only the first icon unspent, so the next CountIconDown is the final one.
        iconCount = 0;
        foreach (GameObject go in children)
            SetImage(go.GetComponent<Image>(), false);
        SetImage(children[iconCount].GetComponent<Image>(), true);
    }

    public void ClearChildren() {
        foreach (GameObject go in children) {
            // Destroy takes effect at the end of the frame, so the old icons still exist while
            // initElements builds the new ones.
            Destroy(go);
        }
    }

    public void ResetField(int newChildCount) {
        // Resets the old icons before the count changes; the rebuilt icons then start at scale
        // zero with iconCount = newChildCount − 1.
        ResetIcons();
        childCount = newChildCount;
        ClearChildren();
        initElements();
    }

    public void ReInit() {
        ClearChildren();
        childCount = 3;
        initElements();
    }

    public int IconCount
    {
        get { return iconCount; }
    }
}
