using UnityEngine;

/// <summary>
/// Turns the arrow about y to point at the object tagged Goal.
/// </summary>
public class ArrowScript : MonoBehaviour 
{
	public GameObject arrow;
	GameObject Goal;
	// Use this for initialization
	void Start () 
	{
		if(!arrow) {

			arrow = GameObject.Find("Arrow");

		}
		arrow.renderer.enabled = true;
		Goal = GameObject.FindGameObjectWithTag("Goal");
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		float xDiff = Goal.transform.position.x - this.transform.position.x;
		float zDiff = Goal.transform.position.z - this.transform.position.z;
		// The cast to int truncates to whole degrees; zDiff of 0 gives plus or minus 90 through
		// the infinite ratio.
		float rotPointA = (int)(Mathf.Atan(xDiff/zDiff) * 180/Mathf.PI);
		// Atan only covers -90 to 90 degrees, so the half-plane behind needs 180 added.
		if(zDiff < 0)
		{
			rotPointA += 180;
		}
		
		Vector3 temp = arrow.transform.eulerAngles;
		temp.y = rotPointA + 90;
		arrow.transform.eulerAngles = temp;




	}
}
