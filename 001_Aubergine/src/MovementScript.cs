/*
 * Moves this object across the X-Z plane each frame using the Horizontal and Vertical input axes
 * and its CharacterController.
 */
using UnityEngine;

public class MovementScript : MonoBehaviour {
	public float speed;
	private CharacterController controller;

	void Start()
	{
		controller = GetComponent<CharacterController>();
	}

	void Update () {
		Vector3 xSpeed = new Vector3(Input.GetAxis("Horizontal"), 0, 0);
		Vector3 zSpeed = new Vector3(0, 0, Input.GetAxis("Vertical"));
		
		Vector3 moveVector = xSpeed + zSpeed;
		// Normalizing keeps diagonal speed equal to straight speed, and zero input stays zero.
		if(controller != null)
		controller.Move(moveVector.normalized * speed * Time.deltaTime);

	}
}
