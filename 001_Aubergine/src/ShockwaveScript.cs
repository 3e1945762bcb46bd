/*
 * Post-processes shockwave rings. Callers add and remove Shockwave records, and each frame the
 * image is passed through the material once per wave. Start switches on the camera depth texture
 * and saves the previous mode for OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Camera))]
public class ShockwaveScript : MonoBehaviour {
	public Material postShader;
	
	[System.NonSerialized]
	public List<Shockwave> waves;
	
	DepthTextureMode savedMode;
	
	/// <summary>
	/// Per-wave parameters; center is in world space and is sent to the shader with w set to 0.
	/// </summary>
	public class Shockwave {
		public float radius;
		public float width;
		public Vector3 center;
	}
	
	void Awake () {
		waves = new List<Shockwave>();
	}
	
	public void AddWave (Shockwave wave) {
		waves.Add(wave);
	}
	
	public void RemoveWave (Shockwave wave) {
		waves.Remove(wave);
	}
	
	void Start () {
		savedMode = camera.depthTextureMode;
		camera.depthTextureMode = DepthTextureMode.Depth;
		postShader.SetMatrix("_VPInverse",(camera.projectionMatrix * camera.worldToCameraMatrix).inverse);
	}
	
	void OnDestroy () {
		camera.depthTextureMode = savedMode;
	}
	
	void Update () {
		// The inverse of projection times world-to-camera is set again every frame to follow the
		// camera's current matrices.
		postShader.SetMatrix("_VPInverse",(camera.projectionMatrix * camera.worldToCameraMatrix).inverse);
	}
	
	void OnRenderImage (RenderTexture src, RenderTexture dest) {
		if(waves.Count==1) {
			postShader.SetFloat("_Radius", waves[0].radius);
			postShader.SetVector("_Center", new Vector4(waves[0].center.x,waves[0].center.y,waves[0].center.z,0));
			postShader.SetFloat("_Width", waves[0].width);
			Graphics.Blit (src, dest, postShader);
		}
		//if 0: ignore
		
		RenderTexture temp = RenderTexture.GetTemporary(src.width,src.height,src.depth,src.format);
		RenderTexture flipFlop = temp;
		
		// Ping-pong passes: each blit reads the latest result and writes into the other buffer,
		// then the two are swapped, so src holds the last pass after the loop.
		for(int i=0; i < waves.Count; i++) {
			postShader.SetFloat("_Radius", waves[i].radius);
			postShader.SetVector("_Center", new Vector4(waves[i].center.x,waves[i].center.y,waves[i].center.z,0));
			postShader.SetFloat("_Width", waves[i].width);
			Graphics.Blit (src, flipFlop, postShader);
			RenderTexture swap = src;
			src = flipFlop;
			flipFlop = swap;
		}
		// Copies the final result out; with no waves, this is a plain copy of the frame.
		Graphics.Blit (src, dest);
		
		RenderTexture.ReleaseTemporary(temp);
	}
		
}
