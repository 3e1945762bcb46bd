/*
 * Base for guns. Each frame it polls its owner's trigger state and calls the matching press, hold
 * and release hooks that subclasses implement. It also gives subclasses a helper that spawns
 * bullets linked back to this gun. owner is not serialized and is used in Update, so it has to be
 * assigned before the first frame.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GunBase : MonoBehaviour
{
    public int ammo;
    public GameObject bulletPrefab;
    [System.NonSerialized]
    public GunOwner owner;
    public float bulletLifetime;
    public float damage;
    public string gunName;
    public bool subweapon;

    [System.NonSerialized]
    public List<BulletBase> childBullets;

    private GameObject playa;

    protected abstract void OnHoldTrigger();
    protected abstract void OnPressTrigger();
    protected abstract void OnReleaseTrigger();

    void Awake()
    {
        playa = GameObject.FindWithTag("Player");
        childBullets = new List<BulletBase>();
    }

    protected GameObject InstantiateBullet()
    {
        playa.GetComponent<GUIPolish>().SendMessage("ShakeGuns");
        return InstantiateBullet(owner.GetPosition(), Quaternion.LookRotation(owner.GetAimVector()));
    }

    protected GameObject InstantiateBullet(Vector3 position, Quaternion rotation)
    {
        playa.GetComponent<GUIPolish>().SendMessage("ShakeGuns");
        GameObject temp = Instantiate(bulletPrefab, position, rotation) as GameObject;
        if (temp.GetComponent<BulletBase>())
        {
            temp.GetComponent<BulletBase>().parentGun = this;
        }
        // Bullets from guns held by objects tagged GunEnemy go on the EnemyBullets layer.
        if (owner.gameObject.tag == "GunEnemy")
        {
            temp.layer = LayerMask.NameToLayer("EnemyBullets");
        }
        return temp;
    }

    protected virtual void Update()
    {
        // The three checks are independent, so one frame can run several hooks, in press, hold,
        // release order.
        if (owner.IsTriggerPressed()) 
			OnPressTrigger();
        if (owner.IsTriggerHeld()) 
			OnHoldTrigger();
        if (owner.IsTriggerReleased()) 
			OnReleaseTrigger();
    }
}
