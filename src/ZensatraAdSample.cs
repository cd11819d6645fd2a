/*
 * Provides a Unity test screen for the Zensatra ad library, drawn with immediate-mode GUI. The
 * State field chooses which panel OnGUI draws. The top panel edits the persisted environment, the
 * app code and mute, and starts a coroutine that fetches ad networks and sets initialized when
 * done. The banner, interstitial and movie panels show a waiting label until that flag is true,
 * then act on the relevant AdManager. Escape returns to the top panel or quits the app.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Zensatra.Ad;

public class ZensatraAdSample : MonoBehaviour {

	/// <summary>
	/// ステート
	/// </summary>
	enum State{
		Top,
		Banner,
		Interstitial,
		Movie,
	};
	
	/// <summary>
	/// Instance name passed to AdManager.GetInstance for the bottom banner, which keeps it separate
	/// from the shared instance used for the top banner.
	/// </summary>
	private const string AD_TYPE_BOTTOM = "zensatra";

	/// <summary>
	/// Virtual layout size. SetGUIMatrix scales all GUI drawing from this size to the real screen.
	/// </summary>
	public float width = 320.0f;
	public float height = 480.0f;
	private State state;
	private AdManager adTop;
	private AdManager adBottom;
	private AdManager adCurrent;
	private AdPlugin.Position position;
	/// <summary>
	/// Cleared at the start of every load coroutine and set once its network fetch finishes. The
	/// three ad panels read it to decide between the waiting label and their controls.
	/// </summary>
	private bool initialized = false;

	private GUIStyle labelStyle;
	private GUIStyle toggleStyle;
	
	private float statusBarHeight;
	private Vector2 bannerSize;
	private const string KEY_ENV = "B8vIRAV0GZ";
	private string[] adNetworks;
	/// <summary>
	/// The selected grid index is cast directly to AdConfig.Env, so the order of these labels must
	/// follow the enum's values.
	/// </summary>
	private string[] envStrings = {
		"Development",
		"Staging",
		"Production",
	};
	
	/// <summary>
	/// Awake runs before Start, so any saved environment is already restored when Start calls
	/// AdConfig.Init.
	/// </summary>
	void Awake () {
		LoadEnv ();

		switch (Application.platform) {
		case RuntimePlatform.Android:
			AdConfig.AddAdMobTestDevice ("ANDROID_TEST_DEVICE_ID");
			break;
		case RuntimePlatform.IPhonePlayer:
			AdConfig.AddAdMobTestDevice ("IOS_TEST_DEVICE_ID");
			break;
		}
	}

	void SaveEnv(){
		// The environment is stored as its integer value, and Save writes preferences to disk
		// immediately.
		PlayerPrefs.SetInt (KEY_ENV, (int)AdConfig.env);
		PlayerPrefs.Save ();
	}

	void LoadEnv(){
		// Without a saved key, whatever environment AdConfig already holds is kept.
		if (PlayerPrefs.HasKey (KEY_ENV)) {
			AdConfig.env = (AdConfig.Env)PlayerPrefs.GetInt (KEY_ENV);
		}
	}
	
	// Use this for initialization
	void Start () {
		// Init runs only when no app code is set yet, so an existing code is not replaced.
		if (string.IsNullOrEmpty (AdConfig.appCode)) 
			AdConfig.Init ("sample", Application.version);

		this.statusBarHeight = AdManager.GetStatusBarHeight ();
		this.bannerSize = AdManager.GetBannerSize ();

	}
	
	// Update is called once per frame
	void Update () {
		
		//戻るキーで上部に戻るorアプリを閉じる
		if (Input.GetKeyUp (KeyCode.Escape) == true) {
			// Escape on any panel other than Top goes back to Top, and only Escape on Top quits.
			if (state != State.Top) {
				state = State.Top;
			} else {
				Application.Quit ();
			}
		}
	}


	/// <summary>
	/// GUIの行列をセット
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void SetGUIMatrix(float width, float height){
		// Scales by screen size over virtual size. For example, a 640x960 screen with 320x480
		// gives a scale of (2, 2), so GUILayout.Space(100) covers 200 pixels.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero,
		                            Quaternion.identity,
		                            new Vector3 (Screen.width / width , Screen.height / height, 1));
	}
	
	private void OnGUI(){
		
		SetGUIMatrix (this.width, this.height);

		// The string converts to the current skin's style of that name, so these styles are
		// rebuilt on every GUI pass and then tinted black.
		labelStyle = new GUIStyle("Label");
		labelStyle.normal.textColor = Color.black;

		toggleStyle = new GUIStyle("Toggle");
		toggleStyle.normal.textColor = Color.black;

		GUILayout.Space (100);
		GUILayout.Label ("lib version 1.7.0", labelStyle);
		GUILayout.Label ("status bar height " + this.statusBarHeight, labelStyle);
		GUILayout.Label (string.Format ("banner size ({0},{1})", this.bannerSize.x, this.bannerSize.y), labelStyle);
		switch (state) {
		case State.Top:
			this.OnGUI_Top ();
			break;
		case State.Banner:
			this.OnGUI_Banner ();
			break;
		case State.Interstitial:
			this.OnGUI_Interstitial ();
			break;
		case State.Movie:
			this.OnGUI_Movie ();
			break;
		}
	}
	
	//トップ画面
	void OnGUI_Top() {
		// The grid lays out three environments per row. A new choice is written to AdConfig and
		// persisted only when it differs from the current value.
		var env = (AdConfig.Env)GUILayout.SelectionGrid ((int)AdConfig.env, envStrings, 3, this.toggleStyle);
		if (env != AdConfig.env) {
			AdConfig.env = env;
			SaveEnv();
		}

		GUILayout.Space (10);
		// Any edit to the text field re-runs Init with the new app code on that same GUI pass.
		var appCode = GUILayout.TextField(AdConfig.appCode);
		if(appCode != AdConfig.appCode) {
			AdConfig.Init(appCode,Application.version);
		}
		
		GUILayout.Space (10);
		AdManager temp = AdManager.instance;
		temp.isMute = GUILayout.Toggle (temp.isMute, "ミュート", this.toggleStyle);

		GUILayout.Space (10);
		//バナーボタン
		if (GUILayout.Button ("上部の広告", GUILayout.MinWidth (this.width))) {
			// The top banner uses the shared instance and LoadAdNetwork, while the bottom banner
			// uses the named instance and LoadAdNetworkBottom. Both routes store the chosen
			// manager in adCurrent for the banner panel.
			adCurrent = AdManager.instance;
			position = AdPlugin.Position.Top;
			state = State.Banner;
		    StartCoroutine (LoadAdNetwork ());
		}

		GUILayout.Space (10);

		//バナーボタン
		if (GUILayout.Button ("下部の広告", GUILayout.MinWidth (this.width))) {
			adCurrent = AdManager.GetInstance (AD_TYPE_BOTTOM);
			position = AdPlugin.Position.Bottom;
			state = State.Banner;
			StartCoroutine (LoadAdNetworkBottom ());
		}

		GUILayout.Space (10);

		//インタースティシャルボタン
		if (GUILayout.Button ("インタースティシャル広告", GUILayout.MinWidth (this.width))) {
			// Interstitials reuse the shared instance's fetch, and that fetch also clears the
			// previous interstitial message.
			state = State.Interstitial;
			StartCoroutine (LoadAdNetwork ());
		}
		
		GUILayout.Space (10);
		
		//動画ボタン
		if (GUILayout.Button ("動画広告", GUILayout.MinWidth (this.width))) {
			state = State.Movie;
			StartCoroutine (LoadAdNetworkMovie ());
		}
		
		GUILayout.Space (10);
		
		//キャッシュクリア
		if (GUILayout.Button ("キャッシュクリア", GUILayout.MinWidth (this.width))) {
			Caching.CleanCache ();
			Debug.Log ("CleanCache!!");
		}
		
		GUILayout.Space (10);
		
	}

	//広告取得
	IEnumerator LoadAdNetwork() {
		// Starts the fetch on the shared manager, then polls isInitialized once per frame until it
		// is true.
		initialized = false;
		messageInterstitial = string.Empty;
		AdManager temp = AdManager.instance;
		
		temp.GetAdNetwork ();
		
		//ネットワーク取得まで待機
		while (!temp.isInitialized) {
			yield return null;
		}
		initialized = true;
	}
	
	//広告取得
	IEnumerator LoadAdNetworkBottom() {
		initialized = false;
		AdManager temp = AdManager.GetInstance (AD_TYPE_BOTTOM);
		// Waits for the named manager's own coroutine to finish instead of polling a flag.
		yield return StartCoroutine (temp._GetAdNetwork ());
		
		initialized = true;
	}

	// Movie広告取得
	IEnumerator LoadAdNetworkMovie() {
		// Clears the last result and the waiting flag so that the movie panel starts from its idle
		// state.
		movieResult = string.Empty;
		waitReadyMovie = false;

		initialized = false;
		
		Zensatra.Ad.AdManager temp = Zensatra.Ad.AdManager.instance;
		temp.GetAdNetwork ();
		
		//ネットワーク取得まで待機
		while (!temp.isInitialized) {
			yield return null;
		}
		initialized = true;
	}

	/// <summary>
	/// 広告のGUI
	/// </summary>
	void OnGUI_Banner() {
		
		if (!(initialized)) {
			//初期化待ち
			GUILayout.Label ("広告会社取得中");
			
		} else {
			
			
			//広告会社をリスト表示に
			string[] adNetwork = adCurrent.adNetworks.ConvertAll(obj => obj.id.ToString()).ToArray();
			
			// If the current network is not in the list, IndexOf gives -1, so a click on any
			// button counts as a change.
			int beforeIndex = adCurrent.adNetworks.IndexOf (adCurrent.adNetworkCurrent);
			int selectNetwork = GUILayout.SelectionGrid (beforeIndex, adNetwork, 2);
			if(beforeIndex != selectNetwork) {
				adCurrent.SetAdNetworkCurrent(adCurrent.adNetworks[selectNetwork]);
			}

			GUILayout.Space (10);
		
			//バナー作成
			if (GUILayout.Button ("バナー作成")) {
				adCurrent.CreateBanner (position);
			}

			GUILayout.Space (10);

			//バナー破棄
			if (GUILayout.Button ("バナー破棄")) {
				adCurrent.DestroyBanner ();
			}

			GUILayout.Space (10);

			//バナー表示
			if (GUILayout.Button ("バナー表示")) {
				adCurrent.SetVisible (true);
			}

			GUILayout.Space (10);

			//バナー非表示
			if (GUILayout.Button ("バナー非表示")) {
				adCurrent.SetVisible (false);
			}

			GUILayout.Space (10);

			//リロード
			if (GUILayout.Button ("リロード")) {
				adCurrent.Reload ();
			}

			GUILayout.Space (10);

			//戻る
			if (GUILayout.Button ("戻る")) {
				this.state = State.Top;
			}

			GUILayout.Space (10);

		}
	}

	private string messageInterstitial = string.Empty;
	/// <summary>
	/// 広告のGUI
	/// </summary>
	void OnGUI_Interstitial() {
		
		if (!(initialized)) {
			//初期化待ち
			GUILayout.Label ("広告会社取得中", this.labelStyle);

		} else {

			GUILayout.Label (messageInterstitial, this.labelStyle);

			AdManager curManager = AdManager.instance;
			
			// With at least one interstitial ready, the panel offers to show it. Otherwise it
			// offers the lottery download, whose callback reports success or failure.
			if (curManager.IsReadyInterstitial ()) {
				// 1つでも準備ができた広告が表示モード
				if (GUILayout.Button ("準備のできた広告を表示")) {
					curManager.ShowInterstitial (() => {
						Debug.Log ("Finish show interstitials");
						messageInterstitial = "表示終了";
					});
				}

			} else {
				// 全部の広告を準備してない状態
				if (GUILayout.Button ("抽選してDL")) {
					curManager.ReadyInterstitial (result => {
						Debug.Log ("Finish ready interstitials");
						messageInterstitial = result ? "DL成功": "DL失敗";
					});
				}
			}

			GUILayout.Space (10);

			// 広告一覧
			var interstitials = curManager.interstitials;
			// Removal waits until after the loop, because changing the collection while foreach
			// walks it makes standard collection enumerators throw.
			var deleteInterstitials = new List<AdNetworkInterstitial> ();
			foreach (var interstitial in interstitials) {
				GUILayout.BeginHorizontal();
				GUILayout.Label (interstitial.priority + ":" + interstitial.id.ToString (), this.labelStyle);
				if (interstitial.IsReady()) {
					if (GUILayout.Button ("表示", GUILayout.Width(100))) {
						interstitial.Show (result => {
							Debug.LogFormat ("Finish show {0}", interstitial.id);
							messageInterstitial = (result)? "表示成功" : "表示失敗";
						}, () => {
							Debug.LogFormat ("Click {0}", interstitial.id);
							messageInterstitial += " CLICK";
						});
					}
				} else {
					if (GUILayout.Button ("DL",GUILayout.Width(100))) {
						interstitial.Ready (() => {
							Debug.LogFormat ("Finish ready {0}", interstitial.id);
							messageInterstitial = (interstitial.IsReady())? "DL成功" : "DL失敗";
						});
					}
				}

				GUILayout.Space (10);

				if (GUILayout.Button ("破棄")) {
					deleteInterstitials.Add (interstitial);
				}
				
				GUILayout.EndHorizontal ();
				GUILayout.Space (10);
			}

			foreach (var interstitial in deleteInterstitials) {
				interstitials.Remove (interstitial);
				// The interstitial is first taken out of the manager's list, and then the Unity
				// object is destroyed, which Unity defers to the end of the frame.
				Destroy (interstitial);
			}
			
			//戻る
			if (GUILayout.Button ("戻る")) {
				this.state = State.Top;
			}
			
			GUILayout.Space (10);
			
		}
	}
	
	private string movieResult = string.Empty;
	private bool waitReadyMovie = false;
	/// <summary>
	/// 広告のGUI
	/// </summary>
	void OnGUI_Movie() {
		if (!(initialized)) {
			//初期化待ち
			GUILayout.Label ("広告会社取得中", this.labelStyle);

		} else {

			GUILayout.Label (movieResult, this.labelStyle);

			AdManager curManager = AdManager.instance;
			
			if (curManager.IsReadyMovie ()) {
				// Once a movie is ready, the waiting flag is cleared, so the prepare button
				// returns if no movie is ready later on.
				waitReadyMovie = false;
				if (GUILayout.Button ("優先順位で再生")) {
					curManager.ShowMovie ((success) => {
						Debug.Log ("Finish show movies");
						movieResult = (success)? "再生成功": "再生失敗";
					});
				}
			} else {
				// While a prepare request is pending, a label replaces the button, which prevents
				// repeated ReadyMovie calls. The flag resets when a movie becomes ready or when
				// the movie panel is reopened from Top.
				if (waitReadyMovie == true) {
					GUILayout.Label ("準備中", this.labelStyle);
				} else {
					if (GUILayout.Button ("動画準備")) {
						curManager.ReadyMovie ();
						waitReadyMovie = true;
					}
				}
			}
			
			GUILayout.Space (10);

			// 広告一覧
			var movies = curManager.movies;
			// Each movie gets its own row with play or prepare. Unlike interstitials, movies are
			// never removed here.
			foreach (var movie in movies) {
				GUILayout.BeginHorizontal();
				GUILayout.Label (movie.priority + ":" + movie.id.ToString (), this.labelStyle);
				if (movie.IsReady()) {
					if (GUILayout.Button ("再生")) {
						movie.Show (success => {
							Debug.LogFormat ("Finish show {0}", movie.id);
							movieResult = (success)? "再生成功" : "再生失敗";
						});
					}
				} else {
					if (GUILayout.Button ("準備")) {
						movie.Ready (() => {
							Debug.LogFormat ("Finish ready {0}", movie.id);
							movieResult = (movie.IsReady())? "DL成功" : "DL失敗";
						});
					}
				}

				GUILayout.EndHorizontal ();
				GUILayout.Space (10);
			}

			//戻る
			if (GUILayout.Button ("戻る")) {
				this.state = State.Top;
			}
			
			GUILayout.Space (10);
		}
	}
}
