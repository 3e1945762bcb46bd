/*
 * Laser gun: a press spawns the beam bullet and sends sound messages, holding drains ammo over
 * time, and release or running dry destroys the spawned bullets.
 */
using UnityEngine;

public class LaserGunScript : GunBase
{
	public float ammoPerSecond = 10.0f;
	private float counter;

    protected override void OnPressTrigger()
	{
		if (ammo <= 0) {
            gameObject.SendMessage("OnEmpty");
			return;
        } else {
            gameObject.SendMessage("OnPress");
        }

		InstantiateBullet();
    }

	protected override void OnHoldTrigger()
	{
		if (ammo <= 0) {
			if (childBullets.Count > 0) {
				OnReleaseTrigger();
			}
			return;
		}

        // At ammoPerSecond 10 one unit goes every 0.1 seconds held; at most one unit per frame,
        // since this is an if.
        counter += Time.deltaTime;
		float temp = 1.0f / ammoPerSecond;
		if (counter > temp) {
			ammo--;
			counter -= temp;
		}
	}

	protected override void OnReleaseTrigger()
	{
        gameObject.SendMessage("OnRelease");
		foreach (BulletBase mybullet in childBullets)
		{
			Destroy(mybullet.gameObject);
		}
	}
}
