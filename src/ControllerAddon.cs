/*
 * Base for per-entity addons: empty Unity hooks that subclasses may override, plus server hooks
 * that receive the owning GameEntityController and are called by SpaceFighterControls from its
 * Update and FixedUpdate.
 */
using UnityEngine;
using BraroTor;
using BraroTor.Networking;

[RequireComponent(typeof(GameEntityController))]
public class ControllerAddon : MonoBehaviour
{	// Use this for initialization
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    protected virtual void LateUpdate()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

    /// <summary>
    /// Runs once per controller Update, only on the server and only while a player controller is
    /// assigned.
    /// </summary>
    public virtual void ServerUpdate(GameEntityController controller)
    {
    }

    public virtual void ServerFixedUpdate(GameEntityController controller)
    {
    }

    public virtual void ServerLateUpdate(GameEntityController controller)
    {
    }
}
