/*
 * Sets the linear drag of each rigidbody inside this object's trigger by depth: drag falls
 * linearly from OutAtmosphereDrag plus InAtmosphereDrag at minRadius to OutAtmosphereDrag at the
 * collider's edge, and returns to OutAtmosphereDrag on exit.
 */
using UnityEngine;

public class AtmosphereDrag : MonoBehaviour {

    public float OutAtmosphereDrag;
    public float InAtmosphereDrag = 0.5f;
    public float minRadius;
    private float m_maxRadius=1;

	// Use this for initialization
	void Start () {
        // Outer radius in world units, scaled by the x scale only.
        m_maxRadius = GetComponent<CircleCollider2D>().radius * gameObject.transform.localScale.x;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerStay2D(Collider2D other)
    {
        Rigidbody2D body = getRigidBody(other);
        if (body!=null)
        {
            body.drag = GetDrag(other.transform.position);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Rigidbody2D body = getRigidBody(other);
        if (body!=null)
        {
            body.drag = OutAtmosphereDrag;
        }
    }

    private Rigidbody2D getRigidBody(Collider2D coll)
    {
        Rigidbody2D target = coll.GetComponentInParent<Rigidbody2D>();
        if(target == null)
        {
            target = coll.GetComponentInChildren<Rigidbody2D>();
            if(target == null)
            {
                Debug.Log("No Rigidbody on found on object");
                return null;
            }
        }
        return target;
    }

    private float GetDrag(Vector3 targetposition)
    {
        float distance = Mathf.Max((targetposition - gameObject.transform.position).magnitude, minRadius);
        // Distance is clamped at minRadius, so the factor never exceeds 1; with minRadius 2,
        // radius 10 and distance 6, factor is 1 - 4/8 = 0.5, giving 0.5 * InAtmosphereDrag +
        // OutAtmosphereDrag.
        float targetDrag = (1.0f - ((distance - minRadius) / (m_maxRadius - minRadius))) * InAtmosphereDrag + OutAtmosphereDrag;
        return targetDrag;
    }
}
