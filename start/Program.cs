// The host's part and no more: the scene the game looks up by name, the screen and data folder, the frame loop, and the
// player's input as lines on standard input. See README.md for the input lines and what `dump` prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public static class Start {

	/// <summary>The scene MainController.Start finds by name.</summary>
	public static MainController LayOutScene() {
		foreach (string name in new[] { "Main Camera", "UI Camera", "Back Camera", "Sub Camera", "Battle Camera" }) {
			GameObject cam = new GameObject(name);
			cam.AddComponent<Camera>();
			if (name == "Main Camera") cam.AddComponent<ViewPortAdjuster>();
		}
		new GameObject("Spot Light");
		return new GameObject("Main").AddComponent<MainController>();
	}

	public static void Boot(int width, int height) {
		Host.SetScreen(width, height);
		Host.RegisterJavaClass(typeof(com.unity3d.player.UnityPlayer));
		Host.RegisterJavaClass(typeof(net.jp.zensatra.util.UtilPlugin));
		Host.RegisterScene("ZensatraAdSample", () => new GameObject("ZensatraAdSample").AddComponent<ZensatraAdSample>());
		LayOutScene();
	}

	/// <summary>The screen point of a point in game coordinates (0..640 across, 0..960 down), as MainController maps touches back.</summary>
	static Vector2 ToScreen(float gx, float gy) {
		float reX = Screen.width, reY = Screen.height, hoX = 0f, hoY = 0f;
		if (reX / reY <= 0.6666667f) hoY = (reY - reX / 0.6666667f) / 2; else hoX = (reX - reY * 0.6666667f) / 2;
		return new Vector2(gx * (reX - hoX * 2) / 640f + hoX, (960f - gy) * (reY - hoY * 2) / 960f + hoY);
	}

	/// <summary>A finger down, moved or lifted: one touch, which the device also reports as the mouse.</summary>
	static void Finger(float gx, float gy, bool down) {
		Vector2 p = ToScreen(gx, gy);
		if (down) Host.SetTouches(p); else Host.SetTouches();
		Host.SetMouse(p.x, p.y, down);
	}

	/// <summary>Runs one input line; false when the host should stop.</summary>
	public static bool Run(string line, StringBuilder output) {
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		float F(int i) { return float.Parse(w[i], CultureInfo.InvariantCulture); }
		switch (w[0]) {
			case "tap": Finger(F(1), F(2), true); Host.Step(); Finger(F(1), F(2), false); Host.Step(); break;
			case "press": case "move": Finger(F(1), F(2), true); Host.Step(); break;
			case "release": Finger(0f, 0f, false); Host.Step(); break;
			case "wait": Host.Step(int.Parse(w[1])); break;
			case "type": if (!Host.KeyIn(w.Length > 1 ? line.Trim().Substring(4).Trim() : null)) output.AppendLine("? " + line); Host.Step(); break;
			case "back": Host.SetKey(KeyCode.Escape, true); Host.Step(); Host.SetKey(KeyCode.Escape, false); Host.Step(); break;
			case "pause": Host.Pause(true); break;
			case "resume": Host.Pause(false); Host.Step(); break;
			case "dump": Dump(output); break;
			case "quit": return false;
			default: output.AppendLine("? " + line); break;
		}
		foreach (string told in Host.Told) output.AppendLine(told);
		Host.Told.Clear();
		return !Host.QuitRequested;
	}

	/// <summary>
	/// Every active object that shows something: its name, its position in game coordinates and, for a text mesh, the
	/// text read back from its glyphs through the font table.
	/// </summary>
	public static void Dump(StringBuilder output) {
		output.AppendLine("frame " + Host.Frame);
		foreach (GameObject go in Host.ActiveObjects()) {
			Renderer r = go.GetComponent<Renderer>();
			if (r == null || !r.enabled) continue;
			Vector3 p = go.transform.position;
			output.Append(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.#}, {2:0.#}, {3:0.#})", go.name, p.x + 320f, 480f - p.y, p.z));
			Mojida moj = go.GetComponent<Mojida>();
			string text = moj == null ? null : TextOf(moj);
			if (!string.IsNullOrEmpty(text)) output.Append(" \"" + text.Replace("\n", "\\n") + "\"");
			output.AppendLine();
		}
		foreach (string shown in Host.GUIShown) output.AppendLine("gui " + shown);
	}

	static Dictionary<(int, int), char> glyphs;

	/// <summary>The glyph at each texture point of the font table (13-byte records: code, x, y, ...).</summary>
	static Dictionary<(int, int), char> Glyphs() {
		if (glyphs != null) return glyphs;
		glyphs = new Dictionary<(int, int), char>();
		byte[] t = ((TextAsset)Resources.Load("taftbl")).bytes;
		for (int b = 0; b + 13 <= t.Length; b += 13) {
			int code = (t[b] << 24) | (t[b + 1] << 16) | (t[b + 2] << 8) | t[b + 3];
			glyphs[((t[b + 4] << 8) | t[b + 5], (t[b + 6] << 8) | t[b + 7])] = (char)code;
		}
		return glyphs;
	}

	/// <summary>
	/// exgraph lays each glyph out as its outline quads, then the glyph's own quad; a glyph whose top stands lower than the
	/// one before starts a new line.
	/// </summary>
	static string TextOf(Mojida moj) {
		Mesh m = moj.GetComponent<MeshFilter>().mesh;
		if (m == null) return null;
		Vector2[] uv = m.uv;
		Vector3[] v = m.vertices;
		int step = moj.wall == 0 ? 4 : moj.wall < 0 ? 8 : 20;
		int own = moj.wall == 0 ? 0 : moj.wall < 0 ? 4 : 16;
		var sb = new StringBuilder();
		float top = float.NaN;
		for (int q = own; q + 3 < uv.Length; q += step) {
			int x = (int)Math.Round(uv[q].x * moj.texSize.x);
			int y = (int)Math.Round(moj.texSize.y - uv[q + 1].y * moj.texSize.y);
			if (!Glyphs().TryGetValue((x, y), out char c)) continue;
			if (!float.IsNaN(top) && v[q + 1].y < top - moj.crsz / 2) sb.Append('\n');
			top = v[q + 1].y;
			sb.Append(c);
		}
		return sb.ToString();
	}

	public static int Main(string[] args) {
		int width = args.Length > 1 ? int.Parse(args[0]) : 640;
		int height = args.Length > 1 ? int.Parse(args[1]) : 960;
		Boot(width, height);
		Host.Step();
		var output = new StringBuilder();
		string line;
		while ((line = Console.ReadLine()) != null) {
			bool go = Run(line, output);
			Console.Write(output.ToString());
			output.Clear();
			if (!go) break;
		}
		PlayerPrefs.Save();
		return 0;
	}
}
