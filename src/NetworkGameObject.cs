/*
 * Base component for networked game objects, and home of the static wiring that starts a game as
 * client or server. Update, FixedUpdate and LateUpdate call the Client hook and, when
 * NetworkObject.IsServer, the matching Server hook, so subclasses override those hooks.
 * InitAllServer and InitAllClient run the shared init chain, start NetworkLoop on a UDP transport
 * at port 1100 and hook join, drop or timeout events; the static handlers then spawn, remove or
 * destroy objects by matching NetworkObject.ObjectId against components in the scene.
 */
using BraroTor;
using BraroTor.Networking;
using System.Net;
using System;
using UnityEngine;
using BraroTor.Utils;
using System.Collections.Generic;

public class NetworkGameObject : MonoBehaviour
{
    /// <summary>
    /// Lets Init attach the destroyed-event handler once, though initAll runs on each client or
    /// server start.
    /// </summary>
    private static bool m_init = false;
    public static void Init()
    {
        if (!m_init)
        {
            NetworkObject.OnDestroyedEvent += OnUnkownDestroyed;
            m_init = true;
        }
    }
    
    /// <summary>
    /// Last network position seen; lets GetInterpolatedPosition tell a fresh update from a repeated
    /// one.
    /// </summary>
    private Vector2 m_lastPosition;

    public NetworkObject NObject
    {
        get;
        set;
    }

    public T GetNetworkObject<T>() where T : NetworkObject
    {
        return NObject as T;
    }
    
    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        // Client hooks run on every instance, so a server runs both hooks each frame.
        ClientUpdate();

        if (NetworkObject.IsServer)
        {
            ServerUpdate();
        }
    }

    protected virtual void FixedUpdate()
    {
        ClientFixedUpdate();
        if (NetworkObject.IsServer)
        {
            ServerFixedUpdate();
        }
    }

    protected virtual void LateUpdate()
    {
        ClientLateUpdate();
        if (NetworkObject.IsServer)
        {
            ServerLateUpdate();
        }
    }

    protected virtual void onAfterDestroyed()
    {

    }

    public T GetRelativeComponent<T>() where T:MonoBehaviour
    {
        // Search order: this object, then its children, then its parents.
        T component = GetComponent<T>();
        if(component == null)
        {
            component = GetComponentInChildren<T>();
        }
        if(component == null)
        {
            component = GetComponentInParent<T>();
        }
        return component;
    }

    public static T SpawnObject<T>(string prefab) where T:NetworkGameObject
    {
        // Prefab names resolve under a Resources folder's Prefabs path; the result is null if the
        // spawned object has no T.
        UnityEngine.Object prefabObject = Resources.Load("Prefabs/"+prefab);
        return (Instantiate(prefabObject) as GameObject).GetComponent<T>();
    }

    public static T SpawnObject<T>(UnityEngine.Object obj) where T : NetworkGameObject
    {
        return (Instantiate(obj) as GameObject).GetComponent<T>();
    }

    public static T SpawnObject<T>(UnityEngine.Object obj,Vector2 position)
    {
        // These two overloads place the copy at position with rotation default(Quaternion) and do
        // not require T to be a NetworkGameObject.
        return (Instantiate(obj,position, default(Quaternion)) as GameObject).GetComponent<T>();
    }

    public static T SpawnObject<T>(string prefab,Vector2 position)
    {
        UnityEngine.Object prefabObject = Resources.Load("Prefabs/" + prefab);
        return (Instantiate(prefabObject, position, default(Quaternion)) as GameObject).GetComponent<T>();
    }

    public static bool SpawnedExist<T>(int id) where T:NetworkGameObject
    {
        return FindSpawnedObject<T>(id) != null;
    }

    public static T FindSpawnedObject<T>(int id) where T : NetworkGameObject
    {
        // Scans every active T in the scene, so cost grows with the object count; the first
        // ObjectId match wins.
        T[] objects = FindObjectsOfType<T>();
        foreach (T o in objects)
        {
            if (o.NObject.ObjectId == id)
                return o;
        }
        return null;
    }

    public static void OnPlayerJoin(UdpTransportBroadcaster sender,SyncJoin join)
    {
        NetworkPlayer player = NetworkPlayer.GetPlayer(join.ClientEndpoint);
        // A join from an endpoint that already has a player is ignored, so repeated join packets
        // spawn no duplicates.
        if (player == null)
        {
            // With a GamePass set, a wrong password removes the endpoint from the broadcaster;
            // with none set, every new join is accepted.
            if (AppValues.GetValue("GamePass")!=string.Empty && join.Password != AppValues.GetValue("GamePass"))
            {
                sender.RemovePlayer(join.ClientEndpoint);
            }
            else
            {
                // The connection is added before the player is created and spawned, then the join
                // goes to chat and the score is registered.
                sender.AddConnection(join.ClientEndpoint);
                player = new NetworkPlayer(join.PlayerName, join.ClientEndpoint);
                player.PlayerColor = join.PlayerColor;
                PlayerObject pObject = player.SpawnPlayer();
                ChatRpc.PrintSystem(pObject.GetPlayerMessage(join.PlayerName+" joined"));
                PlayerScore.Add(player.PlayerNetworkScore);
            }
        }
    }

    public static void OnServerNotResponding()
    {
        // Loads scene 0 and detaches this handler, so a second timeout does not run it again.
        Application.LoadLevel(0);
        NetworkLoop.OnServerNotResponding -= OnServerNotResponding;
    }

    public static void OnDropConnection(IPEndPoint endpoint)
    {
        Debug.Log("OnDropConnection");
        NetworkPlayer player = NetworkPlayer.GetPlayer(endpoint);
        // The player's object is marked Destroyed before its score and its entry for the endpoint
        // are removed.
        player.NPlayerObject.ObjectState = NetworkObjectState.Destroyed;
        PlayerScore.Remove(player.PlayerNetworkScore);
        NetworkPlayer.RemovePlayer(endpoint);        
    }

    public static void OnUnkownDestroyed(NetworkObject nObject)
    {
        // Only objects whose type is DoesNotExist or unset are handled here; typed objects are not
        // touched.
        if(nObject.ThatIsType==SyncThatIsType.DoesNotExist || nObject.ThatIsType==default(SyncThatIsType))
        {
            Debug.Log("Destroying object of unkown type: " + nObject.ObjectId);
            NetworkGameObject o = FindSpawnedObject<NetworkGameObject>(nObject.ObjectId);
            if(o==null)
            {
                Debug.Log("Could not find object: " + nObject.ObjectId);
            }else
            {
                Destroy(o.gameObject);
            }
        }
    }

    public virtual void ServerUpdate()
    {
    }

    public virtual void ClientUpdate()
    {

    }

    public virtual void ServerFixedUpdate()
    {

    }

    public virtual void ClientFixedUpdate()
    {

    }

    public virtual void ServerLateUpdate()
    {

    }

    public virtual void ClientLateUpdate()
    {

    }
    
    /// <summary>
    /// An unparsable string gives green.
    /// </summary>
    public static Color32 ParseColor(String colorString)
    {
        Color color;
        if (!Color.TryParseHexString(colorString, out color))
        {
            color = Color.green;
        }
        // The cast scales each 0–1 channel to 0–255.
        return (Color32)color;
    }

    public static Color32 RandomColor()
    {
        // Random.Range with ints excludes the upper bound, so each channel is 0–254; alpha is
        // fixed at 200.
        return new Color32((byte)UnityEngine.Random.Range(0, 255),
            (byte)UnityEngine.Random.Range(0, 255),
            (byte)UnityEngine.Random.Range(0, 255),200); 
    }

    public static void InitAllClient(String serverAddress)
    {
        // When the loop already runs, setup is skipped and only a new join request is sent.
        if (!NetworkLoop.IsRunning)
        {
            initAll();
            UdpTransportLayer clientTransport = new UdpTransportLayer();
            // The server is always reached on port 1100, the port InitAllServer listens on.
            clientTransport.RemoteEndpoint = new IPEndPoint(IPAddress.Parse(serverAddress), 1100);
            NetworkLoop.OnServerNotResponding += OnServerNotResponding;
            NetworkLoop.StartClient(new TransportConnection(clientTransport));
        }


        SyncJoin join;
        // The password is sent only when GamePass is non-empty; OnPlayerJoin on the server
        // compares it.
        if(AppValues.GetValue("GamePass") == string.Empty)
        {
            join = new SyncJoin(AppValues.GetValue("PlayerName"));
        }
        else
        {
            join = new SyncJoin(AppValues.GetValue("PlayerName"), AppValues.GetValue("GamePass"));
        }

        // An empty PlayerColor gives a random colour; an unparsable one gives green through
        // ParseColor.
        if(AppValues.GetValue("PlayerColor")!=string.Empty)
        {
            join.PlayerColor = ParseColor(AppValues.GetValue("PlayerColor"));
        }else
        {
            join.PlayerColor = RandomColor();
        }

        NetworkLoop.SchedulePacket(join);
    }

    public static void InitAllServer()
    {
        initAll();
        // Port 1100 is where clients connect and what announcements advertise as the server
        // endpoint.
        UdpTransportBroadcaster server = new UdpTransportBroadcaster(1100);
        server.OnDropConnection += OnDropConnection;

        NetworkLoop.StartServer(new TransportConnection(server));
        NetworkLoop.OnPlayerJoin += OnPlayerJoin;
        Instantiate(Resources.Load("Prefabs/ServerPrefab"));
        // Spins without yielding until NetworkObject.IsServer turns true; the local player is
        // spawned only after that.
        while(!NetworkObject.IsServer)
        {            
            //wait...            
        }

        LocalPlayer player = new LocalPlayer(AppValues.GetValue("PlayerName"));
        if (AppValues.GetValue("PlayerColor") != string.Empty)
        {
            player.PlayerColor = ParseColor(AppValues.GetValue("PlayerColor"));
        }
        else
        {
            player.PlayerColor = RandomColor();
        }
        player.SpawnPlayer();        
    }

    private static void initAll()
    {
        // Init ignores repeat calls through m_init.
        Init();
        PlayerObject.Init();
        PlayerScore.Init();
        ProjectileObject.Init();
        ServerSpecialEffect.Init();
    }

    public Vector2 GetInterpolatedPosition(Vector2 position,Vector2 velocity)
    {
        // On the server the given position is returned as is.
        if (NetworkObject.IsServer)
        {
            return position;
        }else
        {
            // On a client a new network position is snapped to; otherwise the object moves along
            // velocity for this frame, so position (0,0), velocity (2,0) and deltaTime 0.5 give
            // (1,0). NObject must be a NetworkMovingObject.
            if (m_lastPosition != ((NetworkMovingObject)NObject).Position)
            {
                m_lastPosition = ((NetworkMovingObject)NObject).Position;
                return m_lastPosition;
            }else
            {
                return position + velocity * Time.deltaTime;
            }
        }
    }
}
