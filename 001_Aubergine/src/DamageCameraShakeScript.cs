/*
 * Reacts to damage on the same object with two timed effects, both started by TakeDamageEvent
 * handlers and wound down in Update. The first jitters the main camera around a "CameraPoint"
 * object and then snaps it back. The second changes the material's displacement and shared color
 * for half a second.
 */
using UnityEngine;

[RequireComponent(typeof(HealthScript))]
public class DamageCameraShakeScript : MonoBehaviour 
{
	public Camera MainCam;
	private Quaternion OriginalRot;
	private bool Shaking = false;
	private float ShakeIntensity;
	private float ShakeDecay;
    private GameObject CameraPoint;
    private float expandtimer = 0.5f;
    private float curexpandtimer;
    private bool BeenHit = false;
	private float origDisplacement;
	
	void Start () 
	{
        curexpandtimer = expandtimer;
		origDisplacement = gameObject.renderer.material.GetFloat("_Displacement");
		
		MainCam = Camera.main;
		if(MainCam)
		{
			OriginalRot = MainCam.transform.rotation;
            CameraPoint = GameObject.Find("CameraPoint");
		}
		GetComponent<HealthScript>().TakeDamageEvent += ShakeCamera;
        GetComponent<HealthScript>().TakeDamageEvent += flipshit;
	}
	
	
	void Update () 
	{
		// Intensity falls by the decay once per frame, so 0.10 minus 0.02 each frame gives roughly
		// five frames of shake before the reset branch runs.
		if (ShakeIntensity > 0 && MainCam)
		{
			MainCam.transform.position = CameraPoint.transform.position + Random.insideUnitSphere * 0.01f;
			MainCam.transform.rotation = new Quaternion(OriginalRot.x + Random.Range(-ShakeIntensity,ShakeIntensity) * 0.2f, OriginalRot.y + Random.Range(-0.01f,0.01f) * 0.2f, OriginalRot.z + Random.Range(-0.01f,0.01f) * 0.2f, OriginalRot.w + Random.Range(-0.01f,0.01f) * 0.2f);
			ShakeIntensity -= ShakeDecay;
		}
		else if(Shaking)
		{
			Shaking = false;
			if(MainCam)
			{
				MainCam.transform.position = CameraPoint.transform.position;
				MainCam.transform.rotation = OriginalRot;
			}
		}
        if (BeenHit)
        {
            curexpandtimer -= Time.deltaTime;

            if (curexpandtimer <= 0)
            {
                BeenHit = false;
                gameObject.renderer.material.SetFloat("_Displacement", origDisplacement);
                // The color is reset on sharedMaterial, so the change reaches every object that
                // uses that material.
                gameObject.renderer.sharedMaterial.color = Color.white;
                curexpandtimer = expandtimer;
            }
        }
	}

	void ShakeCamera(float damage) {
		// The rotation is saved only when no shake runs, so a hit during a shake keeps the
		// rotation from before it.
		if (!Shaking)
			OriginalRot = MainCam.transform.rotation;
		ShakeIntensity = 0.10f;
		ShakeDecay = 0.02f;
		Shaking = true;
	}

    void flipshit(float damage)
    {
        BeenHit = true;
        gameObject.renderer.material.SetFloat("_Displacement", 0.5f);
        gameObject.renderer.sharedMaterial.color = Color.yellow;
    }

	void OnDestroy () {
		// Puts back the displacement read in Start, so the hit value is not left on the material.
		gameObject.renderer.material.SetFloat("_Displacement", origDisplacement);
	}
}
