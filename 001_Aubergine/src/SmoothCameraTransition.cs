/*
 * Eases the camera's position and orthographic size toward a target set by Transition.
 */
using UnityEngine;

public class SmoothCameraTransition : MonoBehaviour {
	
	Vector3 vPos;
	float vSize;
	Vector3 targetPos;
	float targetSize;

	float timer;
	public float moveTime = 0.5f;
	
	bool moving = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(moving)
		{
			// vPos and vSize hold the SmoothDamp velocities between frames.
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref vPos, moveTime);
			
			GetComponent<Camera>().orthographicSize = Mathf.SmoothDamp(GetComponent<Camera>().orthographicSize, targetSize, ref vSize, moveTime);
			timer -= Time.deltaTime;
			if(timer <= 0.0f)
				moving = false;
		}
	}
	
	public void Transition(Vector3 position, float size){
		targetPos = position;
		targetSize = size;
		moving = true;
		// SmoothDamp only approaches the target, so movement stops after four times moveTime; 0.5
		// gives 2 seconds.
		timer = moveTime*4;
	}
}
