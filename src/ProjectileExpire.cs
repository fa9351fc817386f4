using BraroTor;
using UnityEngine;

/// <summary>
/// Causes the projectile to self destruct when the timer runs out
/// </summary>
public class ProjectileExpire : ILifetimeWatcher
{
    private ProjectileObject m_projectile;

    public ProjectileExpire ( ProjectileObject projectile )
    {
        m_projectile = projectile;
    }

    #region ILifetimeWatcher implementation
    /// <summary>
    /// This destroys through the network so every peer removes the projectile; gObject is not used.
    /// </summary>
    public void Expire (GameObject gObject)
    {
        BraroTor.Networking.NetworkObject.Destroy (m_projectile.NetworkProjectile);
    }
    #endregion
}
