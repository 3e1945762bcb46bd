// Stand-in for the Unity engine: textures that keep their pixels, render textures and movies.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// GetTemporary builds a new texture on each call and ReleaseTemporary does nothing, unlike
	/// Unity, which pools temporary render textures and reuses released ones; Apply also does
	/// nothing, where Unity uploads the pixels to the GPU.
	/// </summary>
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Row by row from the bottom left, as Unity.</summary>
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
		public void Apply() { }

		/// <summary>An RGBA 8-bit PNG of the pixels, top row first as PNG wants.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[y * width + x];
					raw.Write(new byte[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] body = new byte[data.Length + 4];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] word = new byte[4];
			BigEndian(word, 0, (uint)data.Length);
			png.Write(word, 0, 4);
			png.Write(body, 0, body.Length);
			BigEndian(word, 0, ~crc);
			png.Write(word, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class MovieTexture : Texture
	{
		float length;
		[NonSerialized] bool playing;

		/// <summary>An empty movie: no size, no duration.</summary>
		public MovieTexture() { }
		/// <summary>The host's (not Unity's): a movie of that size and duration in seconds.</summary>
		public MovieTexture(int width, int height, float duration)
		{
			this.width = width;
			this.height = height;
			length = duration;
		}

		public float duration { get { return length; } }
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
