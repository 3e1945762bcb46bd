/*
 * Serializable asset storing a list of per-character rectangles, offsets and advance values
 * alongside a font texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontData : ScriptableObject
{
	[System.Serializable]
	public class CharData
	{
		public int x;
		public int y;
		public int width;
		public int height;
		public float xoffset;
		public float yoffset;
		public float xadvance;
	}

	public List<CharData> chars;
	public Texture fontTexture;
}
