using UnityEngine;

public class RotateScript : MonoBehaviour {
	public float ZRot = 10f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Rotation is per frame, not per second, so spin speed depends on frame rate.
		gameObject.transform.Rotate(new Vector3 (0, 0, ZRot));
	}
}
