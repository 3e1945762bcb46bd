/*
 * Animates two HUD texts, "Gun Text" and "Health Text", and this object's material. Start pushes
 * both texts 20 units right and stretches them; ShowValues eases them back over a countdown,
 * SwitchedGuns dips the gun text down and back, and ShakeGuns jitters it briefly while raising the
 * material's _Displacement for half a second. The triggers only set flags or timers that Update
 * acts on, and several blocks in Update write the gun text position in one frame, each later block
 * working from what the earlier ones wrote.
 */
using UnityEngine;

public class GUIPolish : MonoBehaviour 
{
	GameObject guntxt;
	GameObject healthtxt;

	float ShakeTimer = 0.1f;
	float ShakeAmount = 3;

	float expandtimer = 0.5f;

	float transitiontime = 10;

	bool displayValues = false;
	float gXscale;
	float gYscale;
	float hXscale;
	float hYscale;
	float curtime;
	float r1, r2, r3, r4;
	float ihatemyself1, ihatemyself2;
	float savedpos1, savedpos2;

	bool switchedGun = false;
	Vector3 setPoint;
	bool movedown = true;
	float refdown;

	Vector3 savedGunPos;

	float curShakeTimer;
	float zsmoothref;

	float curshakeX;
	float curshakeY;
	float refref1, refref2;

	float curexpandtimer;
	bool FIRING;

	float origDisplacement;
	void Start()
	{
		curexpandtimer = expandtimer;
		origDisplacement = this.gameObject.renderer.material.GetFloat("_Displacement");
		
	
		guntxt = GameObject.Find("Gun Text");
		healthtxt = GameObject.Find("Health Text");

		savedGunPos = guntxt.transform.position;
		savedpos1 = guntxt.transform.position.x;
		savedpos2 = healthtxt.transform.position.x;

		guntxt.transform.position += new Vector3(20,0,0);
		healthtxt.transform.position += new Vector3(20,0,0);
		gXscale = guntxt.transform.localScale.x;
		gYscale = guntxt.transform.localScale.y;
		hYscale = healthtxt.transform.localScale.y;
		hXscale = healthtxt.transform.localScale.x;
		guntxt.transform.localScale = new Vector3(guntxt.transform.localScale.x*2, guntxt.transform.localScale.y/2, guntxt.transform.localScale.z);
		healthtxt.transform.localScale = new Vector3(healthtxt.transform.localScale.x*2, healthtxt.transform.localScale.y/2, healthtxt.transform.localScale.z);
		curtime = transitiontime;

		// Taken after the shift, so setPoint's x is 20 units right of the saved gun text x.
		setPoint = new Vector3(guntxt.transform.position.x, guntxt.transform.position.y-10, guntxt.transform.position.z);


	}

	void Update()
	{
		if(displayValues)
		{
			curtime -= Time.deltaTime;
			if(curtime >= 0)
			{
				// smoothTime is transitiontime times the frame time, about 0.17 seconds at 60
				// frames per second, so the ease ends early in the 10-second countdown.
				float moo = Mathf.SmoothDamp(guntxt.transform.localScale.x, gXscale, ref r1, (transitiontime*Time.deltaTime));
				float po = Mathf.SmoothDamp(guntxt.transform.localScale.y, gYscale, ref r2, (transitiontime*Time.deltaTime));
				float lo = Mathf.SmoothDamp(healthtxt.transform.localScale.x, hXscale, ref r3, (transitiontime*Time.deltaTime));
				float youlooselol = Mathf.SmoothDamp(healthtxt.transform.localScale.y, hYscale, ref r4, (transitiontime*Time.deltaTime));
				guntxt.transform.localScale = new Vector3(moo, po, guntxt.transform.localScale.z);
				healthtxt.transform.localScale = new Vector3(lo, youlooselol, healthtxt.transform.localScale.z);
				float loo = Mathf.SmoothDamp(guntxt.transform.position.x, savedpos1, ref ihatemyself1, (transitiontime*Time.deltaTime));
				float noo = Mathf.SmoothDamp(healthtxt.transform.position.x, savedpos2, ref ihatemyself2, (transitiontime*Time.deltaTime));
				guntxt.transform.position = new Vector3(loo, guntxt.transform.position.y, guntxt.transform.position.z);
				healthtxt.transform.position = new Vector3(noo, healthtxt.transform.position.y, healthtxt.transform.position.z);
			}
			else
			{
				// curtime is never reset, so once it is spent a later ShowValues snaps the texts
				// straight home.
				guntxt.transform.position = new Vector3(savedpos1, guntxt.transform.position.y, guntxt.transform.position.z);
				healthtxt.transform.position = new Vector3(savedpos2, healthtxt.transform.position.y, healthtxt.transform.position.z);
				displayValues = false;
			}
		}

		if(switchedGun)
		{
			if(movedown)
			{
				float o = Mathf.SmoothDamp(guntxt.transform.position.y, setPoint.y, ref refdown, 1.5f*Time.deltaTime);
				guntxt.transform.position = new Vector3(guntxt.transform.position.x, o, guntxt.transform.position.z);
				// This is a full 3D distance, so x counts: with the text back at its saved x, 20
				// from setPoint.x, the distance starts near 22.4 and falls below 22 once y is
				// within about 9.2 of setPoint.y.
				if(Vector3.Distance(guntxt.transform.position, setPoint) < 22)
				{
					movedown = false;
				}



			}
			else
			{
				// Both legs share refdown, so the return starts with the velocity the descent
				// left.
				float l = Mathf.SmoothDamp(guntxt.transform.position.y, savedGunPos.y, ref refdown, 1.5f*Time.deltaTime);
				guntxt.transform.position = new Vector3(guntxt.transform.position.x, l, guntxt.transform.position.z);

				if(Vector3.Distance(guntxt.transform.position, savedGunPos) < 0.2f)
				{
					guntxt.transform.position = savedGunPos;
					movedown = true;
					switchedGun = false;
				}

			}
		}

		if(curShakeTimer > 0)
		{
			curShakeTimer -= Time.deltaTime;
			// Each frame picks a new target within 0.15 of the saved position, giving 0.1 seconds
			// of jitter.
			curshakeX = savedGunPos.x + (Random.value - 0.5f) * 0.3f;
			curshakeY = savedGunPos.y + (Random.value - 0.5f) * 0.3f;
			float mao = Mathf.SmoothDamp(guntxt.transform.position.x, curshakeX, ref refref1, Time.deltaTime);
			float yao = Mathf.SmoothDamp(guntxt.transform.position.y, curshakeY, ref refref2, Time.deltaTime);
			guntxt.transform.position = new Vector3(mao, yao, guntxt.transform.position.z);
		}

		// After the countdown has run out, this pulls the gun text toward its saved place every
		// frame, sharing velocities with the shake.
		if(curtime < 0)
		{
			float looler = Mathf.SmoothDamp(guntxt.transform.position.x, savedGunPos.x, ref refref1, Time.deltaTime);
			float hahalmao = Mathf.SmoothDamp(guntxt.transform.position.y, savedGunPos.y, ref refref2, Time.deltaTime);
			guntxt.transform.position = new Vector3(looler, hahalmao, guntxt.transform.position.z);
		}

		if(FIRING)
		{
			curexpandtimer -= Time.deltaTime;

			// A ShakeGuns during the effect does not reset this timer, so the restore comes 0.5
			// seconds after the first ShakeGuns since the last restore.
			if(curexpandtimer <= 0)
			{
				FIRING = false;
				this.gameObject.renderer.material.SetFloat("_Displacement", origDisplacement);
				this.gameObject.renderer.sharedMaterial.color = Color.white;
				curexpandtimer = expandtimer;
			}
			

		}



	}

	void ShowValues()
	{
		displayValues = true;
	}
	void SwitchedGuns()
	{
		switchedGun = true;
	}

	void ShakeGuns()
	{
		curShakeTimer = ShakeTimer;
		FIRING = true;
		this.gameObject.renderer.material.SetFloat("_Displacement", origDisplacement + 0.2f);
	}


}
