// Stand-in for the Unity engine: the immediate-mode GUI (GUI, Event, GUIUtility) answering to the mouse of Input.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8,
		// Unity 4's lower-case names.
		mouseDown = MouseDown, mouseUp = MouseUp
	}

	public enum FocusType { Passive, Keyboard }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Event
	{
		/// <summary>This frame's event: a press or release of the mouse, else Repaint.</summary>
		public static Event current { get; internal set; } = new Event();

		public EventType type = EventType.Repaint;
		/// <summary>GUI coordinates: pixels, y down from the top of the screen.</summary>
		public Vector2 mousePosition;
		public int button;

		public EventType GetTypeForControl(int controlID) { return type; }
	}

	public static class GUIUtility
	{
		internal static int lastControlID;

		/// <summary>The control holding the mouse: set on a press, cleared once every button is up.</summary>
		public static int hotControl;

		public static int GetControlID(int hint, FocusType focus) { return ++lastControlID; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>The host's (not Unity's): one thing a frame's OnGUI showed, in GUI coordinates.</summary>
		public class Record
		{
			public string kind;
			public Rect rect;
			public string text;
			public Texture texture;
			public Color color;

			public override string ToString() { return kind + " (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") " + text; }
		}

		/// <summary>The host's (not Unity's): what the last frame's OnGUI showed, cleared at each frame.</summary>
		public static readonly List<Record> drawn = new List<Record>();

		static GUISkin defaultSkin, currentSkin;

		public static Color color = Color.white;

		public static GUISkin skin
		{
			get
			{
				if (currentSkin != null) return currentSkin;
				if (defaultSkin == null) defaultSkin = new GUISkin();
				return defaultSkin;
			}
			set { currentSkin = value; }
		}

		/// <summary>Once a frame, after rendering: makes this frame's event from the mouse and calls OnGUI.</summary>
		internal static void Frame()
		{
			drawn.Clear();
			color = Color.white;
			currentSkin = null;
			GUIUtility.lastControlID = 0;
			GUILayout.Clear();
			Event e = new Event();
			e.mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			for (int b = 0; b < 3; b++) {
				if (Input.GetMouseButtonDown(b)) e.type = EventType.MouseDown;
				else if (Input.GetMouseButtonUp(b)) e.type = EventType.MouseUp;
				else continue;
				e.button = b;
				break;
			}
			Event.current = e;
			Engine.Broadcast("OnGUI");
			if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2)) GUIUtility.hotControl = 0;
		}

		internal static void Draw(string kind, Rect rect, string text, Texture texture)
		{
			drawn.Add(new Record { kind = kind, rect = rect, text = text, texture = texture, color = color });
		}

		/// <summary>Whether this frame's mouse press falls inside the rect.</summary>
		internal static bool Pressed(Rect rect)
		{
			return Event.current.type == EventType.MouseDown && rect.Contains(Event.current.mousePosition);
		}

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Draw("Button", position, content.text, content.image ?? style.normal.background);
			return Pressed(position);
		}

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			Draw("Label", position, content.text, content.image ?? style.normal.background);
		}

		public static void Box(Rect position, string text) { Box(position, text, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style)
		{
			Draw("Box", position, text, style.normal.background);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			// ScaleToFit keeps the texture's aspect, centred in the rect.
			if (scaleMode == ScaleMode.ScaleToFit && image != null && image.width > 0 && image.height > 0) {
				float s = Mathf.Min(position.width / image.width, position.height / image.height);
				float w = image.width * s, h = image.height * s;
				position = new Rect(position.x + (position.width - w) / 2f, position.y + (position.height - h) / 2f, w, h);
			}
			Draw("DrawTexture", position, "", image);
		}

		/// <summary>Cells fill the rect, xCount a row; a release in a cell selects it.</summary>
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			int rows = Mathf.Max(1, (contents.Length + xCount - 1) / xCount);
			float w = position.width / xCount, h = position.height / rows;
			int chosen = selected;
			for (int i = 0; i < contents.Length; i++) {
				Rect cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				Draw("SelectionGrid", cell, contents[i].text, contents[i].image);
				if (Event.current.type == EventType.MouseUp && cell.Contains(Event.current.mousePosition)) chosen = i;
			}
			return chosen;
		}

		public static void DragWindow() { }
	}
}
