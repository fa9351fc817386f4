/*
 * Server-side mouse-look steering for an entity's Rigidbody2D. ServerUpdate turns mouse look on
 * from a held Mlook axis or a latched toggle and reads the player's mouse position as the target.
 * ServerFixedUpdate then torques the facing direction toward it, braking near the target. It
 * stores a braking torque, half the angular momentum reversed, for use in the next step.
 */
using UnityEngine;
using BraroTor;
using BraroTor.Networking;


[RequireComponent(typeof(GameEntityController))]
public class PhysicsRotateTowards :  ControllerAddon{

	[Tooltip("If top view, forward is considered up; otherwise forward is right")]
	public bool TopView;
	
	public float RotationTorque = 10f;

	public float MaxAngularVelocity = 50;

	private bool m_hasTarget = false;

	private Vector2 m_targetPoint;

	private bool m_useMouseTarget;

	private bool m_toggledMlook;
	private bool m_toggleMlookHeld;

	private float m_angle;
	private float m_torqueToStop;

	float m_brakeStartAngle;

	float m_direction;

	public Vector2 FaceDirection {
		get { return TopView?transform.up:transform.right; }
	}

	public Vector2 MyPosition {
		get { return transform.position; }
	}

	public float Torque {
		get { return RotationTorque; }
	}

	public Vector2 MouseWorldPosition {
		get {
			Vector3 globalMousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			
			return globalMousePos;		
		}
	}

	#region ForceFeedBack

	public bool HasTarget {
		get { return m_hasTarget; }
		set{ m_hasTarget = value;}
	}

	public Vector2 TargetDirection {
		get { return (m_targetPoint - MyPosition).normalized; }
	}

	#endregion

	protected override void Start() {
	}

	// Update is called once per frame
	protected override void Update() {
	}
	
	
	
	protected override void LateUpdate() {}

	protected override void FixedUpdate() {	
	}


	public override void ServerUpdate (GameEntityController controller)
	{
		base.ServerUpdate (controller);

		Debug.Log ("PhysicsRotateTowards here updating on server!");

		if (m_useMouseTarget) {
			m_targetPoint = controller.Controller.GetMousePosition ();
		}
		if (controller.Controller.GetAxis (AxisCode.Mlook) > 0 || m_toggledMlook) {

			Debug.Log ("mouse look activated");

			m_useMouseTarget = true;
			HasTarget = true;
		} else {
			m_useMouseTarget = false;
			HasTarget = false;
		}
                
		// The toggle is the player's own input; a press turns mouse look on until the next press.
		bool toggleMlook = controller.Controller.GetAxis (AxisCode.ToggleMlook) > 0;
		// Edge detection: the latch flips only on the update where the axis goes from released to
		// pressed, so holding it flips once.
		if (toggleMlook && !m_toggleMlookHeld) {
			m_toggledMlook = !m_toggledMlook;
		}
		m_toggleMlookHeld = toggleMlook;
	}

	//Physics
	public override void ServerFixedUpdate (GameEntityController controller)
	{
		base.ServerFixedUpdate (controller);
		if (HasTarget) {
			turnTowards (controller, TargetDirection);
		}
		// Angular velocity 20 with inertia 2 gives 20 × 2 × -1 × 0.5 = -20.
		m_torqueToStop = controller.RigidBody.angularVelocity * controller.RigidBody.inertia * -1 * 0.5f;
	}

	public override void ServerLateUpdate (GameEntityController controller)
	{
		base.ServerLateUpdate (controller);
	}


	/// <summary>
	/// turnTowards passes 0.4, so each step removes only part of the spin.
	/// </summary>
	void stop(GameEntityController controller, float multiplier = 1)
	{
			// The braking impulse is capped at Torque either way and scaled by the fixed step.
			controller.RigidBody.AddTorque (Mathf.Clamp (m_torqueToStop * multiplier, -Torque, Torque) * Time.fixedDeltaTime, ForceMode2D.Impulse);
	}

	void turnTowards(GameEntityController controller, Vector2 targetDir) 
	{
		m_angle = Vector2.Angle (FaceDirection, targetDir);
		// The braking window in degrees grows with spin: a stopping torque of -20 with Torque 10
		// gives |5 × -20 / 10| = 10 degrees.
		m_brakeStartAngle = Mathf.Abs (5 * m_torqueToStop / Torque);

		if (GetTurnDirection(FaceDirection, targetDir) > 0)
		{ m_direction = 1f; }
		else if (GetTurnDirection(FaceDirection, targetDir) < 0)
		{ m_direction =  -1f; }
		else
		{ m_direction = 0f; }
		
		// Inside the window, and already spinning toward the target, it brakes; outside it, it
		// accelerates only while the spin toward the target is below MaxAngularVelocity.
		if (m_angle <= m_brakeStartAngle 
		    && Mathf.Sign(controller.RigidBody.angularVelocity) == Mathf.Sign(m_direction))
		{
			stop (controller, 0.4f);
		} else if (m_angle > m_brakeStartAngle && 
		           (m_direction > 0? 
		           controller.RigidBody.angularVelocity < MaxAngularVelocity * m_direction:
		           controller.RigidBody.angularVelocity > MaxAngularVelocity * m_direction))
		{
			// Torque grows by one inertia unit per 45 degrees and is capped at RotationTorque: 90
			// degrees with inertia 2 gives min(4, 10) = 4.
			float torque = Mathf.Min (Mathf.Pow(m_angle/45, 1) * controller.RigidBody.inertia, RotationTorque) 		
				* m_direction;

			controller.RigidBody.AddTorque (torque);
		}
	}

	/// <summary>
	/// Returns the 2D cross product of origin and target, positive for a counter-clockwise turn:
	/// origin (0,1) and target (1,0) give -1, a clockwise turn.
	/// </summary>
	public
	float GetTurnDirection (Vector2 origin, Vector2 target)
	{
		Vector2 perp = origin;
		Vector2 other = target;
		
		float direction = (-perp.x * other.y + perp.y * other.x) * -1;
		return direction;
	}
}
