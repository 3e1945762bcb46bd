using UnityEngine;

public class RenderTextureMask : MonoBehaviour {
	
	public Material renderMaterial;	

	void OnPostRender(){
		// LoadOrtho maps x and y from 0 to 1. The ±1 corners overshoot that on every side, so the
		// quad covers the whole view.
		GL.LoadOrtho();
		
		renderMaterial.SetPass(0);
		//Start our Drawing Quad
		GL.Begin(GL.QUADS);
		//Draw our Quad
		GL.Vertex3(-1, -1, 0.1f); 
		GL.Vertex3(1, -1, 0.1f); 
		GL.Vertex3(1, 1, 0.1f); 
		GL.Vertex3(-1, 1, 0.1f); 
		//Stop
		GL.End();
	}
}
