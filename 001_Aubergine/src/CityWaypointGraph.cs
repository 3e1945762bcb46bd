/*
 * Builds a list of waypoints from the scene objects tagged "Waypoint", ordered so that map[i] is
 * the waypoint whose id is i. Each waypoint keeps its neighbors as ids into that same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityWaypointGraph {
	public class Waypoint 
	{
		public int id;
		public Vector3 pos;
		public List<int> neighbors = new List<int>();

		public Waypoint( int myID, Vector3 p, List<int> n ) {
			id = myID;
			pos = p;
			neighbors.AddRange( n );
		}
	}

    public List<Waypoint> map = new List<Waypoint>();

    public CityWaypointGraph() {
    }

	public void Init() {
        // For some reason waypoints are out of order, so we adjust here
		GameObject[] WPGraph = GameObject.FindGameObjectsWithTag( "Waypoint" );
		for( int i = 0; i < WPGraph.Length; i++ ) 
		{
            int j = 0;
            // Linear search for the object whose id equals i, so the whole build is quadratic. It
            // relies on ids 0 to Length-1 each being present, and if an id appears twice the first
            // match wins.
            for( ; WPGraph[j].GetComponent<WaypointScript>()._id != i; j++ ) { }

			map.Add( new Waypoint(
                WPGraph[j].GetComponent<WaypointScript>()._id,
                WPGraph[j].transform.position,
                WPGraph[j].GetComponent<WaypointScript>().n ) );
        }
	}
}
