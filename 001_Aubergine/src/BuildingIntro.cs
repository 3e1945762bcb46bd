// this class controls how votive structures come out of the ground - need a
// component of this type on every structure at all times.  It is meant to be
// simple - just causes the object to animate upwards until it reaches a certain
// height, or downwards if necessary.

using UnityEngine;

public class BuildingIntro : MonoBehaviour 
{
	// one full second for the intro
	private const float introDuration = 1;
	
	// how about declaring a delegate for the "intro done" callback
	public delegate void BuildIntroDoneEventHandler ();
	public event BuildIntroDoneEventHandler BuildIntroDoneEvent;
	
	// how much time has elapsed since we started (full building intro
	// is 1 second).
	private float introTimer;
	
	// where we start from and end at.  We'll declare these as variables
	// so that we can modify later if necessary.

    private float timeUntilIntro = 0.1f;
	private float startY;
	private float finalY;
	
	// cache transform
	private Transform tRef;
	
	// the current animation state
	private AnimLogic anim;
	
	void Start () 
	{
		// Waits timeUntilIntro (0.1 s) before starting; the active state runs Scale, not Rise.
		anim = new AnimLogic(Wait);
		tRef = gameObject.transform;        
	}	
	
	void Update () 
	{
		float dt = Time.deltaTime;
		anim(dt);
	}

    void Wait(float dt)
	{
        timeUntilIntro -= dt;
         
        if (timeUntilIntro < 0)
        {
            // introTimer is not reset here, so any time added before this still counts toward the
            // one second.
            anim = new AnimLogic(Scale);
        }
    }

	/// <summary>
	/// Rise needs SetStartEnd called first; otherwise it lerps between zero and zero.
	/// </summary>
	void Rise (float dt)
	{
		// add onto introTimer, clamp to 1 max.
		introTimer += dt;
		if (introTimer > introDuration)
		{
			introTimer = introDuration;
		}
		
		// get a value that goes from 0 to 1 for 'introTimer'
		float interp = introTimer / introDuration;
		
		// linearly interplate between our start and final y positions using
		// current 'interp' value
		float thisY = Mathf.Lerp(startY, finalY, interp);
		
		// finally apply new y to transform
		Vector3 newPos = new Vector3(tRef.localPosition.x, thisY, tRef.localPosition.z);
		tRef.localPosition = newPos;
		
		// if we are done, no need to do intro any more
		if (introTimer == introDuration)
		{
			// THIS IS MAD IMPORTANT - do the done callback BEFORE deleting
			// this component!  maintaining order of execution!  Dispatch
			// event if anyone is listening.
			if (BuildIntroDoneEvent != null)
				BuildIntroDoneEvent();
				
			
				// Removes only this component; the building stays.
				Destroy(this);
		}
		
		
	}
	
	/// <summary>
	/// Grows from 0.01 rather than 0 to keep the transform from collapsing to a zero scale.
	/// </summary>
	void Scale (float dt)
	{
		// same deal with the scaling
		introTimer += dt;
		if (introTimer > introDuration)
		{
			introTimer = introDuration;
		}
		
		// get a value that goes from 0 to 1 for 'introTimer'
		float interp = introTimer / introDuration;
		
		// linearly interplate between a tiny and the full scale using
		// current 'interp' value
		float scale = Mathf.Lerp(0.01f, 1f, interp);
		
		// finally apply new scale to transform
		tRef.localScale = new Vector3(scale, scale, scale);
		
		// if we are done, no need to do intro any more
		if (introTimer == introDuration)
		{
			// THIS IS MAD IMPORTANT - do the done callback BEFORE deleting
			// this component!  maintaining order of execution!  Dispatch
			// event if anyone is listening.
			if (BuildIntroDoneEvent != null)
				BuildIntroDoneEvent();
				
			
				// With no subscribers the component still removes itself.
				Destroy(this);
		}		
	}
	
	public void SetStartEnd (float start, float end)
	{
		startY = start;
		finalY = end;
	}
	
//#########################################################################
#region sort of cutesy animation state stuff

	private delegate void AnimLogic(float dt);

	#endregion
}
