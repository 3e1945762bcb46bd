using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ear clipping for a simple polygon. Triangulate returns index triples into the points given, n-2
/// triangles for n points, in either winding of the input.
/// </summary>
public class Triangulator {
	private Vector2[] points;

	public Triangulator(Vector2[] points) {
		this.points = points;
	}

	public int[] Triangulate() {
		List<int> indices = new List<int>();
		if (points.Length < 3) { return indices.ToArray(); }

		List<int> remaining = new List<int>();
		for(int i=0;i<points.Length;i++) {
			remaining.Add(i);
		}
		// Turns are measured against the polygon's own winding, so a clockwise polygon has its
		// convex corners where a counter-clockwise one has its reflex ones.
		float winding = Area() > 0 ? 1.0f : -1.0f;

		int cur = 0;
		int misses = 0;
		// A full pass without an ear only happens for a polygon that is not simple; the rest is
		// then left untriangulated rather than looping forever.
		while(remaining.Count > 3 && misses < remaining.Count) {
			int prev = remaining[(cur + remaining.Count - 1) % remaining.Count];
			int next = remaining[(cur + 1) % remaining.Count];
			if (IsEar(prev, remaining[cur], next, remaining, winding)) {
				indices.Add(prev);
				indices.Add(remaining[cur]);
				indices.Add(next);
				remaining.RemoveAt(cur);
				misses = 0;
			} else {
				misses++;
				cur++;
			}
			cur %= remaining.Count;
		}
		if (remaining.Count == 3) {
			indices.AddRange(remaining);
		}
		return indices.ToArray();
	}

	/// <summary>
	/// Shoelace sum, twice the signed area: positive means counter-clockwise.
	/// </summary>
	private float Area() {
		float sum = 0.0f;
		for(int i=0;i<points.Length;i++) {
			int nextIdx = i+1 == points.Length ? 0 : i+1;
			sum += (points[i].x * points[nextIdx].y) - (points[nextIdx].x * points[i].y);
		}
		return sum;
	}

	/// <summary>
	/// b is an ear when it turns with the winding and no other remaining point lies in the
	/// triangle; a collinear b makes no turn and is left for later. Points on the triangle's edges
	/// count as inside, so a diagonal through another vertex is refused.
	/// </summary>
	private bool IsEar(int a, int b, int c, List<int> remaining, float winding) {
		if (winding * Cross(points[a], points[b], points[c]) <= 0) { return false; }
		foreach(int p in remaining) {
			if (p == a || p == b || p == c) { continue; }
			if (winding * Cross(points[a], points[b], points[p]) >= 0
			    && winding * Cross(points[b], points[c], points[p]) >= 0
			    && winding * Cross(points[c], points[a], points[p]) >= 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 2D cross product of (b-a) and (p-a): positive when p lies left of the line from a to b.
	/// </summary>
	private static float Cross(Vector2 a, Vector2 b, Vector2 p) {
		return ((b.x - a.x) * (p.y - a.y)) - ((b.y - a.y) * (p.x - a.x));
	}
}
