/*
 * Spawns a slug projectile aimed at a given rotation and keeps its physics body and network state
 * in step. When destroyed, it also plays an impact effect.
 */
using UnityEngine;
using BraroTor.Networking;


/// <summary>
/// A slug projectile
/// </summary>
public class SlugObject : ProjectileObject
{

    /// <summary>
    /// Sets up the object
    /// </summary>
    protected override void Start ()
    {
        base.Start ();
    }

    /// <summary>
    /// Spawns the slug as its projectile type
    /// </summary>
    /// <returns>The slug.</returns>
    public static SlugObject SpawnSlug (GameObject prefab, Vector2 position, 
                                        float rotation, float muzzleVelocity, Vector2 parentVelocity)
    {
        GameObject slugProj = ProjectileObject.SpawnProjectile (ProjectileType.Slug, position, prefab);
        SlugObject sObject = slugProj.GetComponent<SlugObject> ();
        slugProj.transform.position = position;
        Vector3 euler = slugProj.transform.rotation.eulerAngles;
        euler.z = rotation;
        slugProj.transform.eulerAngles = euler;
        // transform.right follows the z rotation set just above, so the muzzle speed points along
        // the firing direction, and the shooter's velocity is added on top.
        Vector2 vel = (Vector2)slugProj.transform.right * muzzleVelocity + parentVelocity;

        slugProj.GetComponent<Rigidbody2D> ().velocity = vel;

        // The network copy gets the same starting values as the physics body.
        sObject.NetworkProjectile.Position = position; 
        sObject.NetworkProjectile.Velocity = vel;
        sObject.NetworkProjectile.Rotation = rotation;

        // When the lifetime ends, ProjectileExpire destroys the networked projectile.
        slugProj.GetComponent<LifeExistance> ().InstallLifeWatcher (new ProjectileExpire (sObject));

        return sObject;
    }


    protected override void onAfterDestroyed ()
    {
        base.onAfterDestroyed ();
        SpecialEffects.CreateProjectileImpactEffect (this.transform.position);
    }
}
