using System;

namespace Aubergine.Noise.NoiseUtils
{
	/// <summary>
	/// Fills a noise map with a module's values over the unit sphere, the map's rows
	/// running along latitude and its columns along longitude.
	/// </summary>
	public class NoiseMapBuilderSphere
	{
		public NoiseMap Map;
		double south = -90.0;
		double north = 90.0;
		double west = -180.0;
		double east = 180.0;

		public NoiseMapBuilderSphere (int width, int height)
		{
			Map = new NoiseMap (width, height);
		}

		/// <summary>
		/// Sets the area to map, in degrees of latitude and longitude.
		/// </summary>
		public void SetBounds (double south, double north, double west, double east)
		{
			this.south = south;
			this.north = north;
			this.west = west;
			this.east = east;
		}

		public void Build (IModule module)
		{
			double stepLon = (east - west) / Map.Width;
			double stepLat = (north - south) / Map.Height;
			for (int y = 0; y < Map.Height; y++)
			{
				double lat = (south + y * stepLat) * Math.PI / 180.0;
				for (int x = 0; x < Map.Width; x++)
				{
					double lon = (west + x * stepLon) * Math.PI / 180.0;
					double r = Math.Cos (lat);
					Map.SetValue (x, y, module.GetValue (r * Math.Cos (lon), Math.Sin (lat), r * Math.Sin (lon)));
				}
			}
		}
	}
}
