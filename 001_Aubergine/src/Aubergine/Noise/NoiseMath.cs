using System;

namespace Aubergine.Noise
{
	/// <summary>
	/// Seeded lattice hashing and coherent gradient noise shared by the modules.
	/// </summary>
	public static class NoiseMath
	{
		// The twelve edge directions of a cube, one picked per lattice point.
		static readonly double[] gradients = {
			1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1, 0,
			1, 0, 1, -1, 0, 1, 1, 0, -1, -1, 0, -1,
			0, 1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1
		};

		/// <summary>
		/// Mixes a lattice point and a seed into well scattered bits.
		/// </summary>
		static uint Hash (int x, int y, int z, int seed)
		{
			uint h = (uint)seed * 0x9E3779B1u;
			h ^= (uint)x * 0x85EBCA77u;
			h ^= (uint)y * 0xC2B2AE3Du;
			h ^= (uint)z * 0x27D4EB2Fu;
			h ^= h >> 15;
			h *= 0x2C1B3C6Du;
			h ^= h >> 12;
			h *= 0x297A2D39u;
			h ^= h >> 15;
			return h;
		}

		/// <summary>
		/// Returns a value in [-1, 1] that only depends on the lattice point and the seed.
		/// </summary>
		public static double ValueNoise (int x, int y, int z, int seed)
		{
			return (Hash (x, y, z, seed) & 0xffff) / 32767.5 - 1.0;
		}

		/// <summary>
		/// Smooth curve from 0 to 1 whose slope is 0 at both ends.
		/// </summary>
		public static double SCurve3 (double t)
		{
			return t * t * (3.0 - 2.0 * t);
		}

		/// <summary>
		/// Eases the position inside a lattice cell, the smoother the better the quality.
		/// </summary>
		static double Ease (double t, NoiseQuality quality)
		{
			if (quality == NoiseQuality.Fast)
				return t;
			if (quality == NoiseQuality.Standard)
				return SCurve3 (t);
			// Quintic, its second derivative is 0 at the ends too.
			return t * t * t * (t * (t * 6.0 - 15.0) + 10.0);
		}

		/// <summary>
		/// Dot product of the lattice point's gradient with the offset from that point.
		/// </summary>
		static double Gradient (int ix, int iy, int iz, double dx, double dy, double dz, int seed)
		{
			int i = (int)(Hash (ix, iy, iz, seed) % 12) * 3;
			return gradients[i] * dx + gradients[i + 1] * dy + gradients[i + 2] * dz;
		}

		static double Lerp (double a, double b, double t)
		{
			return a + (b - a) * t;
		}

		/// <summary>
		/// Coherent gradient noise, zero on every lattice point and roughly within [-1, 1].
		/// </summary>
		public static double GradientNoise (double x, double y, double z, int seed, NoiseQuality quality)
		{
			int x0 = (int)Math.Floor (x);
			int y0 = (int)Math.Floor (y);
			int z0 = (int)Math.Floor (z);
			double fx = x - x0;
			double fy = y - y0;
			double fz = z - z0;
			double sx = Ease (fx, quality);
			double sy = Ease (fy, quality);
			double sz = Ease (fz, quality);

			// Blend the eight corners, first along x, then y, then z.
			double a = Lerp (Gradient (x0, y0, z0, fx, fy, fz, seed), Gradient (x0 + 1, y0, z0, fx - 1, fy, fz, seed), sx);
			double b = Lerp (Gradient (x0, y0 + 1, z0, fx, fy - 1, fz, seed), Gradient (x0 + 1, y0 + 1, z0, fx - 1, fy - 1, fz, seed), sx);
			double c = Lerp (Gradient (x0, y0, z0 + 1, fx, fy, fz - 1, seed), Gradient (x0 + 1, y0, z0 + 1, fx - 1, fy, fz - 1, seed), sx);
			double d = Lerp (Gradient (x0, y0 + 1, z0 + 1, fx, fy - 1, fz - 1, seed), Gradient (x0 + 1, y0 + 1, z0 + 1, fx - 1, fy - 1, fz - 1, seed), sx);
			return Lerp (Lerp (a, b, sy), Lerp (c, d, sy), sz);
		}
	}
}
