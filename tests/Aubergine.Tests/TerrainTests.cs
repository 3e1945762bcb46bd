/*
 * Checks the height-map generators, the terrain mesh built from them, and the terrain editor's
 * menu, brush, fly camera and level hand-off. Tests build the editor scene or single components,
 * run frames, and compare map heights with mesh vertices, collider raycasts and GUI records. Cells
 * flattens a map row by row, so cell (x, y) sits at index y × width + x. Ground casts onto the
 * collider at a cell's world spot, 1.5625 units per cell. Click aims at a fraction across a drawn
 * control and turns GUI y into mouse y.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Height maps, the terrain mesh and the terrain editor.</summary>
public class TerrainTests : Play
{
	static float[] Cells(HeightMapGenerator map)
	{
		int w = map.GetWidth();
		// Index i is cell (i % w, i / w); for a width of 65, i = 130 is cell (0, 2).
		return Enumerable.Range(0, w * map.GetHeight()).Select(i => map.GetHeightValue(i % w, i / w)).ToArray();
	}

	static T Part<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	static void Click(Rect r, float along, int button = 0)
	{
		// Mouse y = Screen.height − r.y − r.height / 2, the control's vertical middle in bottom-up
		// mouse space.
		Input.SetMousePosition(new Vector3(r.x + r.width * along, Screen.height - r.y - r.height / 2f, 0f));
		Input.SetMouseButton(button, true);
		Frames(1);
		Input.SetMouseButton(button, false);
		Frames(1);
	}

	static Rect Drawn(string kind, string text = null)
	{
		// The first match in draw order wins, so with no text this returns the first control of
		// that kind.
		return GUI.drawn.First(d => d.kind == kind && (text == null || d.text == text)).rect;
	}

	/* the collider's height at a cell, by a ray from above */
	static float Ground(TerrainGenerator terrain, int x, int y)
	{
		RaycastHit hit;
		// 1.5625 is 100 / 64, the vertex spacing of a 65-cell side over 100 units, which the mesh
		// test confirms. The small offset keeps the ray off the exact vertex, and the ray starts
		// at y 100 and reaches 200 down.
		terrain.GetComponent<MeshCollider>().Raycast(new Ray(new Vector3(x * 1.5625f + 0.001f, 100f, y * 1.5625f + 0.001f), Vector3.down), out hit, 200f);
		return hit.point.y;
	}

	[Fact]
	public void SeededMapsRepeatAndVary()
	{
		Build(() => {
			Scenes.TerrainEditor();
			PerlinMap perlin = new GameObject("Perlin").AddComponent<PerlinMap>();
			perlin.randomSeed = 3;
			perlin.Width = perlin.Height = 16;
		});
		Frames(1);
		foreach (HeightMapGenerator map in new HeightMapGenerator[] { Part<DiamondSquare>("Terrain"), Part<PerlinMap>("Perlin") }) {
			map.Generate();
			float[] first = Cells(map);
			// Reading changed clears it: true on the first read, false on the next.
			Assert.True(map.changed);
			Assert.False(map.changed);
			Assert.True(first.Distinct().Count() > first.Length / 4);
			Assert.True(Enumerable.Range(0, first.Length).All(i => float.IsFinite(map.GetColorInterpolationValue(i % map.GetWidth(), i / map.GetWidth()))));
			map.Generate();
			// Generating again with the same seed gives identical heights.
			Assert.Equal(first, Cells(map));
		}
		Assert.Equal(65, Part<DiamondSquare>("Terrain").GetWidth());
		NoErrors();
	}

	[Fact]
	public void MinMaxColourAndSmoothing()
	{
		DiamondSquare map = null;
		Build(() => {
			map = new GameObject("Map").AddComponent<DiamondSquare>();
			map.sizePower = 1;
		});
		Frames(1);
		// Heights are clamped, so 2 is stored as 1.
		map.SetHeightValue(0, 0, 2f);
		map.SetHeightValue(1, 2, -0.5f);
		Assert.Equal(1f, map.GetHeightValue(0, 0));
		// Row 9 is past the last row (2) and reads row 2.
		Assert.Equal(-0.5f, map.GetHeightValue(1, 9));
		// The lowest cell (1, 2) is reported as fractions of the side: (1/3, 2/3).
		Assert.Equal(new Vector2(1f / 3f, 2f / 3f), map.GetMinCoord());
		Assert.Equal(1f, map.GetColorInterpolationValue(0, 0));
		/* lowering the highest point rescans the map */
		map.AlterHeightValue(0, 0, -0.75f);
		Assert.Equal(Vector2.zero, map.GetMaxCoord());
		Assert.Equal(0.4375f, map.GetColorInterpolationValue(0, 0), 5);
		Assert.Equal(0f, map.GetColorInterpolationValue(3, 0));
		/* half-smooths within 1 of (0,0), each cell from unsmoothed neighbours */
		map.SmoothArea(0, 2, 0, 2, 0.5f, 1, 0, 0);
		// Only (0,0), (1,0) and (0,1) lie within 1 of (0,0). Each moves halfway to the mean of its
		// eight-way neighbours. For (1,0), the neighbours 0.25, 0, 0, 0, 0 average 0.05, and half
		// of that is 0.025. (1,2) is out of range and keeps −0.5.
		Assert.Equal(new[] { 0.125f, 0.025f, 0f, -0.025f, 0f, 0f, 0f, -0.5f, 0f }, Cells(map).Select(c => (float)System.Math.Round(c, 5)));
		NoErrors();
	}

	[Fact]
	public void InputMapSamplesBetweenCells()
	{
		// The array is indexed [x, y], so x runs from 0 to 8 and y from 0 to 4, with 0..1 spanning
		// the cells.
		InputMap map = new InputMap(new float[,] { { 0f, 4f }, { 8f, 12f } }, 2, 2);
		Assert.Equal(2f, map.SampleValue(0.25f, 0f));
		// The centre is the bilinear mean (0 + 4 + 8 + 12) / 4 = 6.
		Assert.Equal(6f, map.SampleValue(0.5f, 0.5f));
		// Out-of-range coordinates clamp, here to cell (1, 0) = 8.
		Assert.Equal(8f, map.SampleValue(1.5f, -2f));
		Assert.Equal(12f, map.GetValue(5, 5));
		// valueProcess is applied to the sampled value.
		map.valueProcess = v => -v;
		Assert.Equal(-6f, map.SampleValue(0.5f, 0.5f));
	}

	[Fact]
	public void TerrainMeshFollowsTheMap()
	{
		Build(Scenes.TerrainEditor);
		Frames(1);
		TerrainGenerator terrain = Part<TerrainGenerator>("Terrain");
		Mesh mesh = terrain.GetComponent<MeshFilter>().mesh;
		// At start, the filter and the collider hold the same Mesh object.
		Assert.Same(mesh, terrain.GetComponent<MeshCollider>().sharedMesh);
		terrain.Generate();
		Frames(1);
		HeightMapGenerator map = terrain.GetComponent<HeightMapGenerator>();
		Vector3[] v = mesh.vertices;
		Assert.Equal(65 * 65, v.Length);
		for (int i = 0; i < v.Length; i++)
			Assert.Equal(new Vector3(100f * (i % 65) / 64f, 20f * map.GetHeightValue(i % 65, i / 65), 100f * (i / 65) / 64f), v[i]);
		Assert.True(mesh.normals.All(n => n.y > 0f));
		NoErrors();
	}

	[Fact]
	public void EditorMenuRegeneratesAndBrushPaints()
	{
		Build(Scenes.TerrainEditor);
		Frames(1);
		TerrainBrush brush = Part<TerrainBrush>("Brush");
		HeightMapGenerator map = brush.terrain.GetComponent<HeightMapGenerator>();
		Click(Drawn("Button", "Terrain"), 0.5f);
		Assert.Equal("Terrain", GUI.drawn.First(d => d.kind == "Window").text);
		Click(Drawn("Button", "Regenerate Terrain"), 0.5f);
		Assert.True(Cells(map).Distinct().Count() > 1000);
		/* clicks on the menu leave the heights alone */
		float[] regenerated = Cells(map);
		// The first slider is clicked 10% across and the last 75% across; they set brushSize to 10
		// and brushPower to 1.5.
		Click(Drawn("HorizontalSlider"), 0.1f);
		Click(GUI.drawn.Where(d => d.kind == "HorizontalSlider").Last().rect, 0.75f);
		Assert.Equal(regenerated, Cells(map));
		Assert.Equal(10, brush.brushSize);
		Assert.Equal(1.5f, brush.brushPower, 4);

		Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
		Frames(1);
		// cx and cy round the brush's world position to the nearest cell, at 1.5625 units each.
		int cx = Mathf.RoundToInt(brush.transform.position.x / 1.5625f), cy = Mathf.RoundToInt(brush.transform.position.z / 1.5625f);
		float[] before = Cells(map);
		int lines = GL.vertexCount;
		Input.SetMouseButton(0, true);
		Frames(5);
		// Each held frame draws 64 GL vertices of brush outline; five frames add 320.
		Assert.Equal(64 * 5, GL.vertexCount - lines);
		float[] raised = Cells(map);
		// Five frames raise the cell 10 right of the centre by 0.15, while the cell 11 right stays
		// unchanged.
		Assert.Equal(before[cy * 65 + cx + 10] + 0.15f, raised[cy * 65 + cx + 10], 4);
		Assert.Equal(before[cy * 65 + cx + 11], raised[cy * 65 + cx + 11]);
		Input.SetMouseButton(0, false);
		Input.SetMouseButton(1, true);
		Frames(2);
		Input.SetMouseButton(1, false);
		Frames(1);
		// After five frames on the left button and two on the right, the centre has risen 0.09
		// net.
		Assert.Equal(before[cy * 65 + cx] + 0.09f, map.GetHeightValue(cx, cy), 4);
		/* the collider keeps the first, flat mesh until the menu closes */
		Assert.Equal(0f, Ground(brush.terrain, cx, cy), 4);
		float[] painted = Cells(map);
		Click(Drawn("Button", "Terrain"), 0.5f);
		Assert.Equal(painted, Cells(map));
		// After the menu closes, the collider height matches 20 × the map value.
		Assert.Equal(20f * map.GetHeightValue(cx, cy), Ground(brush.terrain, cx, cy), 2);
		Assert.False(brush.enabled);
		NoErrors();
	}

	class WideNumber : MonoBehaviour
	{
		public float value = 50f;
		void OnGUI() { EditorMenu.EditNumber<float>(ref value, 0f, 100f, true); }
	}

	[Fact]
	public void AnEditorMenuNumberBoxOverAWideRangeShowsAWholeNumber()
	{
		Build(() => Scenes.Make("Menu", null, Vector3.zero).AddComponent<WideNumber>());
		Frames(1);
		Assert.Equal("50", GUI.drawn.Single(d => d.kind == "TextField").text);
		NoErrors();
	}

	[Fact]
	public void BrushCameraFlies()
	{
		Build(Scenes.TerrainEditor);
		Frames(1);
		Transform cam = Camera.main.transform;
		Vector3 start = new Vector3(50f, 20f, 0f);
		// The editor camera starts at (50, 20, 0).
		Assert.True(cam.position == start);
		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.F, true);
		Frames(10);
		// Ten frames with W and F held move the camera one unit along forward and one unit up per
		// frame.
		Assert.True(cam.position == start + (cam.forward + Vector3.up) * 10f);
		Input.ReleaseAll();
		Input.SetKey(KeyCode.LeftAlt, true);
		Input.SetAxis("Mouse X", 9f);
		Input.SetAxis("Mouse Y", 100f);
		Frames(1);
		/* the pitch stops at straight up */
		Assert.True(cam.forward == Vector3.up);
		Assert.Equal(45f, cam.localEulerAngles.y, 3);
		NoErrors();
	}

	[Fact]
	public void PassedObjectsCarryTheTerrainToTheLevel()
	{
		Build(Scenes.TerrainEditor);
		Frames(1);
		GameObject terrain = GameObject.Find("Terrain");
		terrain.transform.position = new Vector3(-150f, 5f, -150f);
		terrain.transform.localScale = new Vector3(4f, 1f, 4f);
		// With the mouse at the bottom middle, the aim points into the terrain.
		Input.SetMousePosition(new Vector3(Screen.width / 2, 0f, 0f));
		// ProtectObjects runs before the load so the terrain is kept across it.
		Part<PassedObjectScript>("PassedObjects").ProtectObjects();
		Application.LoadLevel("IntegratedLevel");
		Frames(3);
		Assert.Equal("IntegratedLevel", Application.loadedLevelName);
		// The brush is not carried into the level.
		Assert.False(GameObject.Find("Brush"));
		Assert.Same(terrain, Part<PassedObjectScript>("PassedObjects").terrain);
		/* the player's aim lands on the carried terrain, not on the ground plane */
		Assert.Equal(5f, GameObject.Find("Reticule").transform.position.y, 3);
		NoErrors();
	}
}
