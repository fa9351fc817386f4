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
        SceneObject,

        // A NetworkEntity is made as Entity and found again as Player.
        Player = Entity
    }
}
