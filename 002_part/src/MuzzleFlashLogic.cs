/*
 * Spawns one muzzle-flash particle object at start and toggles its emission each frame. Emission
 * is on while the fire button is held and GunBase reports ammo above zero. The flash stays aimed
 * at the object named Reticule and placed at this object's position. The GunBase subweapon flag
 * switches the fire button from left to right mouse.
 */
using UnityEngine;

public class MuzzleFlashLogic : MonoBehaviour {
	public GameObject MuzzleFlash;
    private bool ShowFlash;
    private GameObject reticule;
    private GameObject curMuzzle;

	// Use this for initialization
	void Start () {
        reticule = GameObject.Find("Reticule");
        // The flash is instantiated once and reused without a parent, so Update copies this
        // object's position onto it by hand.
        curMuzzle = Instantiate(MuzzleFlash,gameObject.transform.position,gameObject.transform.rotation) as GameObject;
        curMuzzle.GetComponent<ParticleSystem>().enableEmission = false;
	}
	
	// Update is called once per frame
	void Update () {

        // This check runs before input is read, so a release or an empty magazine turns emission
        // off one frame later.
        if (ShowFlash)
        {
            //rotation
            curMuzzle.transform.LookAt(reticule.transform);
            //position
            curMuzzle.transform.position = gameObject.transform.position;
        }
        else
        {
            curMuzzle.GetComponent<ParticleSystem>().enableEmission = false;
        }


        


        if(gameObject.GetComponent<GunBase>().subweapon){
            if (Input.GetMouseButton(1))
            {
                if (gameObject.GetComponent<GunBase>())
                {

                    if (gameObject.GetComponent<GunBase>().ammo > 0)
                    {
                        ShowFlash = true;
                        curMuzzle.GetComponent<ParticleSystem>().enableEmission = true;
                    }
                    else
                    {
                        ShowFlash = false;

                    }
                }
            }
            else if (Input.GetMouseButtonUp(1))
            {
                ShowFlash = false;
            }
        }else{
            if (Input.GetMouseButton(0))
            {
                if (gameObject.GetComponent<GunBase>())
                {

                    if (gameObject.GetComponent<GunBase>().ammo > 0)
                    {
                        ShowFlash = true;
                        curMuzzle.GetComponent<ParticleSystem>().enableEmission = true;
                    }
                    else
                    {
                        ShowFlash = false;

                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                ShowFlash = false;
            }
        }

    }
}
