/*
 * Forces fullscreen once when loaded, then destroys its own object.
 */
using UnityEngine;

public class StartFullscreen : MonoBehaviour
{

	void Awake ()
	{
		if (!Screen.fullScreen) {
				Screen.fullScreen = true;
		}
		Destroy (gameObject);
	}
}
