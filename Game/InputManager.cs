using UnityEngine;

public class InputManager : MonoBehaviour {


	private static InputManager _instance;

	public static InputManager Instance {
		get {
			return _instance;
		}
	}

	private bool _blockInputs;
	public bool BlockInputs {
		get { return _blockInputs; }
		set { _blockInputs = value; }
	}

	// Use this for initialization
	void Awake () {
		_instance = this;
	}

	
	// Update is called once per frame
	void Update() {

		// While BlockInputs is set, the back key is ignored here.
		if(BlockInputs) {
			return;
		}

		// Check if Back was pressed on this frame but not the last one
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is the Android back button. Sending the task to the back leaves the app
			// running instead of quitting it.
			using (AndroidJavaClass AJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject AJO = AJC.GetStatic<AndroidJavaObject>("currentActivity"))
				AJO.Call<bool>("moveTaskToBack", true);
		}
	}
}
