/*
 * Writes the color field to this object's material every frame, also while editing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateColorScript : MonoBehaviour {
		public Color color;

		void Start () {
		
		}

		void Update () {
				renderer.material.color = color;
		}
}
