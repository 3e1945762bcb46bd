// Stand-in for the Unity engine: Camera, its projection, the mouse messages and the render messages.
using System.Linq;

namespace UnityEngine
{
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public DepthTextureMode depthTextureMode;
		float aspectValue;

		static GameObject hovered;
		static int mouseFrame;

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get { return Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		/// <summary>Width over height of the screen, unless set.</summary>
		public float aspect
		{
			get { return aspectValue > 0f ? aspectValue : Screen.width / (float)Screen.height; }
			set { aspectValue = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float w = orthographicSize * aspect;
				return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
			}
		}

		/// <summary>World to camera space, which looks down -z: the inverse of the unscaled pose, z flipped.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1f;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		/// <summary>Pixels (y up) and z the distance along the view.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector3 ndc = projectionMatrix.MultiplyPoint(v);
			return new Vector3((ndc.x + 1f) * 0.5f * Screen.width, (ndc.y + 1f) * 0.5f * Screen.height, -v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 near, far;
			Unproject(position, out near, out far);
			float t = (position.z + near.z) / (near.z - far.z);
			return worldToCameraMatrix.inverse.MultiplyPoint3x4(near + (far - near) * t);
		}

		/// <summary>From the near plane through the pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near, far;
			Unproject(position, out near, out far);
			Matrix4x4 toWorld = worldToCameraMatrix.inverse;
			Vector3 origin = toWorld.MultiplyPoint3x4(near);
			return new Ray(origin, toWorld.MultiplyPoint3x4(far) - origin);
		}

		// The camera-space points of a pixel on the near and the far plane.
		void Unproject(Vector3 pixel, out Vector3 near, out Vector3 far)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			float x = pixel.x / Screen.width * 2f - 1f, y = pixel.y / Screen.height * 2f - 1f;
			near = inv.MultiplyPoint(new Vector3(x, y, -1f));
			far = inv.MultiplyPoint(new Vector3(x, y, 1f));
		}

		/// <summary>Each frame before Update: OnMouseEnter/Over/Exit/Down for the object under the mouse.</summary>
		internal static void ProcessMouse()
		{
			if (Time.frameCount <= mouseFrame) hovered = null;
			mouseFrame = Time.frameCount;
			Camera cam = main;
			GameObject hit = null;
			RaycastHit info;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out info)) hit = info.collider.gameObject;
			if (hovered != null && hovered != hit) Engine.Send(hovered, "OnMouseExit");
			if (hit == null) {
				hovered = null;
				return;
			}
			if (hovered != hit) Engine.Send(hit, "OnMouseEnter");
			hovered = hit;
			Engine.Send(hit, "OnMouseOver");
			if (Input.GetMouseButtonDown(0)) Engine.Send(hit, "OnMouseDown");
		}

		/// <summary>Each frame after LateUpdate, for each camera by depth: OnPreRender, OnPostRender, then the OnRenderImage chain.</summary>
		internal static void RenderAll()
		{
			foreach (Camera cam in Engine.Live<Camera>().Where(c => c.enabled).OrderBy(c => c.depth)) {
				GameObject go = cam.gameObject;
				Engine.Send(go, "OnPreRender");
				Engine.Send(go, "OnPostRender");
				RenderTexture src = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
				foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray()) {
					if (m.destroyed || !m.awoken || !m.enabled || !go.activeInHierarchy) continue;
					RenderTexture dest = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
					if (Engine.Call(m, "OnRenderImage", src, dest)) src = dest;
				}
			}
		}
	}
}
