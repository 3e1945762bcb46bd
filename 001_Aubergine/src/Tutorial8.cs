/*
 * Renders a whole-planet map once at startup. Default Perlin noise is sampled over latitude and
 * longitude into a 512 by 256 height map. The map is coloured by a sea-to-snow gradient with
 * lighting and drawn at the top left in OnGUI.
 */
using UnityEngine;

public class Tutorial8 : MonoBehaviour
{
	Texture2D tex;

	// Use this for initialization
	void Start()
	{
		// Create the module network
		Aubergine.Noise.Module.Perlin finalTerrain = new Aubergine.Noise.Module.Perlin();

		// Build the noise map and render it
		Aubergine.Noise.NoiseUtils.NoiseMapBuilderSphere heightMapBuilder = new Aubergine.Noise.NoiseUtils.NoiseMapBuilderSphere(512, 256);
		// The 2:1 image matches 360 by 180 degrees, so every pixel covers 0.703125 degrees in both
		// directions. That comes from 360 / 512 and 180 / 256.
		heightMapBuilder.SetBounds(-90.0, 90.0, -180.0, 180.0);
		heightMapBuilder.Build(finalTerrain);

		Aubergine.Noise.NoiseUtils.RendererImage renderer = new Aubergine.Noise.NoiseUtils.RendererImage();
		renderer.SourceNoiseMap = heightMapBuilder.Map;
		renderer.ClearGradient();
		renderer.AddGradientPoint(-1.00, new Color32(0, 0, 128, 255)); // deeps
		renderer.AddGradientPoint(-0.25, new Color32(0, 0, 255, 255)); // shallow
		// Values below 0 are shaded as water from deep to shore, and land begins with sand at
		// 0.0625.
		renderer.AddGradientPoint(0.00, new Color32(0, 128, 255, 255)); // shore
		renderer.AddGradientPoint(0.0625, new Color32(240, 240, 64, 255)); // sand
		renderer.AddGradientPoint(0.1250, new Color32(32, 160, 0, 255)); // grass
		renderer.AddGradientPoint(0.3750, new Color32(224, 224, 0, 255)); // dirt
		renderer.AddGradientPoint(0.7500, new Color32(128, 128, 128, 255)); // rock
		renderer.AddGradientPoint(1.0000, new Color32(255, 255, 255, 255)); // snow
		renderer.IsLightEnabled = true;
		renderer.LightContrast = 3.0;
		renderer.LightBrightness = 2.0;
		renderer.Render();

		tex = renderer.GetTexture();
	}

	void OnGUI()
	{
		// The texture is null until Start finishes, so nothing is drawn before then.
		if (tex != null)
			GUI.DrawTexture(new Rect(0, 0, tex.width, tex.height), tex, ScaleMode.ScaleToFit, true);
	}
}
