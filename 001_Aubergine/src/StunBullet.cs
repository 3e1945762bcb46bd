using UnityEngine;

/// <summary>
/// Bullet that damages targets with health and stuns those with only a move script.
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
        HealthScript Target = target.GetComponent<HealthScript>();
        if (Target == null) 
        {
            // Without health the target is stunned and the bullet keeps flying, so it can stun
            // several enemies.
            target.GetComponent<EnemyMoveScript>().StunTimer = StunDuration; //Enemies currently do not have health script
            return;
        }
        Destroy(this.gameObject);

        Target.TakeDamage(damage);
    }


    protected override void OnTravel(){}
    protected override void OnImpact(){}
}
