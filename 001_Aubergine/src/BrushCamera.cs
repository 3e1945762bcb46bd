/*
 * Free-flying camera for viewing a terrain brush. Each frame, held keys move it along its own
 * forward and right axes, or along world up and down, at speed units per second. While the
 * rotation modifier is held, mouse movement turns it.
 */
using UnityEngine;

public class BrushCamera : MonoBehaviour {
	public TerrainBrush brush;
	
	public KeyCode moveForward = KeyCode.W;
	public KeyCode moveBackward = KeyCode.S;
	public KeyCode moveLeft = KeyCode.A;
	public KeyCode moveRight = KeyCode.D;
	
	public KeyCode moveUp = KeyCode.F;
	public KeyCode moveDown = KeyCode.V;
	
	public KeyCode rotationModifier = KeyCode.LeftAlt;
	
	[Range(0,100)]public float speed = 50;
	[Range(0,20)]public float sensitivityX = 5;
	[Range(0,20)]public float sensitivityY = 5;
	
	float rotationY = 0;
	
	// Use this for initialization
	void Start () {
		// Places the camera at half the terrain's x size, at the terrain's full height and at z 0.
		// The move is skipped when no brush or terrain is assigned.
		if(brush && brush.terrain)
			transform.position = new Vector3(brush.terrain.size.x/2,brush.terrain.size.y,0);
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetKey(moveForward) )
			transform.position += transform.forward * speed * Time.deltaTime;
		
		if( Input.GetKey(moveBackward) )
			transform.position -= transform.forward * speed * Time.deltaTime;
		
		if( Input.GetKey(moveRight) )
			transform.position += transform.right * speed * Time.deltaTime;
		
		if( Input.GetKey(moveLeft) )
			transform.position -= transform.right * speed * Time.deltaTime;
		
		if( Input.GetKey(moveUp) )
			transform.position += Vector3.up * speed * Time.deltaTime;
		
		if( Input.GetKey(moveDown) )
			transform.position += Vector3.down * speed * Time.deltaTime;
		
		if( Input.GetKey(rotationModifier) ){
			// Yaw is read back from the current angles and the mouse delta is added to it.
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			
			// Pitch is kept in its own field and clamped to ±90, so the camera cannot tip past
			// straight up or down.
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, -90, 90);
			
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
	}
}
