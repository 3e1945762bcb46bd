///
///This script makes the bullet bounce off walls.
///

using UnityEngine;

public class BouncingBullet : BulletBase
{
	public float speed;
	GameObject target;
	public int MaxBounces;
	
	protected override void Start()
	{
		base.Start();
		rigidbody.velocity = speed*transform.forward;
	}
	
	public override void Update()
	{
		base.Update();


	}
	
	void OnCollisionEnter(Collision collision)
	{
		target = collision.contacts[0].otherCollider.gameObject;
		HealthScript healthScript = target.GetComponent<HealthScript>();
		if(healthScript == null)
		{
			// Each hit on something without a HealthScript spends a bounce: with MaxBounces 2 the
			// bullet survives two such hits and is destroyed on the third, once the count has
			// reached 0.
			if(MaxBounces <= 0)
			{
				Destroy(gameObject);
			
			}
			MaxBounces--;
			audio.Play ();
		}
		else
		{
		
			

			
			
			// Destroy waits until the end of the frame, so the damage still lands.
			Destroy(gameObject);
			healthScript.TakeDamage(damage);
		}
	}


	protected override void OnTravel()
	{
		
	}
	
	protected override void OnImpact()
	{
		
		
	
		
	}

}
