using UnityEngine;

public class SpreadGunScript : GunBase
{
	public float SpreadAngle;
	public int numShots = 5;
	public float range = 6.0f;
	public float rateOfFire;
	private float counter;

	protected override void Update()
	{
		base.Update();
		// Counts down every frame; a press fires only once it is no longer positive.
		counter -= Time.deltaTime;
	}

	protected override void OnHoldTrigger()
	{
		
	}

	protected override void OnPressTrigger()
	{
		if (counter > 0.0f) {
			return;
		}

		if (ammo == 0) {
			SendMessage("OnEmpty");
			return;
		}

		Vector3 aimVector = owner.GetAimVector ();
		aimVector.y = 0.0f;
		aimVector.Normalize ();
		// A horizontal vector at right angles to the aim, used with it to spread shots in the
		// ground plane.
		Vector3 horizontalVector = new Vector3 (-aimVector.z, 0.0f, aimVector.x);
	
		float radiansFromCenter = (SpreadAngle / 2) * Mathf.Deg2Rad;
		
		for (int i = 0; i < numShots; ++i)
		{
			SpreadBulletScript clone = InstantiateBullet().GetComponent<SpreadBulletScript>();

			// calculate a random offset for the bullet
			float theta = Random.Range(-radiansFromCenter, radiansFromCenter); // radians
			// Rotates the aim by theta in the ground plane; range then sets the target distance.
			Vector3 targetOffset = (Mathf.Cos (theta) * aimVector) + (Mathf.Sin (theta) * horizontalVector);
			targetOffset *= range;

			clone.SetTarget(transform.position + targetOffset);
		}

		// Reload time after each press that fires.
		counter = rateOfFire;

		// One ammo per press, however many shots it spreads.
		ammo--;
		SendMessage("OnPress");
	}

	protected override void OnReleaseTrigger()
	{
	}
}
