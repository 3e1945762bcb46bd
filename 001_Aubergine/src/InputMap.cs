/*
 * Wraps a 2D float grid for reads. Each read goes through valueProcess, which returns the value
 * unchanged unless replaced. Reads are either by clamped cell index or by normalized coordinates
 * with bilinear blending.
 */
using UnityEngine;

public class InputMap {
	float[,] map;
	int Width, Height;
	
	public delegate float ValueProcessor(float value);
	public ValueProcessor valueProcess;
	
	public InputMap(float[,] data, int width, int height) {
		map = data;
		Width = width;
		Height = height;
		valueProcess = DefaultValue;
	}
	
	private static float DefaultValue(float value) {
		return value;
	}
	
	public float GetValue(int x, int y) {
		x = Mathf.Clamp(x, 0, Width-1);
		y = Mathf.Clamp(y, 0, Height-1);
		return valueProcess(map[x,y]);
	}
	
	/// <summary>
	/// Maps 0–1 onto the grid and blends the four neighbouring cells. With Width 5 and x 0.6, x
	/// becomes 2.4, so x0 is 2, x1 is 3 and fx is 0.4. At x 1, x1 is capped to 4.
	/// </summary>
	public float SampleValue(float x, float y) {
		x = (Width-1) * Mathf.Clamp01(x);
		y = (Height-1) * Mathf.Clamp01(y);
		int x0 = (int)x;
		int x1 = Mathf.Min((int)(x+1), Width-1);
		int y0 = (int)y;
		int y1 = Mathf.Min((int)(y+1), Height-1);
		float fx = x-x0;
		float fy = y-y0;
		float v00 = valueProcess(map[x0,y0]);
		float v10 = valueProcess(map[x1,y0]);
		float v01 = valueProcess(map[x0,y1]);
		float v11 = valueProcess(map[x1,y1]);
		return Mathf.Lerp(Mathf.Lerp(v00, v10, fx), Mathf.Lerp(v01, v11, fx), fy);
	}
}
