using UnityEngine;

public class EmbarkClick : MonoBehaviour, MainMenuClick {

	/* load new map on click */
	public void OnClick() {
		// The scene name must match a scene in the build settings.
		Application.LoadLevel("IntegratedLevel");
	}
}
