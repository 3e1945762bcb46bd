/*
 * Builds the same plains-and-mountains network as the previous tutorial and renders it once at
 * startup. Here the result goes through turbulence before a 256 by 256 height map is built. The
 * map is coloured by a grass, dirt, rock and snow gradient with lighting and drawn at the top left
 * in OnGUI.
 */
using UnityEngine;

public class Tutorial6 : MonoBehaviour
{
	Texture2D tex;

	// Use this for initialization
	void Start()
	{
		// Create the module network
		Aubergine.Noise.Module.RidgedMulti mountainTerrain = new Aubergine.Noise.Module.RidgedMulti();

		Aubergine.Noise.Module.Billow baseFlatTerrain = new Aubergine.Noise.Module.Billow();
		baseFlatTerrain.Frequency = 2.0;

		// Billow output is squashed to -0.875..-0.625, which keeps the plains low and in the
		// grass-to-dirt colours.
		Aubergine.Noise.Module.ScaleBias flatTerrain = new Aubergine.Noise.Module.ScaleBias(baseFlatTerrain, 0.125, -0.75);

		Aubergine.Noise.Module.Perlin terrainType = new Aubergine.Noise.Module.Perlin();
		terrainType.Frequency = 0.5;
		terrainType.Persistence = 0.25;

		Aubergine.Noise.Module.Select terrainSelector = new Aubergine.Noise.Module.Select(flatTerrain, mountainTerrain, terrainType);
		// The control values are split at 0. The upper bound of 1000 lies far above the Perlin
		// range.
		terrainSelector.SetBounds(0.0, 1000.0);
		terrainSelector.SetEdgeFallOff(0.125);

		// Turbulence moves each sample point by noise, so the plain and mountain borders wobble
		// instead of following smooth Perlin contours.
		Aubergine.Noise.Module.Turbulence finalTerrain = new Aubergine.Noise.Module.Turbulence(terrainSelector);
		finalTerrain.Frequency = 4.0;
		// A power of 0.125 keeps the displacement small next to the 4-unit sampled area, so the
		// features bend without being scrambled.
		finalTerrain.Power = 0.125;

		// Build the noise map and render it
		Aubergine.Noise.NoiseUtils.NoiseMapBuilderPlane heightMapBuilder = new Aubergine.Noise.NoiseUtils.NoiseMapBuilderPlane(256, 256);
		heightMapBuilder.SetBounds(6.0, 10.0, 1.0, 5.0);
		// The map is built from finalTerrain, so the turbulence step is part of the picture.
		heightMapBuilder.Build(finalTerrain);

		Aubergine.Noise.NoiseUtils.RendererImage renderer = new Aubergine.Noise.NoiseUtils.RendererImage();
		renderer.SourceNoiseMap = heightMapBuilder.Map;
		renderer.ClearGradient();
		renderer.AddGradientPoint(-1.0000, new Color32(32, 160, 0, 255)); // grass
		renderer.AddGradientPoint(-0.2500, new Color32(224, 224, 0, 255)); // dirt
		renderer.AddGradientPoint(0.2500, new Color32(128, 128, 128, 255)); // rock
		renderer.AddGradientPoint(1.0000, new Color32(255, 255, 255, 255)); // snow
		renderer.IsLightEnabled = true;
		renderer.LightContrast = 3.0;
		renderer.LightBrightness = 2.0;
		renderer.Render();

		tex = renderer.GetTexture();
	}

	void OnGUI()
	{
		if (tex != null)
			GUI.DrawTexture(new Rect(0, 0, tex.width, tex.height), tex, ScaleMode.ScaleToFit, true);
	}
}
