/*
 * Moves a physics-driven player. While grounded, each FixedUpdate steers the Rigidbody toward the
 * input direction at the set speed and can launch a jump. Every step it also adds its own downward
 * force, because built-in gravity is turned off. Grounding is cleared each step and set again by
 * collision contact. HealthScript events on the same object give a short invulnerability window
 * after each hit and end the game at zero health.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
public class CustomCharacterController : MonoBehaviour
{

	private bool grounded = false;

	public float speed = 10.0f;
	public float gravity = 10.0f;
	public float maxVelocityChange = 10.0f;
    public GameObject drop;
	public bool canJump = true;
	public float jumpHeight = 2.0f;

	[System.NonSerialized]
	public bool paused = false;
    public AudioClip hitSound;

    float blinktimer = 0.4f;
    private bool startblinking;

    private float invulnTimer;
    private float invulnDuration = 1.0f;

    private float moveTimer = 0f;

	void Awake()
	{
        Camera.main.GetComponent<AudioListener>().enabled = false;
        GetComponent<AudioListener>().enabled = true;

		rigidbody.freezeRotation = true;
		rigidbody.useGravity = false;

        GetComponent<HealthScript>().ZeroHealthEvent += OnZeroHealth;
        GetComponent<HealthScript>().TakeDamageEvent += new HealthScript.TakeDamageEventHandler(InvulnCheck);
	}

    void Update()
    {
        invulnTimer += Time.deltaTime;
    }

    void Blink(float f)
    {
    }

    void InvulnCheck(float f)
    {
        // A hit inside the window is cancelled by healing the same amount back. The timer is not
        // reset, so the window still ends invulnDuration seconds after the hit that was accepted.
        if (invulnTimer < invulnDuration)
        {
            gameObject.GetComponent<HealthScript>().HealDamage(f);
            return;
        }
        AudioSource.PlayClipAtPoint(hitSound, transform.position);
        invulnTimer = 0;
    }

	void FixedUpdate()
	{
        if (startblinking)
        {
            blinktimer -= Time.deltaTime;
            if (blinktimer % 2.0f == 0)
            {
                gameObject.renderer.enabled = true;
            }
            else
            {
                gameObject.renderer.enabled = false;
            }

            if (blinktimer <= 0f)
            {
                blinktimer = 0.4f;
                gameObject.renderer.enabled = true;
                startblinking = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            GameState.Die();
        }

		if (grounded)
		{
			var inputVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

            if (inputVector.sqrMagnitude == 0)
                moveTimer -= Time.fixedDeltaTime;
            else
                moveTimer += Time.fixedDeltaTime;

            // moveTimer stays between zero and the trail's time, so the volume runs from 0 to 1.
            // With a trail time of 0.5 and 0.25 seconds of held input, the volume is 0.5.
            moveTimer = Mathf.Clamp(moveTimer, 0, GetComponent<TrailRenderer>().time);
            GetComponent<AudioSource>().volume = moveTimer / GetComponent<TrailRenderer>().time;

			inputVector = transform.TransformDirection(inputVector);
			inputVector *= speed;

			var velocity = rigidbody.velocity;
			// Only the missing part of the target velocity is added, capped per axis. With speed
			// 10, full right input and a current x velocity of -5, the change is 15, which is
			// clamped to 10.
			var velocityChange = (inputVector - velocity);
			velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
			velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
			velocityChange.y = 0;

			rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);

			if (canJump && Input.GetButton("Jump"))
				rigidbody.velocity = new Vector3(velocity.x, CalculateJumpVerticalSpeed(), velocity.z);
		}

		rigidbody.AddForce(new Vector3(0, -gravity * rigidbody.mass, 0));
		grounded = false;
	}

	void OnCollisionStay()
	{
		grounded = true;
	}

    void OnCollisionEnter(Collision collision)
    {
    }

	float CalculateJumpVerticalSpeed()
	{
		// This is the upward speed needed to rise jumpHeight against this gravity. With 2 and 10
		// it is sqrt(40), about 6.3.
		return Mathf.Sqrt(2 * jumpHeight * gravity);
	}

    private void OnZeroHealth()
    {
        GameState.Die();
    }

}
