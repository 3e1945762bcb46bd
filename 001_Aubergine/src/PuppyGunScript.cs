/*
 * Puppy gun: each press spawns a puppy bullet along the aim with a spawn sound. AddPuppyTarget and
 * RemovePuppyTarget keep one attack group of puppies per target. Update plays ambient sounds while
 * enough puppies exist, and for each group plays attack sounds on a timer and makes one random
 * puppy jump.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuppyGunScript : GunBase
{
	public List<AudioClip> ambientSounds;
	public Vector2 ambientInterval;
	public int ambientMinCount = 5;
	public List<AudioClip> spawnSounds;
	/// <summary>
	/// Seconds until the next ambient sound may play; it keeps falling while there are too few
	/// puppies.
	/// </summary>
	float ambientCooldown;

	Dictionary<GameObject, PuppyAttackGroup> puppyTargets;
	public List<AudioClip> soloAttackSounds;
	public List<AudioClip> groupAttackSounds;
	public Vector2 attackInterval;
	public int groupAttackSize = 5;
	[Range(0, 1)]
	public float attackSoundProbability = 0.6f;
	public float puppyJumpForce = 15.0f;

	void Start()
	{
		puppyTargets = new Dictionary<GameObject, PuppyAttackGroup>();
	}

	public void AddPuppyTarget(GameObject target, PuppyBulletScript puppy)
	{
		if (!puppyTargets.ContainsKey(target))
		{
			puppyTargets[target] = new PuppyAttackGroup();
		}

		if (!puppyTargets[target].puppies.Contains(puppy))
			puppyTargets[target].puppies.Add(puppy);
	}

	public void RemovePuppyTarget(GameObject target, PuppyBulletScript puppy) {
		if (!puppyTargets.ContainsKey(target))
		{
			return;
		}
		puppyTargets[target].puppies.Remove(puppy);
		if (puppyTargets[target].puppies.Count == 0)
		{
			puppyTargets.Remove(target);
		}

	}

	public void DestroyPuppyTarget(GameObject target)
	{
		if (!puppyTargets.ContainsKey(target))
		{
			return;
		}
		puppyTargets.Remove(target);
	}

	private class PuppyAttackGroup
	{
		public List<PuppyBulletScript> puppies;
		public float cooldown;

		public PuppyAttackGroup() {
			puppies = new List<PuppyBulletScript>();
			cooldown = 0;
		}
	}

	float PlayRandomClip(List<AudioClip> clips)
	{
		if (clips.Count <= 0)
			return 0;

		// The last slot, where the previous pick was swapped, is left out: with [A,B,C] only A or
		// B can play, and picking B leaves [A,C,B], so with two or more clips none repeats twice
		// in a row.
		int lastIndexExclusive = clips.Count < 2 ? clips.Count : clips.Count - 1;
		int index = Random.Range(0, lastIndexExclusive);

		AudioClip temp = clips[index];

		GetComponent<AudioSource>().PlayOneShot(temp);

		clips[index] = clips[clips.Count - 1];
		clips[clips.Count - 1] = temp;

		// The clip length is returned so callers can wait it out before the next sound.
		return temp.length;
	}

	protected override void Update()
	{
		base.Update();
		ambientCooldown -= Time.deltaTime;
		// Only with more than ambientMinCount puppies; the wait is the clip length plus a random
		// time between the interval's x and y, tripled while any target has puppies.
		if (childBullets.Count > ambientMinCount && ambientCooldown < 0)
		{
			ambientCooldown = PlayRandomClip(ambientSounds) + Mathf.Lerp(ambientInterval.x, ambientInterval.y, Random.Range(0f, 1f));
			if (puppyTargets.Count > 0){
				ambientCooldown *= 3;
			}
		}

		foreach (KeyValuePair<GameObject, PuppyAttackGroup> kv in puppyTargets)
		{
			if (kv.Key == null || kv.Value.puppies.Count == 0)
			{
				// Removing breaks the enumerator, so the loop stops at once; at most one stale
				// group, a destroyed target or one with no puppies, goes per frame.
				puppyTargets.Remove(kv.Key);
				break;
			}

			kv.Value.cooldown -= Time.deltaTime;
			if (kv.Value.cooldown < 0)
			{
				kv.Value.cooldown = PlayRandomClip(kv.Value.puppies.Count < groupAttackSize ? soloAttackSounds : groupAttackSounds) + Mathf.Lerp(attackInterval.x, attackInterval.y, Random.Range(0f, 1f));
				if (kv.Value.puppies.Count < groupAttackSize)
				{
					// Small groups use solo sounds and attack more often: 2 puppies with a
					// 1-second clip and a 3-second interval wait 4/2 = 2 seconds. The count is
					// nonzero here, since empty groups are removed above.
					kv.Value.cooldown /= kv.Value.puppies.Count;
				}

				// A random member gets an instant upward velocity change.
				kv.Value.puppies[Random.Range(0, kv.Value.puppies.Count)].rigidbody.AddForce(0, puppyJumpForce, 0, ForceMode.VelocityChange);
			}
		}
	}

	protected override void OnHoldTrigger()
	{

	}

	protected override void OnPressTrigger()
	{
		if (ammo <= 0)
		{
			return;
		}

		Vector3 aimVector = owner.GetAimVector();
		InstantiateBullet(transform.position, Quaternion.LookRotation(aimVector));
		PlayRandomClip(spawnSounds);
		ammo--;
	}

	protected override void OnReleaseTrigger()
	{

	}
}
