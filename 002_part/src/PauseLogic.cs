using UnityEngine;

public class PauseLogic : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyUp(KeyCode.Escape))
        {
			// Uses key release, so holding Escape toggles only once.
			GameState.TogglePaused ();
        }

	}
}
