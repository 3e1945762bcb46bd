/*
 * Draws a lose or win screen. Each GUI pass stretches the background to fill the screen, and the
 * menu button loads the title scene and plays the sound on the GUIOnly-tagged object named
 * MenuClick.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
public class LoseAndWinScript : MonoBehaviour
{
	public GUISkin MenuGUISkin;
	public Texture MenuButton;
    public GUITexture BackgroundTexture;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnGUI ()
    {
        Rect pixelrect = BackgroundTexture.pixelInset;
        // An offset of minus half the screen size, e.g. (-960, -540) on 1920×1080, makes the rect
        // span the full screen around the texture's position.
        pixelrect.Set(-Screen.width/2, -Screen.height/2, Screen.width, Screen.height);
        BackgroundTexture.pixelInset = pixelrect;

		GUI.skin = MenuGUISkin;

        if (GUI.Button(new Rect(Screen.width * .05f, Screen.height * .85f, Screen.width/16, Screen.height/9), MenuButton)) 
		{
			Application.LoadLevel("FakeTitleScene");
            List<GameObject> MenuClick = GameObject.FindGameObjectsWithTag("GUIOnly").ToList();


            for (int i = 0; i < MenuClick.Count; ++i)
            {
                
                if (MenuClick[i].name == "MenuClick")
                {                   
                    MenuClick[i].GetComponent<AudioSource>().Play();
                }
            }
		}
	}
}
