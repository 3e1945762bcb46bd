/*
 * A straight-flying bullet that turns once in flight. It sums its displacement each travel step,
 * and after RefDistance it rotates by ReflectionAngle and relaunches along its new forward at the
 * same speed.
 */
using UnityEngine;

public class ReflectForSpread : BulletBase {
    public float speed;

    public float RefDistance;
    private bool HasReflected = false;
    public Vector3 ReflectionAngle = new Vector3(0f, 0f, 0f);
    private Vector3 DistanceTraveled = new Vector3(0f, 0f, 0f);


    GameObject target;

	// Use this for initialization
	protected override void Start () {
		
        base.Start();
        	rigidbody.velocity = speed * transform.forward;
	}
	
	// Update is called once per frame
	public override void Update () {
		
        base.Update();
    }

	void OnTriggerEnter(Collider collision) {
		target = collision.gameObject;
        OnImpact();
    }

    protected override void OnTravel() {
        // The vector sum of displacement is used, so its magnitude measures net travel from the
        // start rather than path length.
        DistanceTraveled += rigidbody.velocity*Time.deltaTime;
       
        if (DistanceTraveled.magnitude >= RefDistance && HasReflected == false)
        {
            HasReflected = true;
            gameObject.transform.Rotate(ReflectionAngle);
            rigidbody.velocity = speed * transform.forward; 
        }
	}

    protected override void OnImpact()
    {
        HealthScript Target = target.GetComponent<HealthScript>();
        if (Target == null) return;

        // Unity destroys the object at the end of the frame, so the damage on the next line still
        // applies. Hits on objects without HealthScript leave the bullet flying.
        Destroy(this.gameObject);
        Target.TakeDamage(damage);
    }

}
