using UnityEngine;

/**
 * Creates the player. Initializes its position and rotation
 */
public class CreatePlayerScript : MonoBehaviour {

    public delegate void PlayerCreatedEventHandler( InitInfo info );
    public event PlayerCreatedEventHandler PlayerCreatedEvent;

    public GameObject playerPrefab;

    public float dropperOffset = 15f;

	void Start () {
        GetComponent<PlaceSpawnGoalScript>().EnvironmentSetupCompleteEvent += CreatePlayer;
    }

    // Once other script has finished initializing the environment, the handler is called
    // and the player created and appropriate events triggered.
    void CreatePlayer( InitInfo info ) {

        // The lowered point only shapes the facing direction; the player spawns at playerStart
        // itself.
        Vector3 startPos = info.playerStart - new Vector3(0, 5,0);
        //Y is set to -5 so my aiming for goal doesnt turn player upward.

        Quaternion startRotation = Quaternion.FromToRotation( 
            Vector3.forward, 
            info.playerGoal - startPos );

        // instantiate player at start and rotate in the direction of goal
        GameObject playerObject = Instantiate( playerPrefab, info.playerStart, startRotation ) as GameObject;

        //initialize the reticule belonging to the player
        playerObject.GetComponent<AimScript>().reticule = GameObject.Find( "Reticule" );

        info.player = playerObject as GameObject;
        info.playerTransform = playerObject.transform;

         // Set gun dropper to roam with player
        GameObject gunDropper = GameObject.Find( "Gun Dropper" );
        // Parenting keeps the dropper dropperOffset above the player wherever it goes.
        gunDropper.transform.parent = playerObject.transform;
        gunDropper.transform.localPosition = new Vector3(0, dropperOffset, 0);

        // Listeners receive the player reference set on info above.
        if( PlayerCreatedEvent != null )
            PlayerCreatedEvent( info );
    }

    void Update() {
        
    }
}
