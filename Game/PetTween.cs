/*
 * Fades and slides UI groups with iTween.ValueTo when switching between menu and game. TweenMenu
 * fades groups 1–3 in and slides two pivots, and TweenGame reverses the fades. The smaller methods
 * fade a single group. Array indices are fixed, so CanvasGroups needs at least four entries and
 * RectTransforms at least two. In both TweenMenu and TweenGame, one quarter-length fade calls
 * TweenReady when it completes, which reports the change as finished.
 */
using UnityEngine;

public class PetTween : MonoBehaviour {

	/// <summary>
	/// A full transition lasts 0.57 s; the fades that report completion and the single-group fades
	/// take a quarter of that, about 0.14 s.
	/// </summary>
	private const float _animationTime = 0.57f;

	public CanvasGroup[] CanvasGroups;
	public RectTransform[] RectTransforms;
	
	public void TweenMenu(bool tweenScores = false)
	{
		// Group 0 fades out only if tweenScores is set and the group is fully visible; otherwise
		// it snaps to 0. This fade names no time or ease, so iTween's defaults apply.
		if (tweenScores && CanvasGroups[0].alpha == 1)
			iTween.ValueTo (gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", (System.Action<object>)((newVal) => 
			{
				CanvasGroups[0].alpha = (float)newVal;
			})));
		else
			CanvasGroups[0].alpha = 0;
		
		// When this fade completes it calls TweenReady, so the change is reported after a quarter
		// of the animation while the other tweens are still running.
		iTween.ValueTo (gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[1].alpha = (float)newVal;
		}), "oncomplete", "TweenReady", "time", _animationTime / 4, "easetype", "linear"));
		
		iTween.ValueTo (gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[2].alpha = (float)newVal;
		}), "time", _animationTime, "easetype", "linear"));
		
		iTween.ValueTo (gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[3].alpha = (float)newVal;
		}), "time", _animationTime, "easetype", "linear"));
	
		// Rect 0's pivot y goes from 0 to 1 while rect 1's goes from 1 to 0, over the full
		// duration.
		iTween.ValueTo (gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", (System.Action<object>)((newVal) => 
		{
			RectTransforms[0].pivot = new Vector2(RectTransforms[0].pivot.x , (float)newVal); 
		}), "time", _animationTime, "easetype", "linear"));
		
		iTween.ValueTo (gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", (System.Action<object>)((newVal) =>
		{						
			RectTransforms[1].pivot = new Vector2(RectTransforms[0].pivot.x , (float)newVal);
		}), "time", _animationTime, "easetype", "linear"));
		
		// All four groups stop taking input at once, before the fades finish; EnableCanvasGroups
		// turns input back on.
		CanvasGroups[0].interactable = false; 
		CanvasGroups[1].interactable = false;
		CanvasGroups[2].interactable = false;
		CanvasGroups[3].interactable = false;
	}
	
	public void TweenGame()
	{				
		// Group 0 fades in and reports TweenReady after a quarter, while groups 1–3 fade out over
		// the full time; pivots and interactivity are left as they are.
		iTween.ValueTo (gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", (System.Action<object>)((newVal) =>
		{						
			CanvasGroups[0].alpha = (float)newVal;
		}), "oncomplete", "TweenReady", "time", _animationTime / 4, "easetype", "linear"));
		
		iTween.ValueTo (gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[1].alpha = (float)newVal;
		}), "time", _animationTime, "easetype", "linear"));
		
		iTween.ValueTo (gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[2].alpha = (float)newVal;
		}), "time", _animationTime, "easetype", "linear"));
		
		iTween.ValueTo (gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[3].alpha = (float)newVal;
		}), "time", _animationTime, "easetype", "linear"));
	}

	public void TweenBackground(bool tweenIn = true)
	{
		// tweenIn true fades group 1 from 0 to 1, and false fades it from 1 to 0.
		float from = tweenIn ? 0 : 1;
		float to = tweenIn ? 1 : 0;

		iTween.ValueTo (gameObject, iTween.Hash("from", from, "to", to, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[1].alpha = (float)newVal;
		}), "time", _animationTime / 4, "easetype", "linear"));
	}	

	public void TweenInGameScore(bool tweenIn = true)
	{
		// This is inverted relative to TweenBackground: tweenIn true fades group 0 out, from 1 to
		// 0.
		float from = tweenIn ? 1 : 0;
		float to = tweenIn ? 0 : 1;
		
		iTween.ValueTo (gameObject, iTween.Hash("from", from, "to", to, "onupdate", (System.Action<object>)((newVal) => 
		{
			CanvasGroups[0].alpha = (float)newVal;
		}), "time", _animationTime / 4, "easetype", "linear"));
	}	
	
	/// <summary>
	/// Sets interactable on every group and also shows or hides group 3's GameObject.
	/// </summary>
	public void EnableCanvasGroups(bool value)
	{
		foreach (CanvasGroup canvasGroup in CanvasGroups)
		{
			canvasGroup.interactable = value;
		}
		
		CanvasGroups[3].gameObject.SetActive(value);
	}
	
	/// <summary>
	/// Called by name through iTween's oncomplete. A Controller in the scene takes priority;
	/// otherwise a UIManager must sit on this same GameObject.
	/// </summary>
	private void TweenReady()
	{		
		if(Controller.Instance)
			Controller.Instance.UIController.CompleteChange();

		else
			GetComponent<UIManager>().AnimationComplete();
	}
}
