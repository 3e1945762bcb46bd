/*
 * A gun pickup that fades in, falls, settles and expires. Start hides it and sets full extrusion.
 * Update blends alpha and extrusion toward their formed values over formTime, turns on gravity
 * after FallTime and destroys the drop after ten seconds. Touching any GunOwner equips the held
 * gun prefab.
 */
using UnityEngine;

public class GunDrop : MonoBehaviour 
{
    public GameObject gun;

    private float currentTime;
    private Vector3 Angle = new Vector3(0, 0, 0);
    private float LifeTime = 10f;
    public float FallTime = 0.3f;
    private float FallTimer;
    public float formTime = 2f;
    public float maxExtrusion = 500f;
    public float maxAlpha = 0.3f;

    // Use this for initialization
    void Start () 
    {
        rigidbody.useGravity = false;
        Color hue = renderer.material.color;
        hue.a = 0f;
        renderer.material.color = hue;
        renderer.material.SetFloat("_Extrusion", maxExtrusion);
    }
	
	// Update is called once per frame
	void Update () 
    {
        currentTime = currentTime + Time.deltaTime;
        if (currentTime > LifeTime)
        {
            Destroy(gameObject);
        }

        // With formTime 2, at one second formPercent is 0.5. That gives alpha 0.15 at maxAlpha 0.3
        // and extrusion 250 at maxExtrusion 500. After two seconds both stay at their final
        // values.
        float formPercent = Mathf.Min(1f,currentTime / formTime);
        Color col = renderer.material.color;
        col.a = formPercent * maxAlpha;
        renderer.material.color = col;
        renderer.material.SetFloat("_Extrusion", (1f - formPercent) * maxExtrusion);

        if (currentTime > formTime)
        {
            transform.Rotate(Angle * Time.deltaTime);
        }

        // Once it has fallen and stops below y=5 the rigidbody is removed to freeze it in place,
        // and the gravity step below then stops.
        if (rigidbody != null && rigidbody.useGravity && rigidbody.velocity == Vector3.zero)
        {
            if (this.transform.position.y < 5)
            {
                Destroy(GetComponent<Rigidbody>());
            }
        }

        FallTimer += Time.deltaTime;
        if (rigidbody != null)
        {
            if (!gameObject.rigidbody.useGravity)
            {
                // Gravity is held off for FallTime seconds after spawning, so the drop hangs
                // briefly before it falls.
                if (FallTimer > FallTime)
                    gameObject.rigidbody.useGravity = true;
            }
        }
    }


    void OnCollisionEnter(Collision collision)
    {
        ObjectCollide(collision.contacts[0].otherCollider.gameObject);
    }

    void OnTriggerEnter(Collider collision)
    {
        ObjectCollide(collision.gameObject);
    }

    private void ObjectCollide(GameObject target)
    {
        if (target.GetComponent<GunOwner>() != null)
        {
            target.GetComponent<GunOwner>().EquipWeapon(gun);
            // Destroy takes effect at the end of the frame, so the SendMessage after it still
            // runs.
            Destroy(gameObject);
            target.GetComponent<GUIPolish>().SendMessage("SwitchedGuns");
        }
    }
}
