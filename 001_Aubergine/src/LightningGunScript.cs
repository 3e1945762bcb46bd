/*
 * Lightning gun: a press spawns a chain-lightning bullet whose source is this gun, holding drains
 * ammo by time, and release destroys the spawned bullets and empties targets. ChainTarget spawns
 * another chain-lightning bullet at a given position and returns its script.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightningGunScript : GunBase
{
	/// <summary>
	/// Kept out of serialization, created in Start and emptied on each release.
	/// </summary>
	[System.NonSerialized]
	public List<GameObject> targets;
	public int jumps = 10;
	public float range = 10.0f;
	[Range(0.0f, 1.0f)]
	public float rangeFalloff = 0.8f;

	public float ammoPerSecond = 10.0f;
	private float counter;

	void Start()
	{
		targets = new List<GameObject>();
	}

	public ChainLightningScript ChainTarget(Vector3 pos)
	{
		return InstantiateBullet(pos, Quaternion.identity).GetComponent<ChainLightningScript>();
	}


	protected override void OnHoldTrigger()
	{
		// Same drain as the laser: one unit per 1/ammoPerSecond seconds of holding, and running
		// dry acts as a release.
		if (ammo <= 0) {
			if (childBullets.Count > 0) {
				OnReleaseTrigger();
			}
			return;
		}

		counter += Time.deltaTime;
		float temp = 1.0f / ammoPerSecond;
		if (counter > temp) {
			ammo--;
			counter -= temp;
		}
	}

	protected override void OnPressTrigger()
	{
		if (ammo <= 0)
			return;

		ChainLightningScript clone = InstantiateBullet().GetComponent<ChainLightningScript>();
		// Gives the new bullet this gun's object as its source.
		clone.source = gameObject;
	}

	protected override void OnReleaseTrigger()
	{
		foreach (BulletBase mybullet in childBullets)
		{
			Destroy(mybullet.gameObject);
		}
		targets.Clear();
	}
}
