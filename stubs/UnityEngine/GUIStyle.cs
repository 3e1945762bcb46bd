// Stand-in for the Unity engine: GUIStyle, GUIStyleState, GUISkin and GUIContent.
using System;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		/// <summary>The default font size when fontSize is 0.</summary>
		const int defaultFontSize = 12;

		static GUIStyle noneStyle = new GUIStyle();

		public string name = "";
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();

		public static GUIStyle none { get { return noneStyle; } }

		/// <summary>A style name picks the style of that name in the current skin.</summary>
		public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }

		float Size { get { return fontSize > 0 ? fontSize : defaultFontSize; } }

		/// <summary>A plain monospace estimate: 0.6 x the font size a character, 1.2 x a line.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			return new Vector2(longest * 0.6f * Size, lines.Length * 1.2f * Size);
		}

		/// <summary>The height of the text's lines; no word wrapping.</summary>
		public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle window = new GUIStyle { name = "window" };

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new GUIStyle[] { box, button, label, textField, window })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return GUIStyle.none;
		}
	}
}
