/*
 * Parental confirmation popup: Show stores a target link and resets the countdown, OnDown and OnUp
 * start and cancel a press-and-hold, and Update opens the link after five held seconds, falling
 * back to CrossPromo.OnFacebook when the link is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromo{
	public class CrossPromoPopup : MonoBehaviour {
		private const float timerLength = 5f;
		public Text textParentPopup = null;
		public Text textParentButton = null;
		public Text textCounter = null;

		private string link;
		private float counter = 0f;
		private bool down = false;

		void Update () {
			if(down){
				SetTime(counter + Time.deltaTime);
			}
			if(counter >= timerLength){
				if(string.IsNullOrEmpty(link)){
					CrossPromo.OnFacebook();
				}else{
					Application.OpenURL(link);
				}
				gameObject.SetActive(false);
				down = false;
			}
		}
		
		public void Init(Options _options){
			textParentPopup.text = _options.textParentPopup;
			textParentButton.text = _options.textParentButton;
		}

		public void Show(string _link){
			SetTime (0f);
			gameObject.SetActive(true);
			link = _link;
			down = false;
		}

		public void OnDown(){
			down = true;
		}

		public void OnUp(){
			down = false;
			SetTime(0f);
		}

		public void SetTime(float _time){
			// The upper clamp of 5.1 keeps the displayed count at 0 once time is up; for example,
			// a counter of 1.2 shows ceil(3.8) = 4.
			counter = Mathf.Clamp(_time, 0f, timerLength + 0.1f);
			textCounter.text = Mathf.CeilToInt(timerLength - counter).ToString();
		}

		public void Close(){
			gameObject.SetActive(false);
		}

		public bool IsActive(){
			return gameObject.activeSelf;
		}
	}
}
