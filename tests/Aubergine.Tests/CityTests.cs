using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The integrated level's city: roads, cells, waypoints, spawn and goal, player tracking.</summary>
public class CityTests : Play
{
	static GameObject City()
	{
		Engine.LoadScene("IntegratedLevel");
		return GameObject.Find("CityManager");
	}

	static Vector3 Ground(RoadGraph.BaseNode n)
	{
		return new Vector3(n.position.x, 0f, n.position.y);
	}

	[Fact]
	public void CityBuildsRoadsCellsAndWaypointGraph()
	{
		GameObject city = City();
		RoadGraph graph = null;
		InitInfo info = null;
		city.GetComponent<RoadSystem>().GenerationCompleteEvent += g => graph = g;
		city.GetComponent<CityGraphManagerScript>().CityGraphInitializedEvent += i => info = i;
		Frames(1);

		// A 5 x 5 grid of junctions 20 apart, a low node every 2 along each of its 40 highways.
		Assert.Same(city.GetComponent<RoadSystem>().roadGraph, graph);
		Assert.Equal(25, graph.GetHighNodes().Count);
		Assert.Equal(40, graph.GetHighEdges().Count);
		Assert.All(graph.GetHighEdges(), e => Assert.Equal(9, e.path.Count));
		Assert.Equal(25 + 360, graph.GetLowNodes().Count);
		// Each of the 16 squares is a cycle and a cell whose streets stay inside it, uncrossed,
		// and meet its highways.
		Assert.Equal(16, graph.GetCycles().Count);
		Assert.Equal(16, graph.cells.Count);
		foreach (RoadGraph.Cell c in graph.cells) {
			Assert.True(c.done);
			Assert.Equal(4, c.highBoundary.Count);
			Assert.NotEmpty(c.privateNodes);
			Vector2 mid = c.highBoundary.Aggregate(Vector2.zero, (s, h) => s + h.position) / 4f;
			Assert.All(c.privateNodes, n => Assert.True(Mathf.Abs(n.position.x - mid.x) < 10f && Mathf.Abs(n.position.y - mid.y) < 10f, n.position.ToString()));
			Assert.Empty(c.ValidateEdges());
			Assert.Contains(c.lowBoundary, b => b.GetAdjacent().Any(c.privateNodes.Contains));
		}

		// One waypoint per low node, on the ground, linked as the low edges link them.
		List<CityGraphManagerScript.Waypoint> wps = city.GetComponent<CityGraphManagerScript>().cityGraph;
		Assert.Same(wps, info.cityGraph);
		Assert.Equal(graph.GetLowNodes().Select(Ground), wps.Select(w => w.p));
		Assert.Equal(Enumerable.Range(0, wps.Count), wps.Select(w => w.id));
		Assert.Equal(2 * graph.GetLowEdges().Count, wps.Sum(w => w.neighbors.Count));
		Assert.All(wps, w => Assert.All(w.neighbors, n => Assert.True(n != w && n.neighbors.Contains(w) && (n.p - w.p).magnitude <= 2.001f)));
		NoErrors();
	}

	[Fact]
	public void ACellRegeneratedGrowsTheSameStreetsAgain()
	{
		GameObject city = City();
		Frames(1);
		// Each cell's second growth starts from its boundary alone, as its first did.
		foreach (RoadGraph.Cell c in city.GetComponent<RoadSystem>().roadGraph.cells) {
			List<Vector2> streets = c.privateNodes.Select(n => n.position).ToList();
			int edges = c.privateEdges.Count;
			int blocks = c.GetBlocks().Count;
			c.GenerateRoads(true);
			Assert.Equal(streets, c.privateNodes.Select(n => n.position));
			Assert.Equal(edges, c.privateEdges.Count);
			Assert.Equal(blocks, c.GetBlocks().Count);
		}
		NoErrors();
	}

	[Fact]
	public void PlayerStartsOnAHighNodeFacingTheGoalWithTriggersAway()
	{
		GameObject city = City();
		// Enough triggers that any near the start would show.
		city.GetComponent<SpawnTriggerManager>().spawnPointSaturation = 0.25f;
		Frames(1);
		List<Vector3> high = city.GetComponent<RoadSystem>().roadGraph.GetHighNodes().Select(Ground).ToList();
		Transform player = GameObject.FindWithTag("Player").transform;
		Vector3 start = player.position - 5f * Vector3.up;
		Vector3 goal = GameObject.FindWithTag("Goal").transform.position;
		Assert.Contains(start, high);
		Assert.Contains(goal, high);
		Assert.NotEqual(start, goal);
		Assert.True((player.forward - (goal - start).normalized).magnitude < 1e-4f, player.forward.ToString());
		Assert.Same(GameObject.Find("Reticule"), player.GetComponent<AimScript>().reticule);
		Transform dropper = GameObject.Find("Gun Dropper").transform;
		Assert.Same(player, dropper.parent);
		Assert.Equal(new Vector3(0f, 15f, 0f), dropper.localPosition);

		// A quarter of the 385 waypoints, each on its own waypoint at least 30 from the start.
		List<Vector3> wps = city.GetComponent<CityGraphManagerScript>().cityGraph.Select(w => w.p).ToList();
		Transform triggers = GameObject.Find("SpawnTriggers").transform;
		Assert.Equal(96, triggers.childCount);
		List<Vector3> at = new List<Vector3>();
		for (int i = 0; i < triggers.childCount; i++) {
			IntegratedSpawnTrigger t = triggers.GetChild(i).GetComponent<IntegratedSpawnTrigger>();
			Vector3 p = t.transform.position;
			Assert.Contains(p, wps);
			Assert.DoesNotContain(p, at);
			at.Add(p);
			Assert.True((p - player.position).magnitude >= 30f);
			Assert.Same(player, t.playerPosRef);
			Assert.InRange(t.triggerRadius, 8f, 12f);
			Assert.Equal(3, t.enemyTypes.Count);
		}
		NoErrors();
	}

	[Fact]
	public void ManagerReportsThePlayersNearestWaypointEachPeriod()
	{
		CityGraphManagerScript manager = City().GetComponent<CityGraphManagerScript>();
		List<CityGraphManagerScript.Waypoint> seen = new List<CityGraphManagerScript.Waypoint>();
		manager.PlayerPosUpdatedEvent += w => seen.Add(w);
		Frames(2);
		Transform player = GameObject.FindWithTag("Player").transform;
		Vector3 start = player.position - 5f * Vector3.up;
		CityGraphManagerScript.Waypoint a = manager.cityGraph.First(w => Mathf.Abs((w.p - start).magnitude - 4f) < 0.01f);
		CityGraphManagerScript.Waypoint b = manager.cityGraph.First(w => Mathf.Abs((w.p - start).magnitude - 6f) < 0.01f);
		player.position = a.p + Vector3.up;
		Frames(245);
		Assert.Empty(seen);
		Frames(10);
		Assert.Equal(new[] { a }, seen);
		player.position = b.p + Vector3.up;
		Frames(240);
		Assert.Single(seen);
		Frames(10);
		Assert.Equal(new[] { a, b }, seen);
		NoErrors();
	}

	[Fact]
	public void SingleRoadCityPutsGoalAtTheOtherEndAndNoTriggerNearTheStart()
	{
		// Two junctions only: a filament and no cell; the goal must reroll off the spawn. Every
		// waypoint asks for a trigger, but none lies far enough from the start.
		for (int i = 0; i < 8; i++) {
			Engine.Reset();
			GameObject city = City();
			city.GetComponent<SpawnTriggerManager>().spawnPointSaturation = 1f;
			RoadSystem roads = city.GetComponent<RoadSystem>();
			roads.columns = 2;
			roads.rows = 1;
			Frames(1);
			Assert.Single(roads.roadGraph.GetFilaments());
			Assert.Empty(roads.roadGraph.cells);
			Vector3 start = GameObject.FindWithTag("Player").transform.position - 5f * Vector3.up;
			Assert.Equal(20f, (GameObject.FindWithTag("Goal").transform.position - start).magnitude, 3);
			Assert.Equal(0, GameObject.Find("SpawnTriggers").transform.childCount);
			NoErrors();
		}
	}
}
