using UnityEngine;

using CrossPromo;

public class CrossPromoExample : MonoBehaviour {	//some example on how non-iOS apps might (not) call it
	private bool crosspromoFullscreen = false;

	void Start () {
		Options options = new Options();
		options.id = "IOS3004";	//test case for non-cn apps
		//custom platform input
		options.platform = PlatformID.ios;
		// These assignments override the iOS platform and id above, so Init receives google and
		// gp3004.
		options.platform = PlatformID.google;
		options.id = "gp3004";
		options.language = "en";
		options.parentalMode = false;
		options.textStartButton = "More Games";
		options.textTitleBanner = "More Games from Renvefen";
		options.textParentPopup = "Dear parents,Hold down...";
		options.textParentButton = "continue";
		// 60 * 5 = 300 seconds between refreshes.
		options.refreshInterval = 60.0f * 5f;
		options.requestFocusCallback = OnRequestLock; //locks native input for non-renvefen-only interaction
		options.releaseFocusCallback = OnReleaseLock; //unlock native input...
		options.onButtonClickCallback = OnButtonTapped; //reset native idle mechanics
		options.urlFacebookBrowser = "https://www.facebook.com/pages/RenvefenMobile";
		options.urlFacebookApp = "fb://profile/000000000000000";
		// Kept under persistentDataPath so the save survives app updates.
		options.pathSaveFile = Application.persistentDataPath + "/crosspromo.sav";
		CrossPromo.CrossPromo.Init(options);
		CrossPromo.CrossPromo.SetState(State.start);	//initially show button (all else in ui)
	}
	

	public void OnRequestLock(StandardDelegate _callback){//call back and crosspromo-full-mode
		// The callback runs before the fullscreen flag is set.
		_callback();
		crosspromoFullscreen = true;
	}
	
	public void OnReleaseLock(){//called with back button, just unlock crosspromo
		crosspromoFullscreen = false;
	}
	
	public void OnButtonTapped(){//called each time any button of the ui are clicked, start a new tts session
	}
}
