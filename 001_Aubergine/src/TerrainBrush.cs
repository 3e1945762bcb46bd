using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Follows the mouse over the terrain's collider. The left button raises the map under it and the
/// right button lowers it.
/// </summary>
public class TerrainBrush : MonoBehaviour {
	public TerrainGenerator terrain;
	
	// In cells. Both are fields so BrushMenu can pass them by ref.
	public int brushSize = 5;
	// Height change a second while a button is held.
	public float brushPower = 0.5f;
	public Color brushColor = Color.red;
	
	/* a unit circle as line pairs, drawn by BrushRender around the brush position times scale */
	public List<Vector3> points = new List<Vector3>();
	public Vector3 scale = Vector3.one;
	
	HeightMapGenerator map;
	bool overTerrain = false;
	
	void Start() {
		map = terrain.GetComponent<HeightMapGenerator>();
		for (int i = 0; i < 32; ++i) {
			float a0 = i * Mathf.PI * 2f / 32f;
			float a1 = (i+1) * Mathf.PI * 2f / 32f;
			points.Add(new Vector3(Mathf.Cos(a0), 0f, Mathf.Sin(a0)));
			points.Add(new Vector3(Mathf.Cos(a1), 0f, Mathf.Sin(a1)));
		}
	}
	
	void Update() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		overTerrain = terrain.GetComponent<MeshCollider>().Raycast(ray, out hit, Mathf.Infinity);
		if (!overTerrain) {
			return;
		}
		transform.position = hit.point;
		
		// Cells are spaced as TerrainGenerator spaces the vertices.
		float cellX = terrain.size.x / (map.GetWidth()-1);
		float cellZ = terrain.size.z / (map.GetHeight()-1);
		scale = new Vector3(brushSize * cellX, 1f, brushSize * cellZ);
		
		// The pointer on the toolbar (25 high along the top) or the open menu's window works those, not the brush.
		Vector2 gui = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if (gui.y < 25f || GetComponent<BrushMenu>().windowRect.Contains(gui)) {
			return;
		}
		
		Vector3 local = terrain.transform.InverseTransformPoint(hit.point);
		int cx = Mathf.RoundToInt(local.x / cellX);
		int cy = Mathf.RoundToInt(local.z / cellZ);
		if (Input.GetMouseButton(0)) {
			Paint(cx, cy, brushPower * Time.deltaTime);
		}
		if (Input.GetMouseButton(1)) {
			Paint(cx, cy, -brushPower * Time.deltaTime);
		}
	}
	
	/* alter every cell within brushSize of cx, cy, skipping cells outside the map */
	void Paint(int cx, int cy, float diff) {
		for (int y = cy-brushSize; y <= cy+brushSize; ++y) {
			for (int x = cx-brushSize; x <= cx+brushSize; ++x) {
				if (x >= 0 && x < map.GetWidth() && y >= 0 && y < map.GetHeight() &&
				    (x-cx)*(x-cx) + (y-cy)*(y-cy) <= brushSize*brushSize) {
					map.AlterHeightValue(x, y, diff);
				}
			}
		}
		map.changed = true;
	}
	
	public bool Visible() {
		return enabled && overTerrain;
	}
}
