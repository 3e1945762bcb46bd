using UnityEngine;

public class ConfettiAlign : MonoBehaviour {

	public bool left = true;

	/* set some confetti to be a fixed distance from one corner of the screen */
	void Awake() {
		Vector3 newPos = transform.position;
		// Half the orthographic width is orthographicSize times aspect, which puts it at the
		// screen edge.
		newPos.x = Camera.main.transform.position.x +
			Camera.main.orthographicSize * Camera.main.aspect *
			(left ? -1 : 1);
		transform.position = newPos;
		// Positions once on Awake, then removes itself.
		Destroy(this);
	}
}
