using UnityEngine;

// Provides interface for entities such as spawners that provides 
// what locality the player is in and how ever many steps ahead. Every step should be
// long enough for the player to be roughly at the center of the locality. Confusing, I know.

public class CityManagerScript : MonoBehaviour {

    GameObject player;

    float updateTimer;

    float resetTimer;

    public delegate void PlayerMovementEventHandler( int playerLocality );
    public event PlayerMovementEventHandler PlayerMovedEvent;

    public CityWaypointGraph cGraph = new CityWaypointGraph();

    /// <summary>
    /// -1 means not yet located; Update keeps trying until a locality is found.
    /// </summary>
    int playerLocality = -1;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag( "Player" );
        if( player == null )
			Debug.Log ("Oh dear");

        cGraph.Init();

    }

    void Update()
    {
        if( playerLocality == -1 ) {
            InitLocality();
        } else {
            // The reset check runs before the regular update once 5 seconds pass without a change,
            // and the 5 seconds start over whether or not it resets.
            if( resetTimer > 5.0f ) {// Reset if player has moved long distances
                if( CheckForReset() ) {
                    InitLocality();
                }
                resetTimer = 0;
            }
            else if( updateTimer > 1.0f ) {// Only update once per second
                // A successful move delays the reset check, since the player is being tracked.
                if( UpdateLocality() )
                    resetTimer = 0;

                updateTimer = 0;
            }
            updateTimer += Time.deltaTime;
            resetTimer += Time.deltaTime;
        }
    }

    public int GetPlayerLocality() {
        return playerLocality;
    }

    private void InitLocality() {
        // Find initial waypoint
        Vector3 playerPos = player.GetComponent<Transform>().position;
        float dist = Mathf.Infinity;
        // Falls back to id 0 if the map is empty.
        int t = 0; // temp() variable
        foreach( CityWaypointGraph.Waypoint w in cGraph.map ) {
            float temp = ( playerPos - w.pos ).magnitude;
            if( temp < dist ) {
                t = w.id;
                dist = temp;
            }
        }
        playerLocality = t;
    }

    // Returns true if locality has been updated
    private bool UpdateLocality() {
        Vector3 playerPos = player.GetComponent<Transform>().position;
        // Indexing by id requires map to be ordered so id equals index, which Init ensures.
        CityWaypointGraph.Waypoint curr = cGraph.map[playerLocality];

        // Check to see if player has left current locality
        for( int i = 0; i < curr.neighbors.Count; i++ ) {

            CityWaypointGraph.Waypoint n = cGraph.map[curr.neighbors[i]];
            float playerToNode = ( playerPos - n.pos ).magnitude;
            float midpoint = ( curr.pos - n.pos ).magnitude / 2;

            //  Closest locality found
            if( playerToNode < midpoint ) {
                playerLocality = n.id;

                if( PlayerMovedEvent != null )
                    PlayerMovedEvent( playerLocality );

                return true;
            }
        }
        return false;
    }

    // returns true if player is too far from the waypoints to track checking neighbors alone
    private bool CheckForReset() {
        Vector3 playerPos = player.GetComponent<Transform>().position;
        CityWaypointGraph.Waypoint curr = cGraph.map[playerLocality];

        // Distance to the current node, tested against each edge's half-length; beyond every one
        // of them the player has outrun neighbour tracking.
        float playerToNode = ( playerPos - curr.pos ).magnitude;
        // Check to see if player has left current locality
        for( int i = 0; i < curr.neighbors.Count; i++ ) {
            CityWaypointGraph.Waypoint n = cGraph.map[curr.neighbors[i]];
            float midpoint = ( curr.pos - n.pos ).magnitude / 2;

            // Current locality is closest
            if( playerToNode < midpoint )
                return false;
        }

        return true;
    }
}
