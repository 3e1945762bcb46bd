using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A button in the toolbar along the top of the screen. At most one item is selected at a time.
/// </summary>
public class ToolbarItem : MonoBehaviour {
	static List<ToolbarItem> items = new List<ToolbarItem>();
	static ToolbarItem selected;
	
	public GUIContent menuContent;
	
	protected virtual void Start() {
		items.Add(this);
	}
	
	/// <summary>
	/// Draws this item's button and returns whether it is the selected item. Call from OnGUI.
	/// </summary>
	protected bool Active() {
		// Buttons sit side by side in the order the items started.
		Rect rect = new Rect(items.IndexOf(this) * 100f, 0f, 100f, 25f);
		if (GUI.Button(rect, menuContent)) {
			if (selected == this) {
				selected = null;
				LostFocus();
			} else {
				if (selected != null) {
					selected.LostFocus();
				}
				selected = this;
			}
		}
		return selected == this;
	}
	
	/* called on the item that loses the selection */
	protected virtual void LostFocus() {
	}
}
