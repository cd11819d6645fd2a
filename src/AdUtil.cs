/*
 * Drives one AdMobAndroid banner through static calls that share a flag recording whether a banner
 * was created.
 */
using UnityEngine;

public class AdUtil : ScriptableObject
{
    static string MEDIATION_ID_ANDROID = "ca-app-pub-0000000000000000/0000000000";
	
	private const int statusBarHeight = 20;

	static private bool isTesting = false;
	static private bool activeAd = false;

	public static void Init() {
		 AdMobAndroid.init( MEDIATION_ID_ANDROID, isTesting );
	}
	
	public static void CreateBanner () {
		// A banner created earlier is only reshown; DestroyBanner clears the flag so the next call
		// builds a new one.
		if (activeAd) {
			SetVisible(true);
		} else {
			activeAd = true;
			AdMobAndroid.createBanner(0, statusBarHeight);
		}
	}
	
	public static void DestroyBanner () {
		AdMobAndroid.destroyBanner();
		activeAd = false;
	}
	
	public static void SetVisible (bool visible) {
		AdMobAndroid.SetVisible(visible);
	}
}
