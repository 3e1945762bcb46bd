/*
 * An expanding ring that stuns enemies. Start creates a wave record centered on the spawn point
 * and registers it with a ShockwaveScript on the main camera, adding that component with the given
 * material if it is missing. Update grows the radius at waveSpeed. FixedUpdate stuns enemies
 * inside the ring's band. OnDestroy unregisters the wave, and the last wave removes the camera
 * component.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShockWaveBulletScript : BulletBase
{

	public float StunDuration = 1f;
	public float waveSpeed = 5.0f;
    public float waveWidth = 2f;

    public Material shockwaveMaterial;
    private GameObject cam;
	private int enemyMask;

	ShockwaveScript.Shockwave wave;

	protected override void Start() {
		base.Start();

		enemyMask = 1 << LayerMask.NameToLayer( "Enemies" );

		cam = Camera.main.gameObject;
		wave = new ShockwaveScript.Shockwave();
		wave.radius = 0;
		wave.width = waveWidth;
		wave.center = transform.position;

		// Only the first wave supplies the material; later waves share the existing component.
		if( cam.GetComponent<ShockwaveScript>() == null )
			cam.AddComponent<ShockwaveScript>().postShader = shockwaveMaterial;
		cam.GetComponent<ShockwaveScript>().AddWave( wave );
	}

    public override void Update()
    {
		base.Update();

		// Radius grows linearly, e.g. 5 units per second at the default speed.
		wave.radius += Time.deltaTime * waveSpeed;

    }

	protected override void OnDestroy() {
		base.OnDestroy();
		if( cam ) {
			cam.GetComponent<ShockwaveScript>().RemoveWave( wave );
			if( cam.GetComponent<ShockwaveScript>().waves.Count == 0 ) {
				// The last wave to go removes the shared effect at once, so a wave fired next
				// makes a new one rather than joining the one being removed.
				DestroyImmediate( cam.GetComponent<ShockwaveScript>() );
			}
		}
	}

	void FixedUpdate() {
		// The band is the difference of two spheres: enemies within radius+width but not within
		// radius-width. Example: radius 3 and width 2 cover distances from 1 to 5.
		var hitEnemies = Physics.OverlapSphere(transform.position, wave.radius + waveWidth, enemyMask);
        var hitForZero = Physics.OverlapSphere(transform.position, wave.radius - waveWidth, enemyMask);

        var fixedHE = hitEnemies.ToList().OfType<Collider>().ToList();
        var fixedHFZ = hitForZero.ToList().OfType<Collider>().ToList();

        List<Collider> finalList = fixedHE.Except(fixedHFZ).ToList();

		foreach( Collider enemy in finalList ) {
			CollisionEffect( enemy.gameObject );
		}


	}
	public void CollisionEffect(GameObject enemy)
    {
		// Enemies already stunned are skipped so their timer is not restarted. Once the stun runs
		// out, an enemy still in the band is stunned again.
		if( !enemy.GetComponent<EnemyMoveScript>() || enemy.GetComponent<EnemyMoveScript>().StunTimer > 0f )
            return;

        enemy.GetComponent<EnemyMoveScript>().StunTimer = StunDuration;
    }

	protected override void OnTravel() {}
	protected override void OnImpact() {}
}
