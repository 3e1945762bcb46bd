using UnityEngine;

// This script can be attached to GUI buttons to give them click sounds
// All you have to do is call "if (MenuClicker.Button(position, "text")) {...}" rather than "if (GUI.Button(position, text)) {...}"
public class MenuClicker : MonoBehaviour {
	
	/// <summary>
	/// This stays null when there is no AudioSource; the buttons then work without sound.
	/// </summary>
	AudioSource clickSound = null;
	// This is so we can use this class to enable the menu when we are ready to see it appear
	[System.NonSerialized]
	public bool splash = true;
	
	void Awake() {
		// The object survives scene loads, so a click that loads a level is not cut off.
		DontDestroyOnLoad(this);
		
		clickSound = GetComponent<AudioSource>();
	}
	
	void Update () {	
	}
	
	/// <summary>
	/// Each overload wraps the matching GUI.Button. It plays the click only on the frame the press
	/// registers and returns the same result.
	/// </summary>
	public bool Button(Rect position, string text) {
		if (GUI.Button(position, text)) {
			if (clickSound != null) {
				clickSound.Play();
			}
			return true;
		}
		return false;
	}
	
	public bool Button(Rect position, Texture image) {
		if (GUI.Button(position, image)) {
			if (clickSound != null) {
				clickSound.Play();
			}
			return true;
		}
		return false;
	}
	
	public bool Button(Rect position, GUIContent content) {
		if (GUI.Button(position, content)) {
			if (clickSound != null) {
				clickSound.Play();
			}
			return true;
		}
		return false;
	}
	
	public bool Button(Rect position, string text, GUIStyle style) {
		if (GUI.Button(position, text, style)) {
			if (clickSound != null) {
				clickSound.Play();
			}
			return true;
		}
		return false;
	}
	
	public bool Button(Rect position, Texture image, GUIStyle style) {
		if (GUI.Button(position, image, style)) {
			if (clickSound != null) {
				clickSound.Play();
			}
			return true;
		}
		return false;
	}
	
	public bool Button(Rect position, GUIContent content, GUIStyle style) {
		if (GUI.Button(position, content, style)) {
			if (clickSound != null) {
				clickSound.Play();
			}
			return true;
		}
		return false;
	}
}
