using System;
using System.Collections.Generic;
using UnityEngine;

namespace Aubergine.Noise.NoiseUtils
{
	/// <summary>
	/// Turns a noise map into a picture: each value is coloured from a gradient and,
	/// if the light is on, shaded by the slope of the map around it.
	/// </summary>
	public class RendererImage
	{
		public NoiseMap SourceNoiseMap;
		public bool IsLightEnabled = false;
		/// <summary>
		/// Direction the light comes from, in degrees around the map.
		/// </summary>
		public double LightAzimuth = 45.0;
		/// <summary>
		/// Height of the light, in degrees above the map.
		/// </summary>
		public double LightElev = 45.0;
		/// <summary>
		/// Steepens the slopes before they are lit, so a higher value gives stronger shading.
		/// </summary>
		public double LightContrast = 1.0;
		public double LightBrightness = 1.0;
		public Color32 LightColor = new Color32 (255, 255, 255, 255);

		// Gradient points, kept sorted by position.
		List<double> gradientPositions = new List<double> ();
		List<Color32> gradientColors = new List<Color32> ();
		Color[] pixels;

		public void ClearGradient ()
		{
			gradientPositions.Clear ();
			gradientColors.Clear ();
		}

		public void AddGradientPoint (double position, Color32 color)
		{
			int i = 0;
			while (i < gradientPositions.Count && gradientPositions[i] < position)
				i++;
			gradientPositions.Insert (i, position);
			gradientColors.Insert (i, color);
		}

		public void Render ()
		{
			int width = SourceNoiseMap.Width;
			int height = SourceNoiseMap.Height;
			pixels = new Color[width * height];

			// Unit vector pointing towards the light, z being up out of the map.
			double azimuth = LightAzimuth * Math.PI / 180.0;
			double elev = LightElev * Math.PI / 180.0;
			double lx = Math.Cos (elev) * Math.Cos (azimuth);
			double ly = Math.Cos (elev) * Math.Sin (azimuth);
			double lz = Math.Sin (elev);
			Color lightColor = LightColor;

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color color = GradientColor (SourceNoiseMap.GetValue (x, y));
					if (IsLightEnabled)
					{
						// Slope from the neighbours on each side; the edges reuse their own cell.
						double dx = SourceNoiseMap.GetValue (Math.Min (x + 1, width - 1), y) - SourceNoiseMap.GetValue (Math.Max (x - 1, 0), y);
						double dy = SourceNoiseMap.GetValue (x, Math.Min (y + 1, height - 1)) - SourceNoiseMap.GetValue (x, Math.Max (y - 1, 0));
						dx *= LightContrast;
						dy *= LightContrast;
						// The surface normal is (-dx, -dy, 1) made unit length; light it by its
						// angle to the light, flat ground getting sin(elevation).
						double intensity = (lz - dx * lx - dy * ly) / Math.Sqrt (dx * dx + dy * dy + 1.0);
						float light = (float)(Math.Max (intensity, 0.0) * LightBrightness);
						color.r = Mathf.Min (color.r * lightColor.r * light, 1f);
						color.g = Mathf.Min (color.g * lightColor.g * light, 1f);
						color.b = Mathf.Min (color.b * lightColor.b * light, 1f);
					}
					pixels[y * width + x] = color;
				}
			}
		}

		/// <summary>
		/// Colour for a value, blended between the gradient points around it; values
		/// outside the gradient take the colour of its end.
		/// </summary>
		Color GradientColor (double value)
		{
			int last = gradientPositions.Count - 1;
			if (value <= gradientPositions[0])
				return gradientColors[0];
			if (value >= gradientPositions[last])
				return gradientColors[last];
			int i = 1;
			while (gradientPositions[i] < value)
				i++;
			float t = (float)((value - gradientPositions[i - 1]) / (gradientPositions[i] - gradientPositions[i - 1]));
			return Color.Lerp (gradientColors[i - 1], gradientColors[i], t);
		}

		public Texture2D GetTexture ()
		{
			Texture2D texture = new Texture2D (SourceNoiseMap.Width, SourceNoiseMap.Height);
			texture.SetPixels (pixels);
			texture.Apply ();
			return texture;
		}
	}
}
