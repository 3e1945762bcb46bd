/*
 * Plays an explosion movie over the scene and carries it into the title scene. It waits until the
 * black plane's color alpha reaches zero. The next key press then starts the movie and its sound
 * and fades the black plane in. At 35% of the movie's duration it loads "TitleScene". The object
 * survives the load, reattaches to the camera on the next frame, and destroys itself after the
 * movie ends.
 */
using UnityEngine;

public class ExplosionMovie : MonoBehaviour {

	public GameObject blackPlane;
	public AudioSource poeticMusic;
	bool exploding = false;
	float changeTimer = 0f;
	float fadeTime = 0f;
	bool primed = false;
	bool changing = false;
	bool changed = false;
	Vector3 localPos;
	Quaternion localRot;

	void Awake () {
		
	}

	void Start () {
		// Kept across the scene load so the movie can keep playing in TitleScene.
		DontDestroyOnLoad(gameObject);
		Vector3 scale = transform.localScale;
		// Scales the quad to the texture's aspect ratio and doubles it; the black plane is widened
		// to match the camera aspect.
		scale.x = (float)renderer.material.mainTexture.width / 
					(float)renderer.material.mainTexture.height;
		transform.localScale = scale*2;
		scale = blackPlane.transform.localScale;
		scale.x = Camera.main.aspect;
		blackPlane.transform.localScale = scale;
		renderer.enabled = false;
		((MovieTexture)renderer.material.mainTexture).Stop();
	}

	void Update () {
		if(!primed) {
			// Input is ignored until the black plane's alpha is exactly 0.
			if(blackPlane.GetComponent<AnimateColorScript>().color.a == 0f) {
				primed = true;
			}
			return;
		}

		if(Input.anyKeyDown && !exploding && !blackPlane.animation.isPlaying) {
			((MovieTexture)renderer.material.mainTexture).Stop();
			renderer.enabled = true;
			((MovieTexture)renderer.material.mainTexture).Play();
			renderer.enabled = true;
			exploding = true;
			// With alpha = changeTimer / fadeTime, the black plane becomes fully opaque after a
			// quarter of the movie.
			fadeTime = ((MovieTexture)renderer.material.mainTexture).duration / 4;
			poeticMusic.Stop();
			GetComponent<AudioSource>().Play();
			blackPlane.animation.Stop();
			// Removes the plane's Animation so it stops driving the color while the fade below
			// sets alpha.
			Destroy(blackPlane.GetComponent<Animation>());
		}
		
		if(exploding) {
			changeTimer += Time.deltaTime;
			// Runs on the frame after the level load: it reparents to the current main camera
			// using the local pose saved before the load.
			if(changing) {
				transform.parent = Camera.main.transform;
				transform.localPosition = localPos;
				transform.localRotation = localRot;
				changed = true;
				changing = false;
				((MovieTexture)renderer.material.mainTexture).Play();
			}
			if(!changed && !changing) {
				Color color = blackPlane.renderer.material.color;
				color.a = changeTimer / fadeTime;
				blackPlane.GetComponent<AnimateColorScript>().color = color;
				if(changeTimer > ((MovieTexture)renderer.material.mainTexture).duration*0.35f) {
					changing = true;
					Application.LoadLevel("TitleScene");
					// The local pose is saved and the object unparented so it isn't destroyed with
					// the old camera.
					localPos = transform.localPosition;
					localRot = transform.localRotation;
					transform.parent = null;
				}
			}
			// Stops the sound and removes this object half a second after the movie's duration.
			if(changed && changeTimer > ((MovieTexture)renderer.material.mainTexture).duration+.5f) {
				GetComponent<AudioSource>().Stop();
				Destroy(gameObject);
			}
		}
	}
}
