using UnityEngine;

/// <summary>
/// Bullet that stuns targets with a move script and damages those with health.
/// </summary>
public class StunBullet : BulletBase 
{
    public float speed;
    public float StunDuration;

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
        if (target.GetComponent<EnemyMoveScript>() != null)
            target.GetComponent<EnemyMoveScript>().StunTimer = StunDuration;
        HealthScript Target = target.GetComponent<HealthScript>();
        if (Target == null) 
        {
            // Without health the bullet keeps flying.
            return;
        }
        Destroy(this.gameObject);

        Target.TakeDamage(damage);
    }


    protected override void OnTravel(){}
    protected override void OnImpact(){}
}
