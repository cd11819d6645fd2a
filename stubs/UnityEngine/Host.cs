// Stand-in for the Unity engine: the host's side. The program that stands in for the player (start/, the tests)
// sets the screen and data folder, registers scenes and Java classes, feeds input, steps the frame loop and reads
// what the game asked of the device. None of this is engine surface the game calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn {

	public static class Host {
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>What the device did for the game (a URL opened, an app launched, an ad shown, the quit), in order, one line each.</summary>
		public static readonly List<string> Told = new List<string>();
		public static bool QuitRequested;
		public static int Vibrations;
		public static bool LogToConsole = true;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Queue<Action> posted = new Queue<Action>();

		/// <summary>Empties the scene and puts the engine back as it starts.</summary>
		public static void Reset() {
			foreach (GameObject go in Scene.objects.ToArray()) {
				if (go.transform.parent == null) Object.Destroy(go);
			}
			Scene.objects.Clear();
			Scene.coroutines.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			Input.Clear();
			PlayerPrefs.Forget();
			Resources.Forget();
			Application.dataPath = null;
			Application.pendingLevel = null;
			Application.pendingScreenshots.Clear();
			Application.targetFrameRate = -1;
			Screen.width = 640;
			Screen.height = 960;
			OpenedUrls.Clear();
			Told.Clear();
			QuitRequested = false;
			Vibrations = 0;
			scenes.Clear();
			posted.Clear();
			GUILayout.shown.Clear();
			GUILayout.clicks.Clear();
			AndroidJavaObject.classes.Clear();
			TouchScreenKeyboard.open = null;
		}

		/// <summary>A stand-in of the device tells the host what it did.</summary>
		public static void Tell(string line) { Told.Add(line); }

		/// <summary>The frames stepped since the start.</summary>
		public static int Frame { get { return Time.frameCount; } }

		public static void SetScreen(int width, int height) {
			Screen.width = width;
			Screen.height = height;
		}

		public static string DataPath {
			get { return Application.persistentDataPath; }
			set { Directory.CreateDirectory(value); Application.dataPath = value; }
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>The class stands for the Java class of its own full name.</summary>
		public static void RegisterJavaClass(Type type) { AndroidJavaObject.classes[type.FullName] = type; }

		/// <summary>Runs the action at the start of the next frame, as a message from the device arrives.</summary>
		public static void Post(Action action) { posted.Enqueue(action); }

		/// <summary>Calls the method with the message on the scripts of the active object of that name, next frame.</summary>
		public static void SendMessage(string objectName, string methodName, string message) {
			Post(() => {
				GameObject go = GameObject.Find(objectName);
				if (go == null) { Debug.Log("SendMessage: no object " + objectName); return; }
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour mb) Scene.Send(mb, methodName, message);
				}
			});
		}

		public static void SetTouches(params Vector2[] positions) { Input.touches = (Vector2[])positions.Clone(); }

		public static void SetMouse(float x, float y, bool pressed) {
			Input.mouse = new Vector3(x, y, 0f);
			Input.buttons[0] = pressed;
		}

		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed) Input.keys.Add(key); else Input.keys.Remove(key);
		}

		/// <summary>Types the text into the open keyboard and finishes it; null cancels it. False when none is open.</summary>
		public static bool KeyIn(string text) {
			TouchScreenKeyboard k = TouchScreenKeyboard.open;
			if (k == null || !k.active) return false;
			if (text == null) k.wasCanceled = true; else k.text = text;
			k.done = true;
			k.active = false;
			return true;
		}

		public static void ClickGUI(string text) { GUILayout.clicks.Add(text); }

		/// <summary>What the last OnGUI showed: labels, [buttons] and &lt;text fields&gt;.</summary>
		public static IReadOnlyList<string> GUIShown { get { return GUILayout.shown; } }

		public static void Pause(bool paused) { Scene.Broadcast("OnApplicationPause", paused); }

		/// <summary>The objects active in the scene, in the order they came into it.</summary>
		public static List<GameObject> ActiveObjects() { return Scene.objects.FindAll(go => go.activeInHierarchy); }

		/// <summary>
		/// One frame: Start for new behaviours, FixedUpdate, Update, coroutines, OnPostRender on cameras, OnGUI, then
		/// screenshots and a scene load asked for in it. While a request is under way the frame waits, up to one
		/// fixed step of real time, for it to answer.
		/// </summary>
		public static void Step(int frames = 1) {
			for (int i = 0; i < frames && !QuitRequested; i++) {
				Time.frameCount++;
				Input.BeginFrame();
				while (posted.Count > 0) posted.Dequeue()();
				foreach (MonoBehaviour mb in Scene.LiveBehaviours()) {
					if (!mb.started && !mb.destroyed) { mb.started = true; Scene.Send(mb, "Start"); }
				}
				Scene.Broadcast("FixedUpdate");
				Scene.Broadcast("Update");
				Scene.RunCoroutines();
				foreach (MonoBehaviour mb in Scene.LiveBehaviours()) {
					Camera cam = mb.gameObject.GetComponent<Camera>();
					if (cam != null && cam.enabled && mb.started && !mb.destroyed) Scene.Send(mb, "OnPostRender");
				}
				GUILayout.shown.Clear();
				Scene.Broadcast("OnGUI");
				EndOfFrame();
				Time.time += Time.fixedDeltaTime;
				WWW.WaitForAny(TimeSpan.FromSeconds(Time.fixedDeltaTime));
			}
		}

		static void EndOfFrame() {
			foreach (string file in Application.pendingScreenshots) {
				File.WriteAllBytes(Path.Combine(Application.persistentDataPath, file), Resources.BlankPng(Screen.width, Screen.height));
			}
			Application.pendingScreenshots.Clear();
			string level = Application.pendingLevel;
			if (level == null) return;
			Application.pendingLevel = null;
			if (!scenes.TryGetValue(level, out Action build)) {
				Debug.Log("Scene '" + level + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (GameObject go in Scene.objects.ToArray()) {
				if (go.transform.parent == null && !go.keepOnLoad) Object.Destroy(go);
			}
			build();
		}
	}
}
