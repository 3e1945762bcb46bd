/*
 * Samples a module over an x–z rectangle at y = 0 into the map, one value per cell; call SetBounds
 * before Build to leave the default [-1, 1] square.
 */
namespace Aubergine.Noise.NoiseUtils
{
	/// <summary>
	/// Fills a noise map with a module's values over a rectangle of the plane y = 0.
	/// </summary>
	public class NoiseMapBuilderPlane
	{
		public NoiseMap Map;
		double lowerX = -1.0;
		double upperX = 1.0;
		double lowerZ = -1.0;
		double upperZ = 1.0;

		public NoiseMapBuilderPlane (int width, int height)
		{
			Map = new NoiseMap (width, height);
		}

		public void SetBounds (double lowerX, double upperX, double lowerZ, double upperZ)
		{
			this.lowerX = lowerX;
			this.upperX = upperX;
			this.lowerZ = lowerZ;
			this.upperZ = upperZ;
		}

		public void Build (IModule module)
		{
			// Dividing by the cell count leaves the upper bound unsampled: width 4 over [-1, 1]
			// gives x = -1, -0.5, 0, 0.5.
			double stepX = (upperX - lowerX) / Map.Width;
			double stepZ = (upperZ - lowerZ) / Map.Height;
			for (int y = 0; y < Map.Height; y++)
			{
				for (int x = 0; x < Map.Width; x++)
				{
					Map.SetValue (x, y, module.GetValue (lowerX + x * stepX, 0.0, lowerZ + y * stepZ));
				}
			}
		}
	}
}
