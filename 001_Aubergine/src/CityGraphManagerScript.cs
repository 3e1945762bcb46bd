using UnityEngine;
using System.Collections.Generic;

/**
 * Manager for city graph after nodes have been elided. Calculates where the player is
 * as it moves through the city.
 * 
 * Typically need this for path-finding algorithms.
 */
public class CityGraphManagerScript : MonoBehaviour {

    public delegate void CityGraphInitializedEventHandler( InitInfo info );
    public event CityGraphInitializedEventHandler CityGraphInitializedEvent;

    // Graph representing the path entities follow
    // Initialized once road generation completes
    [System.NonSerialized]
    public List<Waypoint> cityGraph = new List<Waypoint>();	

	// Member variables for tracking player location
	private float playerMovementUpdateTimer = 0;
	public float playerMovementUpdatePeriod = 5.0f;	

	private GameObject playerRef;	
	private Transform playerTransform;

    public delegate void PlayerPosDeterminedEventHandler( InitInfo info );
	public event PlayerPosDeterminedEventHandler PlayerPosDeterminedEvent;

	public delegate void PlayerPosUpdatedEventHandler( Waypoint wp );
	public event PlayerPosUpdatedEventHandler PlayerPosUpdatedEvent;

	/// <summary>
	/// Road node with its world position on the ground plane and adjacent nodes.
	/// </summary>
	public class Waypoint 
	{
		public int id;
		public Vector3 p;

		// Adjacency List. However, order corresponds to exit mask when
        // generating building walls
		public List<Waypoint> neighbors = new List<Waypoint>();

		public Waypoint(int id_, Vector3 p_) 
		{
			id = id_;
			p = p_;
		}
	}

	// Subscribe handlers to the road generation and player creation events
	void Start () 
	{
		gameObject.GetComponent<RoadSystem>().GenerationCompleteEvent += InitGraph;
		gameObject.GetComponent<CreatePlayerScript>().PlayerCreatedEvent += GetPlayerRef;
	}

	// Road generation complete handler
	void InitGraph( RoadGraph rs )
    {
        List<RoadGraph.LowNode> lowNodes = rs.GetLowNodes();

		for (int i = 0; i < lowNodes.Count; i++) 
		{
            // The Waypoint id equals the node's index in lowNodes and in cityGraph.
            cityGraph.Add( new Waypoint( i, new Vector3( lowNodes[i].position.x, 0, lowNodes[i].position.y ) ) );
		}

		for (int i = 0; i < cityGraph.Count; i++) 
		{
            var adjNodes = lowNodes[i].GetAdjacent();
            for( int j = 0; j < adjNodes.Count; j++ )
            {
				Vector3 currentPos = new Vector3( adjNodes[j].position.x, 0, adjNodes[j].position.y );
				for (int k = 0; k < cityGraph.Count; k++) 
				{
					// Neighbours are matched by exact position, so two nodes at the same point
					// both become neighbours.
					if (currentPos == cityGraph [k].p) 
					{
						cityGraph [i].neighbors.Add (cityGraph [k]);
					}
				}
			}
		}
        var info = new InitInfo();
        info.cityGraph = cityGraph;
        // Listeners receive the graph only after all adjacency is built.
        if( CityGraphInitializedEvent != null )
            CityGraphInitializedEvent( info );
	}

	void GetPlayerRef( InitInfo info )
	{
        playerRef = info.player;
        playerTransform = info.playerTransform;

        // Forwards the player info once the player exists.
        if( PlayerPosDeterminedEvent != null )
            PlayerPosDeterminedEvent( info );
	}

    // CityGraphManagerScript is repsponsible for updating its knowledge of where
    // the player is, as well as providing information to the spawner for selecting
    // spawn locations.
    void Update() {

        // Follow player
        playerMovementUpdateTimer += Time.deltaTime;
        // Checks every playerMovementUpdatePeriod seconds, not every frame.
        if( playerMovementUpdateTimer > playerMovementUpdatePeriod ) {
            var wp = FindNearestWaypointToPlayer();
            // The timer is not reset on failure, so an empty graph is retried every frame.
            if( wp == null ) {
				Debug.Log( "ERROR: player locality undefined." );
				return;
            }

            playerMovementUpdateTimer = 0;
            
            if( PlayerPosUpdatedEvent != null )
                PlayerPosUpdatedEvent( wp );
        }
	}

    Waypoint FindNearestWaypointToPlayer() {
        float minDistance = Mathf.Infinity;
        Waypoint waypoint = null;

        foreach( Waypoint w in cityGraph ) {
            // Squared distance gives the same nearest node without a square root.
            float sqrDistance = ( w.p - playerTransform.position ).sqrMagnitude;
            if( sqrDistance < minDistance ) {
                minDistance = sqrDistance;
                waypoint = w;
            }
        }

        return waypoint;
    }
}
