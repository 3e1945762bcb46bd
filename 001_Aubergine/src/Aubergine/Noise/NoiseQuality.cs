namespace Aubergine.Noise
{
	/// <summary> 
	/// Store the quality standards for the library methods.
	/// </summary>
	public enum NoiseQuality { Fast, Standard, Best };
}
