///
///This script basically increases 1 bullet to many bullets with equal spread of angle range.
///

using UnityEngine;
using System.Collections.Generic;

public class DivisionBullet : BulletBase
{
	public float speed;
	GameObject target;
	
	public float DamageDropoff;
	public int MaxDivisions;
	
	public float DivisionTime;
	public int PelletDivisions;
	float curTime;
	public float AngleRange;
	
	[System.NonSerialized]
	public List<Vector3> linePositions;
	
	public AudioClip impactClip;
	
	/// <summary>
	/// Made in Awake because Instantiate runs a clone's Awake at once, so the list exists before
	/// the parent's AddRange; it is not serialized, so clones start empty.
	/// </summary>
	void Awake()
	{
		linePositions = new List<Vector3>();
	}
	
	protected override void Start()
	{
		base.Start();
	
		rigidbody.velocity = speed*transform.forward;
		
		curTime = 0;
		// The first bullet starts its trail at the gun; a split child already holds its parent's
		// points, and each bullet adds its own position as the moving last point.
		if (linePositions.Count == 0)
			linePositions.Add(parentGun.transform.position);
		linePositions.Add(transform.position);
		GetComponent<LineRenderer>().SetVertexCount(linePositions.Count);
		for (int i = 0; i < linePositions.Count; ++i)
			GetComponent<LineRenderer>().SetPosition(i, linePositions[i]);
		
		if (DamageDropoff == 0)
			DamageDropoff = PelletDivisions-1;
	}
	
	public override void Update()
	{
		base.Update();
		linePositions[linePositions.Count - 1] = transform.position;
		GetComponent<LineRenderer>().SetPosition(linePositions.Count - 1, transform.position);
		
		curTime+= Time.deltaTime;
		
		if(curTime > DivisionTime)
		{	
			if(damage > 0 && MaxDivisions > 0)
			{
				MaxDivisions--;
				damage = DamageDropoff * damage;
				
				// Pellets fan out evenly across twice AngleRange: with AngleRange 30 and 3 pellets
				// they turn by -30, 0 and 30 degrees.
				float angle = -AngleRange;
				for (int i = 0; i < PelletDivisions; ++i)
				{
					// Instantiate copies public fields as they stand, so children carry the
					// already lowered MaxDivisions, which ends the splitting; their Start then
					// sets velocity along the rotated forward.
					GameObject child = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
					child.GetComponent<BulletBase>().parentGun = parentGun;
					child.GetComponent<DivisionBullet>().linePositions.AddRange(linePositions);
					child.transform.Rotate(new Vector3(0,1,0), angle);
					angle += (AngleRange*2) / (PelletDivisions-1);
				}
				
				damage = 0;
			}
			
			Destroy(gameObject);
		}
	
	}

	void OnTriggerEnter(Collider collision)
	{
		target = collision.gameObject;
		HealthScript healthScript = target.GetComponent<HealthScript>();
		if (healthScript)
		{
			healthScript.TakeDamage(damage);
			AudioSource.PlayClipAtPoint(impactClip, transform.position);
		}
		
		Destroy(gameObject);
	}


	protected override void OnTravel()
	{
		
	}
	
	protected override void OnImpact()
	{
		
	}

}
