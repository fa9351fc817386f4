/*
 * Keeps a duplicate-free list of point effectors used as gravity sources; GravityRegistryTrigger
 * registers and unregisters them, and GetGravitySources returns the live list itself, so callers
 * see later changes.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GravityRegistry : MonoBehaviour
{
    private List<PointEffector2D> m_gravitySources = new List<PointEffector2D>();

    public List<PointEffector2D> GetGravitySources()
    {
        return m_gravitySources;
    }

    public void Register(PointEffector2D effector)
    {
        Debug.Log(gameObject.GetHashCode() + " Registering gravity source");
        if(!m_gravitySources.Contains(effector))
        {
            m_gravitySources.Add(effector);
        }
    }

    public void Unregister(PointEffector2D effector)
    {
        if(m_gravitySources.Contains(effector))
        {
            m_gravitySources.Remove(effector);
        }
    }
}
