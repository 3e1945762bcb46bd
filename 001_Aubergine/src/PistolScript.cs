/*
 * Pistol: each press fires one bullet along the aim if ammo remains and the cooldown has run out,
 * then restarts the cooldown; holding does nothing.
 */
using UnityEngine;

public class PistolScript : GunBase
{
	public float rateOfFire;
	private float counter;

	protected override void Update()
	{
		base.Update();
		counter -= Time.deltaTime;
	}

	protected override void OnHoldTrigger()
	{
	}

	protected override void OnPressTrigger()
	{
		if (ammo <= 0) {
			gameObject.SendMessage("OnEmpty");
			return;
		}

		if (counter > 0.0f) {
			return;
		}

		Vector3 aimVector = owner.GetAimVector();
		InstantiateBullet(transform.position, Quaternion.LookRotation(aimVector));

		counter = rateOfFire;

		// Plays the assigned press prefab's clip at the gun's position.
		if (GetComponent<GunSounds>().onPress) {
			AudioSource.PlayClipAtPoint(GetComponent<GunSounds>().onPress.audio.clip, transform.position);
		}

		ammo--;
	}

	protected override void OnReleaseTrigger()
	{
	}
}
