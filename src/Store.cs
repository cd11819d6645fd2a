/*
 * Wraps an in-app billing plugin as a persistent singleton component that buys, consumes and
 * grants products identified by integer ids. A purchase runs as a coroutine. It starts the plugin
 * purchase, then polls the processing flag that the listener callbacks clear. It then consumes the
 * product and grants it through GameContext.OscHelper. When GameContext.SEB[12] is positive, the
 * plugin is never initialised and purchases are granted after a short delay without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Store: GameContext, IABPlugin.Listener
{
	/// <summary>
	/// Created lazily by Instance or CreateInstance; its GameObject survives scene loads.
	/// </summary>
	static Store instance;

	private IABPlugin	iab;
	private bool		processing;
	private int lp=0;
	private int dt=0;
	private int lagWait = 0;

	public Store()
	{
	}

	public static Store Instance
	{
		get {
			if (instance == null) {
				CreateInstance ();
			}
			return instance;
		}
	}

	public static void CreateInstance()
	{
		if (instance == null) {
			GameObject storeObject = new GameObject ("Store");
			instance = storeObject.AddComponent<Store> ();
			instance.Init ();
			GameObject.DontDestroyOnLoad (storeObject);
		}
	}
		
	/// <summary>
	/// Meant to be called repeatedly: after any attempt, successful or not, it returns false for
	/// the next 600 calls. An attempt grants only the first product in shlist_ID whose consume
	/// succeeds.
	/// </summary>
	public bool lagBuy(){
		if (lagWait > 0) {
			lagWait--;
			return false;
		}
		if (IsAvailable() && GameContext.buyLife == 0 && GameContext.sitBuffer != null && GameContext.sibVolm < 3 && GameContext.shlist_ID.Count>0 ) {
			for(int i=0;i < GameContext.shlist_ID.Count;i++){
				if (ConsumeProduct (ProductToId (GameContext.shlist_ID[i]))) {
					BuyProduct (GameContext.shlist_ID [i], 0);
					lagWait = 600;
					return true;
				}
			}
		}
		lagWait = 600;
		return false;
	}

	public IEnumerator Buy(int iid, int coco, Action<bool> onFinish)
	{
		if (!IsAvailable()) {
			onFinish (false);
			yield break;
		}
		if (GameContext.sibVolm >= 3) {
			onFinish (false);
			yield break;
		}
		yield return StartCoroutine (BuyImple (iid, coco));
		// Success is read from OscHelper.checkSibPhase after the purchase coroutine ends, not from
		// the plugin callbacks.
		if (GameContext.OscHelper.checkSibPhase(iid,20) >= 0) {
			onFinish (true);
		} else
			onFinish (false);
	}

	private void BuyProduct(int iid, int coco){
		// A negative coco grants with 0; otherwise coco indexes buyTid and must be within its
		// range.
		GameContext.OscHelper.addSib (iid, coco < 0 ? 0 : (int)GameContext.buyTid [coco]);
	}

	public IEnumerator Restore(Action<int> onFinish)
	{
		int mot = 0;
		yield return new WaitForSeconds (0.5f);
		onFinish (mot);
	}

	void Init()
	{
		if (GameContext.SEB [12] > 0)
			return;
		iab = IABPlugin.Instance;
		string inAppKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		iab.Init(inAppKey, GameContext.IS_RELEASE, this);
	}

	public bool IsAvailable()
	{
		if (GameContext.SEB [12] > 0)
			return true;
		return iab.IsAvailable;
	}

	bool IsProcessing()
	{
		if (GameContext.SEB [12] > 0)
			return false;
		return this.processing;
	}

	string ProductToId(int iid)
	{
		int lp = GameContext.OscHelper.getPosIID (iid);
		if (lp >= 0) {
			return (string)GameContext.shlist_Code [lp];
		}
		// Unknown ids map to "ng", which is still passed on to the plugin.
		return "ng";
	}

	IEnumerator BuyImple(int iid, int coco)
	{
		if (GameContext.SEB [12] > 0) {
			yield return new WaitForSeconds (0.5f);
			BuyProduct (iid, coco);
			yield break;
		}
		processing = true;
		byte[] bx= new byte[1024*1024*20];
		print("malloc size="+bx.Length);
		Resources.UnloadUnusedAssets();
		bx = null;
		System.GC.Collect ();

		string code = ProductToId (iid);
		iab.purchaseProduct (code);

		// Polls every half second until one of the listener callbacks sets processing back to
		// false.
		while (IsProcessing()) {
			yield return new WaitForSeconds (0.5f);
		}
		// Consume is attempted after every outcome, so the product is granted only when the plugin
		// reports a successful consume.
		if (ConsumeProduct (ProductToId (iid))) {
			BuyProduct (iid, coco);
		}
	}

	bool ConsumeProduct(string code)
	{
		if (GameContext.SEB [12] > 0)
			return false;
		return iab.consumeProduct(code);
	}

	#region IABPlugin.Listener implementation

	public void onPurchaseSuccessed(string jsonString)
	{
		Debug.Log("onPurchaseSuccessed: " + jsonString);
		// The receipt is stored and saved before processing is cleared and the waiting purchase
		// loop resumes.
		GameContext.iabReceipt = jsonString;
		GameContext.OscHelper.saveKakin ();
		processing = false;
	}

	public void onPurchaseCanceled(string jsonString)
	{
		Debug.Log("onPurchaseCanceled: " + jsonString);
		processing = false;
	}

	public void onPurchaseRefunded(string jsonString)
	{
		Debug.Log("onPurchaseRefunded: " + jsonString);
		processing = false;
	}

	public void onPurchaseFailed(string jsonString)
	{
		Debug.Log("onPurchaseFailed: " + jsonString);
		processing = false;
	}

	public void onRestoreTransactionsSuccessed()
	{
	}

	public void onRestoreTransactionsFailed()
	{
	}
	#endregion
}
