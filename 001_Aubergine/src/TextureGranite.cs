using UnityEngine;

/// <summary>
/// Builds a granite texture once in Start and draws it each GUI pass. Billow supplies the blobby
/// base, inverted Voronoi adds cell edges, and turbulence warps the sum.
/// </summary>
public class TextureGranite : MonoBehaviour
{
	Texture2D tex;

	// Use this for initialization
	void Start()
	{
		// Billowy noise will form the "base" of the granite texture. Billow noise
		// tends to form round or blobby shapes, so we will use this as the base of
		// the granite texture.
		Aubergine.Noise.Module.Billow baseNoise = new Aubergine.Noise.Module.Billow();
		baseNoise.Seed = 0;
		baseNoise.OctaveCount = 6;
		// Over the 2-unit-wide plane bounds below, frequency 8 gives about 16 blobs across the
		// image.
		baseNoise.Frequency = 8.0;
		baseNoise.Lacunarity = 2.18359375;
		baseNoise.Persistence = 0.625;
		baseNoise.NoiseQuality = Aubergine.Noise.NoiseQuality.Standard;

		// Voronoi noise with distance enabled, this will make
		// voronoi polygons more apparent.
		Aubergine.Noise.Module.Voronoi voronoiBase = new Aubergine.Noise.Module.Voronoi();
		voronoiBase.Seed = 1;
		// Twice the billow frequency, so about 32 Voronoi cells across the 2-unit plane.
		voronoiBase.Frequency = 16.0;
		voronoiBase.EnableDistance = true;

		// Scale bias halves and inverts the voronoi noise.
		Aubergine.Noise.Module.ScaleBias scale = new Aubergine.Noise.Module.ScaleBias(voronoiBase);
		// A negative scale flips the Voronoi output, and 0.5 halves its range so it adds detail
		// without swamping the billow base.
		scale.Scale = -0.5;
		scale.Bias = 0.0;

		// Combine the voronoi and billowed noises together into a single pattern.
		Aubergine.Noise.Module.Add combine = new Aubergine.Noise.Module.Add(baseNoise, scale);

		// To warp the combined pattern, we use turbulence noise.
		Aubergine.Noise.Module.Turbulence warped = new Aubergine.Noise.Module.Turbulence(combine);
		warped.Seed = 2;
		warped.Roughness = 6;
		warped.Frequency = 4.0;
		// 1/8 = 0.125 keeps the warp small, so cell edges bend instead of breaking apart.
		warped.Power = 1.0 / 8;

		// Build the noise map and render it
		Aubergine.Noise.NoiseUtils.NoiseMapBuilderPlane noiseMapBuilder = new Aubergine.Noise.NoiseUtils.NoiseMapBuilderPlane(256, 256);
		noiseMapBuilder.SetBounds(-1, 1, -1, 1);
		noiseMapBuilder.Build(warped);

		Aubergine.Noise.NoiseUtils.RendererImage renderer = new Aubergine.Noise.NoiseUtils.RendererImage();
		renderer.SourceNoiseMap = noiseMapBuilder.Map;
		renderer.ClearGradient();
		renderer.AddGradientPoint(-1.0, new Color32(0, 0, 0, 255)); // black
		// Two black points hold pure black from -1 to -0.9375, so only the lowest values become
		// dark flecks.
		renderer.AddGradientPoint(-0.9375, new Color32(0, 0, 0, 255)); // black
		renderer.AddGradientPoint(-0.875, new Color32(216, 216, 242, 255)); // white
		renderer.AddGradientPoint(0.0, new Color32(191, 191, 191, 255)); // gray
		renderer.AddGradientPoint(0.5, new Color32(210, 116, 125, 255)); // pink
		renderer.AddGradientPoint(0.75, new Color32(210, 113, 98, 255)); // red
		renderer.AddGradientPoint(1.0, new Color32(255, 176, 192, 255)); // pink
		renderer.IsLightEnabled = true;
		renderer.LightAzimuth = 135.0;
		renderer.LightElev = 60.0;
		renderer.LightContrast = 2.0;
		renderer.LightColor = new Color32(255, 255, 255, 0);
		renderer.Render();

		tex = renderer.GetTexture();
	}

	void OnGUI()
	{
		// tex stays null until Start has run, and OnGUI can be called before that.
		if (tex != null)
			GUI.DrawTexture(new Rect(0, 0, tex.width, tex.height), tex, ScaleMode.ScaleToFit, true);
	}
}
