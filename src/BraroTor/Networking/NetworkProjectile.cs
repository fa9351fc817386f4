/*
 * Network state shared by all projectiles. After the fields written by the base createBlob, the
 * blob holds the owner's object id at offset 28 and a one-byte ProjectileType at 32. A new
 * projectile is built with a type, while the id and blob constructors wrap existing state.
 */
using UnityEngine;

namespace BraroTor.Networking
{
    public class NetworkProjectile : NetworkMovingObject
    {
        public NetworkProjectile(ProjectileType pType)
            : base(SyncThatIsType.Projectile)
        {
            ProjectileType = pType;
        }

        public NetworkProjectile(int id)
            : base(id)
        {
        }

        public NetworkProjectile(BinaryBlob blob)
            : base(blob)
        {
        }

        protected override BinaryBlob createBlob(int id)
        {
            BinaryBlob nbblob = base.createBlob(id);
            // Both fields start at zero; subclasses such as the missile append further bytes after
            // offset 32.
            nbblob.BlobWriter.Write((int)0); //OwnerId
            nbblob.BlobWriter.Write((byte)0); //ProjectileType
            return nbblob;
        }

        public BraroTor.Networking.NetworkObject OwnerObject
        {
            // Looks the owner up in the object registry, so the result is null when that id is not
            // registered.
            get { return BraroTor.Networking.NetworkObject.GetNetworkObject(OwnerId); }
        }

        public int OwnerId
        {
            get { return m_blob.ReadInt(28); }
            set { m_blob.WriteInt(28, value); }
        }

        public ProjectileType ProjectileType
        {
            get { return (ProjectileType)m_blob.ReadByte(32); }
            set { m_blob.WriteByte(32, (byte)value); }
        }
    }
}
