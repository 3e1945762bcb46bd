/*
 * Shows the player's health and held guns on two text meshes found by name, rewriting both every
 * frame from the HealthScript, PlayerWeapon and PlayerSubweapon components on the same object.
 */
using UnityEngine;


public class CurrentGunUI : MonoBehaviour {

    public TextMesh healthText;
    public TextMesh gunText;
	
	void Start () {
        healthText = GameObject.Find( "Health Text" ).GetComponent<TextMesh>();
        gunText = GameObject.Find( "Gun Text" ).GetComponent<TextMesh>();
        GameObject.Find( "Health Text" ).GetComponent<MeshRenderer>().enabled = true;
        GameObject.Find( "Gun Text" ).GetComponent<MeshRenderer>().enabled = true;
        // Calls ShowValues on every component of this object that defines it.
        SendMessage( "ShowValues" );
	}
	
	void Update () {
        if( healthText != null )
            healthText.text = "Health: " + GetComponent<HealthScript>().GetCurrentHealth() + "/" + GetComponent<HealthScript>().startingHealth;

        if( gunText != null ) {
	        // Builds "name ammo " for the main gun and then the subweapon, skipping either if none
	        // is held, so the text is empty when neither is held.
	        string t = string.Empty;
	        if( GetComponent<PlayerWeapon>().gun != null ) {
	            GunBase tempPW = GetComponent<PlayerWeapon>().gun.GetComponent<GunBase>();
	            t += tempPW.gunName + " " + tempPW.ammo + " ";
	        }
	        if( GetComponent<PlayerSubweapon>().gun != null ) {
	            GunBase tempPSW = GetComponent<PlayerSubweapon>().gun.GetComponent<GunBase>();
	            t += tempPSW.gunName + " " + tempPSW.ammo + " ";
	        }
	        gunText.text = t;
        }
    }
}
