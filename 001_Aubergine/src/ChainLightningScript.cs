using UnityEngine;

public class ChainLightningScript : BulletBase 
{
	[System.NonSerialized]
	public GameObject source;
	[System.NonSerialized]
	public GameObject target;

	float range = 10f;

	int index;

	// Use this for initialization
	protected override void Start () 
	{

		base.Start ();

		// source must be assigned right after spawning, before Start runs.
		GetComponent<LineRenderer>().SetPosition(0, source.transform.position);

		// Only the Enemies layer within 10 units counts; enemies the gun has already hit are
		// skipped so the chain never returns to one.
		Collider[] hits = Physics.OverlapSphere(transform.position, range, 1 << LayerMask.NameToLayer ("Enemies"));

		float closestDist = Mathf.Infinity;
		for (var i = 0; i < hits.Length; i ++)
		{			
			float distFromPlayer = (hits[i].transform.position - transform.position).sqrMagnitude; 
			if(distFromPlayer < closestDist)
			{
				if(!((LightningGunScript)parentGun).targets.Contains(hits[i].gameObject))
				{
					closestDist = distFromPlayer;
					target = hits[i].gameObject;
				}
			}
		}

		//couldnt find anymore targets to jump, so destroy game object
		if(target == null)
		{
			Destroy (gameObject);
			return;
		}

		((LightningGunScript)parentGun).targets.Add(target);

		GetComponent<LineRenderer>().SetPosition(1, target.transform.position);

		// Each link spawns the next one from its target, so the chain grows one hop per link.
		ChainLightningScript temp = ((LightningGunScript)parentGun).ChainTarget(target.transform.position);
		temp.source = target;

	}
	
	// Update is called once per frame
	public override void Update () 
	{
		base.Update ();
		// The line follows each end only while it is there: the last link has no target, and a
		// source or target can be destroyed; a link keeps hurting its target without its source.
		if(target != null)
		{
			if(source != null)
				GetComponent<LineRenderer>().SetPosition(0, source.transform.position);
			GetComponent<LineRenderer>().SetPosition(1, target.transform.position);
			// Continuous damage, damage per second scaled by the frame time, while the target has health.
			if(target.GetComponent<HealthScript>() != null)
				target.GetComponent<HealthScript>().TakeDamage(damage * Time.deltaTime);
		}

	
	}

	protected override void OnTravel()
	{
		
	}
	
	protected override void OnImpact()
	{
		
	}
}
