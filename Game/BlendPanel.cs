using UnityEngine;

/// <summary>
/// A panel blended over the menu, optionally with one cat on it. A catIndex of -1 shows the panel
/// with no cat.
/// </summary>
public class BlendPanel : MonoBehaviour {

    public GameObject[] cats;

    public void SetupPanel(bool show, int catIndex)
    {
        gameObject.SetActive(show);

        if (cats == null) {
            return;
        }

        // Only the chosen cat is shown, and none while the panel is hidden.
        for (int i = 0; i < cats.Length; i++) {
            cats[i].SetActive(show && i == catIndex);
        }
    }
}
