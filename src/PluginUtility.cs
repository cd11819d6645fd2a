/*
 * Wraps an Android Java helper through Unity's Java bridge so game code can read the app's version
 * name, check whether another package is installed, launch it, and save a screenshot. A lazily
 * created component that persists across scenes is the single access point; creating it looks up
 * the helper class, its shared instance, and Unity's player class. Saving a screenshot stores a
 * callback and asks the native side to save, and CallBackFinishSaveScreenShot later passes a
 * result code to that stored callback.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// プラグインでのユーティリティ関数
/// </summary>
public class PluginUtility : MonoBehaviour
{
	private const string ERROR_BUNDLE_VERSION = "999.1.0.0";

	protected static PluginUtility _instance;

	private Action<string> screenShotEndAction;

	//--------- プラットフォームごとのメンバを定義する ---------//
	#region Android固有

	private AndroidJavaClass utilityClass;
	private AndroidJavaObject utilityInstance;
	private AndroidJavaClass unityPlayer;
	
	/// <summary>
	/// Runs when AddComponent creates the component, so the Java handles exist before any static
	/// helper uses them.
	/// </summary>
	private PluginUtility()
	{
		utilityClass = new AndroidJavaClass("net.jp.zensatra.util.UtilPlugin");
		if (utilityClass != null)
		{
			// staticな関数にするために渡すインスタンスを取得しておく
			utilityInstance = utilityClass.CallStatic<AndroidJavaObject>("getInstance");
		}
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	}

	private AndroidJavaObject activity{
		get{
			return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	#endregion

	public static PluginUtility instance{
		get{
			// The first access builds a GameObject, and DontDestroyOnLoad keeps it across scene
			// loads, so later calls reuse the same handles.
			if( _instance == null ){
				GameObject go = new GameObject("PluginUtility");
				_instance = go.AddComponent<PluginUtility>();
				GameObject.DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	/// <summary>
	/// アプリのバージョン名。取得できない時はERROR_BUNDLE_VERSION
	/// </summary>
	public static string BundleVersion{
		get{
			// Any exception from the Java calls, such as a missing current activity, yields
			// ERROR_BUNDLE_VERSION instead.
			try{
				AndroidJavaObject context = instance.activity;
				AndroidJavaObject info = context.Call<AndroidJavaObject>("getPackageManager")
					.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"), 0);
				return info.Get<string>("versionName");
			}catch(Exception){
				return ERROR_BUNDLE_VERSION;
			}
		}
	}

	public static string GetVendorId()
	{
		return string.Empty;
	}

	/// <summary>
	/// 指定したアプリがインストールされているかどうか確認
	/// </summary>
	/// <returns>存在しているかどうか(サイレント処理)</returns>
	/// <param name="appID">呼び出したいアプリのパッケージ名</param>
	public bool CheckInstalledApp(string appID){
		return CheckInstalledAppAndroid(appID);
	}

	public bool LaunchApp(string appID){
		LaunchAppAndroid(appID);
		// Returns true even if the native launch fails.
		return true;
	}

	/// <summary>
	/// スクリーンショット
	/// </summary>
	/// <param name="tmpPath">一時的なファイルパス</param>
	public void SaveScreenShot(string tmpPath, Action<string> endAction){
		// Overwrites any earlier callback, so only the most recent caller is notified.
		_instance.screenShotEndAction = endAction;

		SaveScreenShotAndroid(tmpPath);
	}

	public void CallBackFinishSaveScreenShot(string code){

		// With no stored callback the code is dropped.
		if (screenShotEndAction!=null)
		{
			screenShotEndAction(code);
		}
	}

	#region ネイティブプラグイン連携処理
	#region プラットフォームごとの処理
	//--------- プラットフォームごとの処理を定義する ---------//
	/// <summary>
	/// [Android] 指定したアプリがインストールされているかを確認する
	/// </summary>
	/// <returns>見つかった時はtrue、見つからない時はfalse</returns>
	/// <param name="checkString">検索するための文字列(パッケージ名）</param>
	private static bool CheckInstalledAppAndroid(string checkString)
	{
		// Going through instance creates the component if it does not exist yet.
		return instance.utilityInstance.Call<bool>("checkInstalled", checkString);
	}

	private static void LaunchAppAndroid(string appID)
	{
		instance.utilityInstance.Call("launchApp", appID);
	}

	private static void SaveScreenShotAndroid(string tmpPath)
	{
		instance.utilityInstance.Call("saveScreenShot", tmpPath);
	}
	#endregion //end of プラットフォームごとの処理

	#region プラットフォームごとの固有処理
	#endregion
	#endregion
}
