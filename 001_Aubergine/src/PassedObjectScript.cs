using UnityEngine;

public class PassedObjectScript : MonoBehaviour {
	
	public GameObject terrain;
		
	// Use this for initialization
	void Start () {
		// Passing a component keeps its whole GameObject across scene loads.
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ProtectObjects () {
		if (terrain) {
			// DontDestroyOnLoad only works on root objects, so terrain is detached from its parent
			// first.
			terrain.transform.parent = null;
			DontDestroyOnLoad(terrain);
		}
	}
}
