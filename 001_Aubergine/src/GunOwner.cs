using UnityEngine;

public abstract class GunOwner : MonoBehaviour
{
    /// <returns>The direction they are aiming down.</returns>
    public abstract Vector3 GetAimVector();

    /// <returns>The World Space Origin of the Gun's Projectiles.</returns>
    public abstract Vector3 GetPosition();

    /// <summary>
    /// Returns true consistently while the user is pressing the gun's trigger.
    /// </summary>
    public abstract bool IsTriggerHeld();

    /// <summary>
    /// Returns true if this frame's update is the first consecutive update that the user is pressing the gun's Trigger button.
    /// </summary>
    public abstract bool IsTriggerPressed();

    /// <summary>
    /// Returns true if this frame's update is the first consecutive update that the user isn't pressing the gun's Trigger button.
    /// </summary>
    public abstract bool IsTriggerReleased();

    public GameObject gun;

    /// <summary>
    /// Called by GunDrop on pickup with the drop's prefab, just before the drop is destroyed.
    /// </summary>
    public abstract void EquipWeapon(GameObject gun);
}
