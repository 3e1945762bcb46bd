using UnityEngine;

/// <summary>
/// Builds this object's mesh from the HeightMapGenerator beside it, one vertex per cell, stretched
/// over size.
/// </summary>
public class TerrainGenerator : MonoBehaviour {
	// x and z are the extent of the whole map; y is the height of a map value of 1.
	public Vector3 size = new Vector3(100f, 20f, 100f);
	
	HeightMapGenerator map;
	Mesh mesh;
	
	void Start() {
		map = GetComponent<HeightMapGenerator>();
	}
	
	void Update() {
		// The first frame also hands the mesh to the collider, so the brush has something to hit.
		if (mesh == null) {
			BuildMesh();
			RecalculateCollider();
		} else if (map.changed) {
			BuildMesh();
		}
	}
	
	public void Generate() {
		// Generate marks the map changed, so the next Update rebuilds the mesh.
		map.Generate();
	}
	
	public void RecalculateCollider() {
		MeshCollider meshCollider = GetComponent<MeshCollider>();
		// Cleared first, since handing back the same mesh does not rebuild the collider.
		meshCollider.sharedMesh = null;
		meshCollider.sharedMesh = mesh;
	}
	
	void BuildMesh() {
		int w = map.GetWidth();
		int h = map.GetHeight();
		Vector3[] vertices = new Vector3[w*h];
		Color[] colors = new Color[w*h];
		int[] triangles = new int[(w-1)*(h-1)*6];
		int t = 0;
		for (int y = 0; y < h; ++y) {
			for (int x = 0; x < w; ++x) {
				int i = y*w + x;
				vertices[i] = new Vector3(size.x*x/(w-1), size.y*map.GetHeightValue(x, y), size.z*y/(h-1));
				float grey = map.GetColorInterpolationValue(x, y);
				colors[i] = new Color(grey, grey, grey);
				if (x < w-1 && y < h-1) {
					/* two triangles a quad, wound clockwise seen from above so they face up */
					triangles[t++] = i;
					triangles[t++] = i+w;
					triangles[t++] = i+1;
					triangles[t++] = i+w;
					triangles[t++] = i+w+1;
					triangles[t++] = i+1;
				}
			}
		}
		if (mesh == null) {
			mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = mesh;
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
