/*
 * Server-side flight control for a fighter. Each frame it runs every ControllerAddon on itself and
 * its children. It turns the vertical axis into thrust along the ship's up axis and the horizontal
 * axis into torque, then writes position and rotation to the network entity. Each physics step it
 * runs the addons' fixed update.
 */
using UnityEngine;
using System.Collections.Generic;
using BraroTor;
using BraroTor.Networking;

[RequireComponent (typeof(Rigidbody2D))]
public class SpaceFighterControls : GameEntityController {

	Rigidbody2D m_rigidbody;

	public override Rigidbody2D RigidBody {
		get {
			return m_rigidbody;
		}
	}

	List<ControllerAddon> m_addonList = new List<ControllerAddon> ();

	public float Acceleration = 10;
	public float Deceleration = 5;
	public float Rotation = 10;
	private float m_moveVector = 0f;
	private float m_rotation = 0f;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
        m_rigidbody = GetComponent<Rigidbody2D>();
	   
		m_addonList.AddRange (GetComponentsInChildren<ControllerAddon> ());
		
	}


	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();

		if(Controller != null && NetworkObject.IsServer) {
			foreach (ControllerAddon addon in m_addonList) {
				addon.ServerUpdate (this);
			}

			m_moveVector = Controller.GetAxis(AxisCode.Vertical0);		
			
			// Reverse uses Deceleration and forward uses Acceleration, so with the defaults axis
			// -1 gives -5 and axis 1 gives 10.
			if (m_moveVector < 0)
			{ m_moveVector *= Deceleration; }
			else
			{ m_moveVector *= Acceleration; }
			
			//Apply rotation
			m_rotation = Controller.GetAxis(AxisCode.Horizontal0) * Rotation;
			// The horizontal torque below is negated, so positive input turns the ship clockwise.
			m_rigidbody.AddRelativeForce(Vector2.up * m_moveVector * Time.deltaTime);
			//torque
			m_rigidbody.AddTorque(-m_rotation*Time.deltaTime);

			Entity.Position = gameObject.transform.position;
			Entity.Rotation = gameObject.transform.eulerAngles.z;
		}
		
	}


	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();
		if (Controller != null && NetworkObject.IsServer) {
			foreach (ControllerAddon addon in m_addonList) {
				addon.ServerFixedUpdate (this);
			}		
		}
	}

	
	
	

    
  


}
