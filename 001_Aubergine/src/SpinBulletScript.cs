/*
 * A bullet that flies out from its gun and then orbits it. Once past spinDistance, it stops and is
 * parented to the gun, so it moves and turns with the gun until it hits something and deals
 * damage. On destruction it rescales the gun's hold sound by the remaining bullet count.
 */
using UnityEngine;

public class SpinBulletScript : BulletBase {
    public float speed;
    public float spinDistance = 5.0f;

    GameObject target;
    bool StartSpinning;
    GameObject RotatePoint;

	// Use this for initialization
	protected override void Start () {
		
        base.Start();
            rigidbody.velocity = speed * transform.forward;
            RotatePoint = parentGun.gameObject;
	}
	
	// Update is called once per frame
    public override void Update () {
		
        base.Update();
    }

    void OnCollisionEnter(Collision collision) {
        target = collision.contacts[0].otherCollider.gameObject;
        OnImpact();
    }

    protected override void OnDestroy() {
		base.OnDestroy();

		if( parentGun != null ) {
			// Volume is min(bullets, cap)/cap, e.g. 4 bullets with a cap of 10 gives 0.4. It uses
			// childBullets as it stands after base.OnDestroy.
			parentGun.GetComponent<GunSounds>().HoldSound.volume = Mathf.Min( parentGun.childBullets.Count, ( parentGun as SpinGunScript ).bulletVolumeCap ) / (float)( parentGun as SpinGunScript ).bulletVolumeCap;
		}
	}

    protected override void OnTravel() {
        if (!StartSpinning)
        {
            float distance = (transform.position - RotatePoint.transform.position).sqrMagnitude;
            // Compares squared distances, e.g. spinDistance 5 triggers beyond 25.
            if (distance > spinDistance * spinDistance)
            {
                StartSpinning = true;
                rigidbody.velocity = Vector3.zero;
                // With velocity zeroed, the bullet's motion from here on comes only from following
                // the gun's transform.
                transform.parent = RotatePoint.transform;
            }
        }


	}

    protected override void OnImpact()
    {
        Destroy(this.gameObject);
        HealthScript Target = target.GetComponent<HealthScript>();
        if (Target == null) return;

        Target.TakeDamage( damage );
    }
}
