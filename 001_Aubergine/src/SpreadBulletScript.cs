/*
 * An instant hitscan beam drawn with a two-point LineRenderer. SetTarget must run before Start,
 * which raycasts from the gun to the target once, damaging and knocking back every enemy on the
 * line. Afterwards Update only animates the beam's alpha and start point over the bullet's
 * lifetime.
 */
using UnityEngine;

public class SpreadBulletScript : BulletBase
{
    [Range(0,1)]
    public float endFadeInTime = 0.2f;
    [Range(0,1)]
    public float startFadeOutTime = 0.7f;

    Color matColor;

	private Vector3 target;
    public float knockbackForce = 10f;
    
	private void Awake() {
		// Awake starts the beam fully transparent through a property block, so the shared
		// material's tint is read but never changed.
		GetComponent<LineRenderer>().SetVertexCount( 2 );

		matColor = GetComponent<LineRenderer>().sharedMaterial.GetColor("_TintColor");
        Color color = matColor;
        color.a = 0;

        MaterialPropertyBlock _propBlock = new MaterialPropertyBlock();
        _propBlock.AddColor("_TintColor", color);
        GetComponent<LineRenderer>().SetPropertyBlock(_propBlock);
    }

	public void SetTarget(Vector3 targetPos) {
		target = targetPos;
	}

	// Use this for initialization
	protected override void Start () {

        base.Start();
		GetComponent<LineRenderer>().SetPosition( 0, parentGun.transform.position);
		GetComponent<LineRenderer>().SetPosition( 1, parentGun.transform.position);

		// Only the "Enemies" layer is tested, limited to the gun-to-target distance, so nothing
		// beyond the target is hit.
		RaycastHit[] hits = Physics.RaycastAll( parentGun.transform.position, target - parentGun.transform.position, ( target - parentGun.transform.position ).magnitude, 1 << LayerMask.NameToLayer( "Enemies" ) );
		foreach( RaycastHit hit in hits ) {
			if( hit.collider.GetComponent<HealthScript>() != null )
				hit.collider.GetComponent<HealthScript>().TakeDamage( damage );
            // Every hit is pushed along the beam, including those without health; the damage check
            // does not guard this line.
            hit.collider.rigidbody.AddForce((target - parentGun.transform.position).normalized * knockbackForce);
		}

	}
	
	// Update is called once per frame
    public override void Update () {
		
        base.Update();

		Color color = matColor;
		float fade = 1.0f;
        // Fraction of lifetime elapsed, from 0 to 1, which picks the fade phase.
        float timerFraction = currentLifetime / lifetime;
        if (timerFraction < endFadeInTime )
        {
            // During fade-in, point 0 slides from the gun toward the target. Example: fraction 0.1
            // with endFadeInTime 0.2 gives fade 0.5, halfway along.
            fade = timerFraction / endFadeInTime;
            GetComponent<LineRenderer>().SetPosition(0, Vector3.Lerp(parentGun.transform.position, target, fade));
        }
        else if( timerFraction > startFadeOutTime ) {
			// Fade-out falls linearly from 1 to 0. Example: fraction 0.85 with startFadeOutTime
			// 0.7 gives 1 - 0.15/0.3 = 0.5.
			fade = 1f - ( timerFraction - startFadeOutTime ) / ( 1f - startFadeOutTime );
         
		}

        color.a *= fade;
        MaterialPropertyBlock _propBlock = new MaterialPropertyBlock();
        _propBlock.AddColor("_TintColor", color);
        GetComponent<LineRenderer>().SetPropertyBlock(_propBlock);
	}

	protected override void OnTravel(){}
	protected override void OnImpact(){}
}
