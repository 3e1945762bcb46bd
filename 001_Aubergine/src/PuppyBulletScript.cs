/*
 * A pet projectile that hovers around the object holding its gun, then latches onto the enemy
 * nearest that owner and drains it. Update switches between two modes on the attacking flag. While
 * idle, it retargets on a timer, returns toward the owner when it strays past PuppyRange,
 * otherwise wanders, and has its speed capped. While attacking, it steers at the target and
 * damages it each frame in range. FindTarget sets both target and attacking and toggles the trail
 * to match. The owning PuppyGunScript is told when a target is hit, killed or released.
 */
using UnityEngine;

public class PuppyBulletScript : BulletBase {

	public float PuppyRange = 15f;
	public float BreathingRoom = 8f;

	public float wanderDistance = 5f;
	public float wanderInterval = 0.5f;

    public float maxDamage = 20f;
    private float damageDone = 0f;

    public float searchInterval = 0.5f;
    public float attackRange = 2f;

    public float acceleration = 0.1f;
    public float maxSpeed = 30f;

    private GameObject Master;
    private GameObject target = null;

    private float wanderTimer = 0f;
    private float searchTimer = 0f;

    private bool attacking = false;

    private int enemyMask;
    private int bulletLayer;
    private int bulletIgnoreWallsLayer;

	// Use this for initialization
	protected override void Start () {
#region BulletBase Init
        base.Start();
        #endregion

        // The owner is the gun's parent object, which every range check and the follow point
        // measure from.
        Master = parentGun.transform.parent.gameObject;
		FindTarget ();

        (GetComponent( typeof(TrailRenderer) ) as TrailRenderer).enabled = false;

        // A bit mask for the overlap search, whereas the two layers below are layer indices
        // assigned straight to gameObject.layer.
        enemyMask = 1 << LayerMask.NameToLayer( "Enemies" );
        bulletLayer = LayerMask.NameToLayer( "Bullets" );
        bulletIgnoreWallsLayer = LayerMask.NameToLayer( "BulletsIgnoreBuildings" );
	}

    void OnBecameVisible() {
        // On screen the puppy sits on the "Bullets" layer and off screen on
        // "BulletsIgnoreBuildings", switched by the renderer's visibility callbacks.
        gameObject.layer = bulletLayer;
    }

    void OnBecameInvisible() {
        gameObject.layer = bulletIgnoreWallsLayer;
    }
	
	// Update is called once per frame
	public override void Update () {
#region BulletBase Update
        base.Update();
        #endregion
		if( attacking == false ) {
			#region Search for new targets
			searchTimer -= Time.deltaTime;
			if( searchTimer < 0f ) {
				FindTarget();
				searchTimer = searchInterval;
			}
			#endregion

            // Squared distances avoid a square root. Example: with PuppyRange 15, BreathingRoom 8
            // and the puppy 20 units east of the owner, 400 > 225, so it steers toward the point 8
            // units east of the owner.
            if ((transform.position - Master.transform.position).sqrMagnitude > (PuppyRange * PuppyRange)) {
				Vector3 followPos = Master.transform.position + ( transform.position - Master.transform.position ).normalized * BreathingRoom;

				MoveTowards( followPos );
			} 
			else {
				// A new wander push is applied only once per wanderInterval, toward a random point
				// within wanderDistance on the ground plane.
				wanderTimer -= Time.deltaTime;
				if( wanderTimer < 0f ) {
					Vector2 CircleOffset = Random.insideUnitCircle;
					Vector3 wanderPos = new Vector3( CircleOffset.x, 0f, CircleOffset.y ) * wanderDistance;
					MoveTowards( transform.position + wanderPos );
					wanderTimer = wanderInterval;
				}
			}

            // Clamps speed only while idle; when attacking, the velocity is left uncapped.
            if (rigidbody.velocity.sqrMagnitude > maxSpeed * maxSpeed) {
                rigidbody.velocity = rigidbody.velocity.normalized * maxSpeed;
			}
		} 
		else {
			// A target without a rigidbody ends the attack and starts a fresh search this frame.
			if( target.rigidbody == null ) {
				attacking = false;
                (GetComponent<TrailRenderer>() as TrailRenderer).enabled = false;
				FindTarget();
				return;
			}

			MoveTowards( target.transform.position );
			DamageTarget();
		}	
	}

	void MoveTowards( Vector3 targetPos ) {
		// VelocityChange adds speed directly, ignoring mass. Scaling by deltaTime makes
		// acceleration a per-second rate, e.g. 0.1 at 60 fps adds about 0.0017 per frame.
		rigidbody.AddForce((targetPos - transform.position ).normalized * acceleration * Time.deltaTime, ForceMode.VelocityChange );
		transform.LookAt( targetPos );
	}

    protected override void OnDestroy() {
		// Releases the target's registration with the gun when the puppy dies mid-attack.
		if( target != null )
			( parentGun as PuppyGunScript ).RemovePuppyTarget( target, this );
        
        base.OnDestroy();
	}

	protected void OnCollisionEnter(Collision collision){
		OnImpact();
		GameObject other = collision.gameObject;
		
		// Touching its own target registers the pair with the gun; other collisions only run
		// OnImpact, which does nothing here.
		if( other == target )
			( parentGun as PuppyGunScript ).AddPuppyTarget( target, this );
	}

	private void DamageTarget() {
		if( target.rigidbody != null ) {
			// Contact counts within attackRange, e.g. 2 units, which is 4 when squared. While in
			// range, the target is held still and damage is dealt per second.
			if( ( target.transform.position - transform.position ).sqrMagnitude < ( attackRange * attackRange ) ) {
		        target.rigidbody.velocity = new Vector3(0,0,0);

		        target.GetComponent<HealthScript> ().TakeDamage (damage * Time.deltaTime);
		        // The budget grows by what the target lost this frame.
		        damageDone +=  damage * Time.deltaTime;

				// Kill enemy if needed
				if( target.GetComponent<HealthScript>().GetCurrentHealth() <= 0f ) {
					( parentGun as PuppyGunScript ).DestroyPuppyTarget( target );
					target = null;
					attacking = false;
                    (GetComponent<TrailRenderer>() as TrailRenderer).enabled = false;
					FindTarget();
				}

				// Destroy Puppy if all its damage is done
		        if( damageDone > maxDamage )
		            Destroy(gameObject);

		    }
		} else {
			( parentGun as PuppyGunScript ).DestroyPuppyTarget( target );
			attacking = false;
			FindTarget();
		}
	}

    protected override void OnImpact() {
    }

    protected override void OnTravel() {
	}

	/// <summary>
	/// Clearing target first means a search that finds nothing leaves the puppy idle with no
	/// target.
	/// </summary>
	private void FindTarget() {
		target = null;

		float targetDistance = float.PositiveInfinity;
		// Searches around the puppy but ranks by distance to the owner, so it prefers enemies
		// threatening the owner; only those with health can be drained.
		Collider[] colliders = Physics.OverlapSphere( transform.position, PuppyRange, enemyMask );
		foreach( Collider c in colliders ) {
			float distance = ( c.transform.position - Master.transform.position ).sqrMagnitude;
			if( distance < targetDistance && c.GetComponent<HealthScript>() != null ) {
				targetDistance = distance;
				target = c.gameObject;
            }
        }

		if( target != null ) {
			attacking = true;
            (GetComponent<TrailRenderer>() as TrailRenderer).enabled = true;
        } else {
			attacking = false;
            (GetComponent<TrailRenderer>() as TrailRenderer).enabled = false;
        }
		
	}
}
