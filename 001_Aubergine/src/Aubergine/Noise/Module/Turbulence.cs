namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Samples its source at coordinates pushed around by three Perlin fields, which
	/// warps the source's pattern.
	/// </summary>
	public class Turbulence : IModule
	{
		IModule source;
		Perlin xDistort = new Perlin ();
		Perlin yDistort = new Perlin ();
		Perlin zDistort = new Perlin ();
		/// <summary>
		/// How far the coordinates are pushed.
		/// </summary>
		public double Power = 1.0;

		public Turbulence (IModule source)
		{
			this.source = source;
			// Set through the properties, so the three fields get their own seeds.
			Seed = 0;
			Roughness = 3;
		}

		public int Seed
		{
			get { return xDistort.Seed; }
			set
			{
				// Each Perlin octave takes the next seed up, so the fields' seeds are kept apart.
				xDistort.Seed = value;
				yDistort.Seed = value + 1000;
				zDistort.Seed = value + 2000;
			}
		}

		public double Frequency
		{
			get { return xDistort.Frequency; }
			set
			{
				xDistort.Frequency = value;
				yDistort.Frequency = value;
				zDistort.Frequency = value;
			}
		}

		/// <summary>
		/// Octave count of the distorting fields; more octaves give a finer, rougher warp.
		/// </summary>
		public int Roughness
		{
			get { return xDistort.OctaveCount; }
			set
			{
				xDistort.OctaveCount = value;
				yDistort.OctaveCount = value;
				zDistort.OctaveCount = value;
			}
		}

		public int GetSourceModuleCount ()
		{
			return 1;
		}

		public double GetValue (double x, double y, double z)
		{
			// Gradient noise is zero on the lattice points, so each field is read at a
			// different fractional offset; otherwise all three would rest there together.
			double dx = x + xDistort.GetValue (x + 0.19, y + 0.53, z + 0.71) * Power;
			double dy = y + yDistort.GetValue (x + 0.37, y + 0.11, z + 0.83) * Power;
			double dz = z + zDistort.GetValue (x + 0.67, y + 0.29, z + 0.47) * Power;
			return source.GetValue (dx, dy, dz);
		}
	}
}
