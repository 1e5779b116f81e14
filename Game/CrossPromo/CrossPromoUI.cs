using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

namespace CrossPromo
{
	//general settings
	public class uiBanner{
		/// <summary>
		/// path is the saved file. loaded tells whether a sprite has been made from it since the
		/// last unload.
		/// </summary>
		public string name;
		public GameObject obj;
		public CrossPromoBanner banner;
		public string path;
		public string link;
		public bool loaded;

		public uiBanner(string _name, string _link, string _path){
			name = _name;
			link = _link;
			path = _path;
		}
	}

	public class CrossPromoUI : MonoBehaviour {//init & handle ui (dumb)
		private const float timeFadeStartButton = 0.5f;

		public Text textStartButton = null;
		public Text textTitleBanner = null;
		public Text textNewCounter = null;
		public GameObject objStartButton = null;
		public GameObject objBanners = null;
		public GameObject objNewCounter = null;
		public CrossPromoPopup popup = null;
		public GameObject objBtnFacebook = null;
		public GameObject objBtnExit = null;
		public Transform bannerGroup = null;
		public GameObject bannerPrefab = null;

		private State state;
		private string selectedLink;
		private float counterStartButton = 0f;
		private Vector3 posStartButton;
		private Options options;
		private List<uiBanner> banners = new List<uiBanner>();
		
		/// <summary>
		/// Starts hidden. Leaving a state other than full does not unload anything.
		/// </summary>
		public void Init(Options _options){	//take the options and texts, start hidden
			options = _options;
			textStartButton.text = options.textStartButton;
			textTitleBanner.text = options.textTitleBanner;
			popup.Init(options);
			popup.gameObject.SetActive(false);
			objNewCounter.SetActive(false);
			SetState(State.hide);
		}

		/// <summary>
		/// Returns false and creates nothing while the file is not on disk yet. The sibling index
		/// follows the list line, so the display order follows the list.
		/// </summary>
		public bool AddBanner(string _name, string _link, string _path, int _index){
			if(!File.Exists(_path)){
				return false;
			}
			uiBanner newBanner = new uiBanner(_name, _link, _path);
			newBanner.obj = Instantiate(bannerPrefab) as GameObject;
			newBanner.banner = newBanner.obj.GetComponent<CrossPromoBanner>();
			newBanner.banner.link = _link;
			newBanner.obj.SetActive(true);
			newBanner.obj.transform.SetParent(bannerGroup, false);
			newBanner.obj.name = _name;
			newBanner.obj.transform.SetSiblingIndex(_index);
			banners.Add(newBanner);
			if(state == State.full){	//show new? update whole UI for proportions??
				LoadBanner(true);
			}
			return true;
		}
		
		/// <summary>
		/// The CrossPromoBanner link is updated too, because OnClick reads it from there.
		/// </summary>
		public void SetIndex(string _name, int _index, string _link){
			for(int i = 0;i < banners.Count;i++){
				if(string.Compare(_name, banners[i].name) == 0){
					banners[i].link = _link;
					banners[i].banner.link = _link;
					banners[i].obj.transform.SetSiblingIndex(_index);
					return;
				}
			}
		}

		public void RemoveBanner(string _name){
			for(int i = 0;i < banners.Count;i++){
				if(string.Compare(_name, banners[i].name) == 0){
					Destroy(banners[i].obj);
					banners.RemoveAt(i);
					return;
				}
			}
		}

		public void SetNumNew(int _new){
			// The counter badge is hidden when there is nothing new.
			objNewCounter.SetActive(_new > 0);
			textNewCounter.text = _new.ToString();
		}

		/// <summary>
		/// The start button works only in start. With requestFocusCallback set, full is entered
		/// only when the callback calls OnLocked. The other buttons act only in full and while no
		/// popup is open.
		/// </summary>
		public void OnClick(GameObject _obj) {//if an object was clicked, decide state and behaviour
			if(_obj == objStartButton){	//(getcomponent.button-click() would be more flexible, but this doesn't need it)
				if(state == State.start){
					if(options.requestFocusCallback != null){
						options.requestFocusCallback(OnLocked);	//renvefen-lock callback, then start crosspromo (may need reset of tts)
					}else{
						SetState(State.full);
					}
				}
			}else if(_obj == objBtnExit){
				if(state == State.full && !popup.IsActive()){
					if(options.releaseFocusCallback != null){
						options.releaseFocusCallback();
					}
					SetState(State.start);
				}
			}else if(_obj == objBtnFacebook){
				if(state == State.full && !popup.IsActive()){
					selectedLink = string.Empty;
					if(options.parentalMode){
						popup.Show(string.Empty);	//facebook url will be used
					}else{
						CrossPromo.OnFacebook();
					}
				}
			}else {	//banners
				if(state == State.full && !popup.IsActive()){
					CrossPromoBanner bsc = _obj.GetComponent<CrossPromoBanner>();
					if(bsc != null){
						selectedLink = bsc.link;
						if(options.parentalMode){
							popup.Show (selectedLink);
						}else if (string.IsNullOrEmpty(selectedLink)){//app.store link empty (mistake), use facebook
							CrossPromo.OnFacebook();
						}else{
							Application.OpenURL(selectedLink);
						}
					}
				}
			}
			// Called for every click, including ignored ones.
			if(options.onButtonClickCallback != null){
				options.onButtonClickCallback();	//call renvefen-back after our stuff
			}
		}


		public void SetState(State _state){	//bad: call when all banners are loaded; this method is used for_state-independent-reload;
			//change ui state, show all, hide all, deal with loading/unloading and hide or disable or dis s-button, reset timer and tts control etc
			if(state == State.full && _state != State.full && !options.fadeMode){
				UnloadBanner();
			}
			state = _state;
			if(state == State.start){
				objStartButton.SetActive(true);
			}else{
				if(!options.fadeMode){
					objStartButton.SetActive(false);
				}
			}
			objBanners.SetActive(state == State.full);	//show/hide
			if(state == State.full){	//reset banner? reset tts?
				LoadBanner(true);
			}
		}
		
		public void OnLocked(){//called whenever renvefen-back-mechanism has step/app changed
			SetState(State.full);
		}

		/// <summary>
		/// Passing false does nothing. Each banner file is read at most once until UnloadBanner.
		/// </summary>
		public void LoadBanner(bool _all){
			if(_all){
				for(int i = 0;i < banners.Count;i++){
					if(banners[i].loaded){	//load only if not loaded yet
						continue;
					}
					byte[] bytes = File.ReadAllBytes(banners[i].path);
					// The 2x2 size is a placeholder; LoadImage resizes the texture to the image.
					Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
					tex.LoadImage(bytes);
					banners[i].banner.imgBanner.sprite = Sprite.Create(tex, new Rect(0,0, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);
					banners[i].loaded = true;
				}
			}
			
		}

		/// <summary>
		/// Clearing loaded makes the next LoadBanner read the files again.
		/// </summary>
		public void UnloadBanner(){
			for(int i = 0;i < banners.Count;i++){
				Destroy(banners[i].banner.imgBanner.sprite);
				banners[i].banner.imgBanner.sprite = null;
				banners[i].loaded = false;
				Resources.UnloadUnusedAssets();
			}
		}

		/// <summary>
		/// The caller owns the new texture. Nothing is set when there are no banners.
		/// </summary>
		public string LoadSingleBanner(ref Texture2D _texture, ref string _link){	//load random (already stored) banner from files
			if(banners.Count < 1){
				return string.Empty;
			}
			int rand = UnityEngine.Random.Range(0, banners.Count);
			byte[] save = File.ReadAllBytes(banners[rand].path);
			_link = banners[rand].link;
			_texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
			_texture.LoadImage(save);
			return banners[rand].name;
		}
	}
}
