/*
 * Missile variant of the network projectile that adds one engine-state byte to the projectile blob
 * and exposes it as a flag.
 */
namespace BraroTor.Networking
{
    public class MissileProjectile : NetworkProjectile
    {
        public MissileProjectile()
            : base(ProjectileType.Missile)
        {
        }

        public MissileProjectile(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Runs from the base constructor, before this class's constructor body. The extra zero
        /// byte lands at offset 33, right after the projectile type, so a new missile starts with
        /// its engine off.
        /// </summary>
        protected override BinaryBlob createBlob(int id)
        {
            BinaryBlob nbblob = base.createBlob(id);
            nbblob.BlobWriter.Write((byte)0);
            return nbblob;
        }

        public bool EngineOn
        {
            // Only the value 1 reads as on; any other byte counts as off.
            get { return m_blob.ReadByte(33) == 1; }
            set { m_blob.WriteByte(33, (byte)(value ? 1 : 0)); }
        }
    }
}
