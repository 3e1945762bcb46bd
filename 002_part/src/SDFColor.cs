using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the material tint follows the text colour while editing.
/// </summary>
[ExecuteInEditMode()]
public class SDFColor : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		renderer.material.color = GetComponent<TextMesh>().color;
	}
}
