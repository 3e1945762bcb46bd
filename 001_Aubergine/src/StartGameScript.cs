using UnityEngine;

public class StartGameScript : MonoBehaviour 
{
	public GameObject Player;
	public GameObject Reticule;

	// Use this for initialization
	void Start () {
		
		// The Player prefab must carry an AimScript to receive the reticule.
		GameObject createdPlayer = Instantiate(Player, transform.position, transform.rotation) as GameObject;
		GameObject reticule = Instantiate(Reticule, transform.position, transform.rotation) as GameObject;

		createdPlayer.GetComponent<AimScript>().reticule = reticule;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
