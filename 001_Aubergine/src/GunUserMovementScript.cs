/*
 * Drives an enemy with two states. In FindGun it picks the nearest "GunDrop" object and pushes
 * toward it. In AttackPlayer it faces the player, moves to shooting range and fires whichever gun
 * component it has. FireGun and FindGun switch the state back and clear the target when no usable
 * gun remains. The current target and ShootingDistance carry over between frames.
 */
using UnityEngine;
public class GunUserMovementScript : MonoBehaviour {
		enum state{FindGun, AttackPlayer};
		state curstate;
		GameObject TargetedDrop;
		GameObject Player;
		public float shootdelay = 0.2f;
		public float ShootingDistance = 15.0f;

		void Start () {
				curstate = state.FindGun;
				Player = GameObject.FindGameObjectWithTag("Player");
		}
			
		void Update () {
				// Above 1.8 on y, the object is snapped back down to a fixed height; x and z are
				// kept.
				if (transform.position.y > 1.8f)
						transform.position = new Vector3 (transform.position.x, 1.500281f, transform.position.z);
		
				// TargetedDrop also reads as null once the drop object is destroyed, so a vanished
				// target leads to a new search.
				if (curstate == state.FindGun && TargetedDrop == null) {
						FindGun ();
				} else if (curstate == state.FindGun && TargetedDrop != null) {
						Vector3 heading = TargetedDrop.transform.position - transform.position;
						// Within one unit of the drop it switches to attacking; the state changes
						// even if no gun component has been added yet.
						if (heading.magnitude < 1) {
								curstate = state.AttackPlayer;	
						}
						heading.Normalize ();
						// This force is scaled by deltaTime, unlike the force in MoveTowardPlayer.
						rigidbody.AddForce (heading * 400 * Time.deltaTime);
				} else if (curstate == state.AttackPlayer) {
						transform.LookAt (Player.transform);
						MoveTowardPlayer ();
						FireGun ();
				}
		}

		void FindGun ()
		{
				// Any of the three gun components counts as armed. A machine gun that fires
				// "LaserGunBullet" is removed instead, and the search goes on.
				if (gameObject.GetComponent<MachineGunScript> () || gameObject.GetComponent<PistolScript> ()|| gameObject.GetComponent<SpreadGunScript> ()) {
						curstate = state.AttackPlayer;
			
						if (gameObject.GetComponent<MachineGunScript> () && gameObject.GetComponent<MachineGunScript> ().bulletPrefab.name == "LaserGunBullet") {
								Destroy (gameObject.GetComponent<MachineGunScript> ());
								curstate = state.FindGun;
						}
				} else {		
						GameObject[]GunDropList = GameObject.FindGameObjectsWithTag ("GunDrop");
						if (GunDropList.Length > 0) {
								Vector3 min = new Vector3 (9999999, 9999999999, 9999999999);
								// Keeps the drop with the smallest offset; with no drops,
								// TargetedDrop stays unchanged.
								for (int i = 0; i < GunDropList.Length; i++) {
										Vector3 vectornow = transform.position - GunDropList [i].gameObject.transform.position;
										if (vectornow.magnitude < min.magnitude) {
												min = vectornow;
												TargetedDrop = GunDropList [i].gameObject;
										}
								}
						}
				}
		}

		void MoveTowardPlayer ()
		{
				// Finds the player again on every call instead of using the Player cached in
				// Start.
				GameObject TargetedPlayer = null;
				TargetedPlayer = GameObject.FindGameObjectWithTag ("Player");
				if (TargetedPlayer != null) {
						Vector3 PlayerPosition = TargetedPlayer.transform.position;
						Vector3 heading = PlayerPosition - transform.position;
						// Inside ShootingDistance it stops dead; outside, it is pushed toward the
						// player with a fixed force each frame.
						if (heading.magnitude < ShootingDistance) {
								rigidbody.velocity = new Vector3 (0, 0, 0);
						} else {
								heading.Normalize ();
								rigidbody.AddForce (heading * 150);
						}
				}
		}

		/// <summary>
		/// Only the first gun found is used, checked in this order: machine gun, pistol, spread
		/// gun. The machine and spread guns get "OnHoldTrigger" and the pistol gets
		/// "OnPressTrigger".
		/// </summary>
		void FireGun () {
				if (gameObject.GetComponent<MachineGunScript> ()) {
						
						gameObject.SendMessage ("OnHoldTrigger");
						
						// With no ammo, or with a machine gun firing "LaserGunParticleSystem", it
						// goes back to searching for a drop.
						if (gameObject.GetComponent<MachineGunScript> ().ammo <= 0||gameObject.GetComponent<MachineGunScript> ().bulletPrefab.name == "LaserGunParticleSystem") {
								curstate = state.FindGun;
								TargetedDrop = null;
						}
						
						else if(gameObject.GetComponent<MachineGunScript> ().bulletPrefab.name == "SpinningBullet"||gameObject.GetComponent<MachineGunScript> ().bulletPrefab.name == "LandMine"){
								// Spinning bullets and land mines need the enemy almost on top of
								// the player, so the stop distance shrinks. It stays shrunk after
								// later gun changes.
								ShootingDistance = 0.3f;
						}
				} else if (gameObject.GetComponent<PistolScript> ()) {
						
						gameObject.SendMessage ("OnPressTrigger");
						
						if (gameObject.GetComponent<PistolScript> ().ammo <= 0) {
								curstate = state.FindGun;
								TargetedDrop = null;
						}
						
						else if (gameObject.GetComponent<PistolScript> ().bulletPrefab.name == "SpinningBullet" ||gameObject.GetComponent<PistolScript> ().bulletPrefab.name == "LandMine") {
								ShootingDistance = 0.3f;
						}
				} else if (gameObject.GetComponent<SpreadGunScript> ()) {

						gameObject.SendMessage ("OnHoldTrigger");

						if (gameObject.GetComponent<SpreadGunScript> ().ammo <= 0) {
								curstate = state.FindGun;
								TargetedDrop = null;
						}

						else if (gameObject.GetComponent<SpreadGunScript> ().bulletPrefab.name == "SpinningBullet" ||gameObject.GetComponent<SpreadGunScript> ().bulletPrefab.name == "LandMine") {
								ShootingDistance = 0.3f;
						}
				}


		}
}
