/*
 * Defines the node, edge, primitive, cell and block types nested in RoadGraph. A HighNode keeps
 * its position and height in a child LowNode, so moving a high node moves its low twin and marks
 * the owning graph's primitives and cells stale. A Cell takes a cycle of high nodes as its
 * boundary and grows streets inside it. Seeds start on the two shortest boundary edges, a queue
 * expands branches outward, each new segment is snapped to nearby nodes using axis-aligned boxes,
 * and crossings are split once the queue empties. Blocks are then read back as cycles of the
 * combined low graph, with the filaments inside them attached, and MCBData is the mutable copy
 * that the extraction consumes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class RoadGraph {
	#region Classes
    #region RoadGraph
    #region Nodes
		/// <summary>
		/// Links are not made symmetric here, so callers add and remove both directions themselves,
		/// as RoadGraph.AddEdge and Cell.CreateRoad do. AddAdjacent does not check for duplicates,
		/// and RemoveAdjacent drops only the first match.
		/// </summary>
		public class BaseNode {
			protected List<BaseNode> adjacent;
			protected Vector2 _pos;
			protected float yVal;

			public BaseNode() {
				adjacent = new List<BaseNode>();
			}

			public BaseNode(Vector2 pos, float value) {
				_pos = pos;
				yVal = value;
				adjacent = new List<BaseNode>();
			}

			public void AddAdjacent(BaseNode n) {
				adjacent.Add(n);
			}

			public void RemoveAdjacent(BaseNode n) {
				adjacent.Remove(n);
			}

			/// <summary>
			/// Returns the live list itself, so changes made by the caller alter this node's links.
			/// </summary>
			public List<BaseNode> GetAdjacent() {
				return adjacent;
			}

			public virtual Vector2 position {
				get { return _pos; }
				set { _pos = value; }
			}

			public virtual float y {
				get { return yVal; }
				set { yVal = value; }
			}
		}

		/// <summary>
		/// parent1 and parent2 name the high nodes that claim this node;
		/// RoadGraph.RemoveNode(HighNode) deletes every low node that names the removed node here.
		/// </summary>
		public class LowNode : BaseNode {
			internal HighNode parent1;
			internal HighNode parent2;

			internal LowNode() : base() {}
			internal LowNode(Vector2 pos, float value)
				: base(pos, value) {}
			internal LowNode(Vector2 pos, float value, HighNode p1, HighNode p2 = null)
				: base(pos, value) {
					parent1 = p1;
					parent2 = p2;
				}
			internal void AddAdjacent(LowNode n) {
				adjacent.Add(n);
			}
			internal void RemoveAdjacent(LowNode n) {
				adjacent.Remove(n);
			}

			/// <summary>
			/// Builds a new list, so editing the result leaves this node's links untouched. Cast
			/// throws InvalidCastException if a non-LowNode neighbour was linked through the
			/// BaseNode overload.
			/// </summary>
			public List<LowNode> GetAdjacent() {
				return adjacent.Cast<LowNode>().ToList();
			}

			/// <summary>
			/// A node with both parents null returns true for IsChild(null).
			/// </summary>
			public bool IsChild(HighNode parent) {
				return parent == parent1 || parent == parent2;
			}
		}

		/// <summary>
		/// The overridden position and y read and write the child, not the base fields set by the
		/// constructors. The parameterless constructor leaves child null, so a child must be
		/// assigned before position or y is used.
		/// </summary>
		public class HighNode : BaseNode {
			internal LowNode child;
			private RoadGraph owner;

			internal HighNode(RoadGraph g = null) : base() { owner = g; }
			/// <summary>
			/// The new child sits at the same place with this node as its only parent.
			/// </summary>
			internal HighNode(Vector2 pos, float value, RoadGraph g = null)
				: base(pos, value) { owner = g; child = new LowNode(pos, value, this, null); }
			/// <summary>
			/// Adopts an existing low node and overwrites its parents, so only this node claims it.
			/// </summary>
			internal HighNode(Vector2 pos, float value, LowNode c, RoadGraph g = null) 
				: base(pos, value) { owner = g; child = c; c.parent1 = this; c.parent2 = null; }

			internal void AddAdjacent(HighNode n) {
				adjacent.Add(n);
			}

			internal void RemoveAdjacent(HighNode n) {
				adjacent.Remove(n);
			}

			public List<HighNode> GetAdjacent() {
				return adjacent.Cast<HighNode>().ToList();
			}

			public LowNode GetChild() { return child; }

			/// <summary>
			/// The setter clears the owner's primitivesValid and cellsValid because cycle geometry
			/// depends on positions. The y setter does not clear them, and primitive extraction
			/// reads only positions.
			/// </summary>
			public override Vector2 position {
				get { return child.position; }
				set {
					if (owner != null) {
						owner.primitivesValid = false;
						owner.cellsValid = false;
					}
					child.position = value;
				}
			}

			public override float y {
				get { return child.y; }
				set { child.y = value; }
			}
		}
    #endregion

    #region Edges
		/// <summary>
		/// Node order matters only where a caller reads it, as CycleConvert does when it orients a
		/// high edge's path.
		/// </summary>
		public class BaseEdge {
			public BaseNode node1;
			public BaseNode node2;

			public BaseEdge(BaseNode a, BaseNode b) {
				node1 = a;
				node2 = b;
			}

			public float Length() {
				return (node1.position - node2.position).magnitude;
			}
			
			public float LengthSq() {
				return (node1.position - node2.position).sqrMagnitude;
			}
			
			/// <summary>
			/// The match ignores order, so two distinct edge objects with the same two endpoints
			/// are equivalent.
			/// </summary>
			public bool Equivalent(HighEdge rhs) {
				return Contains(rhs.node1) && Contains(rhs.node2);
			}

			public bool Contains(BaseNode n) {
				return node1 == n || node2 == n;
			}

			public static int EdgeLengthSort(BaseEdge a, BaseEdge b) {
				if (a.LengthSq() < b.LengthSq()) {
					return -1;
				}
				return 1;
			}

			/// <summary>
			/// True when the edges share an endpoint. UncrossRoads relies on this so that roads
			/// meeting at a node are not treated as crossings, and an edge is always Connected to
			/// itself.
			/// </summary>
			public static bool Connected(BaseEdge a, BaseEdge b) {
				return a.Contains(b.node1) || a.Contains(b.node2);
			}
		}

		public class HighEdge : BaseEdge {
			/// <summary>
			/// CycleConvert walks this list from node1 toward node2 and adds the endpoints'
			/// children separately.
			/// </summary>
			public List<LowNode> path;

			public HighEdge(HighNode a, HighNode b) : base(a, b) { path = new List<LowNode>(); }

			public HighNode Node1() { return node1 as HighNode; }
			public HighNode Node2() { return node2 as HighNode; }
		}

		public class LowEdge : BaseEdge {
			public LowEdge(LowNode a, LowNode b) : base(a, b) {}
			public LowNode Node1() { return node1 as LowNode; }
			public LowNode Node2() { return node2 as LowNode; }
		}
    #endregion

    #region Primitives
		/// <summary>
		/// Vertex is an isolated node, Filament an open chain and Cycle a closed loop, with
		/// vertices in walk order. NumTypes only counts the kinds.
		/// </summary>
		public class Primitive {
			public enum PrimType {
				Vertex,
				Filament,
				Cycle,
				NumTypes
			}
			public readonly Primitive.PrimType type;
			public List<BaseNode> vertices;

			public Primitive(PrimType t) {
				type = t;
				vertices = new List<BaseNode>();
			}
		}
    #endregion

    #region Cells
		/// <summary>
		/// degree sets how many branches each queued node tries and the angular step of 2π/degree.
		/// The deviations are fractions: degreeDeviation is a fraction of that step, and the others
		/// are fractions of their base value. snapSize pads the search box, and connectivity is the
		/// chance that a found snap is actually joined.
		/// </summary>
		[System.Serializable]
		public class CellParams {
			public int degree;
			public float degreeDeviation;
			public float segmentLength;
			public float segmentLengthDeviation;
			public float snapSize;
			public float snapSizeDeviation;
			public float connectivity;

			public CellParams(int deg, float degDev,
			                  float segLength, float segLengthDev,
			                  float snap, float snapDev, float connect) {
				degree = deg;
				degreeDeviation = degDev;
				segmentLength = segLength;
				segmentLengthDeviation = segLengthDev;
				snapSize = snap;
				snapSizeDeviation = snapDev;
				connectivity = connect;
			}

            /// <summary>
            /// Worked numbers, taking fvalue in [0,1). Manhattan turns by 90° ± 0.9° with segments
            /// of 5 ± 1 and joins every snap. Suburbia turns by 90° ± 54° and joins 5% of snaps.
            /// </summary>
            private static CellParams Manhattan = new CellParams(4, 0.01f, 5.0f, 0.2f, 2.4f, 0.1f, 1.0f);
			public static CellParams manhattan { get { return Manhattan; } }
            private static CellParams Suburbia = new CellParams(4, 0.6f, 2.4f, 0.3f, 2.0f, 0.1f, 0.05f);
			public static CellParams suburbia { get { return Suburbia; } }
			private static CellParams Industrial = new CellParams(4, 0.01f, 2.0f, 0.1f, 2.0f, 0.1f, 0.05f);
			public static CellParams industrial { get { return Industrial; } }
		}

		/// <summary>
		/// Streets are built with GenerateRoads and removed with Clear. Street edges and the
		/// inherited boundary edges are all kept as bounding boxes, which snapping and uncrossing
		/// search.
		/// </summary>
		public class Cell {
			#region CellStructure
			private class BoundingBox {
				public Vector2 min, max;
				public LowEdge edge;
				public BoundingBox() {}

				/// <summary>
				/// The inequalities are strict, so boxes that only touch along a side do not count
				/// as intersecting.
				/// </summary>
				public static bool Intersection(BoundingBox a, BoundingBox b) {
					return (a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y);
				}
			}
			
			/// <summary>
			/// Holds a frontier node and the direction of the road that reached it; branches are
			/// rotated from this direction.
			/// </summary>
			private class NodeDirection {
				public LowNode node;
				public Vector2 direction;
				
				public NodeDirection(LowNode n, Vector2 d) {
					node = n;
					direction = d;
				}
			}
			
			/// <summary>
			/// NodeSnap marks an existing node as the target, and RoadSnap marks a point on an
			/// existing edge.
			/// </summary>
			private class SnapItem {
				public Vector2 position;
				public SnapEvent type;

				public SnapItem(Vector2 pos, SnapEvent snapType) {
					position = pos;
					type = snapType;
				}
			}
			
			private class SnapNodeItem : SnapItem {
				public LowNode node;

				public SnapNodeItem(LowNode n) : base(n.position, SnapEvent.NodeSnap) {
					node = n;
				}
			}
			
			private class SnapRoadItem : SnapItem {
				public LowEdge road;

				public SnapRoadItem(Vector2 pos, LowEdge r) : base(pos, SnapEvent.RoadSnap) {
					road = r;
				}
			}

			private enum SnapEvent {
				NoSnap,
				RoadSnap,
				NodeSnap
			}
			#endregion

			#region CellVariables
			/// <summary>
			/// Seeds go on at most the two shortest boundary edges, each at a fraction 0.5 ± 0.2
			/// along the edge.
			/// </summary>
			private const int maxStartPoints = 2;
			private const float midpointDeviation = 0.2f;

			/// <summary>
			/// The frontier is kept across calls so that growth can proceed one node per call.
			/// </summary>
			private Queue<NodeDirection> nodeQueue;
			/// <summary>
			/// Set between the seeding call and the call that empties the queue, but only when
			/// growth runs one node per call.
			/// </summary>
			private bool started;
			public bool done;

			// changes to road graph
			private List<LowEdge> removedHighways;
			
			// boundary
			public List<HighNode> highBoundary;
			/// <summary>
			/// These are boundary low edges that this cell removed or split. Clear puts them back
			/// into the owner's graph and into this cell.
			/// </summary>
			public List<HighEdge> boundaryEdges;
			
			// low road graph
			public List<LowNode> lowBoundary;
			
			// filaments
			public List<HighNode> highFilaments;
			public List<LowNode> lowFilaments;
			
			// the internals
			public List<LowNode> privateNodes;
			/// <summary>
			/// lowEdges are the owner's low edges with both ends on the boundary or both on
			/// filaments; privateEdges are the streets this cell created.
			/// </summary>
			public List<LowEdge> lowEdges;
			public List<LowEdge> privateEdges;
			
			// parameters
			public CellParams parameters;
			
			// backlink
			public RoadGraph owner;
			
			// triangulation members
			private Vector2[] verts;
			/// <summary>
			/// Containment fills verts and indices from the boundary positions and the
			/// triangulation of them.
			/// </summary>
			private int[] indices;
			private bool triangulated;
			
			//  randomness / temporal containment
			private RNG random;
			
			// bounding boxes
			private List<BoundingBox> boundingBoxes;
			/// <summary>
			/// GetBlocks caches its result here until Clear marks it stale.
			/// </summary>
			private List<Block> blocks;
			private bool blocksValid;

			/// <summary>
			/// A null argument selects the shared Manhattan instance, so editing parameters would
			/// also change that preset for every cell using it.
			/// </summary>
			public Cell(RoadGraph.CellParams cellParameters = null) {
				highBoundary = new List<HighNode>();
				lowBoundary = new List<LowNode>();
				boundaryEdges = new List<HighEdge>();
				highFilaments = new List<HighNode>();
				lowFilaments = new List<LowNode>();
				privateNodes = new List<LowNode>();
				boundingBoxes = new List<BoundingBox>();
				removedHighways = new List<LowEdge>();
				privateEdges = new List<LowEdge>();

				random = new RNG();
				parameters = cellParameters == null ? CellParams.manhattan : cellParameters;
				blocks = new List<Block>();
			}

			/// <summary>
			/// Undoes a previous generation: unlinks every private node and street, drops the
			/// streets and their boxes, then puts back split boundary edges both in the owner's
			/// low graph and in this cell's list and boxes.
			/// </summary>
			public void Clear() {
				foreach(LowNode n in privateNodes) {
					foreach(LowNode adj in n.GetAdjacent()) {
						adj.RemoveAdjacent(n);
					}
					n.GetAdjacent().Clear();
				}
				privateNodes.Clear();
				// This pass covers streets with neither end private, such as a seed road snapped
				// straight onto another boundary node, which the node loop above never reaches.
				foreach(LowEdge e in privateEdges) {
					e.node1.RemoveAdjacent(e.node2);
					e.node2.RemoveAdjacent(e.node1);
				}
				// Boxes are dropped before privateEdges is cleared because the predicate reads
				// that list.
				boundingBoxes.RemoveAll(b => privateEdges.Contains(b.edge));
				privateEdges.Clear();
				// Each restored edge gets a fresh box because its old box was removed when the
				// edge was split.
				foreach(LowEdge e in removedHighways) {
					e.node1.AddAdjacent(e.node2);
					e.node2.AddAdjacent(e.node1);
					owner.lowEdges.Add(e);
					lowEdges.Add(e);
					boundingBoxes.Add(EdgeToBox(e));
				}
				removedHighways.Clear();
				blocks.Clear();
				blocksValid = false;
			}
			#endregion

			#region CellExtensionMethods
			/// <summary>
			/// Finds the boundary node nearest the point at fraction t along e, considering only
			/// nodes claimed by both of e's endpoints. Returns null when no node qualifies.
			/// </summary>
			private LowNode GetClosestNodeToRoad(HighEdge e, float t) {
				Vector2 p = Vector2.Lerp(e.node1.position, e.node2.position, t);
				float mindis = float.PositiveInfinity;
				LowNode res = null;
				foreach(LowNode n in lowBoundary) {
					if (!n.IsChild((HighNode)e.node1)) { continue; }
					if (!n.IsChild((HighNode)e.node2)) { continue; }
					float dissq = (p - n.position).sqrMagnitude;
					if (dissq < mindis) {
						mindis = dissq;
						res = n;
					}
				}
				return res;
			}

			/// <summary>
			/// Seeds the generator from the truncated boundary centroid, so the same boundary
			/// always gives the same seed. For example, a centroid of (12.7, -3.2) gives 12 * -3 =
			/// -36.
			/// </summary>
			private int GenSeed() {
				Vector2 avg = Vector2.zero;
				foreach(HighNode e in highBoundary) {
					avg += e.position;
				}
				avg /= highBoundary.Count;
				return ((int)avg.x) * ((int)avg.y);
			}

			/// <summary>
			/// Turns the edge vector by 90°. The turn is left, to (-y, x), when node1→node2 follows
			/// highBoundary order (including the wrap from last to first), and right otherwise. For
			/// example, a dif of (1,0) gives (0,1) or (0,-1). The result keeps the edge's length,
			/// so callers normalize it.
			/// </summary>
			private Vector2 PerpEdge(HighEdge edge) {
				//  note: insertion order could matter for the boundary edge, unclear at this time
				int idx1 = highBoundary.IndexOf((HighNode)edge.node1);
				int idx2 = highBoundary.IndexOf((HighNode)edge.node2);
				bool ccw = (((idx2 == (idx1 + 1)) || (idx2 == 0 && idx1 == highBoundary.Count - 1)));
				Vector2 dif = edge.node2.position - edge.node1.position;
				return ccw ? new Vector2(-dif.y, dif.x) : new Vector2(dif.y, -dif.x);
			}

			/// <summary>
			/// Counterclockwise rotation by angle in radians; for example, (1,0) rotated by π/2
			/// gives (0,1).
			/// </summary>
			private Vector2 Rotate(Vector2 v, float angle) {
				float cos = Mathf.Cos(angle);
				float sin = Mathf.Sin(angle);
				return new Vector2(v.x * cos - v.y*sin, v.x*sin + v.y*cos);
			}

			/// <summary>
			/// Takes fvalue in [0,1) and returns a random offset of ±degreeDeviation of the branch
			/// step. With degree 4 and a deviation of 0.01, the offset is ±0.0157 rad.
			/// </summary>
			private float DeviateAngle() {
				return (2 * Mathf.PI) / parameters.degree * (random.fvalue * 2 * parameters.degreeDeviation - parameters.degreeDeviation);
			}
			#endregion
			
			#region FormerlyExtensionMethods
			/// <summary>
			/// With singleStep true, one call seeds and then drains the whole queue. With false,
			/// the first call only seeds, and each later call expands one queued node. Once the
			/// queue is empty, done is set and crossings are split.
			/// </summary>
			public void GenerateRoads(bool singleStep = false) {
				// Earlier streets are wiped and the generator is reseeded from the boundary, so
				// regenerating repeats the same layout.
				if (!started) {
					Clear();
					done = false;
					random.seed = GenSeed();
					// This sort reorders boundaryEdges in place.
					boundaryEdges.Sort(BaseEdge.EdgeLengthSort);
					List<HighEdge> targetEdges = new List<HighEdge>();
					for(int i=0;i<maxStartPoints && i<boundaryEdges.Count;i++) {
						targetEdges.Add(boundaryEdges[i]);
					}
					
					nodeQueue = new Queue<NodeDirection>();
					foreach(HighEdge edge in targetEdges) {
						// Assuming fvalue is in [0,1), p falls between 0.3 and 0.7 along the edge.
						float p = 0.5f + (random.fvalue * midpointDeviation * 2 - midpointDeviation);
						Vector2 midpoint = Vector2.Lerp(edge.node1.position, edge.node2.position, p);
						LowNode mnode = null;
						float mindis = Mathf.Infinity;
						// The seed starts from the existing path node nearest that point, so each
						// chosen edge needs at least one path node.
						foreach(LowNode n in edge.path) {
							float dis = (n.position - midpoint).sqrMagnitude;
							if (dis < mindis) {
								mindis = dis;
								mnode = n;
							}
						}
						
						float devAngle = DeviateAngle();
						
						Vector2 road = Rotate(PerpEdge(edge).normalized, devAngle);
						LowNode newNode;
						// onBoundary narrows the snap cone to cos 0.99 (about 8°), so a seed road
						// only snaps to targets almost straight ahead.
						if (PlaceSegment(mnode, road, out newNode, true)) {
							// Only unsnapped placements return true, so only fresh dead-end nodes
							// join the frontier, and snapped roads stop there.
							nodeQueue.Enqueue(new NodeDirection(newNode, road));
						}
					}
					if (!singleStep) {
						started = true;
						return;
					}
				}
				while(this.nodeQueue.Count > 0) {
					NodeDirection q = nodeQueue.Dequeue();
					// Branches are spread evenly around the incoming direction; with degree 4 they
					// go at 0°, 90°, 180° and 270°, each offset by DeviateAngle.
					for(int i=0;i<parameters.degree;i++) {
						float angle = i * ((2 * Mathf.PI) / parameters.degree);
						angle += DeviateAngle();
						Vector2 road = Rotate(q.direction, angle);
						LowNode newNode;
						if (PlaceSegment(q.node, road, out newNode)) {
							nodeQueue.Enqueue(new NodeDirection(newNode, road));
						}
					}
					// In the one-node-per-call mode, the loop stops after expanding a single node.
					if (!singleStep) {
						break;
					}
				}
				// check if we're done?
				if (nodeQueue.Count == 0) {
					started = false;
					done = true;
					UncrossRoads();
				}
			}
			
			/// <summary>
			/// On the first crossing found, both edges are removed and four edges join their
			/// endpoints to a new node at the crossing. The scan then restarts, because
			/// boundingBoxes has just changed under the foreach. The loop ends when a full pass
			/// finds no crossing.
			/// </summary>
			private void UncrossRoads() {
				bool finished = false;
				while(!finished) {
					bool erred = false;
					foreach(BoundingBox b1 in boundingBoxes) {
						// Candidates are boxes that overlap b1 but whose edges share no endpoint
						// with b1's edge; this also excludes b1 itself.
						List<BoundingBox> candidates = boundingBoxes.FindAll(box => BoundingBox.Intersection(box, b1) && !BaseEdge.Connected(b1.edge, box.edge));
						foreach(BoundingBox b2 in candidates) {
							Vector2 crossPt;
							if (LineSegmentIntersect(b1.edge.node1.position, b1.edge.node2.position, b2.edge.node1.position, b2.edge.node2.position, out crossPt)) {
								// If both ends of an edge have parents, SafeRemoveEdge records it
								// for Clear to restore.
								SafeRemoveEdge(b1.edge);
								SafeRemoveEdge(b2.edge);
								LowNode newNode = new LowNode(crossPt, 0);
								privateNodes.Add(newNode);
								CreateRoad(b1.edge.Node1(), newNode);
								CreateRoad(b1.edge.Node2(), newNode);
								CreateRoad(b2.edge.Node1(), newNode);
								CreateRoad(b2.edge.Node2(), newNode);
								erred = true;
								break;
							}
						}
						if (erred) { break; }
					}
					finished = !erred;
				}
			}

			/// <summary>
			/// Draws the boxes of edges touching n for three seconds in the XZ plane at the node's
			/// height, with position.y used as world z.
			/// </summary>
			public void DebugDrawNode(LowNode n) {
				List<BoundingBox> matches = boundingBoxes.FindAll(b => b.edge.Contains(n));
				foreach(BoundingBox b in matches) {
					Vector3 min = new Vector3(b.min.x, n.y, b.min.y);
					Vector3 v1 = new Vector3(b.max.x, n.y, b.min.y);
					Vector3 v2 = new Vector3(b.max.x, n.y, b.max.y);
					Vector3 v3 = new Vector3(b.min.x, n.y, b.max.y);
					Debug.DrawLine(min, v1, Color.blue, 3.0f, false);
					Debug.DrawLine(v1, v2, Color.blue, 3.0f, false);
					Debug.DrawLine(v2, v3, Color.blue, 3.0f, false);
					Debug.DrawLine(v3, min, Color.blue, 3.0f, false);
				}
			}

			/// <summary>
			/// An edge is taken from the owner's and the cell's lowEdges, and saved for Clear to
			/// restore, only when both endpoints have a parent. In all cases it loses its private
			/// entry, its box and its adjacency in both directions.
			/// </summary>
			private void SafeRemoveEdge(LowEdge e) {
				if (e.Node1().parent1 != null || e.Node1().parent2 != null) {
					if (e.Node2().parent1 != null || e.Node2().parent2 != null) {
						owner.lowEdges.Remove(e);
						lowEdges.Remove(e);
						removedHighways.Add(e);
					}
				}
				// FindIndex removes only the first box of this edge.
				privateEdges.Remove(e);
				int boxIdx = boundingBoxes.FindIndex(b => b.edge == e);
				if (boxIdx >= 0) {
					boundingBoxes.RemoveAt(boxIdx);
				}
				e.node1.RemoveAdjacent(e.node2);
				e.node2.RemoveAdjacent(e.node1);
			}

			/// <summary>
			/// The box copies the endpoint positions at this moment, so moving a node later does
			/// not update it.
			/// </summary>
			private BoundingBox EdgeToBox(LowEdge e) {
				BoundingBox ret = new BoundingBox();
				Vector2 min = new Vector2(Mathf.Min(e.node1.position.x, e.node2.position.x), Mathf.Min(e.node1.position.y, e.node2.position.y));
				Vector2 max = new Vector2(Mathf.Max(e.node1.position.x, e.node2.position.x), Mathf.Max(e.node1.position.y, e.node2.position.y));
				ret.min = min;
				ret.max = max;
				ret.edge = e;
				return ret;
			}
			/// <summary>
			/// Must run after lowEdges is assigned and before GenerateRoads, since snapping and
			/// uncrossing see only edges that have boxes. Calling it twice duplicates the boxes.
			/// </summary>
			public void GenBoundingBoxes() {
				foreach(LowEdge e in lowEdges) {
					boundingBoxes.Add(EdgeToBox(e));
				}
			}

			/// <summary>
			/// Assuming fvalue is in [0,1), this spreads value by ±deviation*value; a snap of 2.4
			/// with 0.1 gives 2.16 to 2.64.
			/// </summary>
			private float Deviate(float value, float deviation) {
				float randDev = random.fvalue * deviation * value * 2 - deviation * value;
				return value + randDev;
			}

			/// <summary>
			/// Returns true only when a fresh unconnected node was created. A snap returns false
			/// even when it connects, so newNode can be non-null with false. Callers enqueue only
			/// on true.
			/// </summary>
			private bool PlaceSegment(LowNode sourceNode, Vector2 roadDirection, out LowNode newNode, bool onBoundary = false) {
				if (sourceNode == owner.roadSystem.debugNode) {
					Debug.Log("woo woo");
				}
				float roadLength = Deviate(parameters.segmentLength, parameters.segmentLengthDeviation);
				Vector2 endPoint = sourceNode.position + roadDirection * roadLength;
				LowNode snapNode;
				LowEdge road;
				Vector2? snapPoint;
				float snapSize = Deviate(parameters.snapSize, parameters.snapSizeDeviation);
				switch(SnapInfo(snapSize, sourceNode, endPoint, out snapNode, out road, out snapPoint, onBoundary)) {
				case SnapEvent.NoSnap:
					newNode = new LowNode(endPoint, 0.0f);
					CreateRoad(sourceNode, newNode);
					privateNodes.Add(newNode);
					return true;
				case SnapEvent.RoadSnap:
					// A snap onto the road the source already lies on is skipped; otherwise, with
					// probability connectivity, that road is split at snapPoint and joined.
					if (!road.Contains(sourceNode) && random.fvalue < parameters.connectivity) {
						newNode = insertNode(road, snapPoint.Value);
						CreateRoad(sourceNode, newNode);
						privateNodes.Add(newNode);
					} else {
						newNode = null;
					}
					return false;
				case SnapEvent.NodeSnap:
					// A snap is skipped if it targets the source itself or a node it is already
					// linked to; otherwise it joins with probability connectivity.
					if (snapNode != sourceNode && !sourceNode.GetAdjacent().Contains(snapNode) && random.fvalue < parameters.connectivity) {
						newNode = snapNode;
						CreateRoad(sourceNode, newNode);
					} else {
						newNode = null;
					}
					return false;
				}
				newNode = null;
				return false;
			}

			/// <summary>
			/// Links both directions, boxes the edge and records it as a street. A self-connection
			/// is only logged, and the link is still made.
			/// </summary>
			private void CreateRoad(LowNode a, LowNode b) {
				if (a == b) { Debug.Log("node self-connection"); }
				a.AddAdjacent(b);
				b.AddAdjacent(a);
				LowEdge newEdge = new LowEdge(a, b);
				boundingBoxes.Add(EdgeToBox(newEdge));
				privateEdges.Add(newEdge);
			}

			/// <summary>
			/// The road is taken out of lowEdges and the boxes and unlinked. Both of its ends are
			/// then joined to a new private node at position.
			/// </summary>
			private LowNode insertNode(LowEdge road, Vector2 position) {
				// splitting a road can technically create an improper configuration,
				// but we don't have to worry about it since we're deterministic
				lowEdges.Remove(road);
				boundingBoxes.RemoveAll(b => b.edge == road);
				SafeRemoveEdge(road);
				LowNode snapNode = new LowNode();
				snapNode.position = position;
				snapNode.y = 0.0f;
				road.node1.RemoveAdjacent(road.node2);
				road.node2.RemoveAdjacent(road.node1);
				CreateRoad(road.Node1(), snapNode);
				CreateRoad(road.Node2(), snapNode);
				privateNodes.Add(snapNode);
				LowEdge roadSplit = new LowEdge((LowNode)road.node1, snapNode);
				boundingBoxes.Add(EdgeToBox(roadSplit));
				privateEdges.Add(roadSplit);

				roadSplit = new LowEdge((LowNode)road.node2, snapNode);
				boundingBoxes.Add(EdgeToBox(roadSplit));
				privateEdges.Add(roadSplit);
				return snapNode;
			}

			/// <summary>
			/// Returns NoSnap when no candidate lies near the proposed segment. Otherwise it
			/// returns the nearest node found within the direction cone.
			/// </summary>
			private SnapEvent SnapInfo(float snapSize, LowNode startPoint, Vector2 endPoint, out LowNode snapNode, out LowEdge snapRoad, out Vector2? snapPoint, bool onBoundary = false) {

				// The search box is the segment's box padded by snapSize on every side; for a
				// start of (0,0), an end of (5,0) and a snap of 2, it spans (-2,-2) to (7,2).
				BoundingBox box = new BoundingBox();
				box.min = new Vector2(Mathf.Min(startPoint.position.x, endPoint.x), Mathf.Min(startPoint.position.y, endPoint.y));
				box.max = new Vector2(Mathf.Max(startPoint.position.x, endPoint.x), Mathf.Max(startPoint.position.y, endPoint.y));
				box.max.x += snapSize;
				box.max.y += snapSize;
				box.min.x -= snapSize;
				box.min.y -= snapSize;
				
				// Edges touching the start node are ignored, so a segment does not snap back onto
				// the road it grows from.
				List<BoundingBox> neighbors = boundingBoxes.FindAll(b => BoundingBox.Intersection(box, b) && !b.edge.Contains(startPoint));

				snapNode = null;
				snapRoad = null;
				snapPoint = null;

				if (neighbors.Count == 0) {
					return SnapEvent.NoSnap;
				}

				// Off the boundary, the cone is half a branch step; with degree 4, cos(45°) ≈
				// 0.707.
				float cosSnapAngle;
				if (onBoundary) {
					cosSnapAngle = 0.99f;
				} else {
					cosSnapAngle = Mathf.Cos(Mathf.PI / parameters.degree);
				}
				Vector2 roadDirection = (endPoint - startPoint.position).normalized;
				List<LowEdge> neighborRoads = new List<LowEdge>();
				List<LowNode> neighborNodes = new List<LowNode>();
				List<SnapItem> potentialSnapPairings = new List<SnapItem>();
				foreach(BoundingBox b in neighbors) {
					neighborRoads.Add(b.edge);
					neighborNodes.Add(b.edge.Node1());
					neighborNodes.Add(b.edge.Node2());
				}
				neighborNodes = neighborNodes.Distinct().ToList();
				// The limit is 1 plus snapSize over the segment length; a snap of 2 on a length of
				// 5 gives 1.4.
				float closeEnough = (1 + (snapSize / (endPoint - startPoint.position).magnitude));
				foreach(LowNode n in neighborNodes) {
					float ratio;
					float dis = distanceToLine(startPoint.position, endPoint, n.position, out ratio);
					// A node exactly on the segment's line has distance 0 and is skipped.
					if (dis > 0 && dis < closeEnough) {
						if (Vector2.Dot((n.position - startPoint.position).normalized, roadDirection) > cosSnapAngle) {
							potentialSnapPairings.Add(new SnapNodeItem(n));
						}
					}
				}
				// Candidates are sorted nearest to the start first.
				potentialSnapPairings.Sort((a, b) => ((a.position - startPoint.position).sqrMagnitude < (b.position - startPoint.position).sqrMagnitude ? -1 : 1));
				if (potentialSnapPairings.Count > 0) {
					SnapItem closest = potentialSnapPairings.First();
					// When a road point and a node lie within a squared distance of 1e-3 (about
					// 0.03 apart), the node is preferred.
					if (potentialSnapPairings.Count > 1 && closest.type == SnapEvent.RoadSnap && potentialSnapPairings[1].type == SnapEvent.NodeSnap) {
						if ((closest.position - potentialSnapPairings[1].position).sqrMagnitude < 1e-3) {
							closest = potentialSnapPairings[1];
						}
					}
					// A node snap returns the nearest candidate node.
					if (closest.type == SnapEvent.NodeSnap) {
						List<SnapRoadItem> intersectedRoads = new List<SnapRoadItem>();
						foreach(LowEdge road in neighborRoads) {
							Vector2 intersection;
							if (LineSegmentIntersect(startPoint.position, closest.position, road.node1.position, road.node2.position, out intersection)) {
								intersectedRoads.Add(new SnapRoadItem(intersection, road));
							}
						}
						intersectedRoads.Sort((a, b) => ((a.position - startPoint.position).sqrMagnitude < (b.position - startPoint.position).sqrMagnitude ? -1 : 1));
						snapNode = (closest as SnapNodeItem).node;
						return SnapEvent.NodeSnap;
					} else {
						snapPoint = closest.position;
						snapRoad = (closest as SnapRoadItem).road;
						return SnapEvent.RoadSnap;
					}
				}
				return SnapEvent.NoSnap;
			}

			/// <summary>
			/// Returns the perpendicular distance from p to the infinite line through a and b,
			/// |cross(pa, ab)| / |ab|. For a=(0,0), b=(4,0) and p=(1,3), the result is 12/16*4 = 3.
			/// </summary>
			private static float distanceToLine(Vector2 a, Vector2 b, Vector2 p) {
				Vector2 ab = b - a;
				Vector2 pa = p - a;
				float ratio = Vector2.Dot(new Vector2(pa.y, -pa.x), ab) / ab.sqrMagnitude;
				return Mathf.Abs(ratio) * ab.magnitude;
			}

			/// <summary>
			/// r is the projection fraction along ab; the example above gives 4/16 = 0.25.
			/// </summary>
			private static float distanceToLine(Vector2 a, Vector2 b, Vector2 p, out float r) {
				Vector2 ab = b - a;
				Vector2 pa = p - a;
				r = Vector2.Dot(pa, ab) / ab.sqrMagnitude;
				float ratio = Vector2.Dot(new Vector2(pa.y, -pa.x), ab) / ab.sqrMagnitude;
				return Mathf.Abs(ratio) * ab.magnitude;
			}

			/// <summary>
			/// Vector2.Lerp clamps its fraction to [0,1], so the result is the nearest point on the
			/// segment, not on the infinite line.
			/// </summary>
			private static Vector2 nearestPointOnLine(Vector2 a, Vector2 b, Vector2 p) {
				Vector2 ap = p - a;
				Vector2 ab = b - a;
				float sqmag = ab.sqrMagnitude;
				float dot = Vector2.Dot(ap, ab);
				float normalized = dot / sqmag;
				return Vector2.Lerp(a, b, normalized);
			}

			/// <summary>
			/// The z component of the 2D cross product; it is positive when b is counterclockwise
			/// from a.
			/// </summary>
			private static float cross(Vector2 a, Vector2 b) {
				return a.x * b.y - a.y * b.x;
			}

			/// <summary>
			/// Solves startA + t·ab = startB + u·cd. The segments meet when both t and u lie in
			/// [0,1], endpoints included. Parallel or collinear segments divide by zero, giving
			/// infinity or NaN, which fails the range test and so returns false.
			/// </summary>
			private static bool LineSegmentIntersect(Vector2 startA, Vector2 endA, Vector2 startB, Vector2 endB, out Vector2 crossPt) {
				Vector2 ab = endA - startA;
				Vector2 cd = endB - startB;
				float componentA = cross(startB - startA, cd) / cross(ab, cd);
				float componentB = cross(startB - startA, ab) / cross(ab, cd);
				crossPt = Vector2.Lerp(startA, endA, componentA);
				return (componentA >= 0 && componentA <= 1 && componentB >= 0 && componentB <= 1);
			}

			private static bool LineSegmentIntersect(Vector2 startA, Vector2 endA, Vector2 startB, Vector2 endB) {
				Vector2 ab = endA - startA;
				Vector2 cd = endB - startB;
				float componentA = cross(startB - startA, cd) / cross(ab, cd);
				float componentB = cross(startB - startA, ab) / cross(ab, cd);
				return (componentA >= 0 && componentA <= 1 && componentB >= 0 && componentB <= 1);
			}

			/// <summary>
			/// Every edge in a pair that crosses without sharing an endpoint is reported, so an
			/// edge appears once for each edge it crosses.
			/// </summary>
			public List<LowEdge> ValidateEdges() {
				List<LowEdge> problematic = new List<LowEdge>();
				List<LowEdge> everything = new List<LowEdge>();
				everything.AddRange(lowEdges);
				everything.AddRange(privateEdges);
				
				foreach(LowEdge road in everything) {
					foreach(LowEdge testRoad in everything) {
						if (road == testRoad || road.Contains(testRoad.node1) || road.Contains(testRoad.node2)) { continue; }
						if (LineSegmentIntersect(road.node1.position, road.node2.position, testRoad.node1.position, testRoad.node2.position)) {
							problematic.Add(road);
						}
					}
				}
				return problematic;
			}

			/// <summary>
			/// t and s are the fractions along ab and cd. The method rejects parallel lines and the
			/// case where both fractions are 0.
			/// </summary>
			private static bool lineIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out float s) {
				s = 0;
				Vector2 ab = b - a;
				Vector2 cd = d - c;
				float det = ab.x * cd.y - ab.y * cd.x;
				if (det == 0) { return false; }
				
				Vector2 cross = a - c;
				float t = ((cross.y * cd.x) - (cross.x * cd.y)) / det;
				
				s = ((cross.y * ab.x) - (cross.x * ab.y)) / det;
				if (t == 0 && s == 0) { return false; }
				if (t < 0 || t > 1) { return false; }
				if (s < 0 || s > 1) { return false; }
				
				return true;
			}

			/// <summary>
			/// Boundary points count as inside, because the triangle test is inclusive.
			/// </summary>
			public bool Containment(Vector2 pt) {
				if (!triangulated) {
					verts = new Vector2[highBoundary.Count];
					for(int i=0;i<highBoundary.Count;i++) {
						verts[i] = highBoundary[i].position;
					}
					Triangulator t = new Triangulator(verts);
					indices = t.Triangulate();
				}
				return PointTrianglesContainment(pt, verts, indices);
			}

			/// <summary>
			/// The blocks are rebuilt only after Clear has marked them stale.
			/// </summary>
			public List<Block> GetBlocks() {
				if (!blocksValid) {
					blocks.Clear();
					ExtractBlocks();
					blocksValid = true;
				}
				return blocks;
			}

			/// <summary>
			/// Decomposes the combined low graph into cycles, which become blocks, and other
			/// primitives. A remaining primitive joins a block whose cycle contains it
			/// geometrically and which already holds its first or last vertex. Passes repeat until
			/// one adds nothing, since a chain hanging off another filament qualifies only after
			/// that filament is added.
			/// </summary>
			private void ExtractBlocks() {
				List<LowEdge> everything = new List<LowEdge>();
				everything.AddRange(lowEdges);
				everything.AddRange(privateEdges);

				List<LowNode> verts = new List<LowNode>();
				verts.AddRange(lowBoundary);
				verts.AddRange(lowFilaments);
				verts.AddRange(privateNodes);

				List<Primitive> prims = ExtractPrimitives(verts.Cast<BaseNode>().ToList(), everything.Cast<BaseEdge>().ToList());
				// There is no increment when an item is removed, because RemoveAt shifts the next
				// item into index i.
				for(int i=0;i<prims.Count; ) {
					if (prims[i].type == Primitive.PrimType.Cycle) {
						Block b = new Block();
						b.cycle = prims[i];
						blocks.Add(b);
						prims.RemoveAt(i);
					} else {
						i++;
					}
				}
				bool converged = false;
				while(prims.Count>0 && !converged) {
					converged = true;
					for(int i=0;i<prims.Count; ) {
						bool recognized = false;
						foreach(Block b in blocks) {
							if (FilamentCycleContainment(b.cycle, prims[i])) {
								if (b.Contains(prims[i].vertices.First()) || b.Contains(prims[i].vertices.Last())) {
									b.filaments.Add(prims[i]);
									recognized = true;
									converged = false;
									break;
								}
							}
						}
						if (recognized) {
							prims.RemoveAt(i);
						} else {
							i++;
						}
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Contains checks the cycle first and then each filament.
		/// </summary>
		public class Block {
			public Primitive cycle;
			public List<Primitive> filaments;

			public Block() {
				filaments = new List<Primitive>();
			}

			public bool Contains(BaseNode n) {
				if (cycle.vertices.Contains(n)) { return true; }
				foreach(Primitive f in filaments) {
					if (f.vertices.Contains(n)) { return true; }
				}
				return false;
			}
		}
    #endregion

    #region Graph Primitives
		/// <summary>
		/// The linked list keeps nodes sorted by x and then y, so First is always the leftmost
		/// remaining node. The extract methods remove nodes and edges until the list is empty, and
		/// the per-edge cycle flag lets filament stripping recognize leftovers of extracted cycles.
		/// </summary>
		private class MCBData {
			internal class MCBNode {
				public BaseNode n;
				public List<MCBNode> adj;
				public MCBNode(BaseNode node) {
					n = node;
					adj = new List<MCBNode>();
				}
			}
			
			internal class MCBEdge {
				public MCBNode node1;
				public MCBNode node2;
				public bool cycle;
				public MCBEdge (MCBNode a, MCBNode b) {
					node1 = a;
					node2 = b;
					cycle = false;
				}
				public bool Contains(MCBNode n) {
					return node1 == n || node2 == n;
				}
				public bool Equivalent(MCBEdge rhs) {
					return Contains(rhs.node1) && Contains(rhs.node2);
				}
			}

			internal LinkedList<MCBNode> vertices;
			internal List<MCBEdge> edges;
			internal Dictionary<BaseNode, MCBNode> nodeMap;

			/// <summary>
			/// Each edge endpoint must be among nodes, or the nodeMap lookup throws
			/// KeyNotFoundException.
			/// </summary>
			internal MCBData(List<BaseNode> nodes, List<BaseEdge> _edges) {
				vertices = new LinkedList<MCBNode>();
				// Sorts the caller's list in place.
				nodes.Sort(NodePositionSort);
				nodeMap = new Dictionary<BaseNode, MCBNode>();
				for(int i=0;i<nodes.Count;i++) {
					MCBNode n = new MCBNode(nodes[i]);
					nodeMap[nodes[i]] = n;
					vertices.AddLast(n);
				}
				edges = new List<MCBEdge>();
				foreach(BaseEdge e in _edges) {
					AddEdge(nodeMap[e.node1], nodeMap[e.node2]);
				}
			}

			private void AddEdge(MCBNode a, MCBNode b) {
				edges.Add(new MCBEdge(a, b));
				a.adj.Add(b);
				b.adj.Add(a);
			}
			
			/// <summary>
			/// A linear search that ignores endpoint order.
			/// </summary>
			internal bool IsCycleEdge(MCBNode a, MCBNode b) {
				MCBEdge e = edges.Find(edge => edge.Equivalent(new MCBEdge(a,b)));
				return e != null && e.cycle;
			}
			
			internal void SetCycleEdge(MCBNode a, MCBNode b) {
				MCBEdge e = edges.Find(edge => edge.Equivalent(new MCBEdge(a, b)));
				if (e != null) {
					e.cycle = true;
				}
			}
			
			/// <summary>
			/// Removes every edge between a and b, but only one adjacency entry in each direction.
			/// </summary>
			internal void RemoveEdge(MCBNode a, MCBNode b) {
				a.adj.Remove(b);
				b.adj.Remove(a);
				edges.RemoveAll(e => e.Contains(a) && e.Contains(b));
			}
		}
    #endregion
    #endregion
	#endregion
}
