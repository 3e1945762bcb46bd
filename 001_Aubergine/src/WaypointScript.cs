using UnityEngine;
using System.Collections.Generic;

public class WaypointScript : MonoBehaviour
{
	public int _id;	// this node's ID
	public List<int> n; // a list of the neighbor IDs; it's public so we can edit it in the Unity inspector

    // Use this for initialization
	void Start ()
	{
		// The marker mesh is hidden at play time, so a MeshRenderer must be present.
		gameObject.GetComponent<MeshRenderer>().enabled = false;
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
