using UnityEngine;

public class MenuCameraAnimationScript : MonoBehaviour {
	
	float multiplier = 1;
	public float size = 1;
	
	// Use this for initialization
	void Awake () {
		// The aspect is read once. At 16:9 (about 1.78) the multiplier is about 1.22. Aspects of 2
		// or more give 1.
		multiplier = Mathf.Max(3-GetComponent<Camera>().aspect,1);
	}
	
	// Update is called once per frame
	void Update () {
		// Applied every frame so changes to size, for example from animation, take effect.
		GetComponent<Camera>().orthographicSize = size * multiplier;
	}
}
