using UnityEngine;
using BraroTor.Networking;

public class MissileExpire : ILifetimeWatcher
{
    private MissileObject m_missile;
    private float m_radius;

    public MissileExpire(MissileObject missile, float radius = 30f)
    {
        m_missile = missile;
        m_radius = radius;
    }

    public void Expire(GameObject gObject)
    {
        // Mutates the sender's DamageInfo in place if DamageInfo is a class; SenderId credits the
        // missile's owner.
        DamageInfo expireDmg = m_missile.GetComponent<DamageSender>().Damage;
        expireDmg.SenderId = m_missile.NetworkProjectile.OwnerId;
        DamageSender.SendRadiusDamage(m_missile.gameObject, expireDmg, m_radius);
        // The network destroy is what removes the missile on all peers; the local object is not
        // destroyed here.
        NetworkObject.Destroy(m_missile.NetworkProjectile);
    }
}

public class MissileObject : ProjectileObject
{
    public ParticleSystem EngineGlow;
    public ParticleSystem EngineTrail;

	public float FuelTime = 5;			// # Seconds of fuel (translates into time of acceleration)
    public float Acceleration = 10;	    // Acceleration in m/s, when fuelled
    [Tooltip("Explosion damage radius in Unity units")]
    public float Radius = 5;             // Explosion damage radius in xy world units	
    [Tooltip("Explosion magnitude; affects particle count and emitter size")]
    public float Magnitude = 1;			// Explosion magnitude, affects particle count and emitter size
    public Vector2 velocity;
	
	/// <summary>
	/// Reading this consumes fuel each time, so it must be read exactly once per ServerUpdate.
	/// </summary>
	public bool HasFuel { 
		get {
			FuelTime -= Time.deltaTime;
			if( FuelTime > 0 ) 
                return true;
			return false;
		}
	}

    protected override void Start()
    {
        base.Start();
        
        if (NetworkProjectile != null && NetworkProjectile.OwnerObject != null)
        {
            SetTrailColor(((NetworkEntity)NetworkProjectile.OwnerObject).EntityColor);
        }
        else
        {
            UnityEngine.Debug.Log("No NetworkProjectile or its OwnerObject");
        }

        if(NetworkObject.IsServer)
        {
            GetComponent<Destructible>().OnDestroyedByDamageEvent += OnDestroyedByDamage;
        }
    }

    public override void ClientUpdate()
    {
        base.ClientUpdate();

        // Clients learn engine shutdown only through the replicated EngineOn flag.
        if (!((MissileProjectile)(this.NetworkProjectile)).EngineOn && this.EngineGlow.isPlaying)
        {
            this.EngineGlow.Stop();
        }
    }

    void OnDestroyedByDamage(Destructible sender)
    {
        UnityEngine.Debug.Log("MissileDestroyedByDamage");
        // Routes damage destruction through the lifetime watcher, so a shot-down missile still
        // explodes and deals radius damage.
        GetComponent<LifeExistance>().Expire();
    }

	public override void ServerUpdate()
	{
        Rigidbody2D rbody = gameObject.GetComponent<Rigidbody2D>();

        // Change trajectory with fuel force if any
        if (HasFuel)
        { 
            // Scaled by deltaTime and applied every frame, so the total push depends only on
            // FuelTime, not frame rate.
            rbody.AddRelativeForce(Vector2.right * Acceleration * Time.deltaTime);
        }
        else if (((MissileProjectile)(this.NetworkProjectile)).EngineOn)
        {
            ((MissileProjectile)(this.NetworkProjectile)).EngineOn = false;
        }

        velocity = rbody.velocity;

        base.ServerUpdate();
	}

    public static MissileObject SpawnMissile(GameObject prefab, Vector2 position, float rotation, float muzzleVelocity, Vector2 parentVelocity)
    {
        // Spawn a missile at position, set basic orientation, calculate forward speed and add it to the velocities of the parent
        GameObject gObject = ProjectileObject.SpawnProjectile(ProjectileType.Missile, position, prefab);
        MissileObject missile = gObject.GetComponent<MissileObject>();

        // Calculate missile orientation and set
        gObject.transform.position = position;
        Vector3 e = gObject.transform.rotation.eulerAngles;
        e.z = rotation;
        gObject.transform.eulerAngles = e;

        // Just shoot - Calculate the forward speed initial velocity and set
        Vector2 v = (Vector2)gObject.transform.right * muzzleVelocity + parentVelocity;

        gObject.GetComponent<Rigidbody2D>().velocity = v;
        missile.NetworkProjectile.Position = position;
        missile.NetworkProjectile.Velocity = v;
        missile.NetworkProjectile.Rotation = rotation;
        ((MissileProjectile)(missile.NetworkProjectile)).EngineOn = true;

        // Uses the Radius field, overriding MissileExpire's default of 30.
        gObject.GetComponent<LifeExistance>().InstallLifeWatcher(new MissileExpire(missile, missile.Radius));

        return missile;
    }

    protected override void onAfterDestroyed()
    {
        base.onAfterDestroyed();

        // Set up a particle explosion effect
        SpecialEffects.CreateExplosion(transform.position, Magnitude);
    }

    /// <summary>
    /// Color the missile's trail in desired color
    /// </summary>
    /// <param name="color">Color to color the missile trail with</param>
    public void SetTrailColor(Color color)
    {
        if (EngineTrail == null)
        {
            EngineTrail = this.gameObject.GetComponentInChildren<ParticleSystem>();
        }
        if (EngineTrail != null)
        {
            // Uses the legacy startColor property, which colours only newly emitted particles.
            EngineTrail.startColor = color;
        }
    }
}
