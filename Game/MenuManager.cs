/*
 * Runs the menu side of a session: at startup it caps the frame rate, logs in to the leaderboard
 * and applies the saved mute setting. NewGame and GameOver then switch the spawner, balls and
 * podest on and off. SpawnScript stays inactive from Start until NewGame enables it, after loading
 * its prefab and resetting it. GameOver disables it again after removing every pet, then posts the
 * stored highscore.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuManager : MonoBehaviour {
    
    private static MenuManager _instance;

    public GameObject AudioToggleGameObject;
    public GameObject ParticleEffectCamera;
    public RawImage ParticleEffectImage;

    [SerializeField] private BlendPanel blendPanel;
    public int Step;

    public static MenuManager Instance {
        get {
            // Awake does not set the instance, so the first access searches the scene and caches
            // the result; a null result is searched for again on the next access.
            if(_instance == null) {
                _instance = FindObjectOfType<MenuManager>();
            }
            return _instance;
        }
    }
    
    void Awake() {

        Application.targetFrameRate = 60;

        LeaderBoard.Login();

    }

    // Use this for initialization
    void Start() {
       
        InitializeAudioSettings();
		SpawnScript.Instance.gameObject.SetActive(false);

    }
    
    // Update is called once per frame
    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // On Escape, which is the Android back button, this calls moveTaskToBack(true) on the
            // current activity through JNI, which sends the app to the background instead of
            // quitting it.
            using (AndroidJavaClass AJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject AJO = AJC.GetStatic<AndroidJavaObject>("currentActivity"))
                AJO.Call<bool>("moveTaskToBack", true);
        }
    }

    void OnApplicationFocus(bool focusStatus) {
    }

    private void TriggerUnlockPopUpOrInterstitials() {

    }

   

    void InitializeAudioSettings() {
        var muted = false;
		var toggle = AudioToggleGameObject.GetComponent<Toggle>();

        //customize audio toggle based on sound mute value.
        if(PlayerPrefs.HasKey("soundMuted")) {
            // soundMuted is stored as an int, so any nonzero value reads as muted.
            muted = Convert.ToBoolean(PlayerPrefs.GetInt("soundMuted"));
            toggle.isOn = muted;

            if(muted) {
                AudioPlayer.Instance.DisableAudio();
            }
            else {
                AudioPlayer.Instance.EnableAudio();
                AudioPlayer.Instance.PlayTrack("backgroundMusic", true, 0.25f);
            }
        }
        else {
            // On the first run muted is still false, so the toggle shows sound on, 0 is saved and
            // the music starts.
            toggle.isOn = muted;
            PlayerPrefs.SetInt("soundMuted", Convert.ToInt32(muted));
            AudioPlayer.Instance.EnableAudio();
            AudioPlayer.Instance.PlayTrack("backgroundMusic", true, 0.25f);
        }
    }


    public void NewGame() {
        Step = 0;
        SpawnScript.Instance.canSpawn = true;
        SpawnScript.Instance.LoadPlayerPrefab();
        SpawnScript.Instance.Reset();
        SpawnScript.Instance.gameObject.SetActive(true);
        Podest.Instance.Reset();
        if(Controller.Instance) {
            Controller.Instance.BallController.CreateBall();
        }
    }

    public void GameOver() {

        if(Controller.Instance) {
            Controller.Instance.BallController.Reset();
        }
        CatScript.HighestCatPosition = Vector3.zero;
        SpawnScript.Instance.RemoveAllPets();
        SpawnScript.Instance.gameObject.SetActive(false);
		SpawnScript.Instance.SetAimingArrowsVisibility(false, false);

        // Posts the stored Highscore, not the Score of the game that just ended.
        LeaderBoard.PostScore(ScoreManager.Instance.Highscore);
    }

    public void TriggerUnlockPopUpAgain()
    {

    }

    public void BlendPanelVisibility(bool value, int catIndex = -1) {
        blendPanel.SetupPanel(value, catIndex);
    }

    public void SetParticelCamera(bool value) {
        ParticleEffectCamera.SetActive(value);
        ParticleEffectImage.gameObject.SetActive(value);
    }
    
}
