/*
 * Horizontal cat picker: cats sit 80 units apart on a content strip, the cat nearest the screen
 * centre is scaled up and saved as the selected player, and when dragging stops the strip eases
 * back to centre that player. Player numbers run one below list positions, so cats[p + 1] is
 * player p and cats[0] is player -1. sortCats is a reordered copy used only for layout, where
 * newly purchased cats move to the third slot, so CheckPurchases must run after CreateStackList,
 * as Start orders them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SliderBehaviour : MonoBehaviour {

    private const float SIZE_MIN = 0.5f;
    private const float SIZE_MAX = 1.0f;
    private const float CAT_DISTANCE = 80.0f;

	public RectTransform content;
	public List<RectTransform> cats;
	public GameObject restoreButton;

    [SerializeField] private AudioClip sliderSoundLeft;
    [SerializeField] private AudioClip sliderSoundRigth;

    private int currentPlayer = 0;
    private AudioSource source;
	private bool isDragged = true;

    /// <summary>
    /// Layout order of the cats; each entry's playerID is its index in cats, not the player number.
    /// </summary>
    private List<StackSort> sortCats;

    private void Awake()
    {
        source = gameObject.GetComponent<AudioSource>();
        currentPlayer = PlayerPrefs.HasKey("player") ? PlayerPrefs.GetInt("player") : -1; // defaults to first cat
    }

    void Start () {

        CreateStackList();                      // create list 

        CheckPurchases();                       // disable all buttons of cats not purchased

        SetContainerPosition(currentPlayer);    // move slider to selected cat        

        InitializeRestoreButton();
    }

    private void CreateStackList()
    {
        sortCats = new List<StackSort>(cats.Count);
        for (int i = 0; i < cats.Count; i++)
        {
            sortCats.Add(new StackSort { playerID = i, rect = cats[i] });
        }
    }

    void Update () {
		// When ToggleDrag sets isDragged to false, every frame eases the strip toward the saved
		// player until SlideToElement sets it back to true; the play and reward states suspend
		// this.
		if(!isDragged && !DisableDrag())
			SlideToElement(PlayerPrefs.GetInt("player"));
	}

	void ScaleThis(){
        // set width of the objects
        content.sizeDelta = new Vector2((cats.Count - 1) * CAT_DISTANCE + Screen.width, content.sizeDelta.y);
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, gameObject.GetComponent<RectTransform>().sizeDelta.y);
        int i = cats.Count;
		float y = cats[0].localPosition.y;
		for (; i > 0; i--)
		{
            // Positions follow sortCats order: slot k sits at k × 80 plus half the screen width,
            // for example 780 for slot 3 on a 1080 screen, so a purchased cat moved to slot 2
            // appears third.
            Vector3 pos = new Vector3(((i - 1) * CAT_DISTANCE) + Screen.width / 2, y);
            sortCats[i-1].rect.localPosition = pos;
        }

        // Scaling is delayed 0.1 seconds so that it measures the new positions.
        Invoke("ScaleCats", 0.1f);
	}

	public void ToggleDrag(bool toggle)
	{
		isDragged = toggle;
	}

    private void ScaleCats()
    {
        int i = cats.Count;
        float value = 0.0f;
        for (; i > 0; i--)
        {
            float distance = Mathf.Abs(cats[i - 1].position.x - (Screen.width / 2));
            if (distance < 50.0f) distance = 0.0f;
            // Scale falls off with distance from the screen centre, measured against half the
            // screen width. On a 1080 screen, a cat 400 away gets 1.1 − 400/540 ≈ 0.36, while
            // anything within 50 counts as centred and gets 1.1.
            value = 1.1f - distance / (Screen.width / 2);
            // Values below 0.5 are clamped up. Above 1.0 (under 54 units from centre on a 1080
            // screen), the cat becomes the player: a left or right sound plays by direction, the
            // choice is saved, and the scale is capped.
            if (value < SIZE_MIN) value = SIZE_MIN;
            else if (value > SIZE_MAX && currentPlayer != (i - 2))
            {
                if (i - 2 > currentPlayer)
                    source.clip = sliderSoundRigth;
                else
                    source.clip = sliderSoundLeft;
                source.Play();
                currentPlayer = i - 2;
                Debug.Log("set player = " + currentPlayer);
                PlayerPrefs.SetInt("player",currentPlayer);

                value = SIZE_MAX;
            }

            cats[i - 1].localScale = new Vector3(value, value, value);
        }
    }

    public void CheckPurchases()
    {
        int i, itemIndex;
        // Starts at 2 because cats[0] and cats[1] are players -1 and 0, which have no lock;
        // cats[i] matches skin i − 1.
        for (i = 2; i < cats.Count; i++)
        {
            // Looks up where this cat now sits in the layout order, which earlier purchases may
            // have shifted.
            itemIndex = GetSortItemIndex(i);
            if (PlayerPrefs.GetInt("purchasedSkin#" + (i - 1)) == 0)     // if not purchased
            {
                cats[i].GetComponent<UnityEngine.UI.Button>().enabled = true;     // enable buy button "beneath" lock.
            }else if (PlayerPrefs.GetInt("purchasedSkin#" + (i - 1)) == 1 && !sortCats[itemIndex].purchased)
            {
                RemoveLock(i - 1);                           // remove lock
                sortCats[itemIndex].purchased = true;        // set purchased to true
                SwapListItem(itemIndex);                     // move item within list
            }
        }
        // Layout and scaling are skipped in the play and reward states.
        if(!DisableDrag())
            ScaleThis();
    }

    /// <summary>
    /// Linear search by playerID, returning -1 if the cat is absent.
    /// </summary>
    private int GetSortItemIndex(int index)
    {
        int i = 0;
        foreach (StackSort sort in sortCats)
        {
            if (sort.playerID == index)
                return i;
            i++;
        }
        return -1;
    }

    private void SwapListItem(int swapIndex)
    {
        // Insert shifts the moved item one place right, so the old copy is removed at swapIndex +
        // 1: [0,1,2,3,4,5] with swapIndex 4 becomes [0,1,4,2,3,5]. This relies on swapIndex being
        // 2 or more, which holds because cats below index 2 are never moved.
        sortCats.Insert(2, sortCats[swapIndex]);
        sortCats.RemoveAt(swapIndex + 1);
    }

    private void RemoveLock(int i)
    {
        // The lock image is found by name from the skin number, for example Lock (3) for cats[4].
        GameObject.Find("Lock (" + i + ")").gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
    }

    private void SlideToElement(int i)
    {
        int itemIndex = PlayerPrefs.GetInt("player", -1);
        // Offset by one to match the -1 based player numbering used in ScaleCats (a missing key is
        // -1, the first cat, as in Awake); the argument is ignored.
        float endPos = -cats[itemIndex+1].anchoredPosition.x;                 // set selected cat to x in middle of screen        
        // Each frame covers deltaTime × 2 of the remaining gap, about 3% at 60 frames per second,
        // so the movement slows as it nears the target.
        float value = Mathf.Lerp(content.anchoredPosition.x, endPos, Time.deltaTime * 2.0f);
        // Within 0.1 units, the strip stops where it is and isDragged turns true, which ends the
        // per-frame sliding in Update.
        if (System.Math.Abs(content.anchoredPosition.x - endPos) < 0.1f)
        {
            isDragged = true;
            value = content.anchoredPosition.x;
        }
        content.anchoredPosition = new Vector2(value, content.anchoredPosition.y);
    }

    private void SetContainerPosition(int itemIndex)
    {        
        // Jumps straight there without easing, using the same cats[p + 1] offset as
        // SlideToElement.
        content.localPosition = new Vector2(-cats[itemIndex+1].anchoredPosition.x, content.localPosition.y);  // offset position to selected cat
    }

    private void InitializeRestoreButton() {
        restoreButton.SetActive(false);
    }

    private bool DisableDrag()
    {        
        return UIManager.Instance.CurrentState == "play" || UIManager.Instance.CurrentState == "reward";
    }
}

/// <summary>
/// Layout record pairing a cat's index in cats with its rect, plus whether its purchase has already
/// been applied, so CheckPurchases moves it only once.
/// </summary>
[System.Serializable]
public class StackSort
{
    public int playerID = 0;
    public RectTransform rect;
    public bool purchased = false;
}
