/*
 * Shows a full-screen credits page with immediate-mode GUI. Its back button disables this
 * component and re-enables the root menu behaviour.
 */
using UnityEngine;

public class CreditsScript : MonoBehaviour {
	
	public GUISkin MenuGUISkin;
	public Texture MenuButton;
	public Behaviour rootMenu;
	
	private MenuClicker menuClick;
	
	// Use this for initialization
	void Start () {
		// The click helper is found by object name; menuClick is assigned only if that object
		// exists.
		GameObject go = GameObject.Find("MenuClick");
		if(go != null)
		{
			menuClick = go.GetComponent<MenuClicker>();
		}
		
		// Font size follows screen height through integer division; for example, a 735-pixel
		// screen gives 21.
		MenuGUISkin.box.fontSize = Screen.height/35;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		GUI.skin = MenuGUISkin;
		
		//Game Credits
		GUI.Box(new Rect(0,0,Screen.width, Screen.height), "© 2013 MireRel, All Rights Reserved \n\n"
			+" CREDITS: \n\n"
			+ " Producer, Level and Gameplay Designer, Enemy Designer, Gun Smith, Haiku Generator: \n"
			+" Alex Morgan \n\n"
			+" Networking Programmer: \n"
			+ " Jamie Carter \n\n"
			+" Procedural City generation, Haiku Generator: \n"
			+ " Sam Rivera \n\n"
			+" AI and Procedural City Generation: \n"
			+" Taylor Brooks \n\n"
			+" Gun smith, Gun Drop Programmer, Enemy Designer \n"
			+" Jordan Ellis \n\n"
			+" Special Thanks: \n"
			+ " Casey Quinn for the Menu Assets \n\n"
			+ " Instructor: \n"
			+" Riley Hayes \n\n"
			+ " President: \n"
			+" Morgan Blake" );
			
		// The button sits 5% from the left and 85% down, one sixteenth of the screen wide and one
		// ninth high.
		if(menuClick.Button(new Rect(Screen.width * 0.05f,Screen.height * 0.85f,Screen.width/16,Screen.height/9),MenuButton))
		{
			enabled = false;
			rootMenu.enabled = true; 
		}
	}
}
