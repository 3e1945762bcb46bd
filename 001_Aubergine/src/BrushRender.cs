/*
 * Draws the brush outline as GL line segments after the camera finishes rendering, using a shared
 * blended-colour line material that is built on first use.
 */
using UnityEngine;

public class BrushRender : MonoBehaviour {
	static Material lineMaterial;
	public TerrainBrush brush;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	 
	static void CreateLineMaterial() {
		if( !lineMaterial ) {
			lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {" +
		        "SubShader { Pass { " +
		        "   Blend SrcAlpha OneMinusSrcAlpha " +
		        "   ZWrite On ZTest Always Cull Off Fog { Mode Off } " +
		        "   BindChannels {" +
		        "      Bind \"vertex\", vertex Bind \"color\", color }" +
		        "} } }" );
			// HideAndDontSave keeps the material and its shader out of the hierarchy and unsaved,
			// so the one static instance lives on.
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	
	/// <summary>
	/// Scales the point by the brush scale first, then offsets it by the brush position.
	/// </summary>
	void TransformedVertex(Vector3 vert, Vector3 translate, Vector3 scale){
		GL.Vertex(Vector3.Scale(vert, scale) + translate);
	}
	
	// Will be called after all regular rendering is done
	void OnPostRender() {
		if(!brush.Visible())return;
		CreateLineMaterial();
		lineMaterial.SetPass( 0 );
		GL.Begin( GL.LINES );
		GL.Color(brush.brushColor);
		
		// GL.LINES joins vertices in consecutive pairs, so the points list is read as start and
		// end pairs.
		for(int i = 0; i < brush.points.Count; i++){
			TransformedVertex(brush.points[i], brush.transform.position, brush.scale);
		}
		
		GL.End();
	}
}
