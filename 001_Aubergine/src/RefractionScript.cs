/*
 * A stationary-ish prism that splits other player bullets. It drifts along its flattened forward
 * and slows each frame. When a bullet tagged "PlayerBulletPrefab" enters it, that bullet is cloned
 * into a fan of copies and both the original and the prism are destroyed.
 */
using UnityEngine;

public class RefractionScript : BulletBase {
    public int NumberOfCopies;
    public float RefractionAngle;
    public float StartSpeed;

    // Use this for initialization
    void Start () {
        base.Start();
        // Drops the vertical part of forward so the prism moves only on the ground plane.
        Vector3 v = new Vector3(transform.forward.x, 0, transform.forward.z).normalized;
        rigidbody.velocity = v * StartSpeed;
	}
	
	// Update is called once per frame
    public override void	Update () {
        base.Update();
        // Keeps 98% of the velocity each frame, so the slowdown depends on frame rate.
        rigidbody.velocity = 0.98f*rigidbody.velocity;
    }

    void OnTriggerEnter(Collider collider) {
        GameObject other = collider.gameObject;
        // Only tagged player bullets split; prisms and lasers are excluded, so a copy entering
        // another prism is not split again.
        if (other.gameObject.tag != "PlayerBulletPrefab" ||
            other.gameObject.GetComponent<RefractionScript>() != null ||
            other.gameObject.GetComponent<LaserScript>() != null)
            return;

        print(other.name);
            // The fan starts at minus half the angle and steps by angle/NumberOfCopies. Example: 3
            // copies over 60 degrees gives -30, -10 and 10.
            float rotation = -RefractionAngle / 2;
            for (int i = 0; i < NumberOfCopies; i++)
            {
                //bullet, position, rotation
                GameObject newbullet = Instantiate(other, gameObject.transform.position, other.transform.rotation) as GameObject;
                newbullet.transform.Rotate(new Vector3(0, 1, 0), rotation);
                newbullet.GetComponent<BulletBase>().parentGun = other.GetComponent<BulletBase>().parentGun;
                newbullet.rigidbody.velocity = RotateVectorAroundY(newbullet.rigidbody.velocity, rotation);
                // Copies spawn at the prism's position but keep the original bullet's height.
                newbullet.transform.position = new Vector3(newbullet.transform.position.x,other.transform.position.y, newbullet.transform.position.z);
                rotation += RefractionAngle / NumberOfCopies;
                

            }
            Destroy(other);    
            Destroy(this.gameObject);
    }

    protected override void OnTravel() {
    }

    protected override void OnImpact() {
    }

    /// <summary>
    /// Rotates about Y in the same sense as Transform.Rotate, so velocity stays in line with the
    /// rotated copy. Example: (0,0,1) at 90 degrees becomes (1,0,0).
    /// </summary>
    Vector3 RotateVectorAroundY(Vector3 v, float ang)
    {
        float s = Mathf.Sin(ang * Mathf.Deg2Rad);
        float c = Mathf.Cos(ang * Mathf.Deg2Rad); 

        float newX =  c*v.x + s*v.z;
        float newZ =  c*v.z - s*v.x;

        v.x = newX;
        v.z = newZ;
        return v;
    }
}
