using System;
using UnityEngine;
using BraroTor;
using BraroTor.Networking;

/// <summary>
/// Start reads the Destructible component without a null check, so it must be on the same object.
/// </summary>
[RequireComponent(typeof(Destructible))]
public class PlayerObject : NetworkGameObject
{
    /// <summary>
    /// This is static, so Init subscribes the network handlers only once per process, however many
    /// ships exist.
    /// </summary>
    static bool m_init = false;
    private IResourceBar m_hullBar;

    public event Action OnDestroyedEvent;

    private IPlayerController m_playerController;

    private Destructible m_destructible;

    private Watch m_requestWatch = null;

    /// <summary>
    /// This keeps the last 10 entity positions, and AveragePosition returns their mean.
    /// </summary>
    private AverageVector2 m_avgPosition = new AverageVector2 (10);

    public PlayerObject() 
    {
    }

    public IResourceBar HullBar
    {
        get 
        { 
            return m_hullBar;
        }
        set
        {
            m_hullBar = value;
        }
    }

    public Vector2 AveragePosition
    {
        get
        {
            return m_avgPosition.Average ();
        }
    }


    /// <summary>
    /// The colors come from Entity, so Entity must be set before Start runs; the SpawnPlayer
    /// overloads assign it right after SpawnObject.
    /// </summary>
    protected override void Start ()
    {
        m_destructible = GetComponent<Destructible>();

        // Create our HUD health bar
        if (m_hullBar == null) {
            m_hullBar = ResourceBar.SpawnResourceBar (gameObject);
        }

        // Create a radar indicator
        Radar.AddIndicator( RadarIndicator.SpawnRadarIndicator(gameObject) );

        // Set up engine color and player color
        SetEngineTrailColor (this.Entity.EntityColor);
        SetPlayerColor (this.Entity.EntityColor);

        //If the client we don't want it to move on its own
        if (!NetworkObject.IsServer) {
            Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D> ();
            if (rb2d != null) {
                rb2d.isKinematic = true;
            }
        } else {
            // We are the server, we need to subscribe to the damage events
            m_destructible.OnDestroyedByDamageEvent += OnDestroyedByDamage;
            m_destructible.OnReceiveDamageEvent += OnReceiveDamage;

            // This seeds the networked hull at full strength so the first hit subtracts from a
            // known value.
            Entity.Hull = m_destructible.HullStrength;

            m_avgPosition.Reset (Entity.Position);
        }

    }

    /// <summary>
    /// Grabs the network object for the player's network player info
    /// </summary>
    /// <returns>The network player.</returns>
    public BraroTor.Networking.NetworkPlayer NetworkPlayer
    {
        get
        {
            // This is a linear scan matching player id to this object's network id, and it returns
            // null when nothing matches.
            foreach (BraroTor.Networking.NetworkPlayer p in BraroTor.Networking.NetworkPlayer.NetworkPlayers) {
                if (p.PlayerId == NObject.ObjectId) {
                    return p;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Finds that equivilent player object (if it exists)
    /// </summary>
    /// <value>The player.</value>
    public Player Player
    {
        get {
            // This uses the same id match as NetworkPlayer, against the game-level player list.
            foreach(Player p in Player.Players)
            {
                if (p.PlayerId == NObject.ObjectId) {
                    return p;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Sets the ship colors
    /// </summary>
    /// <param name="playercolor">Playercolor.</param>
    private void SetPlayerColor(Color playercolor)
    {
        SpriteRenderer[] spriteRenderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            if(spriteRenderer.gameObject.tag == "PlayerColor")
            {
                playercolor.a = 1;
                spriteRenderer.color = playercolor;
            }
        }
    }

    /// <summary>
    /// Sets the trail left behind from the engine
    /// </summary>
    /// <param name="color">Color.</param>
    private void SetEngineTrailColor(Color color)
    {
        ParticleSystem[] particleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particleSystems)
        { 
            if(p != null)
            {
                p.startColor = this.Entity.EntityColor;
            }
        }
    }



    /// <summary>
    /// Subscribe to the network events
    /// </summary>
    public static void Init ()
    {
        if (!m_init ) {
            m_init = true;
            NetworkObject.OnTypeDiscoveredEvent += OnNetworkPlayerDiscovered;
            NetworkObject.OnDestroyedEvent += OnNetworkPlayerDestroyed;
        }
    }


    /// <summary>
    /// When the player is received damage
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="damage">Damage.</param>
    public void OnReceiveDamage ( DamageReceiver sender, DamageInfo damage )
    {
        // Hits landing after destruction are ignored, so a death and its score change are counted
        // once.
        if (! ((Destructible)sender).IsDestroyed ) {            
            // The hull is clamped at zero; a 30-hull ship hit for 50 ends at 0, not -20.
            int newAmount = Mathf.Max (0, Entity.Hull - damage.Value);

            //Log stuff
            Player deadPlayer = this.Player;
            Player attacker = damage.Sender;

            // Record the damage, unless it is the player to player damage
            if (attacker != deadPlayer ) {
                // Only the hull actually removed is credited, so the same 30-hull ship hit for 50
                // records 30 against the attacker.
                Player.PlayerDamageBook.AddDamage (attacker, Mathf.Min (damage.Value, Entity.Hull));
            }

            //Update the hull
            Entity.Hull = newAmount;

            // If we are at 0 hull
            if (Entity.Hull == 0) {
                if (deadPlayer != null) {
                    deadPlayer.PlayerScoreBook.Deaths ++;
                    // Each death costs 50 score.
                    deadPlayer.PlayerScoreBook.Score -= 50;
                }
                if (attacker != null && deadPlayer != null) {
                    
                    ChatRpc.PrintSystem (this.GetPlayerMessage (this.Player.PlayerName) + " was killed by " + attacker.UnityPlayerObject.GetPlayerMessage (attacker.PlayerName));
                } else if (deadPlayer != null) {
                    ChatRpc.PrintSystem (this.GetPlayerMessage (this.Player.PlayerName) + " was killed by NULL");
                }

                if (deadPlayer != null) {
                    // Clearing the damage book after a death makes the next life start with no
                    // recorded damage.
                    deadPlayer.PlayerDamageBook.ClearDamage();
                }
            }

        }
    }



    /// <summary>
    /// When the player wreck is spawned, we end up here
    /// </summary>
    /// <param name="sender">Sender.</param>
    public void OnDestroyedByDamage (Destructible sender)
    {
        if (!NetworkObject.IsServer) {
            Debug.Log ("Client executing server code!!");
        }

        //Respawn player
        if (Player != null) {
            Player.RespawnWatch.Reset ();
        }

        //Destroy the object globally
        NetworkObject.Destroy (this.NObject);
    }

    public Vector2 LerpPosition 
    {
        get {
            // Each frame moves a fraction of the remaining distance; at 60 fps that fraction is 5
            // * 1/60, about 0.083.
            Vector2 loc = Vector3.Lerp (this.transform.position, this.Entity.Position, Time.deltaTime * 5f);
            return loc;
        }
    }


    #region Networking

    /// <summary>
    /// Updates the player on the server
    /// </summary>
    /// <returns>The update.</returns>
    public override void ServerUpdate ()
    {  
        base.ServerUpdate (); // absolutely do not remove this
    }


    
    /// <summary>
    /// Updates the player on the client
    /// </summary>
    /// <returns>The update.</returns>
    public override void ClientUpdate ()
    {      
        base.ClientUpdate (); // absolutely do not remove this

        //If the entity has been defined
        if (Entity != null) {
            //Ping the server for our player
            if (PlayerSync.MyPlayer == null && !NetworkObject.IsServer) {
                // This limits requests for our player to one per second until MyPlayer arrives.
                if (m_requestWatch == null || m_requestWatch.ElapsedSeconds > 1) {
                    PlayerSync.RequestMyPlayer ();

                    if (m_requestWatch == null) {
                        m_requestWatch = new Watch ();
                    }
                    m_requestWatch.Reset ();
                }
            }
            //Update the loc of the player
            this.gameObject.transform.position = (Vector3)this.GetInterpolatedPosition (this.gameObject.transform.position, this.Entity.Velocity);

            DebugExt.DrawCross (this.AveragePosition, 10f);

            //Update the rotation of the player
            Vector3 euler = this.gameObject.transform.eulerAngles;
            euler.z = this.Entity.Rotation;
            this.gameObject.transform.eulerAngles = euler;

            //Update the health bar
            if (m_hullBar != null) {
                // The fill is a 0..1 fraction, so hull 25 of 100 gives 0.25; HullStrength must be
                // nonzero.
                m_hullBar.SetBar ((float)Entity.Hull / (float)m_destructible.HullStrength);
            }
        }
    }

    public override void ClientLateUpdate ()
    {
        base.ClientLateUpdate ();

        Debug.DrawLine (this.Entity.Position, this.Entity.Position + this.Entity.Velocity);
        m_avgPosition.AddValue (this.Entity.Position);



    }

    /// <summary>
    /// Spawns the player at the given player controller.
    /// </summary>
    /// <param name="playerController">Player controller.</param>
    public static GameObject SpawnPlayer (IPlayerController playerController, Color color)
    {
        GameObject playerObject = PlayerObject.SpawnPlayer (color);
        playerObject.GetComponent<PlayerObject>().PlayerController = playerController;

        return playerObject;
    }
    public static GameObject SpawnPlayer ( Color color )
    {
        // Entity is assigned right after spawning so that Start can read its color.
        PlayerObject pObject = NetworkGameObject.SpawnObject<PlayerObject> ("Ships/ShipAiOrbital");
        pObject.Entity = new NetworkEntity (color);
        pObject.Entity.Position = SpawnPoint.RandomSpawnPoint;
        pObject.gameObject.transform.position = (Vector3)pObject.Entity.Position;
        return pObject.gameObject;
    }

    public static GameObject SpawnPlayer ( int id)
    {
        PlayerObject pObject = NetworkGameObject.SpawnObject<PlayerObject> ("Ships/ShipAiOrbital");
        // An id of -1 means none was supplied, so the entity is built without one.
        if (id == -1) {
            pObject.Entity = new NetworkEntity ();
        } else {
            pObject.Entity = new NetworkEntity (id);
        }
        pObject.Entity.Position = SpawnPoint.RandomSpawnPoint;
        pObject.gameObject.transform.position = (Vector3)pObject.Entity.Position;
        return pObject.gameObject;
    }

    /// <summary>
    /// Finds a player object given the network id
    /// </summary>
    /// <returns>The player object.</returns>
    /// <param name="id">Identifier.</param>
    public static PlayerObject GetPlayerObject ( int id )
    {
        PlayerObject[] playerObjects = GameObject.FindObjectsOfType<PlayerObject>();


        foreach (PlayerObject o in playerObjects)
        {
            if(o.Entity.ObjectId == id)
            {
                return o;
            }
        }

        return null;
    }

    public NetworkEntity Entity
    {
        get {
            return GetNetworkObject<NetworkEntity>();
        }
        set {
            NObject = value;
        }
    }

    public IPlayerController PlayerController
    {
        get
        {
            return m_playerController;
        }
        set
        {
            m_playerController = value;
        }
    }



    protected override void onAfterDestroyed ()
    {
        if (NetworkObject.IsServer) {
            Player player = this.Player;
            if (player != null) {
                // The wreck deals 80 heat damage within radius 50, credited to the owning player
                // when there is one.
                DamageSender.SendRadiusDamage (this.gameObject, new DamageInfo (DamageInfo.DType.Heat, 80, this.Player.PlayerId), 50);
            } else {
                DamageSender.SendRadiusDamage (this.gameObject, new DamageInfo (DamageInfo.DType.Heat, 80), 50);
            }
        }

        if (m_hullBar != null) {
            // The hull bar must be a MonoBehaviour, or this cast throws.
            GameObject.Destroy (((MonoBehaviour)m_hullBar).gameObject);
            m_hullBar = null;
        }

        m_requestWatch =  null;
        base.onAfterDestroyed ();
        // Listeners are told last, after the hull bar is gone and base cleanup has run.
        if (OnDestroyedEvent != null) {
            OnDestroyedEvent ();
        }
    }

    public string GetPlayerMessage ( string msg ) 
    {
        // This builds a "#"-prefixed hex color string from the entity color channels for a size-14
        // GameText.
        string hexColor = string.Format ("#{0:X2}{1:X2}{2:X2}", Entity.EntityColor.r, Entity.EntityColor.g, Entity.EntityColor.b);
        GameText txt = new GameText (msg, 14, hexColor);
        return txt.Message;
    }

    public static void OnNetworkPlayerDiscovered ( NetworkObject nObject, SyncThatIsType type )
    {
        if (type == SyncThatIsType.Entity) {
            Debug.Log ("new player discovered ID: " + nObject.ObjectId);
            // A discovery can arrive for a ship that already exists, and this guard stops a
            // duplicate from spawning.
            if (!NetworkGameObject.SpawnedExist<PlayerObject> (nObject.ObjectId) ) {
                Debug.Log ("spawning player ID:" + nObject.ObjectId);
                PlayerObject.SpawnPlayer (nObject.ObjectId);

            }
        }
    }

    public static void OnNetworkPlayerDestroyed ( NetworkObject nObject )
    {
        if (nObject.ThatIsType == SyncThatIsType.Entity) {
            PlayerObject pObject = PlayerObject.GetPlayerObject (nObject.ObjectId);
            if (pObject != null) {
                // The explosion is placed at the last networked position, with size 2.
                SpecialEffects.CreateExplosion (((NetworkEntity)nObject).Position, 2);
                Debug.Log ("Destroying: " + pObject.NObject.ObjectId);
                GameObject.Destroy (pObject.gameObject);
                pObject.onAfterDestroyed (); 
            }
        }
    }
    #endregion
}
