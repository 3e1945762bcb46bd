///
///Basic Bullet script
///

using UnityEngine;

public class NormalBulletScript : BulletBase
{
	public float speed;
	GameObject target;
	public float Range;
	
	protected override void Start()
	{
		base.Start();
	
		// Velocity is set once at Start; nothing here changes it later.
		rigidbody.velocity = speed*transform.forward;
	}
	
	public override void Update()
	{
		base.Update();
		
	
	}
	
	void OnCollisionEnter(Collision collision)
	{
		target = collision.contacts[0].otherCollider.gameObject;
		
		OnImpact();
	}

	protected override void OnTravel()
	{
		
	}
	
	/// <summary>
	/// Destroy waits until the end of the frame, so the damage below still lands; a target without
	/// a HealthScript just ends the bullet.
	/// </summary>
	protected override void OnImpact()
	{
		Destroy(gameObject);
		HealthScript healthScript = target.GetComponent<HealthScript>();
		if(healthScript == null)
		{
			return;
		}
		

	
		
		healthScript.TakeDamage(damage);
		
	}

}
