/*
 * Drives one enemy's rigidbody through a swappable movement delegate that FixedUpdate calls on
 * every physics step: Chase pushes toward the player, Wander walks random waypoint neighbours, and
 * FollowPath walks an A* route. Init must run before the first FixedUpdate; it copies the city
 * graph into search nodes, subscribes Repath to the graph manager's player-position event, finds
 * the player and builds the raycast mask. Chase falls back to Wander once chaseTimeLimit passes
 * without sight of the player, and Wander returns to Chase on sight. Each player-position event
 * plans a path and switches to FollowPath when the player is out of sight. Touching the player
 * deals damage behind a cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Integrated enemy movement manager.
/// Combines movement logic into one script, updates with FSM.
/// Movement data generalized to node graph: waypoints in sequence for now.
/// For use in demo level.
/// </summary>
public class IntegratedEnemyMovement : MonoBehaviour
{
	public float chaseTimeLimit = 5.0f;
	public float AttackCooldown = 0.5f;

	GameObject playerRef;
	Transform playerTransform;

	public AudioClip aggroSound;

	/// <summary>
	/// Search state for one waypoint; fx is gx, the cost so far, plus the straight-line estimate to
	/// the goal.
	/// </summary>
	class Node
	{
		public CityGraphManagerScript.Waypoint waypoint;
		public List<Node> adjacent = new List<Node>();
		public float fx, gx;
		public bool onOpen, onClosed;
		public int iteration; // current iteration of A* algorithm for updating adjacencies
		public Node parent;

		public Node(CityGraphManagerScript.Waypoint wp)
		{
			waypoint = wp;
		}
	}

	Transform myTransform;

	/// <summary>
	/// Keyed by position in the graph manager's list, while Repath and neighbour lookups key it by
	/// waypoint id, so the two must match for every waypoint.
	/// </summary>
	Dictionary<int, Node> city = new Dictionary<int, Node>();
	List<CityGraphManagerScript.Waypoint> wanderGraph = new List<CityGraphManagerScript.Waypoint>();

	// A* lists
	List<Node> open = new List<Node>();

	// pathing
	int pathIter;
	List<Vector3> path = new List<Vector3>();
	bool pathing;

	// wandering
	CityGraphManagerScript.Waypoint previous;
	CityGraphManagerScript.Waypoint next;

	/// <summary>
	/// Compared against squared distance, so arrival means within 1 unit on the ground plane.
	/// </summary>
	float closeEnoughSq = 1.0f;
	float chaseDuration;

	delegate void MoveBehavior();
	MoveBehavior Movement;

	void InitCity()
	{
		CityGraphManagerScript graphMan = GameObject.FindGameObjectWithTag("CityManager").GetComponent<CityGraphManagerScript>();
		// Every player-position update from the graph manager replans this enemy's route.
		graphMan.PlayerPosUpdatedEvent += Repath;
		List<CityGraphManagerScript.Waypoint> cityGraph = graphMan.cityGraph;


		for (int i = 0; i < cityGraph.Count; i++)
		{
			city.Add(i, new Node(cityGraph[i]));
		}
	}

	void Repath(CityGraphManagerScript.Waypoint wp)
	{
		if (LineOfSight())
		{
			return;
		}
		CalculatePath(city[wp.id]);
	}

	/// <summary>
	/// Linear scan for the lowest fx, with the earliest entry winning ties; the node is removed and
	/// returned.
	/// </summary>
	Node PopOpen()
	{
		int index = 0;
		
		for (int i = 1; i < open.Count; i++)
		{
			if (open[i].fx < open[index].fx)
				index = i;
		}

		Node temp = open[index];
		open.RemoveAt(index);
		return temp;
	}

	void CalculatePath(Node goal)
	{
		if (goal == null)
		{
			Debug.Log("ERROR: Enemy pathing to null node");
		}

		Movement = FollowPath;

		Debug.Log("Switch to pathing...");

		open.Clear();
		path.Clear();

		// Bumping the run counter marks every node's stored costs as stale, so nodes need no reset
		// between searches.
		pathIter++;

		
		Node current = FindNearestNode();
		if (current == null)
		{
			Debug.Log("ERROR: Enemy lost its city graph");
			return;
		}

		current.fx = Heuristic(current.waypoint.p, goal.waypoint.p);
		current.onOpen = true;
		current.iteration = pathIter;
		current.parent = null;

		open.Add(current);
		
		while (open.Count > 0)
		{
			current = PopOpen();
			current.onClosed = true;
			current.onOpen = false;
			if (current.Equals(goal))
			{
				break;
			}

			for (int i = 0; i < current.waypoint.neighbors.Count; i++)
			{
				Node child = city[current.waypoint.neighbors[i].id];
				// A node not stamped with this run counts as unvisited: it gets fresh costs and is
				// opened.
				if (child.iteration != pathIter)
				{
					child.gx = current.gx + GxHelper(current.waypoint.p, child.waypoint.p);
					child.fx = child.gx + Heuristic(child.waypoint.p, goal.waypoint.p);
					child.parent = current;
					child.onOpen = true;
					child.iteration = pathIter;
					open.Add(child);

				}
				else
				{
					// The heuristic part is recovered so only the cost so far changes; a cheaper
					// route reopens the node even if it was closed.
					float hx = child.fx - child.gx;
					float gx = current.gx + GxHelper(current.waypoint.p, child.waypoint.p);
					if (gx < child.gx)
					{
						child.gx = gx;
						child.fx = gx + hx;
						child.parent = current;

						child.onClosed = false;
						if (!child.onOpen)
						{
							child.onOpen = true;
							open.Add(child);
						}
					}

				}
			}
		}

		// Walks parents back from the goal, inserting at the front so path[0] is the start node;
		// each point takes the enemy's own height so movement stays level.
		for (Node parent = goal; parent != null; parent = parent.parent)
		{
			Vector3 dest = new Vector3(parent.waypoint.p.x, myTransform.position.y, parent.waypoint.p.z);
			path.Insert(0, dest);
		}
		
	}

	/// <summary>
	/// Compares squared 3D distance to every node, which ranks the same as real distance without a
	/// square root.
	/// </summary>
	Node FindNearestNode()
	{
		Vector3 myPos = myTransform.position;
		Node nearest = null;
		float nearestDist = float.PositiveInfinity;
		for (int i = 0; i < city.Count; i++)
		{
			float dist = (myPos - city[i].waypoint.p).sqrMagnitude;

			if (dist < nearestDist)
			{
				nearestDist = dist;
				nearest = city[i];
			}
		}

		return nearest;
	}

	CityGraphManagerScript.Waypoint FindNearestWaypoint()
	{
		Vector3 myPos = myTransform.position;
		CityGraphManagerScript.Waypoint nearest = null;
		float nearestDist = float.PositiveInfinity;
		for (int i = 0; i < wanderGraph.Count; i++)
		{
			float dist = (myPos - wanderGraph[i].p).sqrMagnitude;

			if (dist < nearestDist)
			{
				nearestDist = dist;
				nearest = wanderGraph[i];
			}
		}

		return nearest;
	}

	/// <summary>
	/// Horizontal distance only, ignoring height; from (0,5,0) to (3,0,4) it gives 5.
	/// </summary>
	float Heuristic(Vector3 loc, Vector3 dest)
	{
		Vector3 xx = dest - loc;

		return Mathf.Sqrt(xx.x * xx.x + xx.z * xx.z);
	}

	float GxHelper(Vector3 lhs, Vector3 rhs)
	{
		Vector3 xx = rhs - lhs;

		return Mathf.Sqrt(xx.x * xx.x + xx.z * xx.z);
	}

	// Use this for initialization
	void Start()
	{
		
	}

	//Manual Init to guarantee completion prior to FixedUpdate
	public void Init()
	{
		myTransform = transform;
		InitCity();
		
		wanderGraph = GameObject.FindGameObjectWithTag("CityManager").GetComponent<CityGraphManagerScript>().cityGraph;
		
		// The enemy starts out chasing.
		Movement = Chase;

		playerRef = GameObject.FindGameObjectWithTag("Player");
		playerTransform = playerRef.transform;

		// The layers that LineOfSight sees through.
		raycastMask = 1 << LayerMask.NameToLayer("Enemies");
		raycastMask |= 1 << LayerMask.NameToLayer("GunDrop");
		raycastMask |= 1 << LayerMask.NameToLayer("Bullets");
		raycastMask |= 1 << 2; // ignore raycast
	}

	void FollowPath()
	{
		if (LineOfSight())
		{
			return;
		}

		if (path.Count == 0)
		{
			return;
		}

		// A waypoint is dropped once within range, and the next step steers toward the one after
		// it.
		if (CheckCloseness(path[0]))
		{
			path.RemoveAt(0);
			return;
		}

		// Sets velocity directly at speed 10 instead of adding force.
		rigidbody.velocity = (path[0] - myTransform.position).normalized * 10;

	}

	void Chase()
	{
		chaseDuration += Time.deltaTime;
		if (chaseDuration > chaseTimeLimit)
		{
			// The timer restarts either way, so a visible player earns another full chase period.
			chaseDuration = 0;
			if (LineOfSight())
			{
				return;
			}

			// find nearest node in wanderGraph
			previous = FindNearestWaypoint();
			// Leaves the nearest waypoint toward one of its neighbours at random.
			next = previous.neighbors[Random.Range(0, previous.neighbors.Count)];

			// Wander is ready
			Movement = Wander;
			return;
		}

		Vector3 target = new Vector3(playerTransform.position.x, myTransform.position.y, playerTransform.position.z);
		// Pushes toward the player at the enemy's own height, scaled by frame time.
		rigidbody.AddForce((target - myTransform.position).normalized * 1000 * Time.deltaTime);
	}

	void Wander()
	{
		if (LineOfSight())
		{
			Movement = Chase;
			// Switching back to Chase also plays the aggro sound at half volume.
			audio.PlayOneShot(aggroSound, 0.5f);
			return;
		}

		if (CheckCloseness(next.p))
		{
			CityGraphManagerScript.Waypoint temp = next;
			next = next.neighbors[Random.Range(0, next.neighbors.Count)];
			// With more than one exit, the choice is rerolled until it is not the waypoint just
			// left, so the walk doesn't double back; a dead end allows going back.
			if (temp.neighbors.Count > 1)
			{
				while (next.Equals(previous))
				{
					next = temp.neighbors[Random.Range(0, temp.neighbors.Count)];
				}
			}

			previous = temp;
		}

		rigidbody.velocity = (next.p - myTransform.position).normalized * 10;
	}

	bool CheckCloseness(Vector3 v)
	{
		// Height is ignored; only the ground-plane distance counts.
		Vector2 myPos = new Vector2(myTransform.position.x, myTransform.position.z);
		Vector2 vec = new Vector2(v.x, v.z);

		if ((vec - myPos).sqrMagnitude < closeEnoughSq)
		{
			return true;
		}
		
		return false;
	}

	bool LineOfSight()
	{
		Vector3 direction = playerTransform.position - myTransform.position;
		
		RaycastHit hit;
		// Only the first hit counts, so anything in between blocks sight but enemies, gun drops
		// and bullets.
		if (Physics.Raycast(myTransform.position, direction.normalized, out hit, Mathf.Infinity, ~raycastMask))
		{
			if (hit.transform.Equals(playerTransform))
			{
				return true;
			}
		}
		return false;
	}

	void FixedUpdate()
	{
		Movement();
		
	}

	float cAttackCooldown;
	int raycastMask;

	void Update()
	{
		// Counts down every frame; once at or below zero the next contact can deal damage.
		cAttackCooldown -= Time.deltaTime;
	}

	void OnCollisionStay(Collision collision)
	{
		GameObject collider = collision.gameObject;
		// Enter and Stay share one cooldown, so steady contact deals 1 damage every AttackCooldown
		// seconds, e.g. 2 per second at 0.5.
		if (collider.tag == "Player" && cAttackCooldown <= 0.0f)
		{
			collider.GetComponent<HealthScript>().TakeDamage(1.0f);
			cAttackCooldown = AttackCooldown;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		GameObject collider = collision.gameObject;
		if (collider.tag == "Player" && cAttackCooldown <= 0.0f)
		{
			collider.GetComponent<HealthScript>().TakeDamage(1.0f);
			cAttackCooldown = AttackCooldown;
		}
	}
}
