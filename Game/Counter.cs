/*
 * Shows an integer from 0 to 9999 as four digit images, taking each digit's sprite from a shared
 * CounterNumbers set. Writing currentValue splits the number into thousands, hundreds, tens and
 * ones and swaps the sprites, while SetAlpha fades all digits together.
 */
using UnityEngine;
using UnityEngine.UI;

public class Counter : MonoBehaviour
{
    private const int letterCount = 4;
    private static int maxCount = 9999;

    [Tooltip("Spriteset used to display the count.")]
    [SerializeField] private CounterNumbers _numberSprites;

    [SerializeField, Tooltip("Display Objects\n"
        + " Object 0 = thousands,\n"
        + " Object 1 = hundreds,\n"
        + " Object 2 = tens,\n"
        + " Object 3 = ones")]
    private Image[] _displayObjects;

    private int _currentValue = 0;
    public int currentValue
    {
        get { return _currentValue; }
        set
        {
            // Values above 9999 and writes of the same value are ignored, so the display is
            // rebuilt only on a real change.
            if (value != _currentValue && value <= maxCount)
            {
                _currentValue = value;
                UpdateDisplay();
            }
        }
    }

    private void Awake()
    {
        UpdateDisplay();
    }

    public void SetAlpha(float value)
    {
        for (int i = 0; i < _displayObjects.Length; i++)
        {
            Color c = _displayObjects[i].color;
            _displayObjects[i].color = new Color(c.r, c.g, c.b, value);
        }
    }

    public void UpdateDisplay()
    {
        // Digits come back in display order, element 0 first, so each image's sprite is looked up
        // by the digit at its own index.
        int[] displayValues = IntToDigits(currentValue);

        for (int i = 0; i < _displayObjects.Length; i++)
        {
            int value = displayValues[i];
            _displayObjects[i].sprite = _numberSprites.sprites[value];
        }
    }
    private int[] IntToDigits(int value)
    {
        int[] valuesToDisplay = new int[_displayObjects.Length];

        // Each digit is the value divided by its place and reduced mod 10; 437 gives 0, 4, 3, 7.
        // Four entries are written, so there must be at least four display objects.
        valuesToDisplay[0] = (currentValue / 1000) % 10; // Thousands
        valuesToDisplay[1] = (currentValue / 100) % 10; // Hundreds
        valuesToDisplay[2] = (currentValue / 10) % 10;  // Tens
        valuesToDisplay[3] = (currentValue / 1) % 10;   // Ones        

        return valuesToDisplay;
    }
}
