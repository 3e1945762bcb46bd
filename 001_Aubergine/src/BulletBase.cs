using UnityEngine;

/// <summary>
/// Shared lifetime handling for projectiles; lifetime and damage come from parentGun, which must be
/// set before Start runs.
/// </summary>
public abstract class BulletBase : MonoBehaviour 
{
	[System.NonSerialized]
	public GunBase parentGun;
	protected float lifetime;
	protected float currentLifetime;
	protected float damage;
	
	protected abstract void OnTravel();
	protected abstract void OnImpact();
	

	protected virtual void Start()
	{
		// Without a parent gun, lifetime stays 0 and the first Update destroys the bullet.
		if (parentGun != null)
		{
			// note the reference to myself for the parent gun
			// so that when I die, parent can do the appropriate things (multi-round weapon)
			parentGun.childBullets.Add(this);
		
			// copy data from the parentGun
			lifetime = parentGun.bulletLifetime;
			damage = parentGun.damage;
		}
	}
	
	public virtual void Update()
	{
		//have this projectile move towards the target withing a time limit
		OnTravel();
		
		//increase CurrentLifeTime by the elapsed frame time
		currentLifetime += Time.deltaTime;
		if(currentLifetime >= lifetime)
		{
			
			
			//destroy gameobject 
			
			Destroy(gameObject);
		}
		
		
	}
	
	/// <summary>
	/// Keeps the gun's childBullets list matching the bullets that still exist.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (parentGun != null)
		{
			parentGun.childBullets.Remove(this);
		}
	}
	
	
	public float GetLifeTime()
	{
		return lifetime;
	}

	public float GetCLifeTime()
	{
		return currentLifetime;
	}
	
	/// <summary>
	/// This sets the elapsed time rather than adding to it, so passing 0 restarts the full
	/// lifetime.
	/// </summary>
	public void ExtendLifeTime(float f)
	{
		currentLifetime = f;
	}

	public float GetDamage()
	{
		return damage;
	}

}
