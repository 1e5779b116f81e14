/*
 * Single-digit countdown image: each UpdateDisplay call lowers the value by one and then shows the
 * sprite for the new value, stopping at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CounterSingle : MonoBehaviour {
    [SerializeField] private CounterNumbers numberSprites;
    [SerializeField] private Image displayObject;

    private int _currentValue = 5;
    public int currentValue
    {
        get { return _currentValue; }
        set { _currentValue = value; }
    }

    private void Awake()
    {
        UpdateDisplay();
    }

    public void SetAlpha(float value)
    {
        Color c = displayObject.color;
        displayObject.color = new Color(c.r, c.g, c.b, value);
    }

    public void UpdateDisplay()
    {
        // The decrement comes before the lookup, so the starting value 5 shows sprite 4 on Awake;
        // at 0 nothing changes.
        if (_currentValue > 0)
        {
            --_currentValue;
            displayObject.sprite = numberSprites.sprites[currentValue];
        }
    }
}
