namespace Aubergine.Noise
{
	/// <summary>
	/// Inteface betwen Noise generators and displayers.
	/// </summary>
	public interface IModule
	{
		/// <summary>
		/// Returns how many source modules this module reads from.
		/// </summary>
		int GetSourceModuleCount ();

		/// <summary> Retrive the Noise Value at coordonates x,yz
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="z">The z coordinate.</param>
		/// <returns>The noise value at the given coordinates.</returns>
		double GetValue (double x, double y, double z);

	}
}
