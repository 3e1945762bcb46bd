/*
 * Draws an immediate-mode dropdown. It is called on every GUI event: a mouse-down inside the
 * button opens the list, and the next mouse-up returns true and closes it. The caller's ref flags
 * keep the open state and the selection between calls.
 */
using UnityEngine;

public class Popup
{
	static int popupListHash = "PopupList".GetHashCode();
	
	public static bool List (Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle)
	{
		// The strings name the built-in button and box styles for the caller.
		return Popup.List(position, ref showList, ref listEntry, buttonContent, listContent, "button", "box", listStyle);
	}
	
	public static bool List (Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
	{
		int controlID = GUIUtility.GetControlID(popupListHash, FocusType.Passive);
		bool done = false;
		
		// GetTypeForControl reports events against this control's ID, so a mouse-up still arrives
		// here after the mouse leaves the button.
		switch (Event.current.GetTypeForControl(controlID))
		{
			case EventType.mouseDown:
				if (position.Contains(Event.current.mousePosition))
				{
					GUIUtility.hotControl = controlID;
					showList = true;
				}
				break;
			
			case EventType.mouseUp:
				if (showList)
				{
					done = true;
				}
				break;
		}
		
		GUI.Label(position, buttonContent, buttonStyle);
		
		if (showList)
		{
			// The list's height is the height of the first entry times the number of entries.
			// listContent therefore needs at least one entry while the list is shown.
			Rect listRect = new Rect(position.x, position.y, position.width, listStyle.CalcHeight(listContent[0], 1.0f) * listContent.Length);
			GUI.Box(listRect, string.Empty, boxStyle);
			
			// The grid is drawn before showList is cleared, so the mouse-up that closes the list
			// is also the click that sets listEntry.
			listEntry = GUI.SelectionGrid (listRect, listEntry, listContent, 1, listStyle );
		}
		
		if (done)
		{
			showList = false;
		}
		
		return done;
	}
}
