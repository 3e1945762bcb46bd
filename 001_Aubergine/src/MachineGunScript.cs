/*
 * Machine gun: holding fires bullets along the owner's aim, paced by a counter that Update
 * advances every frame; press and release only send sound messages.
 */
using UnityEngine;

public class MachineGunScript : GunBase
{
	public float rateOfFire = 0.1f;
	private float counter;

	void Start()
	{
		// Starting full lets the first held frame fire at once.
		counter = rateOfFire;
	}

	protected override void Update()
	{
		base.Update();
		counter += Time.deltaTime;
	}

	protected override void OnHoldTrigger()
	{
		while (counter >= rateOfFire)
		{
            if(ammo <= 0)
            {
                return; 
			}

			Vector3 aimVector = owner.GetAimVector();
			InstantiateBullet(transform.position, Quaternion.LookRotation(aimVector));

			// Setting the counter to rateOfFire and then subtracting it leaves 0, so leftover time
			// is dropped and, with a positive rateOfFire, the loop fires at most once per call.
			counter = rateOfFire;

			ammo--;
			counter -= rateOfFire;
		}
	}

	protected override void OnPressTrigger()
	{
		if (ammo == 0)
        {
            gameObject.SendMessage("OnEmpty");
            return;
        }
        gameObject.SendMessage("OnPress");
	}

	protected override void OnReleaseTrigger()
	{
        gameObject.SendMessage("OnRelease");
	}

    void OnReceiveShoot(GameLogicAction action)
    {
    }
	void OnDestroy()
	{
    }
}
