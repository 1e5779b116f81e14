/*
 * Shows a row of step icons that spring in one after another, then switches them to imageB one at
 * a time. TweenIn scales up three icons in step 0 or one icon in later steps. A sound coroutine
 * runs per icon and counts plays, and when the count matches, TweenInReady asks UIController to
 * start the step timer. CountIcon walks _iconCount down from the last shown icon; once it passes
 * zero it asks UIController to rerun the icon intro and calls Reset. Awake caches the child Images
 * and hides the object, and UIController calls Visibility before TweenIn because coroutines cannot
 * start on an inactive object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameStepIcons : MonoBehaviour {
    public Sprite imageA;
    public Sprite imageB;

    /// <summary>
    /// Holds the Image of each child transform in hierarchy order. Indices up to 2 are used, so
    /// step 0 needs at least three children.
    /// </summary>
    private Image[] _children;
    private int _playCounter;
    /// <summary>
    /// Index of the next icon CountIcon marks. Reset sets it to 2 in step 0 and to 0 otherwise, and
    /// -1 means every shown icon is used.
    /// </summary>
    private int _iconCount = 2;
    private BarLayout _layout = BarLayout.Width;

    #region MonoBehavior
    // Use this for initialization
    void Awake()
    {
        initElements();
        gameObject.SetActive(false);
    }
    #endregion

    private void initElements()
    {
        _children = new Image[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            _children[i] = transform.GetChild(i).GetComponent<Image>();
        }

        _layout = BarLayout.Width;
    }

    private void SetLayoutMode()
    {
        int c = 0;
        foreach (Image icon in _children)
        {
            SetImage(icon, true);

            // Width shows only the first icon, at x 14. The other layout shows every icon spaced
            // 36 units apart, e.g. at x 0, 36 and 72 for three icons.
            if (_layout == BarLayout.Width)
            {
                if (c == 0)
                {
                    icon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(14f, 0f, 0f);
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }
            else
            {
                icon.gameObject.SetActive(true);
                icon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(c * 36, 0f, 0f);
            }

            c++;
        }
    }

    private void SetImage(Image image, bool valid)
    {
        image.sprite = (valid) ? imageA : imageB;
    }

    public void TweenIn()
    {
        _playCounter = 0;
        int length = GameConfig.GameStep == 0 ? 3 : 1;

        for (int i = 0; i < length; i++)
        {
            GameObject icon = _children[i].gameObject;
            icon.transform.localScale = Vector3.zero;
            // Equals 0.4 * i, so three icons start at 0, 0.4 and 0.8 seconds, and each grows over
            // 0.5 seconds.
            float delay = 0.5f * i - 0.1f * i;

            iTween.ValueTo(
                icon,
                iTween.Hash(
                    "from", 0.0f,
                    "to", 1.0f,
                    "onstart", "PlaySound",
                    "onupdate", (System.Action<object>)((newVal) =>
                    {
                        icon.transform.localScale = new Vector3((float)newVal, (float)newVal, (float)newVal);
                    }),
                    "oncomplete", "TweenInReady",
                    "time", 0.5f,
                    "delay", delay,
                    "easetype", "spring"
                )
            );

            StartCoroutine(PlaySound(delay));
        }
    }

    private IEnumerator PlaySound(float waitTime = 1f)
    {
        yield return new WaitForSeconds(waitTime);
        AudioPlayer.Instance.PlaySound("NewBall", 1.5f);

        _playCounter++;
        int length = GameConfig.GameStep == 0 ? 3 : 1;
        // Only the last expected sound triggers TweenInReady; _playCounter is cleared at the start
        // of TweenIn and in Reset.
        if (_playCounter == length)
        {
            TweenInReady();
        }
    }

    private void TweenInReady()
    {
        Controller.Instance.UIController.StartTweenInStepTimer();
    }

    public void CountIcon()
    {
        if (GameConfig.GameStep == 0)
        {
            ChangeIcon(_children[_iconCount].gameObject);
        }
        else
        {
            ChangeIcon(_children[0].gameObject);
        }
    }

    private void ChangeIcon(GameObject icon)
    {
        SetImage(icon.GetComponent<Image>(), false);
        icon.transform.localScale = new Vector3(1f, 1f, 1f);
        _iconCount--;

        if (_iconCount == -1)
        {
            Controller.Instance.UIController.StartTweenInStepIcons();
            Reset();
        }
    }

    public void Visibility(bool show)
    {
        gameObject.SetActive(show);
    }

    public void Reset()
    {
        _iconCount = GameConfig.GameStep == 0 ? 2 : 0;
        _playCounter = 0;

        foreach (Image icon in _children)
        {
            SetImage(icon, true);
        }
    }

    public BarLayout Layout
    {
        get { return _layout; }
        set {
            _layout = value;
            SetLayoutMode();
        }
    }
}
