/*
 * Shows the logo once over a white full-screen cover, then fades both out and destroys itself.
 * Awake checks the splash flag on MenuClick's MenuClicker and clears it, so later loads skip the
 * splash. Update advances the timer, and OnGUI turns the timer into an alpha value.
 */
using UnityEngine;

public class SplashScreenLogic : MonoBehaviour 
{
	public Texture MirerelLogoTexture;
    public float splashTime = 4.0f;
    public float fadeStartTime = 2.0f;
    private float LogoTimer = 0.0f; 
    public bool ShowSplashScreen = true;
    private GUIStyle BackgroundStyle = new GUIStyle();
    private Texture2D fadeTex = null;


    void Awake ()
    {
        if (ShowSplashScreen == false || GameObject.Find("MenuClick").GetComponent<MenuClicker>().splash == false)
        {
            Destroy(gameObject);
            return;
        }
        // A 2x2 white texture serves as the label background that covers the screen.
        fadeTex = new Texture2D(2, 2);
        Color[] pix = new Color[4] { Color.white, Color.white, Color.white, Color.white };
        fadeTex.SetPixels(pix);
        fadeTex.filterMode = FilterMode.Point;
        fadeTex.Apply();
        BackgroundStyle.normal.background = fadeTex;
        GameObject.Find("MenuClick").GetComponent<MenuClicker>().splash = false;
    }

    void Update()
    {
        LogoTimer += Time.deltaTime;

        // Pressing any key before the fade jumps straight to the start of the fade rather than
        // ending the splash.
        if (Input.anyKeyDown && LogoTimer < fadeStartTime)
        {
            LogoTimer = fadeStartTime;
        }
    }

    void OnGUI()
    {
        // With fadeStartTime 2 and splashTime 4, a timer of 3 gives an alpha of 0.5, and 4 gives
        // 0. Any later time gives a negative alpha, which triggers Destroy.
        float alpha = LogoTimer > fadeStartTime ? (1.0f - ((LogoTimer - fadeStartTime) / (splashTime - fadeStartTime))) : (1.0f);
        if(alpha < 0.0f)
        {
            Destroy(gameObject);
        }        

        Color saveColor = GUI.color;
        GUI.color = new Color(1, 1, 1, alpha);
        GUI.Label(new Rect(-10.0f, -10.0f, Screen.width + 10, Screen.height + 10), fadeTex, BackgroundStyle);
        GUI.DrawTexture(new Rect((Screen.width * 0.25f), (Screen.height * 0.25f), (Screen.width * 0.5f), (Screen.height * 0.5f)), MirerelLogoTexture, ScaleMode.ScaleToFit);
        GUI.color = saveColor;
    }

    
}
