/*
 * Holds the two-level road graph: high nodes and edges form the coarse network, each high node
 * owns a low child, and low nodes and edges carry the fine roads. Edits to the high structure
 * clear primitivesValid and cellsValid. ValidatePrimitives then lazily re-decomposes the high
 * graph into vertices, filaments and cycles by a turning walk from the leftmost node. CreateCells
 * turns each cycle into a Cell, gives it the filaments lying inside, and drives its street growth,
 * either all at once or one step per call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class RoadGraph {
	#region PublicFields
	public TerrainGenerator terrain;
	/// <summary>
	/// Cell.PlaceSegment reads roadSystem.debugNode, so this must be set before cells grow.
	/// </summary>
	public RoadSystem roadSystem;
	public CellParams defaultCellParams = CellParams.industrial;
	#endregion

	#region OwnershipField
	/// <summary>
	/// Cells edit lowEdges directly when they split or restore boundary edges.
	/// </summary>
	private List<LowNode> lowNodes;
	private List<HighNode> highNodes;
	private List<HighEdge> highEdges;
	private List<LowEdge> lowEdges;
	private List<Primitive> primitives;
	/// <summary>
	/// Internal, so that HighNode.position can clear it.
	/// </summary>
	internal bool primitivesValid;

	public List<Cell> cells;
	private bool cellsValid;
	/// <summary>
	/// startedCells stays set while CreateCells is stepping cells one node per call; cellsDone is
	/// set once that ends.
	/// </summary>
	public bool startedCells;
	public bool cellsDone;

	public RoadGraph() {
		lowEdges = new List<LowEdge>();
		lowNodes = new List<LowNode>();
		highEdges = new List<HighEdge>();
		highNodes = new List<HighNode>();
		primitives = new List<Primitive>();
		primitivesValid = false;
		cellsValid = false;
		cells = new List<Cell>();
	}
	#endregion

	#region Methods
    #region Node Management
	public LowNode AddLowNode(Vector2 pos, float value) {
		LowNode n = new LowNode(pos, value);
		lowNodes.Add(n);
		return n;
	}

	/// <summary>
	/// Registers both the high node and its new child in lowNodes.
	/// </summary>
	public HighNode AddHighNode(Vector2 pos, float value) {
		HighNode n = new HighNode(pos, value, this);
		highNodes.Add(n);
		lowNodes.Add(n.child);
		return n;
	}

	/// <summary>
	/// Unlinks the node from its neighbours and drops every low edge touching it; the node's own
	/// adjacency list is left as it is.
	/// </summary>
	public void RemoveNode(LowNode node) {
		foreach(LowNode adj in node.GetAdjacent()) {
			adj.RemoveAdjacent(node);
		}
		lowEdges.RemoveAll(e => e.Contains(node));
		lowNodes.Remove(node);
	}

	/// <summary>
	/// Invalidation happens only if the node had neighbours. Every low node naming it as a parent,
	/// including its child, is also removed.
	/// </summary>
	public void RemoveNode(HighNode node) {
		if (node.GetAdjacent().Count>0) {
			primitivesValid = false;
			cellsValid = false;
		}
		foreach(HighNode adj in node.GetAdjacent()) {
			adj.RemoveAdjacent(node);
		}
		highEdges.RemoveAll(e => e.Contains(node));
		// The nodes are collected first because RemoveNode(LowNode) edits lowNodes, which cannot
		// change during the foreach.
		List<LowNode> defunct = new List<LowNode>();
		foreach(LowNode l in lowNodes) {
			if (l.IsChild(node)) {
				defunct.Add(l);
			}
		}
		foreach(LowNode l in defunct) {
			RemoveNode(l);
		}
		highNodes.Remove(node);
	}
    #endregion

    #region Edge Management
	/// <summary>
	/// Primitives are built only from the high graph, so low edits leave them valid.
	/// </summary>
	public LowEdge AddEdge(LowNode node1, LowNode node2) {
		node1.AddAdjacent(node2);
		node2.AddAdjacent(node1);
		LowEdge newEdge = new LowEdge(node1, node2);
		lowEdges.Add(newEdge);
		return newEdge;
	}

	/// <summary>
	/// No low edge is added between the children, and path starts empty.
	/// </summary>
	public HighEdge AddEdge(HighNode node1, HighNode node2) {
		node1.AddAdjacent(node2);
		node2.AddAdjacent(node1);
		HighEdge newEdge = new HighEdge(node1, node2);

		highEdges.Add(newEdge);
		primitivesValid = false;
		cellsValid = false;
		return newEdge;
	}

	public void RemoveEdge(LowNode node1, LowNode node2) {
		node1.RemoveAdjacent(node2);
		node2.RemoveAdjacent(node1);
		lowEdges.RemoveAll(e => e.Contains(node1) && e.Contains(node2));
	}

	/// <summary>
	/// The edge must exist, or edge.path throws NullReferenceException. Path nodes leave the low
	/// graph, and the children are unlinked from each other.
	/// </summary>
	public void RemoveEdge(HighNode node1, HighNode node2) {
		HighEdge edge = highEdges.Find(e => e.Contains(node1) && e.Contains(node2));
		node1.RemoveAdjacent(node2);
		node2.RemoveAdjacent(node1);

		foreach(LowNode n in edge.path) {
			RemoveNode(n);
		}

		if (node1.child != null && node2.child != null) {
			node1.child.RemoveAdjacent(node2.child);
			node2.child.RemoveAdjacent(node1.child);
		}

		highEdges.Remove(edge);
		primitivesValid = false;
		cellsValid = false;
	}
    #endregion

    #region Getters
	public List<LowNode> GetLowNodes() {
		return lowNodes;
	}

	public List<HighNode> GetHighNodes() {
		return highNodes;
	}

	/// <summary>
	/// Matching uses exact float equality.
	/// </summary>
	public HighNode FindHighNode(Vector2 pos) {
		for (int i=0;i<highNodes.Count;i++){
			if (highNodes[i].position == pos) {
				return highNodes[i];
			}
		}
		// With no match, this returns a new detached node with no child or owner instead of null.
		return new HighNode();
	}

	public List<HighEdge> GetHighEdges() {
		return highEdges;
	}

	public List<HighEdge> GetEdges(HighNode node) {
		return highEdges.FindAll(e => e.Contains(node));
	}

	public HighEdge GetEdge(HighNode a, HighNode b) {
		return highEdges.Find(e => e.Contains(a) && e.Contains(b));
	}

	public List<LowEdge> GetLowEdges() {
		return lowEdges;
	}

	public List<LowEdge> GetEdges(LowNode node) {
		return lowEdges.FindAll(e => e.Contains(node));
	}

	public LowEdge GetEdge(LowNode a, LowNode b) {
		return lowEdges.Find(e => e.Contains(a) && e.Contains(b));
	}
    #endregion

    #region Methods
	/// <summary>
	/// Node adjacency is left intact, and cells are dropped without Cell.Clear, unlike in
	/// CreateCells.
	/// </summary>
	public void Clear() {
		lowNodes.Clear();
		lowEdges.Clear();
		highNodes.Clear();
		highEdges.Clear();
		primitives.Clear();
		cells.Clear();
		primitivesValid = false;
		cellsValid = false;
	}

	public bool Connected(LowNode a, LowNode b) {
		return a.GetAdjacent().Contains(b);
	}

	public bool Connected(HighNode a, HighNode b) {
		return a.GetAdjacent().Contains(b);
	}
    #endregion
	#endregion

	#region Properties
	/// <summary>
	/// True until the next ValidatePrimitives.
	/// </summary>
	public bool changed { get { return !primitivesValid; } }
	#endregion

	#region ConversionMethods
	/// <summary>
	/// A shoelace sum of twice the signed area; it is positive for counterclockwise order. For the
	/// square (0,0), (1,0), (1,1), (0,1), the sum is 0+1+1+0 = 2.
	/// </summary>
	private static bool CheckCCW(List<BaseNode> nodes) {
		float sum = 0.0f;
		for(int i=0;i<nodes.Count;i++) {
			int nextIdx = i+1 == nodes.Count ? 0 : 1+i;
			sum += (nodes[i].position.x * nodes[nextIdx].position.y) - (nodes[nextIdx].position.x * nodes[i].position.y);
		}
		return sum > 0;
	}

	/// <summary>
	/// Counterclockwise input is reversed in place, so the caller's list changes too. Each
	/// consecutive pair needs a HighEdge, or edge is null.
	/// </summary>
	public List<LowNode> CycleConvert(List<HighNode> cycle) {
		if (CheckCCW(cycle.Cast<BaseNode>().ToList())) {
			cycle.Reverse();
		}
		List<LowNode> path = new List<LowNode>();
		// Only pairs up to the last element are walked, so the last node adds no child and no
		// path.
		for(int i=0;i<cycle.Count-1;i++) {
			path.Add(cycle[i].GetChild());
			HighEdge edge = GetEdge(cycle[i], cycle[i+1]);
			if (edge.Node1() == cycle[i]) {
				path.AddRange(edge.path);
			} else {
				List<LowNode> reversed = new List<LowNode>();
				reversed.AddRange(edge.path);
				reversed.Reverse();
				path.AddRange(reversed);
			}
		}
		return path;
	}
	#endregion

	#region CellConstruction
	/// <summary>
	/// The first call clears the old cells, which restores their split edges, and builds one Cell
	/// per cycle. If growth is not finished in that call, startedCells is set, and each later call
	/// advances every unfinished cell by one node until all are done.
	/// </summary>
	public void CreateCells(CellParams defaultParams, bool singleStep = true) {
		if (!startedCells) {
			if (cellsValid) { return; }
			ValidatePrimitives();
			foreach(Cell c in cells) {
				c.Clear();
			}
			cells.Clear();
			cellsDone = false;
			// Both lists come from the high graph via ValidatePrimitives, so they are fresh here.
			List<Primitive> foundCycles = primitives.FindAll(p => p.type == Primitive.PrimType.Cycle);
			List<Primitive> foundFilaments = primitives.FindAll(p => p.type == Primitive.PrimType.Filament);

			foreach(Primitive p in foundCycles) {
				Cell newBlock = new Cell(defaultParams);
				newBlock.highBoundary = p.vertices.Cast<HighNode>().ToList().GetRange(0, p.vertices.Count);
				// Takes every high edge with both ends on the cycle, which includes chords between
				// non-adjacent cycle nodes.
				newBlock.boundaryEdges = highEdges.FindAll(e => p.vertices.Contains(e.node1) && p.vertices.Contains(e.node2));
				foreach(HighNode h in p.vertices) {
					newBlock.lowBoundary.Add(h.child);
				}
				foreach(HighEdge e in newBlock.boundaryEdges) {
					newBlock.lowBoundary.AddRange(e.path);
				}

				List<HighNode> filamentPoints = new List<HighNode>();
				foreach(Primitive f in foundFilaments) {
					// A filament inside the cycle gives its path nodes and its high nodes'
					// children to lowFilaments.
					if (FilamentCycleContainment(p, f)) {
						List<HighEdge> targetEdges = highEdges.FindAll(e => f.vertices.Contains(e.node1) && f.vertices.Contains(e.node2));
						foreach(HighEdge e in targetEdges) {
							newBlock.lowFilaments.AddRange(e.path);
						}
						filamentPoints.AddRange(f.vertices.Cast<HighNode>().ToList());
					}
				}
				newBlock.highFilaments = filamentPoints.Distinct().ToList();
				foreach(HighNode h in newBlock.highFilaments){
					newBlock.lowFilaments.Add(h.child);
				}

				// Inherited edges are those with both ends on the boundary or both on filaments.
				newBlock.lowEdges = lowEdges.FindAll(e => (newBlock.lowBoundary.Contains((LowNode)e.node1) && newBlock.lowBoundary.Contains((LowNode)e.node2))
				                                    || (newBlock.lowFilaments.Contains((LowNode)e.node1) && newBlock.lowFilaments.Contains((LowNode)e.node2)));
				newBlock.owner = this;
				newBlock.GenBoundingBoxes();

				cells.Add(newBlock);
				// Boxes must exist before growth, since snapping searches them.
				newBlock.GenerateRoads(singleStep);
				if (!singleStep) {
					startedCells = true;
				}
			}
		} else {
			// Stepping phase: each unfinished cell expands one queued node.
			bool allFinished = true;
			foreach(Cell c in cells) {
				if (!c.done) {
					allFinished = false;
					c.GenerateRoads(singleStep);
				}
			}
			if (singleStep) {
				allFinished = true;
			}
			cellsDone = allFinished;
			startedCells = !allFinished;
		}
	}
    #endregion

    #region GraphContainment
	/// <summary>
	/// idx holds triangles as consecutive triples; the point is inside if any triangle holds it.
	/// </summary>
	public static bool PointTrianglesContainment(Vector2 pt, Vector2[] v, int[] idx) {
		for(int i=0;i<idx.Length;i+=3) {
			if (PointTriangleContainment(pt, new Vector2[]{v[idx[i]], v[idx[i+1]], v[idx[i+2]]})) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Barycentric test with inclusive bounds, so edges and corners count as inside. For the
	/// triangle (0,0), (1,0), (0,1) and the point (0.25,0.25), u = v = 0.25 and u+v = 0.5, so the
	/// point is inside.
	/// </summary>
	private static bool PointTriangleContainment(Vector2 pt, Vector2[] tri) {
		Vector2 v0 = tri[1] - tri[0];
		Vector2 v1 = tri[2] - tri[0];
		Vector2 v2 = pt - tri[0];

		float d00 = (v0.x * v0.x) + (v0.y * v0.y);
		float d01 = (v0.x * v1.x) + (v0.y * v1.y);
		float d02 = (v0.x * v2.x) + (v0.y * v2.y);
		float d11 = (v1.x * v1.x) + (v1.y * v1.y);
		float d12 = (v1.x * v2.x) + (v1.y * v2.y);
		float denom = 1.0f / ((d00 * d11) - (d01 * d01));

		float u = ((d11 * d02) - (d01 * d12)) * denom;
		float v = ((d00 * d12) - (d01 * d02)) * denom;
		return (u >= 0) && (v >= 0) && (u+v <= 1);
	}

	/// <summary>
	/// The cycle is retriangulated on every call. A filament counts as contained if each of its
	/// vertices not on the cycle lies in some triangle.
	/// </summary>
	private static bool FilamentCycleContainment(Primitive cycle, Primitive filament) {
		Vector2[] cycleVerts = new Vector2[cycle.vertices.Count];
		for(int i=0;i<cycle.vertices.Count;i++) {
			cycleVerts[i] = cycle.vertices[i].position;
		}
		Triangulator t = new Triangulator(cycleVerts);
		int[] idx = t.Triangulate();
		foreach(BaseNode n in filament.vertices) {
			if (cycle.vertices.Contains(n)) { continue; } // the filament point is a cycle point and containment is trivial
			if (!PointTrianglesContainment(n.position, cycleVerts, idx)) {
				return false;
			}
		}
		return true;
	}
    #endregion

    #region PrimitivesExtraction
	/// <summary>
	/// Orders by x and then y, ascending; (1,2) comes before (1,5), which comes before (2,0).
	/// </summary>
	private static int NodePositionSort(BaseNode a, BaseNode b) {
		if (a.position.x < b.position.x || (a.position.x == b.position.x && a.position.y < b.position.y)) {
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// Repeatedly takes the leftmost remaining node. Degree 0 gives a Vertex, degree 1 starts a
	/// filament, and higher degrees start a cycle walk.
	/// </summary>
	private static List<Primitive> ExtractPrimitives(List<BaseNode> nodes, List<BaseEdge> edges) {
		MCBData data = new MCBData(nodes, edges);
		List<Primitive> prims = new List<Primitive>();

		while(data.vertices.Count > 0) {
			MCBData.MCBNode v0 = data.vertices.First.Value;
			if (v0.adj.Count == 0) {
				ExtractVertex(v0, data, prims);
			} else if (v0.adj.Count == 1) {
				ExtractFilament(v0, v0.adj[0], data, prims);
			} else {
				ExtractPrimitive(v0, data, prims);
			}
		}
		return prims;
	}

	private static void ExtractVertex(MCBData.MCBNode v0, MCBData data, List<Primitive> prims) {
		Primitive p = new Primitive(Primitive.PrimType.Vertex);
		p.vertices.Add(v0.n);
		data.vertices.Remove(v0);
		prims.Add(p);
	}

	/// <summary>
	/// If the first edge belongs to an extracted cycle, a chain of such edges through degree-1
	/// nodes is stripped and nothing is emitted. Otherwise the method builds a Filament along
	/// degree-1 nodes and stops before any cycle edge, so the cycle's remaining edges survive.
	/// </summary>
	private static void ExtractFilament(MCBData.MCBNode v0, MCBData.MCBNode v1, MCBData data, List<Primitive> prims) {
		// check whether we're walking along a cycle edge - if so, stip the edge and return
		if (data.IsCycleEdge(v0, v1)) {
			if (v0.adj.Count >= 3) {
				data.RemoveEdge(v0, v1);
				v0 = v1;
				if (v0.adj.Count == 1) {
					v1 = v0.adj[0];
				}
			}
			while(v0.adj.Count == 1) {
				v1 = v0.adj[0];
				if (data.IsCycleEdge(v0, v1)) {
					data.RemoveEdge(v0, v1);
					data.vertices.Remove(v0);
					v0 = v1;
				} else {
					break;
				}
			}
			if (v0.adj.Count == 0) {
				data.vertices.Remove(v0);
			}
		} else {
			Primitive filament = new Primitive(Primitive.PrimType.Filament);
			
			// check if a filament points to a cycle - if so, we have to branch off since we don't want to strip the cycle
			if (v0.adj.Count >= 3) {
				// A branching start node is kept as the first vertex but stays in the graph, and
				// only its edge into the chain is cut.
				filament.vertices.Add(v0.n);
				data.RemoveEdge(v0, v1);
				v0 = v1;
				if (v0.adj.Count == 1) {
					v1 = v0.adj[0];
				}
			}

			while(v0.adj.Count == 1) {
				v1 = v0.adj[0];
				if (data.IsCycleEdge(v0, v1)) { break; } // stop if we hit a cycle edge
				filament.vertices.Add(v0.n);
				data.RemoveEdge(v0, v1);
				data.vertices.Remove(v0);
				v0 = v1;
			}
			filament.vertices.Add(v0.n); // note: the "last" node may be a cycle node, in which case we shouldn't delete it on stripping!

			// The end node is removed only if it is now isolated.
			if (v0.adj.Count == 0) {
				data.vertices.Remove(v0);
				data.RemoveEdge(v0, v1);
			}
			prims.Add(filament);
		}
	}

	/// <summary>
	/// Leaves v0 by its clockwise-most edge and then keeps taking the counterclockwise-most turn.
	/// </summary>
	private static void ExtractPrimitive(MCBData.MCBNode v0, MCBData data, List<Primitive> prims) {
		
		List<MCBData.MCBNode> visitedNodes = new List<MCBData.MCBNode>();
		List<MCBData.MCBNode> path = new List<MCBData.MCBNode>();
		path.Add(v0);

		// backtrack records the first edge out of v0, which is cut if a cycle is found.
		MCBData.MCBNode backtrack = GetClockwiseMost(null, v0);
		MCBData.MCBNode prev = v0;
		MCBData.MCBNode v1 = backtrack;
		while(v1 != null && v1 != v0 && !visitedNodes.Contains(v1)) {
			path.Add(v1);
			visitedNodes.Add(v1);
			MCBData.MCBNode v2 = GetCounterclockwiseMost(prev, v1);
			prev = v1;
			v1 = v2;
		}
		// A dead end hands the walk over to filament extraction from the last node.
		if (v1 == null) {
			ExtractFilament(prev, prev.adj[0], data, prims);
			return;
		}
		// Returning to v0 closes a minimal cycle. Its edges are flagged, and only the first one is
		// removed, so later filament passes strip the rest as cycle leftovers.
		if (v1 == v0) {
			Primitive cycle = new Primitive(Primitive.PrimType.Cycle);
			for(int i=0;i<path.Count;i++) {
				cycle.vertices.Add(path[i].n);
			}

			for(int i=0;i<path.Count;i++) {
				int nextIdx = i+1 == path.Count ? 0 : i+1;
				data.SetCycleEdge(path[i], path[nextIdx]);
			}
			
			// Cutting this edge can leave v0 or backtrack with degree 1, and each such node is
			// then stripped.
			data.RemoveEdge(v0, backtrack);
			if (v0.adj.Count == 1) {
				ExtractFilament(v0, v0.adj[0], data, prims);
			}
			if (backtrack.adj.Count == 1) {
				ExtractFilament(backtrack, backtrack.adj[0], data, prims);
			}

			prims.Add(cycle);
			return;
		}
		// When the walk revisits some other node, the degree-2 chain from v0 is followed to a node
		// of different degree and stripped as a filament from there.
		while(v0.adj.Count == 2) {
			if (v0.adj[0] != backtrack){
				backtrack = v0;
				v0 = v0.adj[0];
			} else {
				backtrack = v0;
				v0 = v0.adj[1];
			}
		}
		ExtractFilament(v0, backtrack, data, prims);
		return;
	}

	/// <summary>
	/// Rebuilds the primitives only when an edit has cleared primitivesValid.
	/// </summary>
	private void ValidatePrimitives() {
		if (!primitivesValid) {
			primitives.Clear();
			primitives = ExtractPrimitives(highNodes.Cast<BaseNode>().ToList(), highEdges.Cast<BaseEdge>().ToList());
			primitivesValid = true;
		}
	}

	public List<Primitive> GetCycles() {
		ValidatePrimitives();
		return primitives.FindAll(p => p.type == Primitive.PrimType.Cycle);
	}

	public List<Primitive> GetFilaments() {
		ValidatePrimitives();
		return primitives.FindAll(p => p.type == Primitive.PrimType.Filament);
	}


	/// <summary>
	/// Same as cross; for (1,0) and (0,1) it gives 1, positive when b is counterclockwise from a.
	/// </summary>
	private static float DotPerp(Vector2 a, Vector2 b) {
		return (a.x * b.y) - (b.x * a.y);
	}

	/// <summary>
	/// Returns null below degree 2. The method skips vprev and keeps the neighbour turning most
	/// clockwise, updating the convexity flag after each change.
	/// </summary>
	private static MCBData.MCBNode GetClockwiseMost(MCBData.MCBNode vprev, MCBData.MCBNode vcurr) {
		if (vcurr.adj.Count < 2) { return null; }

		Vector2 disPrev = vprev == null ? new Vector2(0,-1) : vcurr.n.position - vprev.n.position; // this block is conceptually easier to handle convexity
		MCBData.MCBNode next = vcurr.adj[0];									// if there's no previous vertex, as in the top-leftmost edge
		if (next == vprev) { next = vcurr.adj[1]; }
		Vector2 disNext = next.n.position - vcurr.n.position;
		// This uses <= while GetCounterclockwiseMost uses <, so a straight continuation counts as
		// convex here.
		bool convex = DotPerp(disNext, disPrev) <= 0;
		foreach(MCBData.MCBNode node in vcurr.adj) {
			if (node==vprev) { continue; }
			Vector2 difference = node.n.position - vcurr.n.position;
			if (convex) {
				if (DotPerp(disPrev, difference) < 0 || DotPerp(disNext, difference) < 0) {
					next = node;
					disNext = difference;
					convex = DotPerp(disNext, disPrev) < 0; // it's technically possible for this case to occur twice in one iteration, so recompute each time
				}
			} else {
				if (DotPerp(disPrev, difference) < 0 && DotPerp(disNext, difference) < 0) {
					next = node;
					disNext = difference;
					convex = DotPerp(disNext, disPrev) < 0;
				}
			}
		}
		return next;
	}

	/// <summary>
	/// Mirrors GetClockwiseMost and keeps the neighbour turning most counterclockwise.
	/// </summary>
	private static MCBData.MCBNode GetCounterclockwiseMost(MCBData.MCBNode vprev, MCBData.MCBNode vcurr) {
		if (vcurr.adj.Count < 2) { return null; }
		Vector2 disPrev = vprev == null ? new Vector2(0,-1) : vcurr.n.position - vprev.n.position;
		MCBData.MCBNode next = vcurr.adj[0];
		if (next == vprev) { next = vcurr.adj[1]; }
		Vector2 disNext = next.n.position - vcurr.n.position;
		bool convex = DotPerp(disNext, disPrev) < 0;
		foreach(MCBData.MCBNode node in vcurr.adj) {
			if (node==vprev) { continue; }
			Vector2 difference = node.n.position - vcurr.n.position;
			if (convex) {
				if (DotPerp(disPrev, difference) > 0 && DotPerp(disNext, difference) > 0) {
					next = node;
					disNext = difference;
					convex = DotPerp(disNext, disPrev) < 0;
				}
			} else {
				if (DotPerp(disPrev, difference) > 0 || DotPerp(disNext, difference) > 0) {
					next = node;
					disNext = difference;
					convex = DotPerp(disNext, disPrev) < 0;
				}
			}
		}
		return next;
	}
    #endregion
}
