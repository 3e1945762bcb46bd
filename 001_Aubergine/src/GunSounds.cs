using UnityEngine;

/// <summary>
/// Sibling of a GunBase: the four messages OnPress, OnRelease and OnEmpty arrive by SendMessage
/// from the gun on the same object, so the method names must not change.
/// </summary>
public class GunSounds : MonoBehaviour {
	private GunOwner owner;
	public AudioSource onPress;
	public AudioSource onHold;
	public AudioSource onRelease;
	public AudioSource onEmpty;
	
	private AudioSource pressSound;
	private AudioSource holdSound;
	private AudioSource releaseSound;
	private AudioSource emptySound;

	public AudioSource PressSound { get { return pressSound; } }
	public AudioSource HoldSound { get { return holdSound; } }
	public AudioSource ReleaseSound { get { return releaseSound; } }
	public AudioSource EmptySound { get { return emptySound; } }

	// Use this for initialization
	void Start () {
		// Without a GunBase there is no owner to place the sounds at, so the component removes
		// itself.
		if (GetComponent<GunBase> () == null) {
			Destroy(this);
			return;
		}
		owner = GetComponent<GunBase> ().owner;

		pressSound = InstantiateSound(onPress);
		holdSound = InstantiateSound(onHold);
		releaseSound = InstantiateSound(onRelease);
		emptySound = InstantiateSound(onEmpty);
	}

	/// <summary>
	/// Instantiates a 3D sound as a child of this gun.
	/// </summary>
	/// <returns>The reference to the AudioSource.</returns>
	/// <param name="source">Source.</param>
	AudioSource InstantiateSound(AudioSource source) {
		if (source == null) {
			return null;
		}

		// Copies are placed at the owner's position and parented to the gun, so the prefab
		// AudioSources stay untouched and the sounds follow the gun.
		AudioSource result = Instantiate(source, owner.transform.position, owner.transform.rotation) as AudioSource;
		result.transform.parent = this.transform;
		return result;
	}

	/// <summary>
	/// Plays pressSound if pressSound != null.
	/// Plays holdSound delayed by pressSound length if pressSound != null && holdSound != null.
	/// Plays holdSound if pressSound == null.
	/// </summary>
	void OnPress() {
		if (pressSound != null) {
			pressSound.Play();
			if (holdSound != null) {
				// Hold starts when the press clip ends; a 0.3 s press clip delays hold by 0.3 s.
				holdSound.PlayDelayed(pressSound.clip.length);
			}
		} else if (holdSound != null) {
			holdSound.Play();
		}
	}

	/// <summary>
	/// Plays releaseSound and stops holdSound if it is looping and playing.
	/// </summary>
	void OnRelease() {
		// Only a looping sound keeps going after release; a one-shot hold or empty sound is left
		// to finish.
		if (holdSound != null && holdSound.loop && holdSound.isPlaying) {
			holdSound.Stop();
		}

		if (emptySound != null && emptySound.loop && emptySound.isPlaying) {
			emptySound.Stop();
		}

		if (releaseSound != null) {
			releaseSound.Play();
		}
	}

	/// <summary>
	/// Plays emptySound if emptySound != null.
	/// </summary>
	void OnEmpty() {
		if (emptySound != null) {
			emptySound.Play();
		}
	}

	/// <summary>
	/// Cleans up all the sounds we instantiated in the Start function.
	/// </summary>
	void OnDestroy() {
		// The copies are children of the gun, but they are removed here too, so the sounds go away
		// even when only this component is destroyed.
		if (pressSound != null) {
			Destroy (pressSound.gameObject);
		}

		if (holdSound != null) {
			Destroy (holdSound.gameObject);
		}

		if (releaseSound != null) {
			Destroy (releaseSound.gameObject);
		}

		if (emptySound != null) {
			Destroy (emptySound.gameObject);
		}
	}
}
