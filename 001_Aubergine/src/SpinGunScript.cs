/*
 * Spin gun: the gun turns about its vertical axis every frame and, while held, fires bullets at
 * rateOfFire, with the hold sound's volume rising with the number of live bullets.
 */
using UnityEngine;

public class SpinGunScript : GunBase
{
	public float rateOfFire = 0.1f;
	public float degreesPerSecond = 720.0f;
	public int bulletVolumeCap = 20;
	private float counter;

	protected override void Update()
	{
		base.Update();
		transform.Rotate(0, degreesPerSecond * Time.deltaTime, 0);
	}

	protected override void OnHoldTrigger()
	{
		counter += Time.deltaTime;
		while (counter >= rateOfFire)
		{
			counter -= rateOfFire;
			if (ammo <= 0)
			{
				return;
			}

			InstantiateBullet();
			if (childBullets.Count == 1) {
				GetComponent<GunSounds>().PressSound.Play ();
				GetComponent<GunSounds>().HoldSound.Play ();
			}
			// Volume is the bullet count over the cap, clamped: 5 bullets with cap 20 give 0.25,
			// and 20 or more give 1.
			GetComponent<GunSounds>().HoldSound.volume = Mathf.Min(childBullets.Count, bulletVolumeCap) / (float) bulletVolumeCap;

			ammo--;
		}
	}

	protected override void OnPressTrigger()
	{
		// Resetting to rateOfFire makes the first held frame fire at once.
		counter = rateOfFire;

		if (ammo == 0) {
			gameObject.SendMessage("OnEmpty");
			return;
		}
	}

	protected override void OnReleaseTrigger()
	{
	}
}
