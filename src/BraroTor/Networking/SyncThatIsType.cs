namespace BraroTor.Networking
{
    public enum SyncThatIsType
    {
        // First, since a fresh blob holds 0 for the type.
        DoesNotExist,
        Unknown,
        Entity,
        Projectile,
        Explosion,
        Score,
        SceneObject
    }
}
