/*
 * Blits each camera frame through a material at the chosen colour blend amount. The material's own
 * value is saved in Awake and restored in OnDestroy.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class CameraGreyscale : MonoBehaviour {
	public Material postShader;
	[Range(0,1)] public float colorBlendAmount = 1.0f;
	float savedBlendAmount;	
	
	void Awake(){
		savedBlendAmount = postShader.GetFloat("_ColorBlendAmount");
	}
	
	void OnDestroy(){
		postShader.SetFloat("_ColorBlendAmount",savedBlendAmount);
	}
	
	void OnRenderImage (RenderTexture src, RenderTexture dest){
		postShader.SetFloat("_ColorBlendAmount", colorBlendAmount);
		Graphics.Blit(src,dest,postShader);
	}
}
