using UnityEngine;
using System.Collections.Generic;
[RequireComponent (typeof(Camera))]
public class SwirlScript : MonoBehaviour {
	public Material swirlMat;
	/// <summary>
	/// One swirl's screen-space center and radius in pixels, and its angle in radians.
	/// </summary>
	public class SwirlData{
		public Vector2 center;
		public float radius;
		public SwirlScript owner;
		/// <summary>
		/// 0.8 is in radians, the same unit SetAngle produces.
		/// </summary>
		public float angle = 0.8f;

		public void SetSphereOfInfluence(Vector3 worldCenter,float worldRadius){
			// Needs owner, which only AddSwirl sets.
			owner.SoI(this, worldCenter, worldRadius);
		}
		
		public void SetAngle(float degrees){
			// 90 degrees becomes about 1.571 radians.
			angle = degrees * Mathf.Deg2Rad;
		}
	}
	
	public List<SwirlData> swirls;
	float savedRadius;
	float savedAngle;
	Vector4 savedCenter;
	// Use this for initialization
	void Awake(){
		swirls = new List<SwirlData>();
	}
	
	void Start () {
		// The material is a shared asset. Its values are stored here and put back in OnDestroy.
		savedRadius = swirlMat.GetFloat("_Radius");
		savedAngle = swirlMat.GetFloat("_Angle");
		savedCenter = swirlMat.GetVector("_Center");
	}
	
	/// <summary>
	/// Converts the three dimensional sphere of influence into screenspace for the post processing
	/// effect.
	/// </summary>
	/// <param name='swirl'>
	/// The dataholder increasing the swirl.
	/// </param>
	/// <param name='worldCenter'>
	/// World center of the sphere.
	/// </param>
	/// <param name='worldRadius'>
	/// World radius of the sphere.
	/// </param>
	internal void SoI(SwirlData swirl, Vector3 worldCenter, float worldRadius){
		// Projects the center and a point worldRadius along the camera's right axis. Their pixel
		// distance is the radius, for example (400,300) and (450,300) give 50.
		Vector3 c = GetComponent<Camera>().WorldToScreenPoint(worldCenter);
		Vector3 edge = GetComponent<Camera>().WorldToScreenPoint(worldCenter + transform.right * worldRadius);
		swirl.center = new Vector2 (c.x,c.y);
		// Fixed at the time of this call, so it does not follow later camera movement.
		swirl.radius = (new Vector2 (edge.x,edge.y) - new Vector2 (c.x,c.y)).magnitude;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void AddSwirl(SwirlData swirl){
		swirl.owner = this;
		// owner must be set before SetSphereOfInfluence is used.
		swirls.Add(swirl);
	}
	
	public void RemoveSwirl(SwirlData swirl){
		swirls.Remove(swirl);
	}
	
	void OnDestroy(){
		swirlMat.SetFloat("_Radius", savedRadius);
		swirlMat.SetVector("_Center", savedCenter);
		swirlMat.SetFloat("_Angle", savedAngle);
	}
	
	void OnRenderImage(RenderTexture src, RenderTexture dest){
		if(swirls.Count==1){
			swirlMat.SetFloat("_Radius", swirls[0].radius);
			swirlMat.SetVector("_Center", new Vector4(swirls[0].center.x,swirls[0].center.y,0,0));
			swirlMat.SetFloat("_Angle",swirls[0].angle);
			Graphics.Blit (src, dest, swirlMat);
		}
		//if 0: ignore
		
		RenderTexture temp = RenderTexture.GetTemporary(src.width,src.height,src.depth,src.format);
		RenderTexture flipFlop = temp;

		// Each swirl applies on top of the previous result. From the second one on, the incoming
		// source is overwritten. After the loop, src holds the final image.
		for(int i=0; i < swirls.Count; i++){
			swirlMat.SetFloat("_Radius", swirls[i].radius);
			swirlMat.SetVector("_Center", new Vector4(swirls[i].center.x,swirls[i].center.y,0,0));
			swirlMat.SetFloat("_Angle",swirls[i].angle);
			Graphics.Blit (src, flipFlop, swirlMat);
			RenderTexture swap = src;
			src = flipFlop;
			flipFlop = swap; //flip-flop
		}
		
		
		// With no swirls the frame is copied unchanged.
		Graphics.Blit (src, dest);
		
		RenderTexture.ReleaseTemporary(temp);
	}
}
