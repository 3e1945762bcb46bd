// Stand-in for the Unity engine: GUILayout, placing controls one under another (side by side in a horizontal group).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal float maxWidth = float.MaxValue;
	}

	public static class GUILayout
	{
		const float spacing = 4f, padding = 6f, titleHeight = 20f, margin = 8f, sliderWidth = 100f, sliderHeight = 16f;

		class Group
		{
			public bool horizontal;
			public float x, y, width, height;
			public int count;
		}

		// The open groups, innermost last; without a window the screen's top left holds the controls.
		static List<Group> groups = new List<Group>();

		internal static void Clear() { groups.Clear(); }

		static Group Current
		{
			get
			{
				if (groups.Count == 0) groups.Add(new Group());
				return groups[groups.Count - 1];
			}
		}

		static Vector2 Next(Group g)
		{
			float gap = g.count > 0 ? spacing : 0f;
			return g.horizontal ? new Vector2(g.x + g.width + gap, g.y) : new Vector2(g.x, g.y + g.height + gap);
		}

		/// <summary>The rect of the next control of w x h, which grows the current group.</summary>
		static Rect Place(float w, float h)
		{
			Group g = Current;
			Vector2 at = Next(g);
			g.width = Mathf.Max(g.width, at.x + w - g.x);
			g.height = Mathf.Max(g.height, at.y + h - g.y);
			g.count++;
			return new Rect(at.x, at.y, w, h);
		}

		static float Width(float w, GUILayoutOption[] options)
		{
			foreach (GUILayoutOption o in options) w = Mathf.Min(w, o.maxWidth);
			return w;
		}

		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption { maxWidth = maxWidth }; }

		/// <summary>Calls func(id) with its controls placed inside; keeps x and y, grows the rect to fit.</summary>
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			int at = GUI.drawn.Count;
			groups.Add(new Group { x = screenRect.x + padding, y = screenRect.y + titleHeight });
			func(id);
			Group g = groups[groups.Count - 1];
			groups.RemoveAt(groups.Count - 1);
			screenRect.width = Mathf.Max(screenRect.width, g.width + 2f * padding);
			screenRect.height = Mathf.Max(screenRect.height, titleHeight + g.height + padding);
			GUI.drawn.Insert(at, new GUI.Record { kind = "Window", rect = screenRect, text = text, color = GUI.color });
			return screenRect;
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			Vector2 at = Next(Current);
			groups.Add(new Group { horizontal = true, x = at.x, y = at.y });
		}

		public static void EndHorizontal()
		{
			Group row = groups[groups.Count - 1];
			groups.RemoveAt(groups.Count - 1);
			Place(row.width, row.height);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUIContent content = new GUIContent(text);
			Vector2 size = GUI.skin.button.CalcSize(content);
			return GUI.Button(Place(Width(size.x + margin, options), size.y + margin), content, GUI.skin.button);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUIContent content = new GUIContent(text);
			Vector2 size = GUI.skin.label.CalcSize(content);
			GUI.Label(Place(Width(size.x, options), size.y), content, GUI.skin.label);
		}

		/// <summary>A press inside sets the value from the press's x between left and right.</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			Rect r = Place(Width(sliderWidth, options), sliderHeight);
			if (GUI.Pressed(r)) value = leftValue + (rightValue - leftValue) * Mathf.Clamp01((Event.current.mousePosition.x - r.x) / r.width);
			GUI.Draw("HorizontalSlider", r, value.ToString(), null);
			return value;
		}

		/// <summary>The keyboard is not simulated: returns the given text.</summary>
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			Vector2 size = GUI.skin.textField.CalcSize(new GUIContent(text));
			GUI.Draw("TextField", Place(Width(size.x + margin, options), size.y + margin), text, null);
			return text;
		}
	}
}
