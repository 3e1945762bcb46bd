using System;

namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Cellular noise: space is split into cells around seeded points, and each cell
	/// gets one flat value.
	/// </summary>
	public class Voronoi : IModule
	{
		/// <summary>
		/// About how many cells there are per unit.
		/// </summary>
		public double Frequency = 1.0;
		public int Seed = 0;
		/// <summary>
		/// Adds the distance to the cell's point, so the cells rise towards their edges.
		/// </summary>
		public bool EnableDistance = false;

		public int GetSourceModuleCount ()
		{
			return 0;
		}

		public double GetValue (double x, double y, double z)
		{
			x *= Frequency;
			y *= Frequency;
			z *= Frequency;
			int cx = (int)Math.Floor (x);
			int cy = (int)Math.Floor (y);
			int cz = (int)Math.Floor (z);

			// Each lattice cube holds one point at a seeded place inside it. The point in
			// this cube is less than 2 away, so no cube further than 2 can hold a nearer one.
			double best = double.MaxValue;
			int bx = 0, by = 0, bz = 0;
			for (int k = cz - 2; k <= cz + 2; k++)
			{
				for (int j = cy - 2; j <= cy + 2; j++)
				{
					for (int i = cx - 2; i <= cx + 2; i++)
					{
						double dx = i + PointOffset (i, j, k, Seed) - x;
						double dy = j + PointOffset (i, j, k, Seed + 1) - y;
						double dz = k + PointOffset (i, j, k, Seed + 2) - z;
						double dist = dx * dx + dy * dy + dz * dz;
						if (dist < best)
						{
							best = dist;
							bx = i;
							by = j;
							bz = k;
						}
					}
				}
			}

			double value = NoiseMath.ValueNoise (bx, by, bz, Seed + 3);
			if (EnableDistance)
			{
				// The distance is mostly below 1, so this maps it to about [-1, 1].
				value += 2.0 * Math.Sqrt (best) - 1.0;
			}
			return value;
		}

		/// <summary>
		/// Position of a cell's point along one axis, from 0 to 1.
		/// </summary>
		static double PointOffset (int i, int j, int k, int seed)
		{
			return (NoiseMath.ValueNoise (i, j, k, seed) + 1.0) * 0.5;
		}
	}
}
