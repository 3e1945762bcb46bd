/*
 * Shows a draggable window for terrain brush settings while this toolbar item is active. It
 * switches the TerrainBrush component on or off to match. When the item loses focus, it rebuilds
 * the terrain collider.
 */
using UnityEngine;

public class BrushMenu : ToolbarItem {
	
	public Rect windowRect = new Rect(0f, 150f, 10f, 10f);
	
	protected override void Start() {
		base.Start();
	}
	
	protected override void LostFocus() {
		// Rebuilds the collider once editing ends, so physics matches the reshaped terrain.
		GetComponent<TerrainBrush>().terrain.RecalculateCollider();
	}
	
	void OnGUI() {
		// The brush is enabled only while this item is active, and it is turned off before the
		// early return.
		if (Active()) {
			GetComponent<TerrainBrush>().enabled = true;
		} else {
			GetComponent<TerrainBrush>().enabled = false;
			return;
		}
		GUI.color = Color.white;
		windowRect = GUILayout.Window(
			0, windowRect, WindowDraw, menuContent.text
		);
	}
	
	void WindowDraw(int windowID) {
		if (GUILayout.Button("Regenerate Terrain")) {
			GetComponent<TerrainBrush>().terrain.Generate();
		}
		GUILayout.Label("Brush Size");
		// Neither call asks for a text box, so each value is edited with a slider only.
		EditorMenu.EditNumber<int>(ref GetComponent<TerrainBrush>().brushSize, 0, 100);
		GUILayout.Label("Brush Power");
		EditorMenu.EditNumber<float>(ref GetComponent<TerrainBrush>().brushPower, 0.0f, 2.0f);
		// Called last so the whole window area can be dragged.
		GUI.DragWindow();
	}
	
}
