// Stand-in for the Java side of Unity's Android player: com.unity3d.player.UnityPlayer with its current activity (files
// folder, package name and version), and the message channel from Java back to the game's objects. Register with
// UnityEngine.StandIn.Host.RegisterJavaClass(typeof(com.unity3d.player.UnityPlayer)).
using UnityEngine;
using UnityEngine.StandIn;

namespace com.unity3d.player {

	public class UnityPlayer {
		public static android.app.Activity currentActivity { get { return new android.app.Activity(); } }

		/// <summary>Calls the method on the scripts of the named object in the next frame, as the player does.</summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message) {
			Host.SendMessage(gameObjectName, methodName, message);
		}
	}
}

namespace android.app {

	public class Activity {
		/// <summary>The app's private files folder: the engine's persistentDataPath.</summary>
		public java.io.File getFilesDir() { return new java.io.File(Application.persistentDataPath); }

		public string getPackageName() { return android.content.pm.PackageManager.OwnPackage; }

		public android.content.pm.PackageManager getPackageManager() { return new android.content.pm.PackageManager(); }
	}
}

namespace android.content.pm {

	public class PackageManager {
		internal const string OwnPackage = "com.example.game";

		/// <summary>Only this app's own package is known; its version name is the engine's Application.version.</summary>
		public PackageInfo getPackageInfo(string packageName, int flags) {
			if (packageName != OwnPackage) throw new System.InvalidOperationException("NameNotFoundException: " + packageName);
			return new PackageInfo { versionName = Application.version };
		}
	}

	public class PackageInfo {
		public string versionName;
	}
}

namespace java.io {

	public class File {
		readonly string path;
		public File(string path) { this.path = path; }
		public string getAbsolutePath() { return System.IO.Path.GetFullPath(path); }
	}
}
