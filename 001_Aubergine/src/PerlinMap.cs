/*
 * Builds a height map from noise: Generate sums two scaled-and-biased Perlin sources, samples the
 * sum once per cell of a Width by Height grid, passes each value to SetHeightValue, then calls the
 * base Generate to apply it. Start copies the inspector sizes into the base class before the base
 * Start runs.
 */
using UnityEngine;

public class PerlinMap : HeightMapGenerator 
{
	public int randomSeed = 0;
	public int Width = 64;
	public int Height = 64;
	public int Octaves = 6;
	public float Frequency = 1f;
	public float Lacunarity = 2.0f;
	public float Persistance = 0.5f;
	public Vector2 Translate = new Vector2(0.0f, 0.0f);
	
	public double bias = 0.5;
	public double scale1 = 0.2;
	public double scale2 = 0.5;
	
	
	// Use this for initialization
	protected override void Start() 
	{
		width = Width;
		height = Height;
		
		// The base fields width and height are set above, so the base Start sees the inspector
		// sizes.
		base.Start();
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	public override void Generate()
	{
		Aubergine.Noise.Module.Perlin perlin = new Aubergine.Noise.Module.Perlin();
        perlin.OctaveCount = Octaves;
        perlin.Frequency = Frequency;
        perlin.Lacunarity = Lacunarity;
        perlin.Persistence = Persistance;
        // A seed of 0 means "pick one": the current millisecond, 0 to 999, so unseeded maps differ
        // from run to run.
        perlin.Seed = (randomSeed == 0) ? System.DateTime.Now.Millisecond : randomSeed;
		
		Aubergine.Noise.Module.ScaleBias map0 = new Aubergine.Noise.Module.ScaleBias(perlin);
		map0.Bias = this.bias;
		map0.Scale = this.scale1;
		
		//other map data
		Aubergine.Noise.Module.ScaleBias map1 = new Aubergine.Noise.Module.ScaleBias(new Aubergine.Noise.Module.Perlin(){Frequency = 1.5f, Seed = perlin.Seed * 2 });
		map1.Bias = this.bias;
		map1.Scale = this.scale2;
		
		// Each ScaleBias gives noise times Scale plus Bias, so the two biases of 0.5 together lift
		// the sum by 1.0.
		Aubergine.Noise.Module.Add combinedMap = new Aubergine.Noise.Module.Add(map0, map1);
		for (int y = 0; y < this.Height; ++y)
		{
			for (int x = 0; x < this.Width; ++x)
			{
				// Grid cells map to noise coordinates from 0 up to just under 1, plus Translate;
				// with Width 64, x = 32 samples 0.5. The noise is read on the y = 0 plane.
				this.SetHeightValue(x, y, (float)combinedMap.GetValue((double)x / this.Width + Translate.x, 0.0, (double)y / this.Height + Translate.y));
			}
		}
		
		//done with noise maps - call HeightMapGenerator to apply
		base.Generate();
	}
}
