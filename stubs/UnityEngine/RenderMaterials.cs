// Stand-in for the Unity engine: shaders, materials, renderers, meshes, Graphics and GL (which draw nothing).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>No shaders are compiled: every name finds one shader of that name.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s) || s.destroyed) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	/// <summary>Keeps the values set on it by name; floats, colours and vectors are four floats, as on the GPU.</summary>
	public class Material : Object
	{
		internal Dictionary<string, object> values = new Dictionary<string, object>();
		public Shader shader;

		/// <summary>From a shader's source; its name is the one after "Shader".</summary>
		public Material(string contents) : this(Shader.Find(Regex.Match(contents, "Shader\\s*\"([^\"]*)\"").Groups[1].Value)) { }
		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
		}
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			values = new Dictionary<string, object>(source.values);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string propertyName, float value) { values[propertyName] = new Vector4(value, value, value, value); }
		public void SetColor(string propertyName, Color value) { values[propertyName] = new Vector4(value.r, value.g, value.b, value.a); }
		public void SetVector(string propertyName, Vector4 value) { values[propertyName] = value; }
		public void SetMatrix(string propertyName, Matrix4x4 value) { values[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { values[propertyName] = value; }

		public float GetFloat(string propertyName) { return GetVector(propertyName).x; }
		/// <summary>An unset colour is white, the usual default of a shader's colour.</summary>
		public Color GetColor(string propertyName)
		{
			if (!values.ContainsKey(propertyName)) return Color.white;
			Vector4 v = GetVector(propertyName);
			return new Color(v.x, v.y, v.z, v.w);
		}
		public Vector4 GetVector(string propertyName)
		{
			object v;
			return values.TryGetValue(propertyName, out v) && v is Vector4 ? (Vector4)v : new Vector4();
		}
		public Matrix4x4 GetMatrix(string propertyName)
		{
			object v;
			return values.TryGetValue(propertyName, out v) && v is Matrix4x4 ? (Matrix4x4)v : Matrix4x4.identity;
		}
		public Texture GetTexture(string propertyName)
		{
			object v;
			values.TryGetValue(propertyName, out v);
			return v as Texture;
		}

		public bool SetPass(int pass) { return true; }
	}

	/// <summary>Values a renderer draws with on top of its material's.</summary>
	public class MaterialPropertyBlock
	{
		internal Material values = new Material((Shader)null);

		public void AddFloat(string name, float value) { values.SetFloat(name, value); }
		public void AddColor(string name, Color value) { values.SetColor(name, value); }
		public float GetFloat(string name) { return values.GetFloat(name); }
		public Color GetColor(string name) { return values.GetColor(name); }
		public void Clear() { values.values.Clear(); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[System.NonSerialized] Material instance;
		[System.NonSerialized] Material block = new Material((Shader)null);

		/// <summary>The renderer's own material: a copy of the shared one, made on first use.</summary>
		public Material material
		{
			get
			{
				if (instance == null || !ReferenceEquals(instance, sharedMaterial)) {
					instance = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
					instance.name += " (Instance)";
					sharedMaterial = instance;
				}
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) { block = new Material(properties.values); }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.values = new Material(block); }

		/// <summary>World bounds: the mesh's bounds through the transform, else the position and scale.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Vector3 s = transform.lossyScale;
				if (filter == null || filter.sharedMesh == null)
					return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
				Bounds local = filter.sharedMesh.bounds;
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					Vector3 e = local.extents;
					world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < positions.Length) positions[index] = position;
		}
		public int positionCount { get { return positions.Length; } }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0], meshNormals = new Vector3[0];
		int[] meshTriangles = new int[0];
		Color[] meshColors = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])meshVertices.Clone(); } set { meshVertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])meshNormals.Clone(); } set { meshNormals = (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])meshColors.Clone(); } set { meshColors = (Color[])value.Clone(); } }
		/// <summary>Setting the triangles recalculates the bounds, as in Unity.</summary>
		public int[] triangles
		{
			get { return (int[])meshTriangles.Clone(); }
			set
			{
				meshTriangles = (int[])value.Clone();
				RecalculateBounds();
			}
		}
		public Bounds bounds;

		public void RecalculateBounds()
		{
			bounds = new Bounds(meshVertices.Length > 0 ? meshVertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in meshVertices) bounds.Encapsulate(v);
		}

		/// <summary>Each vertex gets the sum of its triangles' area-weighted normals (clockwise is the front), normalized.</summary>
		public void RecalculateNormals()
		{
			meshNormals = new Vector3[meshVertices.Length];
			for (int i = 0; i + 2 < meshTriangles.Length; i += 3) {
				int a = meshTriangles[i], b = meshTriangles[i + 1], c = meshTriangles[i + 2];
				Vector3 n = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
				meshNormals[a] += n;
				meshNormals[b] += n;
				meshNormals[c] += n;
			}
			for (int i = 0; i < meshNormals.Length; i++) meshNormals[i] = meshNormals[i].normalized;
		}

		internal Mesh Copy()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.name = name + " Instance";
			return m;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[System.NonSerialized] Mesh instance;

		/// <summary>The filter's own mesh: a copy of the shared one, made on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (instance == null || !ReferenceEquals(instance, sharedMesh)) {
					instance = sharedMesh == null ? new Mesh() : sharedMesh.Copy();
					sharedMesh = instance;
				}
				return instance;
			}
			set { sharedMesh = instance = value; }
		}
	}

	public static class Graphics
	{
		/// <summary>The host's (not Unity's): how many blits were asked for. Nothing is drawn.</summary>
		public static int blitCount;

		public static void Blit(Texture source, RenderTexture dest) { blitCount++; }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { blitCount++; }
	}

	/// <summary>Immediate drawing: nothing is drawn.</summary>
	public static class GL
	{
		public const int LINES = 1, QUADS = 7;

		/// <summary>The host's (not Unity's): how many vertices were sent.</summary>
		public static int vertexCount;

		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { vertexCount++; }
		public static void Vertex3(float x, float y, float z) { vertexCount++; }
	}
}
