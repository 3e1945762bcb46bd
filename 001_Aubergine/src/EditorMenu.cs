/*
 * Static IMGUI helpers for editing ints, floats, strings and colors. Each one reads a value passed
 * by ref and writes back what the user entered. Slider and text edits are combined by SafeParse:
 * text that fails to convert leaves the value as it was. The instance part keeps a cursor for
 * stacking labels, which Start sets and PrintString moves down.
 */
using UnityEngine;

public class EditorMenu {
	
	Vector2 cursor = new Vector2(0f, 0f);
	
	public static float buffer = 5f;
	public float windowWidth = 100f;
	public float splitRatio = 0.75f;
	
	public delegate T Parser<T>(string s);
	
	public void Start(Vector2 origin) {
		cursor = origin;
	}
	
	/// <summary>
	/// Draws one label at the cursor, then moves the cursor down by the text height plus buffer.
	/// </summary>
	void PrintString(string str) {
		Vector2 size = GUIStyle.none.CalcSize(new GUIContent(str));
		size.y += buffer;
		GUI.Label(new Rect(cursor.x, cursor.y, size.x, size.y), str);
		cursor.y += size.y;
	}
	
	/// <summary>
	/// Converts text with the type's TypeDescriptor converter. If conversion throws, it returns the
	/// fallback id, which callers pass as the current value.
	/// </summary>
	static T SafeParse<T>(string s, T id) {
		try {
			return (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).
				ConvertFromString(s);
		} catch (System.Exception) {
			return id;
		}
	}
	
	public static void EditNumber<T>(ref T data) {
		data = SafeParse(GUILayout.TextField(data.ToString()), data);
	}
	
	/// <summary>
	/// The value goes through the slider as a float and is changed back to T with
	/// Convert.ChangeType. For integers, that step rounds the slider's float.
	/// </summary>
	public static void EditNumber<T>(ref T data, T min, T max,
	                                 bool textBox = false) {
		GUILayout.BeginHorizontal();
		data = (T)System.Convert.ChangeType(
			GUILayout.HorizontalSlider(
				System.Convert.ToSingle(data),
				System.Convert.ToSingle(min),
				System.Convert.ToSingle(max)
				), 
			typeof(T));
		if (textBox) {
			// Starts the text field width as the printed width of max.
			float maxTWidth = GUIStyle.none.CalcSize(
				new GUIContent(max.ToString())).x;
			if (typeof(T) == typeof(float) || typeof(T) == typeof(double)) {
				float fmax = System.Convert.ToSingle(max);
				float fmin = System.Convert.ToSingle(min);
				// The field shows float values with enough decimals for 1/100 of the range. For
				// min 0 and max 2, the resolution is 0.02, so the precision is 4-1-1=2 and the
				// format is "F2". For max 100, the resolution is 1, giving -1, which is clamped to
				// 0.
				float resolution = (fmax - fmin) / 100f;
				// Counts digits after the decimal point in the resolution text; a whole resolution
				// has none.
				int precision = Mathf.Max(0, resolution.ToString().Length -
								((int)resolution).ToString().Length - 1);
				float maxWidth = GUIStyle.none.CalcSize(
					new GUIContent((fmax - resolution).ToString())).x;
				maxTWidth = Mathf.Max(maxTWidth, maxWidth);
				data = SafeParse(GUILayout.TextField(System.Convert.ToSingle(data).ToString("F"+precision), GUILayout.MaxWidth(maxTWidth+EditorMenu.buffer*2f)), data);			
			}
			else {
				data = SafeParse(GUILayout.TextField(data.ToString(), GUILayout.MaxWidth(maxTWidth+EditorMenu.buffer*2f)), data);			
			}
		}
		GUILayout.EndHorizontal();
	}
	
	public static void EditString(ref string data) {
		data = GUILayout.TextField(data);
	}
	
	/// <summary>
	/// Edits the color as Color32, so each channel slider runs 0–255. Slider floats are cast to
	/// byte, which truncates. Each slider is tinted its channel's color; the text fields and the
	/// end of the method use the caller's original GUI.color.
	/// </summary>
	public static void EditColor(ref Color data, bool textBox = false) {
		Color old = GUI.color;
		Color32 d32 = data;
		float maxTWidth = GUIStyle.none.CalcSize(new GUIContent("255")).x
		    + EditorMenu.buffer * 2f;
		GUILayout.BeginHorizontal();
		GUI.color = Color.red;
		d32.r = (byte)GUILayout.HorizontalSlider(d32.r, 0, 255);
		if (textBox) {
			GUI.color = old;
			d32.r = SafeParse(GUILayout.TextField(d32.r.ToString(), GUILayout.MaxWidth(maxTWidth)), d32.r);
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUI.color = Color.green;
		d32.g = (byte)GUILayout.HorizontalSlider(d32.g, 0, 255);
		if (textBox) {
			GUI.color = old;
			d32.g = SafeParse(GUILayout.TextField(d32.g.ToString(), GUILayout.MaxWidth(maxTWidth)), d32.g);
		}		
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUI.color = Color.blue;
		d32.b = (byte)GUILayout.HorizontalSlider(d32.b, 0, 255);
		if (textBox) {
			GUI.color = old;
			d32.b = SafeParse(GUILayout.TextField(d32.b.ToString(), GUILayout.MaxWidth(maxTWidth)), d32.b);
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUI.color = Color.white;
		d32.a = (byte)GUILayout.HorizontalSlider(d32.a, 0, 255);
		if (textBox) {
			GUI.color = old;
			d32.a = SafeParse(GUILayout.TextField(d32.a.ToString(), GUILayout.MaxWidth(maxTWidth)), d32.a);
		}
		GUILayout.EndHorizontal();
		GUI.color = old;
		data = (Color)d32;
	}
}
