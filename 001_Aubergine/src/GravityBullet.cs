/*
 * A slowing projectile that pulls and damages every Enemies-layer rigidbody within Range, and
 * drives a swirl effect on the main camera and a chorus filter on the audio listener. Over the
 * bullet's life the swirl angle rises, holds and falls, and that angle scales both the swirl and
 * the sound. The listener, filter and closest bullet are static, so all gravity bullets share one
 * filter, while the camera's SwirlScript holds one SwirlData per bullet; the last bullet destroyed
 * removes both and clears the statics.
 */
using UnityEngine;

///
///This script sucks in all nearby enemies within the radius.
///
public class GravityBullet : BulletBase
{
	public float pullForce = 100;
	static AudioListener listener;
	static AudioChorusFilter filter;
	float distanceToListener;
	static GravityBullet closestToListener = null;
	public float speed;
	GameObject target;
	public float Range;
	public float maxAngle = 45;
	
	GameObject cam;
	SwirlScript.SwirlData swirl;
	public Material swirlMaterial;
	float curAngle;
	int enemyMask;
	
	protected override void Start()
	{
		base.Start();
		
		if (listener == null)
		{
			listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
			filter = listener.gameObject.AddComponent<AudioChorusFilter>();
			filter.dryMix = 1f;
			filter.wetMix1 = 0f;
			filter.wetMix2 = 0f;
			filter.wetMix3 = 0f;
			filter.enabled = false;
			filter.delay = 100f;
			filter.rate = 5f;
		}
		
		enemyMask = 1 << LayerMask.NameToLayer("Enemies");
		
		cam = Camera.main.gameObject;
		if (cam.GetComponent<SwirlScript>() == null)
		{
			cam.AddComponent<SwirlScript>();
			cam.GetComponent<SwirlScript>().swirlMat = swirlMaterial;
		}
		
		swirl = new SwirlScript.SwirlData();
		cam.GetComponent<SwirlScript>().AddSwirl(swirl);
	
		rigidbody.velocity = speed*transform.forward;
	}
	
	void SuckInEnemies ()
	{
		swirl.SetSphereOfInfluence(transform.position, Range);
		
		Collider[] hits = Physics.OverlapSphere(transform.position, Range, enemyMask);
		for (int i = 0; i < hits.Length; ++i)
			if (hits[i].rigidbody != null)
			{
				// A negative explosion force pulls toward the bullet's position rather than
				// pushing away.
				hits[i].rigidbody.AddExplosionForce(-pullForce, transform.position, Range);
				// Damage is applied every frame, not scaled by the frame time, to each hit with
				// a HealthScript.
				if (hits[i].gameObject.GetComponent<HealthScript>() != null)
					hits[i].gameObject.GetComponent<HealthScript>().TakeDamage(damage);
			}
	}
	
	/// <summary>
	/// t is the fraction of life used: the angle ramps up over the first quarter, holds, and ramps
	/// down over the last; with maxAngle 45, t 0.125 gives 22.5.
	/// </summary>
	float CalcAngle (float t)
	{
		if (t < 0.25f)
			return Mathf.Lerp(0f, maxAngle, t * 4);
		else if (t < 0.75f)
			return maxAngle;
		else
			return Mathf.Lerp(maxAngle, 0f, (t - 0.75f) * 4);
	}
	
	public override void Update()
	{
		base.Update();
		rigidbody.velocity = 0.98f*rigidbody.velocity;
		float t = currentLifetime / lifetime;
		curAngle = CalcAngle(t);
		swirl.SetAngle(curAngle);
		
		if (t > 0.85f)
			GetComponent<ParticleSystem>().emissionRate = 0f;
		
		SuckInEnemies();
		
		distanceToListener = (listener.gameObject.transform.position - this.transform.position).sqrMagnitude;
		
		//Hack because I don't know how else  to get this to work as intended
		if(distanceToListener < Range * Range)
		{
			// The nearest bullet inside Range owns the shared filter, judged against the owner's
			// distance from its own last update.
			if(closestToListener == this || closestToListener == null || distanceToListener < closestToListener.distanceToListener)
			{
				closestToListener = this;
				filter.enabled = true;
				// Strength is full within half the Range, then scaled by the swirl: with Range 10,
				// the listener 7 away and full angle, a is 0.6, giving dryMix 0.7 and wet mixes
				// 0.48.
				float a = Mathf.Min(1f, (1f - Mathf.Sqrt(distanceToListener) / Range) * 2f) * (curAngle / maxAngle);
				filter.dryMix = Mathf.Lerp(1f, 0.5f, a);
				filter.wetMix3 = filter.wetMix2 = filter.wetMix1 = Mathf.Lerp(0f, 0.8f, a);
				filter.depth = Mathf.PingPong(Time.time, 1);
			}
		}
		else if (closestToListener == this)
		{
			filter.enabled = false;
			closestToListener = null;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Walls"))
			rigidbody.velocity = Vector3.zero;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (cam)
		{
			cam.GetComponent<SwirlScript>().RemoveSwirl(swirl);
			if (cam.GetComponent<SwirlScript>().swirls.Count == 0)
			{
				// At once, so a bullet fired next makes a new swirl rather than joining this one.
				DestroyImmediate(cam.GetComponent<SwirlScript>());
				Destroy(filter);
				filter = null;
				listener = null;
				closestToListener = null;
			}
		}
	}

	protected override void OnTravel()
	{
		
	}
	
	protected override void OnImpact()
	{
		
	}
}
