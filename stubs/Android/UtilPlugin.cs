// Stand-in for the game's Android utility plug-in, net.jp.zensatra.util.UtilPlugin: the installed-app check against
// ANDROID_INSTALLED_APPS, the app launch (told to the host) and the screenshot save into the device gallery (here the
// folder Pictures under persistentDataPath).
// Register with UnityEngine.StandIn.Host.RegisterJavaClass(typeof(net.jp.zensatra.util.UtilPlugin)).
using System;
using System.Collections.Generic;
using System.IO;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.StandIn;

namespace net.jp.zensatra.util {

	public class UtilPlugin {
		static UtilPlugin instance;

		/// <summary>The package names of the apps on this device: ANDROID_INSTALLED_APPS, comma-separated; a test puts its own in.</summary>
		public static readonly HashSet<string> Installed = new HashSet<string>(
			(Environment.GetEnvironmentVariable("ANDROID_INSTALLED_APPS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

		public static UtilPlugin getInstance() {
			if (instance == null) instance = new UtilPlugin();
			return instance;
		}

		public bool checkInstalled(string packageName) { return Installed.Contains(packageName); }

		/// <summary>Starts the app when it is installed; otherwise nothing happens.</summary>
		public void launchApp(string packageName) {
			if (Installed.Contains(packageName)) Host.Tell("launch " + packageName);
		}

		/// <summary>
		/// Copies the image into the gallery, then reports to PluginUtility.CallBackFinishSaveScreenShot: "1" when it
		/// was saved, "0" when the image could not be read.
		/// </summary>
		public void saveScreenShot(string path) {
			string code = "0";
			if (File.Exists(path)) {
				string gallery = Path.Combine(Application.persistentDataPath, "Pictures");
				Directory.CreateDirectory(gallery);
				int n = Directory.GetFiles(gallery).Length + 1;
				File.Copy(path, Path.Combine(gallery, "screenshot_" + n + Path.GetExtension(path)));
				code = "1";
			}
			UnityPlayer.UnitySendMessage("PluginUtility", "CallBackFinishSaveScreenShot", code);
		}
	}
}
