/*
 * A beam that lasts as long as its gun: lifetime is infinite, and it is destroyed once parentGun
 * is null. Each frame it runs from the owner along the flattened aim to the first wall, stretching
 * its trigger box to match, and HealthScripts inside take damage scaled by frame time.
 */
using UnityEngine;

public class LaserScript : BulletBase 
{
	protected override void Start()
	{
		base.Start();
		
		lifetime = Mathf.Infinity;
	}
	
	public override void Update()
	{
		
		base.Update();
		
		if(parentGun == null) {
			Destroy(this.gameObject);
		return;
		}
		
		GetComponent<LineRenderer>().SetPosition(0, parentGun.owner.GetPosition());
		
		int mask = 1 << LayerMask.NameToLayer ("Walls");
		Vector3 aimVector = parentGun.owner.GetAimVector();
		aimVector.y = 0;
		aimVector.Normalize();
		
		transform.position = parentGun.transform.position;
		transform.rotation = Quaternion.LookRotation(aimVector);
		
		RaycastHit hit;
		// If no wall is hit, the line and box keep last frame's length.
		if (Physics.Raycast(new Ray(parentGun.owner.GetPosition(), aimVector), out hit, Mathf.Infinity, mask))
		{
			Vector3 newEnd = hit.point;
			GetComponent<LineRenderer>().SetPosition(1, newEnd);
			
			float distanceToEnemy = Vector3.Distance(parentGun.owner.GetPosition(), newEnd);
			
			GetComponent<BoxCollider>().center = new Vector3(0, 0, distanceToEnemy/2);
			GetComponent<BoxCollider>().size = new Vector3(0, 0, distanceToEnemy);
			
			Debug.DrawLine(parentGun.owner.GetPosition(), newEnd);
			
		}
		
	}
	
	protected override void OnTravel()
	{
		
	}
	
	protected override void OnImpact()
	{
		
	}
	
	private void OnTriggerStay(Collider col)
	{
		HealthScript hs = col.gameObject.GetComponent<HealthScript>();
		if(hs == null)
			return;
		
		hs.TakeDamage(damage*Time.deltaTime);
	}

}
