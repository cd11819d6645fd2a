// Stand-in for the in-app billing plug-in (IABPlugin) that Store calls. It answers unpaid: on a later frame a
// purchase reaches the Listener as cancelled, or as failed for a product the store does not know ("ng").
// Only a test's own call to PayNext makes the next purchase answer paid; the product is then owned until consumed.
using System.Collections.Generic;
using UnityEngine.StandIn;

public class IABPlugin {
	public interface Listener {
		void onPurchaseSuccessed(string json);
		void onPurchaseCanceled(string json);
		void onPurchaseRefunded(string json);
		void onPurchaseFailed(string json);
		void onRestoreTransactionsSuccessed();
		void onRestoreTransactionsFailed();
	}

	static IABPlugin instance;
	Listener listener;
	readonly HashSet<string> owned = new HashSet<string>();
	bool payNext;
	int orders;

	public static IABPlugin Instance { get { return instance ?? (instance = new IABPlugin()); } }

	public void Init(string publicKey, bool isRelease, Listener listener) { this.listener = listener; }

	public bool IsAvailable { get { return listener != null; } }

	public void purchaseProduct(string productId) {
		bool paid = payNext && IsAvailable && productId != "ng";
		payNext = false;
		string json = "{\"orderId\":\"order." + ++orders + "\",\"productId\":\"" + productId + "\",\"purchaseState\":" + (paid ? 0 : 1) + "}";
		Host.Post(() => {
			if (listener == null) return;
			if (paid) {
				owned.Add(productId);
				listener.onPurchaseSuccessed(json);
			} else if (productId == "ng") {
				listener.onPurchaseFailed(json);
			} else {
				listener.onPurchaseCanceled(json);
			}
		});
	}

	/// <summary>True once for each paid purchase of the product.</summary>
	public bool consumeProduct(string productId) { return owned.Remove(productId); }

	/// <summary>For tests only: the next purchase answers paid.</summary>
	public void PayNext() { payNext = true; }
}
