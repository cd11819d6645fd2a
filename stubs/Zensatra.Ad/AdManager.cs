// Stand-in for the ad SDK (namespace Zensatra.Ad): banners, interstitials and reward movies, with no network.
// It keeps what is asked of it (the app code, each manager's networks, its banner, mute), tells the host each ad it
// shows (a banner shown or hidden, an interstitial, a reward movie) and answers every callback on a later frame through
// UnityEngine.StandIn.Host.Post. Each manager gets two networks once AdConfig has an app code; an ad is ready after it
// was loaded, and showing uses it up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Zensatra.Ad {

	public class AdPlugin {
		public enum Position { Top, Bottom }
	}

	public static class AdConfig {
		public enum Env { Development, Staging, Production }

		public static string appCode;
		public static Env env;

		public static void Init(string code, string appVersion) { appCode = code; }

		/// <summary>No ad network is reached here, so no device is told apart for test ads.</summary>
		public static void AddAdMobTestDevice(string id) { }
	}

	public class AdNetwork {
		public readonly int id;
		internal AdNetwork(int id) { this.id = id; }
	}

	public class AdNetworkInterstitial : UnityEngine.Object {
		public readonly int priority, id;
		bool ready;

		internal AdNetworkInterstitial(int id, int priority) { this.id = id; this.priority = priority; }

		public bool IsReady() { return ready && this != null; }

		/// <summary>Loads the ad; it is ready on the next frame, then onDone is called.</summary>
		public void Ready(Action onDone) { Host.Post(() => { ready = true; onDone?.Invoke(); }); }

		/// <summary>Shows the ad when it is ready and uses it up; onDone hears whether it showed. Nobody taps it here.</summary>
		public void Show(Action<bool> onDone, Action onClick) {
			bool shown = IsReady();
			ready = false;
			if (shown) Host.Tell("ad interstitial shown");
			Host.Post(() => onDone?.Invoke(shown));
		}
	}

	public class AdNetworkMovie {
		public readonly int priority, id;
		bool ready;

		internal AdNetworkMovie(int id, int priority) { this.id = id; this.priority = priority; }

		public bool IsReady() { return ready; }

		public void Ready(Action onDone) { Host.Post(() => { ready = true; onDone?.Invoke(); }); }

		/// <summary>Plays the movie when it is ready and uses it up; onDone hears whether it was watched through.</summary>
		public void Show(Action<bool> onDone) {
			bool watched = ready;
			ready = false;
			if (watched) Host.Tell("ad movie played");
			Host.Post(() => onDone?.Invoke(watched));
		}
	}

	public class AdManager {
		static readonly Dictionary<string, AdManager> managers = new Dictionary<string, AdManager>();

		public List<AdNetwork> adNetworks = new List<AdNetwork>();
		public List<AdNetworkInterstitial> interstitials = new List<AdNetworkInterstitial>();
		readonly List<AdNetworkMovie> movieList = new List<AdNetworkMovie>();
		AdPlugin.Position? banner;

		public static AdManager instance { get { return GetInstance(""); } }

		public static AdManager GetInstance(string key) {
			if (!managers.TryGetValue(key, out AdManager m)) managers[key] = m = new AdManager();
			return m;
		}

		/// <summary>This machine has no status bar over the game.</summary>
		public static float GetStatusBarHeight() { return 0f; }

		/// <summary>A 320 x 50 banner scaled to the screen's width.</summary>
		public static Vector2 GetBannerSize() { return new Vector2(Screen.width, Screen.width * 50f / 320f); }

		public bool isMute { get; set; }
		public bool isInitialized { get; private set; }
		public AdNetwork adNetworkCurrent { get; private set; }
		public IEnumerable<AdNetworkMovie> movies { get { return movieList; } }

		/// <summary>Fetches the networks for AdConfig.appCode; they are there on the next frame.</summary>
		public void GetAdNetwork() {
			Host.Post(() => {
				if (isInitialized) return;
				if (!string.IsNullOrEmpty(AdConfig.appCode)) {
					for (int i = 1; i <= 2; i++) {
						adNetworks.Add(new AdNetwork(i));
						interstitials.Add(new AdNetworkInterstitial(i, i));
						movieList.Add(new AdNetworkMovie(i, i));
					}
					adNetworkCurrent = adNetworks[0];
				}
				isInitialized = true;
			});
		}

		public IEnumerator _GetAdNetwork() {
			GetAdNetwork();
			while (!isInitialized) yield return null;
		}

		public void SetAdNetworkCurrent(AdNetwork network) {
			adNetworkCurrent = network;
		}

		public void CreateBanner(AdPlugin.Position position) {
			if (adNetworkCurrent == null) return;
			banner = position;
			TellBanner("shown");
		}

		public void DestroyBanner() {
			TellBanner("hidden");
			banner = null;
		}

		public void SetVisible(bool visible) { TellBanner(visible ? "shown" : "hidden"); }

		public void Reload() { TellBanner("reloaded"); }

		void TellBanner(string what) {
			if (banner != null) Host.Tell("ad banner " + banner.ToString().ToLowerInvariant() + " " + what);
		}

		public bool IsReadyInterstitial() { return interstitials.Exists(a => a.IsReady()); }

		/// <summary>Loads every interstitial not yet ready; onDone then hears whether one is ready.</summary>
		public void ReadyInterstitial(Action<bool> onDone) {
			foreach (AdNetworkInterstitial ad in interstitials) if (ad != null && !ad.IsReady()) ad.Ready(null);
			Host.Post(() => onDone?.Invoke(IsReadyInterstitial()));
		}

		/// <summary>Shows the ready interstitial of the first priority; onDone is called when it closes.</summary>
		public void ShowInterstitial(Action onDone) {
			AdNetworkInterstitial ad = interstitials.Where(a => a.IsReady()).OrderBy(a => a.priority).FirstOrDefault();
			if (ad != null) ad.Show(shown => onDone?.Invoke(), null);
			else Host.Post(() => onDone?.Invoke());
		}

		public bool IsReadyMovie() { return movieList.Exists(m => m.IsReady()); }

		public void ReadyMovie() {
			foreach (AdNetworkMovie m in movieList) if (!m.IsReady()) m.Ready(null);
		}

		/// <summary>Plays the ready movie of the first priority; onDone hears whether a movie was watched through.</summary>
		public void ShowMovie(Action<bool> onDone) {
			AdNetworkMovie movie = movieList.Where(m => m.IsReady()).OrderBy(m => m.priority).FirstOrDefault();
			if (movie != null) movie.Show(onDone);
			else Host.Post(() => onDone?.Invoke(false));
		}
	}
}
