namespace Aubergine.Noise.NoiseUtils
{
	/// <summary>
	/// A grid of noise values, filled by a builder and read by a renderer.
	/// </summary>
	public class NoiseMap
	{
		double[,] values;

		public NoiseMap (int width, int height)
		{
			values = new double[width, height];
		}

		public int Width
		{
			get { return values.GetLength (0); }
		}

		public int Height
		{
			get { return values.GetLength (1); }
		}

		public double GetValue (int x, int y)
		{
			return values[x, y];
		}

		public void SetValue (int x, int y, double value)
		{
			values[x, y] = value;
		}
	}
}
