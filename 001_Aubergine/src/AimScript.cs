/*
 * Places a reticule where the mouse ray meets the ground each frame, and publishes the normalized
 * direction from this object to it as AimVector, with the reticule's position as ReticulePos. The
 * ground is the terrain's MeshCollider when Start finds it through the PassedObjects object, and
 * otherwise the flat plane y = 0.
 */
using UnityEngine;

public class AimScript : MonoBehaviour 
{
	public Vector3 AimVector { get; private set; }
	public Vector3 ReticulePos { get; private set; }

	public GameObject reticule;
	private MeshCollider meshCollider;

	void Start()
	{
		GameObject gameObject = GameObject.Find("PassedObjects");

		if(gameObject)
		{
			PassedObjectScript passedObjectScript = gameObject.GetComponent<PassedObjectScript>();
			if(passedObjectScript)
			{
				meshCollider = passedObjectScript.terrain.GetComponent<MeshCollider>();
			}
		}
	}

	void Update()
	{
		//find where the raycast is hit on the ground

		Ray ourRay = Camera.main.ScreenPointToRay(Input.mousePosition);

		//actual
		if (meshCollider)
		{
			RaycastHit hit = new RaycastHit();
			
			// A miss leaves the reticule where it was, so the aim uses last frame's point.
			if (meshCollider.Raycast(ourRay, out hit, Mathf.Infinity))
			{
				reticule.transform.position = hit.point;
			}
		}
		else
		{
			//testing
			//check where the mouse collides with the ground
			Plane ground = new Plane(Vector3.up, Vector3.zero);
			float rayDistance;
			ground.Raycast(ourRay, out rayDistance);
			reticule.transform.position = ourRay.GetPoint(rayDistance);
		}

		//aim vector calc
		AimVector = (reticule.transform.position - this.transform.position).normalized;
		ReticulePos = reticule.transform.position;
	}
}
