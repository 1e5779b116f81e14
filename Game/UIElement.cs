/*
 * Wraps the GameObject's Animator, exposing its Blend bool parameter; the state checks compare the
 * first layer's current state with stateName.
 */
using UnityEngine;

public class UIElement : MonoBehaviour
{
	private Animator animator;
	private CanvasGroup canvasGroup;
	public string stateName;

	/// <summary>
	/// Reads and writes the Animator's Blend parameter, so it works only after Start has cached the
	/// Animator.
	/// </summary>
	public bool PlayBlendAnimation
	{
		get
		{
			return this.animator.GetBool ("Blend");
		}
		set
		{
			this.animator.SetBool ("Blend", value);
		}
	}

	public void Start ()
	{
		this.animator = GetComponent<Animator> ();
	}

	private bool AnimatorIsRunning ()
	{
		return this.animator.GetCurrentAnimatorStateInfo (0).length > this.animator.GetCurrentAnimatorStateInfo (0).normalizedTime;
	}

	private bool AnimatorIsPlaying ()
	{
		return this.AnimatorIsRunning () && this.animator.GetCurrentAnimatorStateInfo (0).IsName (this.stateName);
	}

	public void Update ()
	{
	}
}
