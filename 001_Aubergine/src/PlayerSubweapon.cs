/*
 * Secondary gun slot for the player, read from the "Trigger2" button, with every trigger check
 * false while the game is paused. Guns not flagged as subweapons are handed to the PlayerWeapon on
 * the same object, which hands subweapons back here, so either slot accepts any gun.
 */
using UnityEngine;

public class PlayerSubweapon : GunOwner
{
    public AudioClip equipSound;

    // Use this for initialization (don't override this function)
    void Start()
    {
		if (gun != null)
		{
			// The field starts as a prefab and is replaced by a spawned copy parented to this
			// object, with this slot as its owner.
			gun = Instantiate(gun, transform.position, transform.rotation) as GameObject;
			gun.transform.parent = transform;
			gun.GetComponent<GunBase>().owner = this;
		}
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void EquipWeapon(GameObject weapon)
    {
		if (!weapon.GetComponent<GunBase>().subweapon)
        {
            GetComponent<PlayerWeapon>().EquipWeapon(weapon);
            return;
        }
        // The current gun is destroyed before a fresh copy of the new one takes its place.
        if (gun)
            Destroy(gun);
        gun = Instantiate(weapon, transform.position, transform.rotation) as GameObject;
        gun.transform.parent = transform;
        gun.GetComponent<GunBase>().owner = this;

        AudioSource.PlayClipAtPoint(equipSound, transform.position);
    }

    public override Vector3 GetAimVector()
    {
        // Aim comes from an AimScript on the same object.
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
        return Input.GetButton("Trigger2");
    }
    public override bool IsTriggerPressed()
    {
        if (GameState.IsPaused())
            return false;
        return Input.GetButtonDown("Trigger2");
    }
    public override bool IsTriggerReleased()
    {
        if (GameState.IsPaused())
            return false;
        return Input.GetButtonUp("Trigger2");
    }
}
