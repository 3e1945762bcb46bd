/*
 * Bundles a player object and transform, start and goal positions, and a city waypoint list into
 * one object.
 */
using UnityEngine;
using System.Collections.Generic;

public class InitInfo
{
	public GameObject player;
	public Transform playerTransform;
	public Vector3 playerStart;
	public Vector3 playerGoal;

	public List<CityGraphManagerScript.Waypoint> cityGraph = new List<CityGraphManagerScript.Waypoint>();
}
