/*
 * A bullet fired straight at a set speed that damages what it hits. On the first collision it
 * takes the touched object as its target and destroys itself, applying damage only if that object
 * has a HealthScript.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoftHomingBulletScript : BulletBase 
{
    public float speed;
    private int epsilon = 5;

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

    void OnCollisionEnter(Collision collision) {
        target = collision.contacts[0].otherCollider.gameObject;
        OnImpact();
    }

    protected override void OnTravel() {
        // Looks up every object tagged "Enemy" on each travel step and returns early when there
        // are none.
        List<GameObject> enemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
        Vector3 closestEnemy;
        if (enemies.Count != 0)
        {
            closestEnemy = enemies[0].transform.position;
        }
        else
        {
            return;
        }


        for (int i = 0; i < enemies.Count; i++)
        {
            // An enemy replaces the current pick only if it is nearer and lies more than epsilon
            // (5) units ahead along forward. The first enemy, used as the starting pick, is not
            // checked for this.
            if (Vector3.Distance(enemies[i].transform.position, transform.position) < Vector3.Distance(closestEnemy, transform.position) && Vector3.Dot(transform.forward, enemies[i].transform.position - transform.position) > epsilon)
            {
                closestEnemy = enemies[i].transform.position;
            }
        }

        // Currently not used
        if (Vector3.Distance(closestEnemy, transform.position) > 20) //20 because thats about the distance of the whole screen generally.
            return;
        
	}

    protected override void OnImpact()
    {
        Destroy(this.gameObject);
        HealthScript Target = target.GetComponent<HealthScript>();
        if (Target == null) return;

        Target.TakeDamage(damage);
    }
}
