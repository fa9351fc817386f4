using UnityEngine;
using BraroTor.Networking;

/// <summary>
/// Base class for making projectiles
/// </summary>
public class ProjectileObject : NetworkGameObject
{
    private static bool m_init = false;
    private float LerpMultiplier = 5f;

    public ProjectileObject () 
    {
    }

    /// <summary>
    /// Subscribe to the network events
    /// </summary>
    public static void Init ()
    {
        if (!m_init ) {
            m_init = true;
            BraroTor.Networking.NetworkObject.OnDestroyedEvent += OnNetworkProjectileDestroyed;
            BraroTor.Networking.NetworkObject.OnTypeDiscoveredEvent += OnNetworkProjectileDiscovered;
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start ()
    {
    }

    #region Networking
    public NetworkProjectile NetworkProjectile
    {
        get {
            return GetNetworkObject<NetworkProjectile> ();
        }
    }

    public int OwnerId {
        get {
            return NetworkProjectile.OwnerId;
        }
        // The DamageSender owner is kept in step with the network owner so hits are credited to
        // the shooter.
        set {
            NetworkProjectile.OwnerId = value;
            DamageSender sender = this.GetRelativeComponent<DamageSender> ();
            if (sender != null) {
                sender.OwnerId = value;
            }
        }
    }

    /// <summary>
    /// Spawns a projectile with the specified projectile type, position, rotation and prefab.
    /// </summary>
    /// <param name="pType">P type.</param>
    /// <param name="position">Position.</param>
    /// <param name="prefab">Prefab.</param>
    public static GameObject SpawnProjectile (ProjectileType pType, Vector2 position, GameObject prefab)
    {
        ProjectileObject pObject;
        // Every type other than Slug is spawned as a missile.
        if (pType == ProjectileType.Slug) {
            pObject = NetworkGameObject.SpawnObject<SlugObject> (prefab, position);
            pObject.NObject = new SlugProjectile ();
        } else {
            pObject = NetworkGameObject.SpawnObject<MissileObject> (prefab, position);
            pObject.NObject = new MissileProjectile ();
        }

        return pObject.gameObject;
    }

    /// <summary>
    /// Spawns a projectile given an NetworkProjectile object
    /// </summary>
    /// <returns>The projectile.</returns>
    /// <param name="nP">N p.</param>
    public static GameObject SpawnProjectile ( NetworkProjectile nP, GameObject prefab ) 
    {
        ProjectileObject pObject ;
        if (nP.ProjectileType == ProjectileType.Slug) {
            // The slug spawns without a position; it gets the networked one below.
            pObject = NetworkGameObject.SpawnObject<SlugObject> ( prefab);
            pObject.NObject = new SlugProjectile (nP.ObjectId);
        } else {
            pObject= NetworkGameObject.SpawnObject<MissileObject> (prefab, nP.Position);
            pObject.NObject = new MissileProjectile (nP.ObjectId);
        }

        pObject.gameObject.transform.position = pObject.NetworkProjectile.Position;


        //If the client we don't want it to move on its own
        if (!NetworkObject.IsServer) {
            // The prefab must carry a Rigidbody2D, since this reads it without a null check.
            Rigidbody2D rb2d = pObject.gameObject.GetComponent<Rigidbody2D> ();
            rb2d.isKinematic = true;
        }

        return pObject.gameObject;
    }

    public static void OnNetworkProjectileDestroyed( NetworkObject nObject )
    {
        if (nObject.ThatIsType == SyncThatIsType.Projectile) {
            ProjectileObject pObject = NetworkGameObject.FindSpawnedObject<ProjectileObject> (nObject.ObjectId);
            if (pObject != null) {
                GameObject.Destroy (pObject.gameObject);
                // Destroy takes effect at the end of the frame, so the object can still be used
                // for its cleanup call here.
                pObject.onAfterDestroyed ();
            } else {
                Debug.Log ("Could not find projectile: " + nObject.ObjectId);
            }
        }
    }

    public static void OnNetworkProjectileDiscovered( NetworkObject nObject, SyncThatIsType type)
    {
        if (type == SyncThatIsType.Projectile) {
            if (!NetworkGameObject.SpawnedExist<ProjectileObject> (nObject.ObjectId)) {
                // The projectile is rebuilt from the raw blob so its type can be read before a
                // prefab is chosen.
                NetworkProjectile nProj = new NetworkProjectile (nObject.Blob);
                ProjectileObject.SpawnProjectile (nProj, 
                                                  (GameObject)Resources.Load (nProj.ProjectileType == ProjectileType.Slug ? 
                                                                              "Prefabs/Projectiles/Slug" : 
                                                                              "Prefabs/Projectiles/Light Rocket"));
            }
        }
    }

    /// <summary>
    /// Updates the projectile on the server.
    /// </summary>
    /// <returns>The update.</returns>
    public override void ServerFixedUpdate ()
    {
        base.ServerFixedUpdate ();
        // Each fixed step, the server copies physics velocity into network state, and clients
        // extrapolate from it.
        NetworkProjectile.Velocity = gameObject.GetComponent<Rigidbody2D> ().velocity;
    }

    public override void ServerUpdate ()
    {
        base.ServerUpdate ();
        if (NetworkObject.IsServer) {
            //Update the loc of the projectile
            this.NetworkProjectile.Position = this.transform.position;
            this.NetworkProjectile.Rotation = this.transform.rotation.eulerAngles.z;
        }
    }

    /// <summary>
    /// Updates the projectile on the client
    /// </summary>
    /// <returns>The update.</returns>
    public override void ClientUpdate ()
    {
        base.ClientUpdate ();

        //Update the loc of the object
        gameObject.transform.position = GetInterpolatedPosition (gameObject.transform.position, NetworkProjectile.Velocity);

        //Update the rotation of the object
        Vector3 euler = gameObject.transform.rotation.eulerAngles;
        euler.z = NetworkProjectile.Rotation;
        gameObject.transform.eulerAngles = euler;
    }
    #endregion
}
