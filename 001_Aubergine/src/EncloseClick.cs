/*
 * Frames a chosen set of objects when clicked. It joins the renderer bounds of the listed objects
 * and computes a view size. It then asks the main camera's SmoothCameraTransition to move 10 units
 * above the combined center. CameraWaggle shaking is turned on only when one of the objects is
 * named "GUNS".
 */
using UnityEngine;
using System.Collections.Generic;

/* auto-zoom the camera to show the center of selected objects */
public class EncloseClick : MonoBehaviour, MainMenuClick {
	public List<GameObject> objects;
	public float viewSizeMultiplier = 1.1f;
	
	/// <summary>
	/// Outlines the bounds' XZ footprint at the center height with debug lines that stay for 10
	/// seconds.
	/// </summary>
	void DrawBounds(Bounds bounds) {
		Vector3 min = new Vector3(bounds.min.x, bounds.center.y, bounds.min.z);
		Vector3 minXmaxZ = new Vector3(bounds.min.x, bounds.center.y, bounds.max.z);
		Vector3 max = new Vector3(bounds.max.x, bounds.center.y, bounds.max.z);
		Vector3 maxXminZ = new Vector3(bounds.max.x, bounds.center.y, bounds.min.z);
		Debug.DrawLine(min, minXmaxZ, Color.white, 10.0f);
		Debug.DrawLine(minXmaxZ, max, Color.white, 10f);
		Debug.DrawLine(max, maxXminZ, Color.white, 10f);
		Debug.DrawLine(maxXminZ, min, Color.white, 10f);
	}
	
	public void OnClick() {
		if (objects.Count == 0) return;
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		bool gunsInIt = false;
		foreach (GameObject obj in objects) {
			// Entries that are null or have no renderer are skipped; if none qualify, the bounds
			// stay a zero box at the origin.
			if (obj != null && obj.renderer != null) {
				Bounds objBounds = obj.renderer.bounds;
				// A zero-size box means nothing has been added yet, so the first renderer's bounds
				// replace it instead of being merged with the origin.
				if (bounds.size.magnitude == 0) {
					bounds.center = objBounds.center;
					bounds.extents = objBounds.extents;
				} else {
					bounds.Encapsulate(objBounds.min);
					bounds.Encapsulate(objBounds.max);

				}
				if (obj.name == "GUNS") gunsInIt = true;
			}
		}
		// For extents x 8, z 5, aspect 1.6 and multiplier 1.1, the result is max(8, 3.125)*1.1 =
		// 8.8.
		float viewSize = Mathf.Max(bounds.extents.x, bounds.extents.z /
		                           Camera.main.aspect) * viewSizeMultiplier;
		Vector3 newCamPos = bounds.center;
		newCamPos.y += 10f;
		if (Camera.main.GetComponent<CameraWaggle>() != null) {
			Camera.main.GetComponent<CameraWaggle>().Shake = gunsInIt;
		}
		if (Camera.main.GetComponent<SmoothCameraTransition>() != null) {
			Camera.main.GetComponent<SmoothCameraTransition>()
				.Transition(newCamPos, viewSize);
		}
	}
}
