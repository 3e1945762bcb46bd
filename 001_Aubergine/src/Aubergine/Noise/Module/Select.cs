namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Picks the second source where the control value lies within the bounds, and the
	/// first source everywhere else.
	/// </summary>
	public class Select : IModule
	{
		IModule source0;
		IModule source1;
		IModule control;
		double lowerBound = -1.0;
		double upperBound = 1.0;
		double edgeFallOff = 0.0;

		public Select (IModule source0, IModule source1, IModule control)
		{
			this.source0 = source0;
			this.source1 = source1;
			this.control = control;
		}

		public int GetSourceModuleCount ()
		{
			return 3;
		}

		public void SetBounds (double lower, double upper)
		{
			lowerBound = lower;
			upperBound = upper;
		}

		/// <summary>
		/// Blends the two sources where the control value is within this distance of a bound.
		/// </summary>
		public void SetEdgeFallOff (double fallOff)
		{
			edgeFallOff = fallOff;
		}

		public double GetValue (double x, double y, double z)
		{
			double c = control.GetValue (x, y, z);
			if (c < lowerBound - edgeFallOff || c > upperBound + edgeFallOff)
				return source0.GetValue (x, y, z);
			if (c < lowerBound + edgeFallOff)
				return Blend (x, y, z, (c - (lowerBound - edgeFallOff)) / (2.0 * edgeFallOff));
			if (c > upperBound - edgeFallOff)
				return Blend (x, y, z, ((upperBound + edgeFallOff) - c) / (2.0 * edgeFallOff));
			return source1.GetValue (x, y, z);
		}

		/// <summary>
		/// Mix of the sources, t = 0 being all the first source and t = 1 all the second.
		/// </summary>
		double Blend (double x, double y, double z, double t)
		{
			double a = source0.GetValue (x, y, z);
			double b = source1.GetValue (x, y, z);
			return a + (b - a) * NoiseMath.SCurve3 (t);
		}
	}
}
