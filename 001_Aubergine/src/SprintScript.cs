/*
 * Multiplies the sibling CustomCharacterController's speed by SprintMultiplier while Shift is
 * held, for at most SprintLength seconds. It then divides the speed back and blocks another sprint
 * for SprintCooldown seconds.
 */
using UnityEngine;

public class SprintScript : MonoBehaviour
{
	CustomCharacterController CCC;
	public float SprintMultiplier;
	public float SprintLength;
	public float SprintCooldown;
	bool Sprinting = false;
	float SprintTimer = 0;
	float SprintCD = 0;
		
	void Start () 
	{
		if(GetComponent<CustomCharacterController>() != null)
		{
			CCC = GetComponent<CustomCharacterController>();
		}
	}
	
	void Update () 
	{
		SprintTimer -= Time.deltaTime;
		SprintCD -= Time.deltaTime;
		
		// This is checked before the cooldown return so that a sprint can end during cooldown, and
		// the Sprinting flag keeps the speed from being divided twice.
		if(SprintTimer <= 0 || Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
		{
			if(Sprinting)
			{
				Debug.Log(Sprinting);
				Sprinting = false;
				CCC.speed /= SprintMultiplier;
				SprintCD = SprintCooldown;
			}
		}
			
		if(SprintCD > 0)
		{
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))			
		{
			if(!Sprinting)
			{
				Sprinting = true;
				SprintTimer = SprintLength;
				CCC.speed *= SprintMultiplier;
			}
		}	
	}
}
