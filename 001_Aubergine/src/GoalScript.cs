using UnityEngine;

public class GoalScript : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Only the player entering the trigger loads the win level.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
			Application.LoadLevel("WinLevel");
	}
}
