/*
 * Highlights a hovered object by pulsing its colour between defaultColor and tweenColor, showing
 * its first child while hovered, playing hover and click sounds and passing clicks on as an
 * OnClick message. The mouse callbacks set a hover flag; each frame Update reads it, advances a
 * timer and writes the colour through one property block to both renderers. Nothing changes while
 * an attached animation plays.
 */
using UnityEngine;

public class SelectScript : MonoBehaviour {
	public Color defaultColor = Color.white;
	public Color tweenColor = Color.white;
	
	public float animationTime = 1;
	 
	private Color currentColor;
	private MaterialPropertyBlock matBlock;
	
	private float mTimer = 0;
	private bool mMouseOver = false;
	
	private Renderer mSelectorObject;
	
	public AudioClip selectClip;
	public AudioClip clickClip;
	
	// Use this for initialization
	void Start () {
		matBlock = new MaterialPropertyBlock();
		
		if (transform.childCount > 0) {
			mSelectorObject = transform.GetChild (0).gameObject.renderer;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(animation != null && animation.isPlaying)
			return;
		
		if(!mMouseOver) {
			currentColor = defaultColor;
			
			if(mSelectorObject != null) {
				mSelectorObject.enabled = false;
			}
			mTimer = 0;
		}
		else {
			mTimer += Time.deltaTime;
			
			if(mSelectorObject != null) {
				mSelectorObject.enabled = true;
			}
			
			// Wraps the timer into one cycle: with animationTime 1, a timer of 1.3 becomes 0.3.
			while( mTimer >= animationTime ) {
				mTimer -= animationTime;
			}
			
			// In the first half the colour goes from default to tween, and in the second half it
			// goes back. With animationTime 1 and a timer of 0.75, the offset into the second half
			// is 0.25, which gives a lerp factor of 0.5, halfway back to default.
			bool second = mTimer > animationTime/2;
			
			if(!second) {
				currentColor = Color.Lerp(defaultColor, tweenColor, mTimer / (animationTime/2));
			}
			else {
				float normalizedTimer = mTimer - animationTime/2;
				currentColor = Color.Lerp(tweenColor, defaultColor, normalizedTimer / (animationTime/2));
			}
		}
		
		// The block is filled afresh each frame, so it holds one colour.
		matBlock.Clear();
		matBlock.AddColor ("_Color",currentColor);
		renderer.SetPropertyBlock (matBlock);
		
		if(mSelectorObject != null) {
			mSelectorObject.SetPropertyBlock (matBlock);
		}
	}
	
	void OnMouseOver() {
		// OnMouseOver fires on every hovered frame, so the flag limits the sound to the first
		// frame.
		if(!mMouseOver)
		{
			if(GetComponent<AudioSource>())
				GetComponent<AudioSource>().PlayOneShot(selectClip);
		}
		mMouseOver = true;
	}
	
	void OnMouseExit() {
		mMouseOver = false;
	}
	
	void OnMouseDown() {
		// Play a clicking sound
		if(GetComponent<AudioSource>())
			GetComponent<AudioSource>().PlayOneShot(clickClip);
		
		SendMessage("OnClick");
	}
}
