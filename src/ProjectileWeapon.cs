using UnityEngine;
using BraroTor.Networking;

/// <summary>
/// A ship's weapon: on its FireInput it spawns its projectile prefab from its own position and
/// rotation, with the ship's velocity added, owned by the ship.
/// </summary>
public class ProjectileWeapon : WeaponController
{
    public GameObject ProjectilePrefab;
    public ProjectileType Type = ProjectileType.Slug;
    public float MuzzleVelocity = 20f;
    public float RateOfFire = 4f;

    public override void OnFireOnce()
    {
        if (m_cooldown > 0f)
            return;

        Vector2 shipVelocity = GetComponentInParent<Rigidbody2D>().velocity;
        ProjectileObject projectile;
        if (Type == ProjectileType.Slug)
            projectile = SlugObject.SpawnSlug(ProjectilePrefab, transform.position, transform.eulerAngles.z, MuzzleVelocity, shipVelocity);
        else
            projectile = MissileObject.SpawnMissile(ProjectilePrefab, transform.position, transform.eulerAngles.z, MuzzleVelocity, shipVelocity);

        projectile.OwnerId = Entity.ObjectId;
        setCooldownByRof(RateOfFire);
    }
}
