namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Multiplies the source value by Scale and then adds Bias.
	/// </summary>
	public class ScaleBias : IModule
	{
		IModule source;
		public double Scale = 1.0;
		public double Bias = 0.0;

		public ScaleBias (IModule source)
		{
			this.source = source;
		}

		public ScaleBias (IModule source, double scale, double bias)
		{
			this.source = source;
			Scale = scale;
			Bias = bias;
		}

		public int GetSourceModuleCount ()
		{
			return 1;
		}

		public double GetValue (double x, double y, double z)
		{
			return source.GetValue (x, y, z) * Scale + Bias;
		}
	}
}
