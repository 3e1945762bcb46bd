using UnityEngine;

/// <summary>
/// Lays the city's highways on a grid, lets the cells grow streets between them and hands the
/// finished graph to GenerationCompleteEvent. Lives on the city manager beside the scripts that
/// listen.
/// </summary>
public class RoadSystem : MonoBehaviour {
	public delegate void GenerationCompleteEventHandler(RoadGraph graph);
	public event GenerationCompleteEventHandler GenerationCompleteEvent;

	// Grid of high nodes: columns along x, rows along z, spacing apart.
	public int columns = 5;
	public int rows = 5;
	public float spacing = 20.0f;
	// Highways get a low node every pathSpacing or a little less. Cells seed their streets from
	// these and end them on them, so it must stay below spacing and near the cells' segment
	// length: at 4 with the industrial preset, streets slip between the nodes and never stop.
	public float pathSpacing = 2.0f;
	public float groundLevel = 0.0f;

	[System.NonSerialized]
	public RoadGraph roadGraph;
	/// <summary>
	/// Cells log when they grow from this node; null leaves that off.
	/// </summary>
	[System.NonSerialized]
	public RoadGraph.LowNode debugNode;

	/// <summary>
	/// Generation waits for the first Update, since the listeners subscribe in their Start and
	/// every Start has run by then.
	/// </summary>
	void Update() {
		if (roadGraph == null) {
			Generate();
		}
	}

	void Generate() {
		roadGraph = new RoadGraph();
		roadGraph.roadSystem = this;
		RoadGraph.HighNode[,] grid = new RoadGraph.HighNode[columns, rows];
		for(int x=0;x<columns;x++) {
			for(int z=0;z<rows;z++) {
				grid[x, z] = roadGraph.AddHighNode(new Vector2(x * spacing, z * spacing), groundLevel);
				if (x > 0) { AddHighway(grid[x-1, z], grid[x, z]); }
				if (z > 0) { AddHighway(grid[x, z-1], grid[x, z]); }
			}
		}
		roadGraph.CreateCells(roadGraph.defaultCellParams);

		if (GenerationCompleteEvent != null) {
			GenerationCompleteEvent(roadGraph);
		}
	}

	/// <summary>
	/// The path runs from a to b, as CycleConvert reads it for an edge's node1, and is chained by
	/// low edges from a's child to b's.
	/// </summary>
	void AddHighway(RoadGraph.HighNode a, RoadGraph.HighNode b) {
		RoadGraph.HighEdge edge = roadGraph.AddEdge(a, b);
		int steps = Mathf.CeilToInt((b.position - a.position).magnitude / pathSpacing);
		RoadGraph.LowNode prev = a.GetChild();
		for(int i=1;i<steps;i++) {
			RoadGraph.LowNode n = roadGraph.AddLowNode(Vector2.Lerp(a.position, b.position, (float)i / steps), groundLevel);
			n.parent1 = a;
			n.parent2 = b;
			edge.path.Add(n);
			roadGraph.AddEdge(prev, n);
			prev = n;
		}
		roadGraph.AddEdge(prev, b.GetChild());
	}
}
