namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Sums octaves of gradient noise, each finer and fainter than the one before.
	/// </summary>
	public class Perlin : IModule
	{
		/// <summary>
		/// Frequency of the first octave.
		/// </summary>
		public double Frequency = 1.0;
		/// <summary>
		/// Frequency multiplier from one octave to the next.
		/// </summary>
		public double Lacunarity = 2.0;
		/// <summary>
		/// Amplitude multiplier from one octave to the next.
		/// </summary>
		public double Persistence = 0.5;
		public int OctaveCount = 6;
		public int Seed = 0;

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
				// Each octave gets its own seed so the octaves don't line up.
				value += NoiseMath.GradientNoise (x, y, z, Seed + i, NoiseQuality.Standard) * amplitude;
				x *= Lacunarity;
				y *= Lacunarity;
				z *= Lacunarity;
				amplitude *= Persistence;
			}
			return value;
		}
	}
}
