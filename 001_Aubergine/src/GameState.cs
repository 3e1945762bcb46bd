/*
 * Holds one global paused flag behind static methods that reach the most recently awakened
 * GameState. Pausing stops game time, lowers the listener volume and raises OnPause, and unpausing
 * reverses each of these steps.
 */
using UnityEngine;

public class GameState : MonoBehaviour 
{
	public delegate void PauseAction();
	public delegate void UnpauseAction();

	private bool paused;
	
	public float pauseVolumeMultiplier = 0.25f;
	
	public static event PauseAction OnPause;
	public static event UnpauseAction OnUnpause;
	
	public GameObject dieObject;

	private static GameState GameStateSingleton;
	
	void Awake()
	{
		GameStateSingleton = this;
	}
	
	public static float PauseVolumeMultiplier
	{
		// Reads as 1 when no GameState has awoken, so callers that scale volume by it leave sound
		// unchanged.
		get { return GameStateSingleton == null ? 1.0f : GameStateSingleton.pauseVolumeMultiplier; }
		set { GameStateSingleton.pauseVolumeMultiplier = value; }
	}
    
    public static void Die()
    {
        GameStateSingleton.dieObject.SetActive(true);
    }
	
	public static bool IsPaused()
	{
		return GameStateSingleton.paused;
	}
	
	public static void TogglePaused()
	{
		if (IsPaused())
			Unpause();
		else
			Pause();
	}
	
	public static void Pause()
	{
		if (!GameStateSingleton.paused)
		{
			GameStateSingleton.paused = true;
			Time.timeScale = 0;
			AudioListener.volume *= GameStateSingleton.pauseVolumeMultiplier;
			
			if (OnPause != null)
				OnPause();
		}
	}
	
	public static void Unpause()
	{
		if (GameStateSingleton.paused)
		{
			GameStateSingleton.paused = false;
			Time.timeScale = 1;
			// Dividing by the same field restores the earlier volume, e.g. 1.0 × 0.25 = 0.25 and
			// back to 1.0, provided the field is not changed while paused.
			AudioListener.volume /= GameStateSingleton.pauseVolumeMultiplier;
			
			if (OnUnpause != null)
				OnUnpause();
		}
	}
}
