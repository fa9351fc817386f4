/*
 * Adds this object's PointEffector2D to the GravityRegistry found on the parent of any
 * Player-tagged collider that enters the trigger, and removes it on exit only when NeverUnregister
 * is false.
 */
using UnityEngine;

/// <summary>
/// If the object this script is on triggers a player, add the object to players registried gravity list.
/// </summary>
[RequireComponent(typeof(PointEffector2D))]
internal class GravityRegistryTrigger : MonoBehaviour
{
    /// <summary>
    /// Defaults to true, so a source stays registered after the player leaves.
    /// </summary>
    public bool NeverUnregister = true;

    private PointEffector2D m_effector;    
  
    private void Start()
    {
        // Registration uses this cached effector.
        m_effector = gameObject.GetComponent<PointEffector2D>();
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other != null && other.gameObject.tag == "Player")
        {
            // The registry is looked up on the tagged collider's direct parent, not on the
            // collider's own object; with no registry there, nothing happens.
            GravityRegistry registry = other.gameObject.transform.parent.gameObject.GetComponent<GravityRegistry>();
            if(registry!=null)
            {
                registry.Register(m_effector);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other != null && !NeverUnregister && other.gameObject.tag == "Player")
        {
            GravityRegistry registry = other.gameObject.transform.parent.gameObject.GetComponent<GravityRegistry>();
            if (registry != null)
            {
                registry.Unregister(m_effector);
            }
        }
    }
}
