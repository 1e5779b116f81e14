/*
 * Unlock popup for cat skins: CheckUnlock finds a skin that the high score now earns,
 * ShowUnlockedCats saves it as purchased and opens the popup, and closing it asks the scroll view
 * to refresh its locks. elements[0] is the popup container and elements[n] the content for cat n.
 */
using UnityEngine;

public class DisplayNewCats : MonoBehaviour{

    public GameObject[] elements;
    private int displayedCat;

    public void DisplayPopup(int cat)
    {
        // A popup that is already open blocks a new one, which is why ShowUnlockedCats closes it
        // first.
        if(!elements[0].activeInHierarchy)
        {
            elements[0].SetActive(true);
            elements[cat].SetActive(true);
            displayedCat = cat;
        }
    }

    public void ClosePopup()
    {
        Debug.Log("close popup");
        elements[0].SetActive(false);
        elements[displayedCat].SetActive(false);
        // SendMessage calls a method named CheckPurchases on the components of the object named
        // Scroll View.
        GameObject.Find("Scroll View").SendMessage("CheckPurchases");
    }

    public void ShowUnlockedCats(int unlockNext)
    {
        if (elements[0].activeInHierarchy)
        {
            Debug.Log("popup is active");
            ClosePopup();
        }
        if (unlockNext > 0)
        {                   
            Debug.Log("unlockNext>0: " + unlockNext);
            PlayerPrefs.SetInt("purchasedSkin#" + unlockNext, 1);
            DisplayPopup(unlockNext);
        }
    }

    public int CheckUnlock()
    {
        int unlockNext = 0;
        int count = AnimalPool.instance.Animals.Length - 1;

        // Walks down from the highest ID, so the final unlockNext is the lowest unpurchased ID
        // whose stackCount the high score reaches. With a high score of 30 and unbought IDs 2
        // (stack 10) and 5 (stack 25), it returns 2. A result of 0 means none, since ID 0 is never
        // checked.
        for(int i = count; i > 0; i--)
        {
            string purchasedSkin = "purchasedSkin#" + i;
            int highScore = ScoreManager.Instance.Highscore;
            int stackCount = AnimalPool.instance.GetAnimalWithID(i).stackCount;

            if (PlayerPrefs.GetInt(purchasedSkin) < 1 && highScore >= stackCount)
            {
                unlockNext = i;
            }
        }
        return unlockNext;
    }
}
