using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Text;

namespace CrossPromo
{
	
	public class Options{
		public string id; //your app identifier to get banners for, e.g. IOS3101 or 10007
		public PlatformID platform;	//define the platform to get links for
		public bool parentalMode;	//when true, the target app.store link requires parental confirmation (chinese law)
		public string pathSaveFile;	//the savegame path for crosspromo cache
		public string language;	//language tag for the crosspromo-language settings (applicationData.systemLanguage), ensure its lower-case!
		public bool fadeMode;	//uses transparency for banner background and hides it instead of unloading it
		public string textStartButton;	//set texts
		public string textParentPopup;
		public string textParentButton;
		public string textTitleBanner;
		public string urlFacebookBrowser;	//called instead of app.store url if chosen (it's the default as we're cn-incompatible)
		public string urlFacebookApp;	//called instead of app.store url if chosen (it's the default as we're cn-incompatible)
		public float refreshInterval = -1f;	//optional interval in seconds to query server for data updates
		public RequestFocusDelegate requestFocusCallback = null;	//called when start-button pressed to get focus for crosspromo (e.g. block native input)
		public ReleaseFocusDelegate releaseFocusCallback = null;	//called when releasing crosspromo having focus
		public StandardDelegate onButtonClickCallback = null;	//called when any crosspromo element has been clicked (e.g. to reset native idle mechanics)
	}

	/// <summary>
	/// One entry of the banner list. index is the line number it came from and gives the display
	/// order. ParseData sets index to -1 to mark an entry for removal.
	/// </summary>
	public class BannerInfo {
		public string name = null;
		public string originalURL = null;
		public bool local = false;
		public long version = -1;
		public string link = null;
		public int index = -1;
		public bool isNew = false;

		public BannerInfo(string _name, long _version, string _link, string _originalUrl, int _index, bool _new){
			name = _name;
			version = _version;
			link = _link;
			originalURL = _originalUrl;
			isNew = _new;
			index = _index;
		}
		
		/// <summary>
		/// Sorts by index, ascending, so banners keep the order of the list lines. Equal indices
		/// compare as 0.
		/// </summary>
		public static int Compare(BannerInfo _a, BannerInfo _b){
			if(_a.index == _b.index){
				return 0;
			}else{
				return((_a.index > _b.index)?1:-1);
			}
		}
	}


	public class CrossPromo : MonoBehaviour {
		private static string serverURL = "http://appmanager.example/crosspromotions/";

		/// <summary>
		/// Update starts a timed refresh only in upToDate, so a list or banner load that is still
		/// running is never started a second time.
		/// </summary>
		enum LoadingState{init, loadingServerList, loadingBanner, upToDate};	//i've attempted to make it as vulnerable for different state inputs as possible... single coroutine?...meh, rather check state in update()
		private static float updateCounter = 0f;
		private static long dataVersion = 0;
		private static string savePathRaw = null;
		private static string languageRequested = null;
		private static string languageUsed = null;
		private static LoadingState state = LoadingState.init;
		private static Options options = null;
		private static CrossPromo instance = null;
		private float refreshCounter = 0f;
		private static List<BannerInfo> _banners = null;
		public static List<BannerInfo> banners{	//our saved banner info, to be used by a script to display all and not only the current state-one
			get{return _banners;}
			protected set{_banners = value;}
		}
		private static bool _initialized = false;
		public static bool initialized{
			get{return _initialized;}
			protected set{_initialized = value;}
		}
		public static bool parentalMode{
			get{return options.parentalMode;}
		}
		public CrossPromoUI ui = null;

		public CrossPromo(){
			instance = this;
		}

		/// <summary>
		/// An instance must already exist in the scene, because its constructor sets instance.
		/// Returns false and changes nothing when there is no instance or no options.
		/// </summary>
		public static bool Init(Options _options){	//call this once to give it all the important texts and configs and language to do server request for, might set the language lower like en-us > en
			if(instance == null){
				Debug.LogError("CrossPromo - Init(): not instantiated!");
				return false;
			}
			if(_options == null){
				Debug.LogError("CrossPromo - Init(): empty options!");
				return false;
			}

			DontDestroyOnLoad(instance.gameObject);

			options = _options;
			banners = new List<BannerInfo>();
			updateCounter = options.refreshInterval + 1f;

			instance.gameObject.SetActive(true);	//no matter the callee, make sure we're active
			Debug.Log ("CrossPromo - Init()!");
			state = LoadingState.init;
			// With the version reset to 0, any cached or server list with a version of 1 or more
			// is accepted. ParseData drops data whose version is not greater.
			dataVersion = 0;
			languageRequested = options.language.ToLower();
			// Keeps the directory part with its trailing slash, e.g. "a/b/save.txt" gives "a/b/".
			// With no slash, LastIndexOf gives -1 and the result is empty, so banners are saved
			// relative to the working directory.
			savePathRaw = options.pathSaveFile.Substring(0, options.pathSaveFile.LastIndexOf('/') + 1);
			// Must come before the cache is parsed, since ParseData and AddBanner call into the
			// UI.
			if(instance.ui != null){
				instance.ui.Init(options);
			}
			if(!string.IsNullOrEmpty(options.pathSaveFile) && File.Exists(options.pathSaveFile)){//load savegame-data and show from cache till updated
				string localData;
				// UTF-16, matching the encoding Save writes with.
				using(StreamReader reader = new StreamReader(options.pathSaveFile, System.Text.Encoding.Unicode)){
					localData = reader.ReadToEnd();
				}
				// Cached lines count as local, so they are not flagged new. Their version becomes
				// dataVersion, so a server list with the same version is ignored.
				ParseData(localData, true);
			}
			// Runs even when a cache was loaded; the server list replaces it only if its version
			// is higher.
			instance.StartCoroutine(instance.LoadServerList());	//ignore if there is none
			initialized = true;
			return true;
		}
		
		/// <summary>
		/// Tries the configured language, then its fallbacks, e.g. "de-at", then "de", then "en",
		/// then stop. Only a failed request moves to the next language.
		/// </summary>
		private IEnumerator LoadServerList(){	//fetch list from server
			state = LoadingState.loadingServerList;
			Debug.Log("CrossPromo: LoadServerList");
			string language = options.language;
			for(int i = 0;i < 9999;i++){	//if we get data, return and try to download it...if we don't and recursive tries work out, return and stop
				// Being offline is not a failed try; it polls every 2 s and keeps the current
				// language.
				while(Application.internetReachability == NetworkReachability.NotReachable){
					yield return new WaitForSeconds(2);
				}
				string url = GetListUrl(options.id, options.platform, language);
				WWW www = new WWW(url);
				yield return www;
				if(string.IsNullOrEmpty(www.error)){
					// Set before parsing so that Save writes this language into the header.
					languageUsed = language;
					ParseData(www.text, false);
					// Also runs when ParseData rejected the list as not newer. Banners whose file
					// already exists are skipped there.
					instance.StartCoroutine(DownloadImages());
					break;
				}else{	//first language + id fails, go the recursive language path
					language = GetFallbackLanguage(language);	
					if(string.IsNullOrEmpty(language)){
						// Every fallback failed. upToDate lets the refresh timer in Update retry
						// later.
						state = LoadingState.upToDate;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Each banner gets up to 10 tries. After that it is skipped with no file saved, and it
		/// stays out of the UI.
		/// </summary>
		private IEnumerator DownloadImages(){
			state = LoadingState.loadingBanner;
			Debug.Log("CrossPromo: DownloadBanner");
			for(int i = 0;i < banners.Count;i++){	//until all banners are saved, without waiting for ui showing them
				while(Application.internetReachability == NetworkReachability.NotReachable){
					yield return new WaitForSeconds(2);
				}
				string filename = GetBannerSavePath(banners[i].name, banners[i].version);
				// The file name holds the version, so an existing file means this exact version is
				// already saved.
				if(File.Exists(filename)){
					continue;
				}
				int tries = 0;
				while(tries < 10){
					while(Application.internetReachability == NetworkReachability.NotReachable){
						yield return new WaitForSeconds(2);
					}
					WWW www = new WWW(banners[i].originalURL);
					yield return www;
					if(string.IsNullOrEmpty(www.error)){
						Texture2D texture = www.texture;	//a new texture each time it is read
						byte[] bytes = texture.EncodeToPNG();
						Destroy(texture);
						// Only the PNG bytes are kept on disk; LoadImage reads them back when the
						// banner is shown.
						File.WriteAllBytes(filename, bytes);

						// The earlier ui.AddBanner call from ParseData shows nothing while the
						// file is missing. The banner appears only now that it is saved.
						ui.AddBanner(banners[i].name, banners[i].link, filename, banners[i].index);
						break;
					}
					tries++;
				}
			}
			// Also reached when some downloads ran out of tries.
			state = LoadingState.upToDate;
			yield return null;
		}

		/// <summary>
		/// refreshInterval defaults to -1, which turns refresh off. The counter only runs while
		/// upToDate and restarts at 0 after each refresh.
		/// </summary>
		void Update(){	//maybe repeating mechanic for server refresh
			if(state == LoadingState.upToDate && options != null && options.refreshInterval > 0f){
				refreshCounter += Time.deltaTime;
				if(refreshCounter > options.refreshInterval){
					instance.StartCoroutine(instance.LoadServerList());
					refreshCounter = 0f;
				}
			}
		}
		
		/// <summary>
		/// The first line is "version|language", each further line is "link|url|name|version".
		/// Returns false with no change for data under 5 characters, for a single line, or for a
		/// version not above the current one.
		/// </summary>
		private static bool ParseData(string _data, bool _local){
			if(string.IsNullOrEmpty(_data) || _data.Length < 5){//2+1+2 = min timestamp+newline+min banner string
				Debug.LogWarning ((_local?"CrossPromo: local data empty":"CrossPromo: server data empty"));
				return false;
			}
			string[] lines = _data.Replace("\r", string.Empty).Split('\n');
			if(lines.Length < 2){	//no urls at all
				Debug.LogWarning ((_local?"CrossPromo: local data lines missing":"CrossPromo: server data lines missing"));
				return false;
			}
			string[] header = lines[0].Split('|');
			// The first field must be an integer within Int32 range, or Convert throws.
			long newDataVersion = System.Convert.ToInt32(header[0]);
			if(newDataVersion <= dataVersion){
				return false;
			}
			// Only the save file carries the language in its header; for server data
			// LoadServerList has already set it.
			if(_local){
				if(header.Length < 2){	//store language if available
					Debug.LogWarning ("CrossPromo: language missing in savefile!");
				}else{
					languageUsed = header[1];
				}
			}
			// AddBanner gives every banner still listed its new index again. Whatever is left at
			// -1 is removed below.
			for(int i = 0;i < banners.Count;i++){	//init ind to-be-removed
				banners[i].index = -1;
			}
			// The index is the line number, so the first banner gets index 1.
			for(int i = 1;i < lines.Length;i++){	//add all or refresh existing ones (bannerlist sorted by priority, first non-empty === priority)
				if(string.IsNullOrEmpty(lines[i])){	//ignore trailing newline
					continue;
				}
				string[] pair = lines[i].Split('|');	//last must be name, where 'empty' fallback can be optional
				string bname = string.Empty;
				long bversion = 0;
				// The version field is optional and defaults to 0. Lines from the server count as
				// new.
				if(pair.Length >= 3){	//from server
					AddBanner(pair[2], (pair.Length >= 4 ? System.Convert.ToInt64(pair[3]) : 0), pair[0].Trim(), pair[1], i, _local);
				}else{	//local
					// A line of only "link|url" takes its name and version from the URL. It passes
					// _local as false, so it counts as new unless already known.
					if(GetBannerDataFromPath(pair[1], ref bname, ref bversion)){
						AddBanner(bname, bversion, pair[0].Trim(), pair[1], i, false);
					}
				}
			}
			// Goes backwards because RemoveAndDeleteBanner shifts the later entries down.
			for(int i = banners.Count - 1;i >= 0;i--){
				if(banners[i].index < 0){
					RemoveAndDeleteBanner(banners[i].name, banners[i].version);
				}
			}
			dataVersion = newDataVersion;
			int numNew = 0;
			for(int i = 0;i < banners.Count;i++){
				if(banners[i].isNew){
					numNew++;
				}
			}
			banners.Sort(BannerInfo.Compare);
			instance.ui.SetNumNew(numNew);
			// Rewrites the file in the four-field form, so on the next start every line takes the
			// branch with 3 or more fields.
			Save();
			return true;
		}
		
		/// <summary>
		/// The name must be a plain file name because it becomes part of a save path. A known name
		/// with a version not above the stored one only updates index and link. A higher version
		/// deletes the old entry and file and adds the banner as new.
		/// </summary>
		private static void AddBanner(string _name, long _version, string _link, string _originalUrl, int _index, bool _local){
			if(banners == null){
				banners = new List<BannerInfo>();
			}
			if(!IsPlainFileName(_name)){
				Debug.LogWarning("CrossPromo: invalid banner name: " + _name);
				return;
			}
			bool isnew = !_local;
			for(int i = 0;i < banners.Count;i++){
				if(string.Compare(banners[i].name, _name) == 0){
					if(banners[i].version >= _version){	//already up-to-date or local data issue
						banners[i].index = _index;
						banners[i].link = _link;
						instance.ui.SetIndex(_name, _index, _link);
						// A banner counts as new only on the parse that first adds it or raises
						// its version.
						banners[i].isNew = false;
						return;
					}else{	//update
						RemoveAndDeleteBanner(_name, banners[i].version);
						isnew = true;
						// The entry at i was just removed, so the scan cannot go on.
						break;
					}
				}
			}
			banners.Add(new BannerInfo(_name, _version, _link, _originalUrl, _index, isnew));
			instance.ui.AddBanner(_name, _link, GetBannerSavePath(_name, _version), _index);
		}
		
		/// <summary>
		/// Removes only the first entry with that name, and deletes the file of the version given.
		/// </summary>
		private static void RemoveAndDeleteBanner(string _name, long _version){
			for(int i = 0;i < banners.Count;i++){
				if(string.Compare(banners[i].name, _name) == 0){
					instance.ui.RemoveBanner(_name);
					string path = GetBannerSavePath(_name, _version);
					if(File.Exists(path)){
						File.Delete(path);
					}
					banners.RemoveAt(i);
					return;
				}
			}
		}
		
		/// <summary>
		/// Writes what ParseData reads: a "version|language" header, then one four-field line per
		/// banner, in UTF-16.
		/// </summary>
		private static void Save(){
			File.Delete(options.pathSaveFile);
			using (StreamWriter writer = new StreamWriter(options.pathSaveFile, false, System.Text.Encoding.Unicode)){
				writer.Write(dataVersion.ToString() + "|" + languageUsed + "\n");
				for(int i = 0;i < banners.Count;i++){
					writer.Write(banners[i].link + "|" + banners[i].originalURL + "|" + banners[i].name + "|" + banners[i].version + "\n");
				}
			}
		}

		/// <summary>
		/// "de-at" gives "de", "de" gives "en", and "en" or empty gives null, which ends the chain.
		/// </summary>
		private static string GetFallbackLanguage(string _language){
			if(string.IsNullOrEmpty(_language) || string.Compare(_language, "en") == 0){
				return null;	//we want english as default, nothing below
			}
			int separatorIndex = _language.IndexOf('-');
			string fallback = string.Empty;
			if(separatorIndex < 0){
				fallback = "en";
			}else{
				fallback = _language.Substring(0, separatorIndex);
			}
			Debug.Log("CrossPromo: GetFallbackLanguage(" + _language + "): " + fallback);
			return fallback;
		}

		/// <summary>
		/// Builds serverURL + "&lt;id&gt;_&lt;language&gt;_&lt;store&gt;.txt", e.g.
		/// "_googleplay.txt" for google. Unknown platforms give an empty string.
		/// </summary>
		private static string GetListUrl(string _appid, PlatformID _platform, string _language){
			if(_platform == PlatformID.undef){
				return string.Empty;
			}
			string newUrl = serverURL + _appid + "_" + _language;
			switch(_platform){
			case PlatformID.ios:
				return newUrl + "_apple_appstore.txt";
			case PlatformID.google:
				return newUrl + "_googleplay.txt";
			case PlatformID.amazon:
				return newUrl + "_amazon_app_store.txt";
			case PlatformID.opera:
				return newUrl + "_opera.txt";
			case PlatformID.samsung:
				return newUrl + "_samsung.txt";
			case PlatformID.windows:
				return newUrl + "_windows.txt";
			case PlatformID.windowsPhone:
				return newUrl + "_windows_phone.txt";
			case PlatformID.undef:
			default:
				break;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// ".../b.png?5" gives the name "b.jpg" and the version 5. Every "png" in the URL becomes
		/// "jpg". The text after the last '?' must be an integer.
		/// </summary>
		private static bool GetBannerDataFromPath(string _url, ref string _name, ref long _version){
			if(string.IsNullOrEmpty(_url)){
				Debug.Log("CrossPromo: empty banner url!");	//png-url in list mistake could be there
				return false;
			}
			_url = _url.Replace("png", "jpg");
			int separator1 = _url.LastIndexOf('/');
			int separator2 = _url.LastIndexOf('?');
			if(separator1 < 0 || separator2 < 0){
				return false;
			}
			_name = _url.Substring(separator1 + 1, separator2 - separator1 - 1);
			_version = System.Convert.ToInt64(_url.Substring(separator2 + 1));
			return true;
		}
		
		private static bool IsPlainFileName(string _name){
			// Rejects empty names, characters the platform forbids, both separators, and anything
			// Path.GetFileName would shorten.
			if(string.IsNullOrEmpty(_name) || _name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0){
				return false;
			}
			if(_name.IndexOf('/') >= 0 || _name.IndexOf('\\') >= 0){
				return false;
			}
			return string.Compare(Path.GetFileName(_name), _name) == 0;
		}

		private static string GetBannerSavePath(string _name, long _version){
			// "a/b/", 3 and "x.jpg" give "a/b/3_x.jpg".
			return (savePathRaw + _version + "_" + _name);
		}

		public static void OnFacebook(){//no app.store link available, use facebook url via browser altogether
			Debug.Log ("loading facebook link directly in browser on android");
			Application.OpenURL(options.urlFacebookBrowser);
		}

		/// <summary>
		/// Before Init this only logs an error.
		/// </summary>
		public static void SetState(State _state){
			if(!initialized){
				Debug.LogError("CrossPromo: SetMode() - CrossPromo not initialized!");
				return;
			}
			instance.ui.SetState(_state);
		}

		/// <summary>
		/// Returns an empty string, with the refs left untouched, when not initialized or when no
		/// banner is shown in the UI.
		/// </summary>
		public static string LoadSingleBanner(ref Texture2D _texture, ref string _link){	//single, random banner only, e.g. to display it on the splash screen
			if(!initialized){
				Debug.LogError("CrossPromo: ShowButton() - CrossPromo not initialized!");
				return string.Empty;
			}
			return instance.ui.LoadSingleBanner(ref _texture, ref _link);
		}
	}
}
