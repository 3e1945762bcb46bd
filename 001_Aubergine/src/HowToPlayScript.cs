/*
 * Shows a full-screen box of game instructions with a menu button. Pressing the button disables
 * this component and re-enables rootMenu, which returns to the menu. The button is drawn through
 * the MenuClicker on the object named "MenuClick", found in Start.
 */
using UnityEngine;

public class HowToPlayScript : MonoBehaviour {

	public GUISkin MenuGUISkin;
	public Texture MenuButton;
	public Behaviour rootMenu;
	private MenuClicker menuClick;

	void Start () {
		GameObject MenuCam = GameObject.Find("MenuClick");
		if(MenuCam != null)
			menuClick = MenuCam.GetComponent<MenuClicker>();
	}

	void Update () {
	}

	void OnGUI()
	{
		GUI.skin = MenuGUISkin;
		GUI.Box(new Rect(0,0,Screen.width,Screen.height), 
		        "Oh, no!  A horde of generic, nondescript villanious types have invaded your suspiciously empty hometown! \n Now, using only the guns that fall from the sky, you must fight your way to safety!  \n\n Move around with the WASD keys \n\n Shoot with the Left mouse button \n\n Purple boxes are gun drops!  Run over them to aquire a gun \n\n Find your way to safety at the end of the map without dying to win!");
		
		// The button sits near the bottom-left, one sixteenth of the screen wide and one ninth
		// tall.
		if(menuClick.Button(new Rect(Screen.width*.05f, Screen.height*.85f, 
		                             Screen.width/16, Screen.height/9), MenuButton))
		{
			// Turning this off stops OnGUI, so the help screen disappears when the root menu comes
			// back.
			enabled = false;
			rootMenu.enabled = true;
		}
	}
}
