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
	/// Any collider entering the trigger, not only the player, loads the win level.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		Application.LoadLevel("WinLevel");
	}
}
