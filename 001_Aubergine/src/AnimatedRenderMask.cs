using UnityEngine;

/// <summary>
/// Needs a RenderTextureMask on the same object and drives its material's _Param.
/// </summary>
public class AnimatedRenderMask : MonoBehaviour {
	
	Material renderMat;
	float offset = 0.0f;
	public float speed = 0.5f;
	bool ascending = true;
	
	// Use this for initialization
	void Start () {
		renderMat =  GetComponent<RenderTextureMask>().renderMaterial;
	}
	
	// Update is called once per frame
	void Update () {
		// _Param rises without limit: at speed 0.5 it grows by 0.5 each second.
		offset += Time.deltaTime * speed;
		renderMat.SetFloat("_Param", offset);
	}
}
