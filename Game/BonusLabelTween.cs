using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N" label over a scoring pet or ball. It rises and fades out, then removes itself.
/// </summary>
public class BonusLabelTween : MonoBehaviour {

    private const float TWEEN_TIME = 1.0f;

    public float RiseDistance = 0.5f;

    private Text _label;
    private Vector3 _startPosition;

    private Text Label
    {
        get {
            if (_label == null) {
                _label = GetComponentInChildren<Text>();
            }
            return _label;
        }
    }

    /// <summary>
    /// Puts the label's canvas on the target, upright whatever the target's tilt.
    /// </summary>
    public void SetCanvasParent(Transform parent)
    {
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }

    public void SetLabel(int value)
    {
        Label.text = "+" + value;
    }

    public void StartTween()
    {
        _startPosition = transform.position;

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "onupdate", (System.Action<object>)((newVal) =>
            {
                UpdateTween((float)newVal);
            }),
            "oncomplete", "TweenComplete",
            "time", TWEEN_TIME,
            "easetype", "linear"
        ));
    }

    /// <summary>
    /// At t from 0 to 1 the label climbs RiseDistance above its start and fades to transparent.
    /// </summary>
    private void UpdateTween(float t)
    {
        transform.position = new Vector3(_startPosition.x, _startPosition.y + RiseDistance * t, _startPosition.z);

        Color c = Label.color;
        Label.color = new Color(c.r, c.g, c.b, 1f - t);
    }

    private void TweenComplete()
    {
        Destroy(gameObject);
    }
}
