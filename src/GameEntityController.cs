/*
 * Links an entity's GameObject to its networked state. On Start it reads the PlayerObject on the
 * same object and takes its player controller. On the server, each physics step clamps the
 * Rigidbody2D speed and copies the result into the network entity.
 */
using UnityEngine;
using BraroTor;
using BraroTor.Networking;

public class GameEntityController : GameObjectController { 

	public NetworkEntity Entity {
		get { return m_playerObject.Entity; }
	}

	IPlayerController m_playerController;

	PlayerObject m_playerObject;

	public float MaxVelocity = 400;

	public IPlayerController Controller {
		get { return m_playerController; }
		set { m_playerController = value; }
	}

	/// <summary>
	/// Returns null here; SpaceFighterControls overrides it with its own body.
	/// </summary>
	public virtual  Rigidbody2D RigidBody {
		get { return null; }
	}
    
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
		m_playerObject = gameObject.GetComponent<PlayerObject> ();
		m_playerController = m_playerObject.PlayerController;

    }


    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

	}

	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();
		if (NetworkObject.IsServer) {
			handleVelocity ();
		}
	}

	private void handleVelocity() 
	{
		Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D> ();
		// A velocity of (300, 400) has magnitude 500 and becomes (240, 320) with MaxVelocity 400.
		rb.velocity = Vector2.ClampMagnitude (rb.velocity, MaxVelocity);
		Entity.Velocity = rb.velocity;
	}

    

}
