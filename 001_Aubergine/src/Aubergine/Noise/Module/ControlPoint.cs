namespace Aubergine.Noise.Module
{
	/// <summary>
	/// A point mapping an input value to an output value.
	/// </summary>
	public struct ControlPoint
	{
		/// <summary>
		/// Input value that this point maps to OutVal.
		/// </summary>
		public double InVal;
		public double OutVal;
	}
}
