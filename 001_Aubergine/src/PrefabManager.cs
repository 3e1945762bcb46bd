using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// This only holds prefab references assigned in the inspector.
/// </summary>
public class PrefabManager : MonoBehaviour
{
	public List<GameObject> Prefab;			//Public Container to store all of the Prefabs

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
