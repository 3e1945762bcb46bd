namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Ridged multifractal noise: sharp ridges like mountain crests, with detail that
	/// piles up on the ridges and fades in the valleys.
	/// </summary>
	public class RidgedMulti : IModule
	{
		const double lacunarity = 2.0;
		const int octaveCount = 6;
		// How strongly one octave's signal lets the next one through.
		const double gain = 2.0;

		public int GetSourceModuleCount ()
		{
			return 0;
		}

		public double GetValue (double x, double y, double z)
		{
			double value = 0.0;
			double weight = 1.0;
			// Octave i is scaled by 1 / lacunarity^i, so finer octaves add less.
			double amplitude = 1.0;
			for (int i = 0; i < octaveCount; i++)
			{
				// Folding the noise and flipping it turns its zero lines into crests of 1. The
				// seed is i, so each octave has its own.
				double signal = 1.0 - System.Math.Abs (NoiseMath.GradientNoise (x, y, z, i, NoiseQuality.Standard));
				signal *= signal;
				signal *= weight;
				weight = System.Math.Min (signal * gain, 1.0);
				value += signal * amplitude;
				x *= lacunarity;
				y *= lacunarity;
				z *= lacunarity;
				amplitude /= lacunarity;
			}
			// The sum lies within [0, 2); move it to about [-1, 1].
			return value - 1.0;
		}
	}
}
