/*
 * Two projectile kinds: Slug (0) and Missile (1).
 */
namespace BraroTor.Networking
{
    public enum ProjectileType
    {
        Slug,
        Missile
    }
}
