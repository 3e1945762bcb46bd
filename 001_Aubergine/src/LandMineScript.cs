/*
 * A mine that slides out along its forward at StartSpeed, slowing 2% each frame, and explodes on
 * touching an object tagged Enemy: each Enemies-layer collider within range that has a
 * HealthScript takes full damage. If its lifetime runs out first, the base class destroys it
 * unexploded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class LandMineScript : BulletBase
{
 public int range;
 public float StartSpeed;
 List<GameObject> targets;
 
 protected override void Start()
 {
  base.Start();
  
  rigidbody.velocity = transform.forward * StartSpeed;
 }
 
 public override void Update()
 {
  base.Update();
  
  rigidbody.velocity = 0.98f*rigidbody.velocity;
  
 }
 
 void OnCollisionEnter(Collision collision)
 {
  GameObject target = collision.contacts[0].otherCollider.gameObject;
  
  if (target.tag != "Enemy")
   return;
  
  OnImpact();
 }
 
 protected override void OnTravel()
 {
  
 }
 
 protected override void OnImpact()
 {
  Collider[] hits = Physics.OverlapSphere(transform.position, range, 1 << LayerMask.NameToLayer ("Enemies"));
  foreach(Collider hit in hits) {
   
   if(hit.GetComponent<HealthScript>())
    hit.GetComponent<HealthScript>().TakeDamage(damage);
  }
  
  // Plays only when something was caught, at the mine's place, so it outlives the mine.
  if (hits.Count() > 0 && audio)
   AudioSource.PlayClipAtPoint (audio.clip, transform.position);
  
  Destroy(gameObject);
 }
 
}
