using UnityEngine;
using BraroTor.Networking;

/// <summary>
/// Base class for object that should be synced in all scenes
/// </summary>
public class SceneObject : MonoBehaviour
{
    private static bool m_init = false;

    /// <summary>
    /// Sets up first time events
    /// </summary>
    void Start ()
    {
        // The handlers are registered once, on the first Start of any instance; right now they
        // only match the type.
        if (!m_init ) {
            m_init = true;
            NetworkObject.OnDestroyedEvent += OnNetworkSceneObjectDestroyed;
            NetworkObject.OnTypeDiscoveredEvent += OnNetworkSceneObjectDiscovered;
        }
    }

    public static void OnNetworkSceneObjectDestroyed ( NetworkObject nObject )
    {
        if (nObject.ThatIsType == SyncThatIsType.SceneObject) {
        }
    }

    public static void OnNetworkSceneObjectDiscovered ( NetworkObject nObject, SyncThatIsType type )
    {
        if (type == SyncThatIsType.SceneObject) {
        } 
    }

    /// <summary>
    /// Update this instance.  Only good for things that don't get destroyed between scenes
    /// </summary>
    void Update ()
    {

    }
}
