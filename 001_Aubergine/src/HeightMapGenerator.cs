using UnityEngine;

/// <summary>
/// Base for height maps; subclasses fill heightMap in Generate, and min/max positions are tracked
/// for colouring.
/// </summary>
public abstract class HeightMapGenerator : MonoBehaviour {
	protected float[,] heightMap;
	protected float[,] populationMap;
	
	[SerializeField]
	protected int width;
	[SerializeField]
	protected int height;

	/* keep track of the smallest and highest point in the map */
	float minHeight = float.PositiveInfinity;
	float maxHeight = float.NegativeInfinity;
	int minHX, minHY, maxHX, maxHY;

	bool isChanged = false;

	protected virtual void Start() {
		// Arrays are sized once from serialized width and height; later changes to those fields do
		// not resize them.
		heightMap = new float[width, height];
		populationMap = new float[width, height];
	}
	
	public InputMap ToInputMap() {
		return new InputMap(heightMap, width, height);
	}
	
	public Vector2 GetMinCoord() {
		// Normalised 0..1 position; e.g. minHX 32 on a width of 64 gives 0.5.
		return new Vector2((float)minHX/(float)width, (float)minHY/(float)height);
	}
	
	public Vector2 GetMaxCoord() {
		return new Vector2((float)maxHX/(float)width, (float)maxHY/(float)height);
	}

	void Update () {
	}
	
	public int GetHeight() {
		return height;
	}
	
	public int GetWidth() {
		return width;
	}

	/// <summary>
	/// Out-of-range coordinates read the nearest edge cell instead of throwing.
	/// </summary>
	public float GetHeightValue(int x, int y) {
		return heightMap[Mathf.Clamp(x, 0, width-1),Mathf.Clamp(y, 0, height-1)];
	}
	
	public float GetPopulationValue(int x, int y) {
		return populationMap[Mathf.Clamp(x, 0, width-1),Mathf.Clamp(y, 0, height-1)];
	}

	public void SetHeightValue(int x, int y, float value) {
		// Heights are capped at 1 but not floored, so negative values stay.
		value = Mathf.Min(value, 1.0f);
		if (x >= 0 && x < width && y >= 0 && y < height) {
			heightMap[x, y] = value;
			// check if we're at a new max/min and update
			if (value > maxHeight) {
				maxHeight = value;
				maxHX = x;
				maxHY = y;
			}
			else if (value < minHeight) {
				minHeight = value;
				minHX = x;
				minHY = y;			
			}
		}
	}
	
	public float GetColorInterpolationValue(int x, int y) {
		if (x >= 0 && x < width && y >= 0 && y < height) {
			float min = Mathf.Max(minHeight, 0.0f);
			float max = Mathf.Min(maxHeight, 1.0f);
			// The colour range is centred on 0.5 with the map's height spread; e.g. min 0.2, max
			// 0.6 maps into 0.3..0.7.
			float hSize = max - min;
			return
				Mathf.Lerp(0.5f-hSize/2.0f, 0.5f+hSize/2.0f,
				           Mathf.Clamp(GetHeightValue(x, y), 0.0f, 1.0f));
		}
		return 0.0f;
	}
	

	public void AlterHeightValue(int x, int y, float diff) {
		// No bounds check here, so x and y must be inside the map.
		SetHeightValue(x, y, heightMap[x, y] + diff);
		/* if we altered the min or max value in such a way that it gets
		   higher or lower, reset them */
		if ((x == minHX && y == minHY && diff > 0.0f) ||
		    (x == maxHX && y == maxHY && diff < 0.0f)) {
			ResetMinMax();
		}
	}

	/* reset the min/max in the map by scanning every point */
	void ResetMinMax() {
		minHeight = float.PositiveInfinity;
		maxHeight = float.NegativeInfinity;
		for (int y = 0; y < height; ++y) {
			for (int x = 0; x < width; ++x) {
				if (heightMap[x,y] < minHeight) {
					minHeight = heightMap[x,y];
					minHX = x;
					minHY = y;
				}
				if (heightMap[x,y] > maxHeight) {
					maxHeight = heightMap[x,y];
					maxHX = x;
					maxHY = y;
				}
			}
		}
	}
	
	/* average the height around this coordinate and return it. used to
	   smooth out irregularities. */
	float AverageHeight(int x, int y) {
		float avg = 0.0f;
		int num = 0;
		// Neighbours are clipped to the map, so edge cells average 3 or 5 neighbours instead of 8.
		for (int i = Mathf.Max(y-1, 0); i <= Mathf.Min(y+1,height-1); ++i) {
			for (int j = Mathf.Max(x-1, 0); j <= Mathf.Min(x+1,width-1); ++j) {
				if (i == y && j == x) {
					continue;
				}
				num++;
				avg += heightMap[j, i];
			}
		}
		
		return avg / (float)num;
	}
	
	/* given a min and max x/y, smooth the height map out in that area */
	public void SmoothArea(int minX, int maxX, int minY, int maxY,
	                       float smoothness = 1.0f, int radius = 0,
	                       int centerX = 0, int centerY = 0) {
		if (minX > maxX || minY > maxY) {
			return;
		}
		// Results go to a buffer first so each cell smooths from unsmoothed neighbours, not
		// already-changed ones.
		float[,] newHeights = new float[maxX-minX+1, maxY-minY+1];
		float[,] distances = new float[maxX-minX+1, maxY-minY+1];

		for (int y = minY; y <= maxY; ++y) {
			for (int x = minX; x <= maxX; ++x) {
				if (radius > 0) {
					float dist;
					distances[x-minX, y-minY] = dist =
						Mathf.Sqrt((centerX - x) * (centerX - x) +
						           (centerY - y) * (centerY - y));
					if (dist > radius) {
						continue;
					}
				}
				// smoothness 0 keeps the height, 1 replaces it with the neighbour average.
				newHeights[x-minX, y-minY] = heightMap[x, y] * (1.0f - smoothness) +
											 AverageHeight(x, y) * smoothness;
			}
		}

		for (int y = minY; y <= maxY; ++y) {
			for (int x = minX; x <= maxX; ++x) {
				// Cells skipped in the first pass stay at 0 in newHeights, so the same radius test
				// must skip them here.
				if (radius > 0 && distances[x-minX, y-minY] > radius) {
					continue;
				}
				heightMap[x, y] = newHeights[x-minX, y-minY];
			}
		}
	}
	
	public virtual void Generate() {
		// Min/max are rescanned because subclasses write heightMap directly.
		ResetMinMax();
		changed = true;
	}
	
	public bool changed { 
		// reads the change state but resets it. that way, only the first query will know it changed
		get {
			bool wasChanged = isChanged;
			isChanged = false;
			return wasChanged;
		}
		set {
			isChanged = value;
		}
	}
}
