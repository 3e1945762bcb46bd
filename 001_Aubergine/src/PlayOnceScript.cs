using UnityEngine;

/// <summary>
/// Guarantees GetComponent&lt;Animation&gt;() below finds a component.
/// </summary>
[RequireComponent(typeof(Animation))]
public class PlayOnceScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Animation animation = GetComponent<Animation>();
		// Set before Play so that the first run already stops at the end.
		animation.wrapMode = WrapMode.Once;
		animation.Play();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
