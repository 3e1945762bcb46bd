using UnityEngine;
using System.Collections.Generic;

public class EnemyMoveScript : MonoBehaviour 
{
	string target;
	public float AttackCooldown = 0.5f;
    float cAttackCooldown;
	GameObject pPlayer;
    public float StunTimer;
	
    /// <summary>
    /// Per-search A* bookkeeping for one waypoint. iteration marks which search last touched it, so
    /// stale gx and fx are treated as unvisited without a reset pass.
    /// </summary>
    public class WaypointNode
    {
        public CityWaypointGraph.Waypoint wp;
        public float gx;
        public float fx;
        public int iteration;
        public bool onOpen;
        public bool onClosed;
        public int parent;
        public WaypointNode(CityWaypointGraph.Waypoint _wp)
        {
            wp = _wp;
            gx = 0;
            fx = 0;
            iteration = 0;
            onOpen = false;
            onClosed = false;
            parent = -1;
        }
    }

    /// <summary>
    /// Indexed by waypoint id: InitCity adds nodes in map order, and lookups rely on map[i].id ==
    /// i.
    /// </summary>
    List<WaypointNode> city = new List<WaypointNode>();
    List<int> open = new List<int>();
    LinkedList<Vector3> path = new LinkedList<Vector3>();

    // used for evaluating how close the object is to the current target waypoint
    internal float closeEnoughSq = 25f;

    // stuff from the AI path-finding graph
    int localWaypoint;
    float waypointUpdateTimer;
    int pathIter;
    bool pathing;
    
    GameObject cManage;

    void Start()
    {

    }

    public void Init()
    {
        Refresh();

        cManage = GameObject.FindGameObjectWithTag("CityWaypointManager");
        // Init must run after the waypoint manager exists. Each player move event starts a new
        // path search.
        cManage.GetComponent<CityManagerScript>().PlayerMovedEvent += new CityManagerScript.PlayerMovementEventHandler(CalculatePath);

        // initialize path finding stuffs at beginning
        InitCity();
        InitLocalWaypoint();
    }

    // A dead enemy stops listening to the manager.
    void OnDestroy()
    {
        if (cManage != null)
            cManage.GetComponent<CityManagerScript>().PlayerMovedEvent -= CalculatePath;
    }

    void InitCity()
    {
        CityManagerScript cMan = cManage.GetComponent("CityManagerScript") as CityManagerScript;
        for (int i = 0; i < cMan.cGraph.map.Count; i++)
        {
            city.Add(new WaypointNode(cMan.cGraph.map[i]));
        }
    }

    void InitLocalWaypoint()
    {
        Vector3 place = gameObject.GetComponent<Transform>().position;
        float closestDist = Mathf.Infinity;
        // we don't expect many waypoints, O(n) is okay
        for (int i = 0; i < city.Count; i++)
        {
            float dist = (place - city[i].wp.pos).magnitude;
            if (dist < closestDist)
            {
                localWaypoint = city[i].wp.id;
                closestDist = dist;
            }
        }
    }

    void UpdateLocalWaypoint()
    {
        CityWaypointGraph.Waypoint local = city[localWaypoint].wp;
        bool anyCloser = false;
        // check through each sibling waypoint (for accuracy) and find which one is closest to you
        // only need to check these because the enemy starts close to a waypoint and travels to them
        for (int i = 0; i < local.neighbors.Count; i++)
        {
            CityWaypointGraph.Waypoint wp = city[local.neighbors[i]].wp;
            float thisToOther = (transform.position - wp.pos).magnitude;
            // The enemy moves to a neighbour only once it is within half the edge length of it,
            // i.e. past the midpoint of the edge.
            float midPoint = (local.pos - wp.pos).magnitude / 2;
            if (thisToOther < midPoint)
            {
                anyCloser = true;
                localWaypoint = wp.id;
                break;
            }
        }
        // When the enemy reaches the player's waypoint, pathing is dropped so Update falls back to
        // chasing the player directly.
        if (anyCloser && localWaypoint == cManage.GetComponent<CityManagerScript>().GetPlayerLocality())
        {
            pathing = false;
        }
    }

    // remove from open list the node with the lowest fx, and return its waypoint ID
    int PopOpen()
    {
        // look for the lowest fx
        int lowestIndex = 0;
        float lowestFx = city[open[lowestIndex]].fx;
        for (int i = 1; i < open.Count; i++ )
        {
            float currFx = city[open[i]].fx;
            if (currFx < lowestFx)
            {
                lowestFx = currFx;
                lowestIndex = i;
            }
        }
        // sacrifice order for efficiency in removal!
        int lowestWaypointID = open[lowestIndex];
        open[lowestIndex] = open[open.Count - 1];
        open.RemoveAt(open.Count - 1);
        return lowestWaypointID;
    }

    // calculates the optimal path to travel to
    void CalculatePath(int waypointID)
    {
        // woo! no work needed here!
        if (waypointID == localWaypoint)
        {
            pathing = false;
            return;
        }

        pathing = true;
        
        // set up vars for future iterations
        open.Clear();
        path.Clear();
        // Bumping pathIter invalidates every node's data from the previous search.
        pathIter++;

        // set up start node
        city[localWaypoint].fx = Heuristic(city[localWaypoint].wp.pos, city[waypointID].wp.pos);
        city[localWaypoint].onOpen = true;
        city[localWaypoint].parent = -1;
        city[localWaypoint].iteration = pathIter;
        open.Add(localWaypoint);
        
        while(open.Count != 0)
        {
            WaypointNode curr = city[PopOpen()];
            curr.onClosed = true;
            curr.onOpen = false;
            
            // we've found the end point (hopefully optimal!), now we build the path
            if (curr.wp.id == waypointID)
                break;
            
            // get all neighbors
            for (int i = 0; i < curr.wp.neighbors.Count; i++)
            {
                WaypointNode neighbor = city[curr.wp.neighbors[i]];
                // if haven't visited once yet, initialize some stuff
                if (neighbor.iteration != pathIter)
                {
                    neighbor.gx = curr.gx + (curr.wp.pos - neighbor.wp.pos).magnitude;
                    neighbor.fx = neighbor.gx + Heuristic(neighbor.wp.pos, city[waypointID].wp.pos);
                    neighbor.parent = curr.wp.id;
                    neighbor.onOpen = true;
                    neighbor.iteration = pathIter;
                    open.Add(neighbor.wp.id);
                } else { // see if the past gx is worse than current gx
                    float hx = neighbor.fx - neighbor.gx;
                    float testGx = curr.gx + (curr.wp.pos - neighbor.wp.pos).magnitude;
                    // worse, so replace and fix!
                    if(testGx < neighbor.gx)
                    {
                        neighbor.gx = testGx;
                        neighbor.fx = testGx + hx;
                        neighbor.parent = curr.wp.id;
                        // Reopening improved nodes lets better costs spread onward. The heuristic
                        // part hx is kept from the first visit.
                        neighbor.onClosed = false; // it can travel through itself again with a better condition!
                        // if it's not currently getting evaluated, add it back into the list
                        if(!neighbor.onOpen)
                        {
                            neighbor.onOpen = true;
                            open.Add(neighbor.wp.id);
                        }
                    }
                }
            }
        }

        // build the path
        int runner = waypointID;
        while (runner != localWaypoint)
        {
            path.AddFirst(city[runner].wp.pos);
            runner = city[runner].parent;
        }
    }

    // calculates the horizontal distance from this to the destination
    float Heuristic(Vector3 loc, Vector3 dest)
    {
        Vector3 diff = dest - loc;
        // let's disregard up/down distance
        // since we don't really consider height difference
        return Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z);
    }

	// Update is called once per frame
	void Update () 
	{
        // hardcode enemies' height
        if (gameObject.GetComponent<HealthScript>().startingHealth == 2)
        {
            if (gameObject.transform.position.y > 1f)
            {
                gameObject.transform.position = new Vector3(transform.position.x, 0.8930478f, transform.position.z);
            }
        }
        else if (transform.position.y > 0.8f)
        {
            gameObject.transform.position = new Vector3(transform.position.x, 0.4627645f, transform.position.z);
        }
        rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);

		cAttackCooldown -= Time.deltaTime;
	
        StunTimer -= Time.deltaTime;

        // While stunned, cooldowns still tick but no steering force is applied.
        if (StunTimer > 0) { return; }

		if(target == "Player") //pathfind to player
		{
            waypointUpdateTimer += Time.deltaTime;
            // every second, update the local waypoint to "simplify" pathfinding
            if (waypointUpdateTimer > 1f)
            {
                UpdateLocalWaypoint();
                waypointUpdateTimer = 0f;
            }
            // if we have a path, traverse it!
            if (pathing && path.Count > 0)
            {
                Vector3 curr = path.First.Value;
                if (CheckCloseness(curr))
                {
                    path.RemoveFirst();
                    // If the last waypoint is reached, this frame is spent without pushing.
                    if (path.Count == 0) { return; }
                    curr = path.First.Value;
                }
                Vector3 currentVect = curr - transform.position;
                currentVect.Normalize();
                // A fixed 1000 force per second toward the next waypoint. It is scaled by frame
                // time so push is even across frame rates.
                rigidbody.AddForce(currentVect * 1000f * Time.deltaTime);
            } else { // fallback path mode; moves directly towards player
                Vector3 playerVect = pPlayer.transform.position;
                Vector3 currentVect = playerVect - transform.position;
                currentVect.Normalize();
                rigidbody.AddForce(currentVect * 1000f * Time.deltaTime);
            }
		} 
	}
	
	void OnCollisionStay(Collision collision)
	{
		GameObject cc = collision.gameObject;
		// Enter and Stay share the cooldown, so contact deals at most 1 damage per AttackCooldown
		// seconds.
		if(cc.tag == "Player" && cAttackCooldown <= 0) 
		{
			cc.GetComponent<HealthScript>().TakeDamage(1.0f);	
			cAttackCooldown = AttackCooldown;				
		} 
	}
    void OnCollisionEnter(Collision collision)
    {
        GameObject cc = collision.gameObject;
        if (cc.tag == "Player" && cAttackCooldown <= 0)
        {
            cc.GetComponent<HealthScript>().TakeDamage(1.0f);
            cAttackCooldown = AttackCooldown;
        }
    }

    bool CheckCloseness(Vector3 p)
    {
        Vector2 place = new Vector2(gameObject.transform.position.x, gameObject.transform.position.z);
        Vector2 goal = new Vector2(p.x, p.z);
        // Comparing squared horizontal distance with closeEnoughSq (25) means "within 5 units",
        // ignoring height.
        if ((place - goal).sqrMagnitude < closeEnoughSq)
        {
            return true;
        }
        return false;
    }

    // Used to reset the state of the enemy, if necessary.
    void Refresh()
    {
        target = "Player";
        pPlayer = GameObject.FindGameObjectWithTag(target);
        cAttackCooldown = AttackCooldown;
    }
}
