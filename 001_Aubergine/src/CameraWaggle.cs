/*
 * Adds a constant small jitter to the camera, plus random zoom bursts. Each frame, x and z are
 * damped back toward origPos and then offset by a random amount. A countdown switches between
 * easing the orthographic size toward a drifting zoom target and easing it back to the size read
 * at Start.
 */
using UnityEngine;

public class CameraWaggle : MonoBehaviour {
	
	float randx, randz;
	private float WaggleAmount = 0.02f; // adjust to taste
	private float SlowWaggle = 200;
	public bool Shake = true;
	float XRef, ZRef;
	
	public Vector3 origPos;
	
	bool Zoomed;
	float ZoomOutTimer;
	float ZoomInTimer;
	float NormalCamZoomAmount;
	float CamZoomAmount = 16f;
	public float CamZoomSmoothTime = 5.0f;
	
	// Use this for initialization
	void Start () 
	{ 
		// Replaces any inspector value with a fixed rest position.
		origPos = new Vector3 (0,7.028724f,20);
		
		ZoomInTimer = Random.Range(3f,6f);
		ZoomOutTimer = Random.Range(0.001f,0.02f);
		
		NormalCamZoomAmount = gameObject.GetComponent<Camera>().orthographicSize;
	}
	
	// Update is called once per frame
	void Update () {
		if(Shake)
		{
			    float num = Mathf.SmoothDamp(gameObject.transform.position.x, origPos.x, ref XRef, Time.deltaTime * SlowWaggle);
        		float num2 = Mathf.SmoothDamp(gameObject.transform.position.z, origPos.z, ref ZRef, Time.deltaTime * SlowWaggle);
				gameObject.transform.position = new Vector3(num, gameObject.transform.position.y, num2);
				
				// Random.value lies in 0..1, so each offset lies in -0.01..0.01 with WaggleAmount
				// 0.02.
				randx = (Random.value - 0.5f) * WaggleAmount;
				randz = (Random.value - 0.5f) * WaggleAmount;
			
				gameObject.transform.position += new Vector3(randx, 0, randz);
				
				ZoomInTimer -= Time.deltaTime;
				// Once the wait runs out, the camera eases toward CamZoomAmount until the second
				// timer also expires. Both timers are then re-rolled and the target drifts by up
				// to ±0.5.
				if(ZoomInTimer <= 0)
				{
					gameObject.GetComponent<Camera>().orthographicSize = Mathf.Lerp (gameObject.GetComponent<Camera>().orthographicSize, CamZoomAmount, Time.deltaTime * CamZoomSmoothTime);
					
					 ZoomOutTimer -= Time.deltaTime;
					 if(ZoomOutTimer <= 0)
					 {
			  ZoomInTimer = Random.Range(6f,8f); //these 2 numbers controlls how long it waits to shake
			ZoomOutTimer = Random.Range(0.1f,3); // these numbers control how long it shakes for
		
		CamZoomAmount += (Random.value - 0.5f);
					 }
				}
				else
				{
					gameObject.GetComponent<Camera>().orthographicSize = Mathf.Lerp (gameObject.GetComponent<Camera>().orthographicSize, NormalCamZoomAmount, Time.deltaTime * CamZoomSmoothTime);
				}
		}
	}
}
