/*
 * Primary gun slot for the player: pressed, held and released map to the "Trigger" button's down,
 * held and up states, all false while paused. Guns flagged as subweapons go to the PlayerSubweapon
 * on the same object.
 */
using UnityEngine;

public class PlayerWeapon : GunOwner
{
	public AudioClip equipSound;

	
	// Use this for initialization (don't override this function)
	void Start ()
	{
		if (gun != null)
		{
			gun = Instantiate(gun, transform.position, transform.rotation) as GameObject;
			gun.transform.parent = transform;
			gun.GetComponent<GunBase>().owner = this;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void EquipWeapon(GameObject weapon)
	{

		if (weapon.GetComponent<GunBase>().subweapon)
		{
			GetComponent<PlayerSubweapon>().EquipWeapon (weapon);
			return;
		}
		if (gun)
			Destroy(gun);
		// The passed weapon only serves as the source of a new copy, which is parented here and
		// owned by this slot.
		gun = Instantiate(weapon, transform.position, transform.rotation) as GameObject;
		gun.transform.parent = transform;
		gun.GetComponent<GunBase>().owner = this;

        AudioSource.PlayClipAtPoint(equipSound, transform.position);
		
	}
	
	public override Vector3 GetAimVector()
	{
		return GetComponent<AimScript>().AimVector;
	}
	
	public override Vector3 GetPosition()
	{
		return (transform.position);
	}
	
	
	public override bool IsTriggerHeld()
	{
		if (GameState.IsPaused())
			return false;
		return Input.GetButton("Trigger");
	}
	
	public override bool IsTriggerPressed()
	{
		if (GameState.IsPaused())
			return false;
		return Input.GetButtonDown("Trigger");
	}
	
	public override bool IsTriggerReleased()
	{
		if (GameState.IsPaused())
			return false;
		return Input.GetButtonUp("Trigger");
	}

}
