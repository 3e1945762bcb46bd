/*
 * Adds two modules' outputs at the same point, sampling both sources on every call.
 */
namespace Aubergine.Noise.Module
{
	/// <summary>
	/// Sum of two source modules.
	/// </summary>
	public class Add : IModule
	{
		IModule source0;
		IModule source1;

		public Add (IModule source0, IModule source1)
		{
			this.source0 = source0;
			this.source1 = source1;
		}

		public int GetSourceModuleCount ()
		{
			return 2;
		}

		public double GetValue (double x, double y, double z)
		{
			// Not clamped: two sources in [-1, 1] sum to [-2, 2].
			return source0.GetValue (x, y, z) + source1.GetValue (x, y, z);
		}
	}
}
