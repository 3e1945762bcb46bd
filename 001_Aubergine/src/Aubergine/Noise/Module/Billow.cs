namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Like Perlin, but each octave is folded at zero, which gives round, puffy shapes.
	/// </summary>
	public class Billow : IModule
	{
		public double Frequency = 1.0;
		public double Lacunarity = 2.0;
		public double Persistence = 0.5;
		public int OctaveCount = 6;
		public int Seed = 0;
		public NoiseQuality NoiseQuality = NoiseQuality.Standard;

		public int GetSourceModuleCount ()
		{
			return 0;
		}

		public double GetValue (double x, double y, double z)
		{
			double value = 0.0;
			double amplitude = 1.0;
			x *= Frequency;
			y *= Frequency;
			z *= Frequency;
			for (int i = 0; i < OctaveCount; i++)
			{
				double signal = NoiseMath.GradientNoise (x, y, z, Seed + i, NoiseQuality);
				// Folded, an octave averages about -0.6, as the noise mostly stays near 0; adding
				// 0.6 back keeps the sum centred on 0.
				value += (2.0 * System.Math.Abs (signal) - 1.0 + 0.6) * amplitude;
				x *= Lacunarity;
				y *= Lacunarity;
				z *= Lacunarity;
				amplitude *= Persistence;
			}
			return value;
		}
	}
}
