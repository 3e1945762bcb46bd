using UnityEngine;

/// <summary>
/// Health in float from startingHealth; TakeDamage clamps at 0, HealDamage caps at startingHealth.
/// </summary>
public class HealthScript : MonoBehaviour 
{
	public int startingHealth;
	private float mHealth;

	public delegate void TakeDamageEventHandler(float damage);
	public delegate void HealEventHandler(float healing);
	public delegate void ZeroHealthEventHandler();

	public event TakeDamageEventHandler TakeDamageEvent;
	public event HealEventHandler HealEvent;
	public event ZeroHealthEventHandler ZeroHealthEvent;
	
	// Use this for initialization
	void Start () 
	{
		mHealth = startingHealth;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// if we've died then fire off the zero health event
		if (mHealth <= 0.0f && ZeroHealthEvent != null)
		{
			ZeroHealthEvent();
		}
	}

	public void TakeDamage(float damage)
	{
		mHealth -= damage;

		// limit health to 0
		if (mHealth < 0.0f)
		{
			mHealth = 0.0f;
		}

		// fire off event
		if (TakeDamageEvent != null)
		{
			// The event is given the damage as requested, not the amount actually taken after the
			// clamp.
			TakeDamageEvent(damage);
		}
	}

	public void HealDamage(float healing)
	{
		mHealth += healing;

		// limit health to startingHealth
		if (mHealth >= startingHealth)
		{
			mHealth = startingHealth;
		}

		// fire off event
		if (HealEvent != null)
		{
			// Reports the healing requested, even the part lost to the cap.
			HealEvent(healing);
		}
	}

	public float GetCurrentHealth()
	{
		return mHealth;
	}
}
