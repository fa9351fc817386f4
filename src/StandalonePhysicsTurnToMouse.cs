/*
 * Turns a Rigidbody2D toward a target point with torque, the target following the mouse while
 * Mlook is held or after ToggleMlook switches it on. Update reads input and moves the target, and
 * FixedUpdate calls turnTowards and then recomputes m_torqueToStop, so each step brakes with the
 * value from the step before. turnTowards accelerates while the remaining angle is large and
 * brakes once it drops below an angle derived from the current spin.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody2D))]
public class StandalonePhysicsTurnToMouse : MonoBehaviour
{
    public float RotationTorque = 10f;
    public float MaxAngularVelocity = 50f;
    [Tooltip("If top view, forward is considered up; otherwise forward is right")]
    public bool TopView = false;
    private DynamicStringContainer m_status;
    private bool m_hasTarget = false;
    private Vector2 m_targetPoint;
    private Rigidbody2D m_rigidbody;

    private bool m_stop = false;
    private bool m_useMouseTarget = false;
    private float m_angle = 0f;
    private float m_torqueToStop = 0f;
    private float m_brakeStartAngle;
    private float m_direction;

    public DynamicStringContainer StatusBox
    {
        get 
        {
            if (m_status!=null)
            {
                return m_status;
            }
            else
            {
                return DynamicStringContainer.Dummy;
            }
            
        }
    }

    public Vector2 FaceDirection
    {
        get
        {
            return TopView ? transform.up : transform.right;
        }
    }

    public Vector2 MyPosition
    {
        get
        {
            return transform.position;
        }
    }

    public float Torque
    {
        get
        {
            return RotationTorque;
        }
    }

    public Vector2 MouseWorldPosition
    {
        get
        {
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            return point;
        }
    }

    public bool HasTarget
    {
        get
        {
            return m_hasTarget;
        }

        set
        {
            m_hasTarget = value;
        }
    }

    public Vector2 TargetDirection
    {
        get
        {
            return (m_targetPoint-MyPosition).normalized;
        }
    }

    public float GetTurnDirection( Vector2 origin, Vector2 target )
    {
        Vector2 first = origin;
        Vector2 second = target;
        
        // Equals first.x * second.y - first.y * second.x, the 2D cross product; origin (1, 0) and
        // target (0, 1) give 1, so positive means turning counterclockwise.
        float retVal = (-first.x*second.y + first.y*second.x)*-1;
        
        return retVal;
    }

    void Start ()
    {
        m_rigidbody = GetComponent<Rigidbody2D>();
        
        m_status = DynamicStringContainer.Find("StatusBox");
    }
    
        
    void Update ()
    {
        // Refreshed before the button checks, so following starts on the frame after Mlook goes
        // down.
        if (m_useMouseTarget)
        {
            m_targetPoint = MouseWorldPosition;
        }

        if (Input.GetButtonDown("Mlook"))
        {
            m_useMouseTarget = true;
            HasTarget = true;
        }

        if (Input.GetButtonUp("Mlook"))
        {
            m_useMouseTarget = false;
            HasTarget = false;
        }

        if (Input.GetButtonDown("ToggleMlook"))
        {
            m_useMouseTarget = !m_useMouseTarget;
            // Flips both flags together, so a press while Mlook is held turns following off.
            HasTarget = !HasTarget;
        }

        addStatusText();
    }

    void LateUpdate()
    {
        if (HasTarget)
        {
            Debug.DrawLine(MyPosition, m_targetPoint);   
        }
    }

    void FixedUpdate()
    {
        if (HasTarget)
        {
            turnTowards(TargetDirection);
        }
        
        if (m_stop)
        {
            stop();
            m_stop = false;
        }

        // Half the torque that would cancel the current spin, with opposite sign; angular velocity
        // 40 and inertia 2 give -40.
        m_torqueToStop = m_rigidbody.angularVelocity*m_rigidbody.inertia*-1f*0.5f;
    }

    /// <summary>
    /// With m_torqueToStop -40 and multiplier 0.4, -16 is clamped to -10 and, at a 0.02 s step,
    /// applied as a -0.2 impulse.
    /// </summary>
    void stop(float multiplier=1.0f)
    {
        // Capped at Torque in either direction.
        m_rigidbody.AddTorque(Mathf.Clamp(m_torqueToStop*multiplier, -Torque, Torque)*Time.fixedDeltaTime, ForceMode2D.Impulse);
    }

    void addStatusText()
    {
        if (m_status!=null)
        {
            StatusBox.AddParameter("Angular Velocity", m_rigidbody.angularVelocity);
            StatusBox.AddParameter("Inertia", m_rigidbody.inertia);
            StatusBox.AddParameter("Angle", m_angle);
            StatusBox.AddParameter("TorqueToStop", m_torqueToStop);
            StatusBox.AddParameter("Braking angle", m_brakeStartAngle);
            StatusBox.AddParameter("Direction", m_direction);

        }
    }

    void turnTowards(Vector2 targetDir)
    {

        m_angle = Vector2.Angle(FaceDirection, targetDir);
        
        // Faster spin brakes earlier; m_torqueToStop -40 and Torque 10 give 20 degrees.
        m_brakeStartAngle = Mathf.Abs(5*m_torqueToStop/Torque);

        if (GetTurnDirection(FaceDirection, targetDir) > 0f)
        {
            m_direction = 1f;
        }
        else if (GetTurnDirection(FaceDirection, targetDir) < 0f)
        {
            m_direction = -1f;
        }
        else
        {
            m_direction = 0f;
        }

        // Brakes only while spinning toward the target; spin away from it falls through to the
        // acceleration branch.
        if (m_angle <= m_brakeStartAngle && (Mathf.Sign(m_rigidbody.angularVelocity) == Mathf.Sign(m_direction)))
        {
            
            stop(0.4f);
        }
        else if (
            m_angle > m_brakeStartAngle &&
            (m_direction > 0f ? m_rigidbody.angularVelocity < MaxAngularVelocity*m_direction : m_rigidbody.angularVelocity > MaxAngularVelocity*m_direction) )
        {
            // Torque grows with the angle but is capped; 90 degrees and inertia 2 give min(4, 10)
            // = 4, signed by the turn direction.
            float torqueStrength = Mathf.Min(((m_angle/45f)*m_rigidbody.inertia), RotationTorque)*m_direction;
            m_rigidbody.AddTorque(torqueStrength);
        }
    }
}
