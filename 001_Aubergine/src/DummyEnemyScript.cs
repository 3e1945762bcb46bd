/*
 * Handles an enemy's death and hit feedback from its HealthScript events. At zero health it
 * switches to a dissolve material and strips most components. Update then animates the dissolve
 * until deathTime passes and destroys the object.
 */
using UnityEngine;

public class DummyEnemyScript : MonoBehaviour 
{
    public AudioClip dieSound;
    [Range(0f, 1f)]
    public float dieVolume = 1.0f;

	// Use this for initialization
	void Start () {
        GetComponent<HealthScript>().ZeroHealthEvent += OnZeroHealth;
        GetComponent<HealthScript>().TakeDamageEvent += TakeDamage;
    }
	
	// Update is called once per frame
	void Update () {
	    if(dying)
		{
			deathTimer += Time.deltaTime;
			if(deathTimer > deathTime)
			{
				Destroy(gameObject);
				return;
			}
			block.Clear();
			// The elapsed time goes straight in as the dissolve factor, so with deathTime 1 the
			// factor climbs from 0 to about 1.
			block.AddFloat("_DissolveFactor", deathTimer);
			renderer.SetPropertyBlock(block);
		}
	}

    private float deathTimer = 0;
    private bool dying;
    public float deathTime = 1;
	public Material dissolveMaterial;
	MaterialPropertyBlock block;
    private void OnZeroHealth()
    {
        // Stops a second zero-health event from restarting the dissolve.
        if (dying)
            return;
        renderer.material = dissolveMaterial;
        block = new MaterialPropertyBlock();
		deathTimer = 0;
        dying = true;
        AudioSource.PlayClipAtPoint(dieSound, transform.position, dieVolume);
        var components = GetComponents(typeof(Component));
        foreach (var component in components)
        {
            if (component.GetType() != typeof(Transform) &&
                component.GetType() != typeof(MeshRenderer) &&
				component.GetType() != typeof(MeshFilter) &&
                component.GetType() != typeof(DummyEnemyScript) &&
                component.GetType() != typeof(AudioSource))
            {
                Destroy(component);
            }
        }
    }

    private void TakeDamage(float damage)
    {
        // Stopping first makes each hit replay the particle effect from its start.
        GetComponent<ParticleSystem>().Stop();
        GetComponent<ParticleSystem>().Play();
    }

}
