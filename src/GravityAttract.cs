/*
 * Each physics step, pulls every rigidbody found within 1500 units on the masked layers toward
 * this object, using Gravity.Force, which is G·m1·m2/r² scaled by a multiplier of one million by
 * default.
 */
using UnityEngine;

public class GravityAttract : MonoBehaviour {

    public double Mass = 100000;
    public LayerMask mask;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
        // A zero-length cast along Vector2.zero acts as an overlap test of a 1500-unit circle.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position,1500,Vector2.zero,0,mask);                
        foreach (RaycastHit2D hit in hits)
        {            
            if (hit.collider.gameObject.GetHashCode() != gameObject.GetHashCode())
            {
                Rigidbody2D body = hit.collider.gameObject.GetComponent<Rigidbody2D>();
                if (body == null)
                {
                    body = hit.collider.GetComponentInParent<Rigidbody2D>();
                }

                // direction points from this object to the hit, so the force is negated at
                // AddForce to pull the body inward.
                Vector2 direction = hit.transform.position - transform.position;
                if (body != null)
                {
                    Vector2 gravity = (float)Gravity.Force(body.mass,Mass,direction.magnitude) * direction.normalized;
                    Debug.Log(gameObject.GetHashCode() + " Gravity of " + gravity + " applied to " + hit.collider.gameObject.GetHashCode());
                    if(gravity.magnitude>0)
                    {
                        Debug.DrawLine(body.transform.position + (Vector3)body.centerOfMass, body.transform.position - (Vector3)gravity);
                        body.AddForce(-gravity);
                    }
                }                
            }
        }
	}
}

public class Gravity
{
    private const double G = 6.673e-11;

    public static double Force(double mass1, double mass2, double distance,float multiplier=1000000)
    {
        // Example: masses 1 and 100000 at distance 10 give 6.673e-11 * 1000 * 1e6 = 0.06673.
        double force = G * (mass1 * mass2 / (distance * distance)) * multiplier;
        return force;
    }
}
