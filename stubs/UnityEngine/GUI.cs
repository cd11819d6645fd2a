// Stand-in for the Unity engine: the immediate-mode GUI that the ad sample scene draws with. Nothing is drawn: each
// call keeps the line it would show for the host, and a button, toggle or grid cell that the host clicked by its
// text (UnityEngine.StandIn.Host.ClickGUI) answers as clicked in the next OnGUI.
using System.Collections.Generic;

namespace UnityEngine {

	public static class GUI {
		public static Matrix4x4 matrix { get; set; }
	}

	public sealed class GUILayoutOption {
		internal readonly string kind;
		internal readonly float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	public class GUIStyleState {
		public Color textColor { get; set; }
	}

	public class GUIStyle {
		internal readonly string styleName;
		public GUIStyle(string styleName) { this.styleName = styleName; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUILayout {
		internal static readonly List<string> shown = new List<string>();
		internal static readonly HashSet<string> clicks = new HashSet<string>();

		static bool Clicked(string text) {
			shown.Add("[" + text + "]");
			return clicks.Remove(text);
		}

		public static void Space(float pixels) { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }

		public static void Label(string text) { shown.Add(text); }
		public static void Label(string text, GUIStyle style) { shown.Add(text); }

		public static bool Button(string text, params GUILayoutOption[] options) { return Clicked(text); }

		public static bool Toggle(bool value, string text, GUIStyle style) { return Clicked(text) ? !value : value; }

		public static string TextField(string text) {
			shown.Add("<" + text + ">");
			return text;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount) {
			int chosen = selected;
			for (int i = 0; i < texts.Length; i++) {
				if (Clicked(texts[i])) chosen = i;
			}
			return chosen;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style) {
			return SelectionGrid(selected, texts, xCount);
		}
	}
}
