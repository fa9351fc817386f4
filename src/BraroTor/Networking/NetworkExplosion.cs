/*
 * Network object for an explosion, with a float duration at offset 14 and an int magnitude at
 * offset 18, in the order createBlob appends them.
 */
namespace BraroTor.Networking
{
    public class NetworkExplosion : NetworkObject
    {
        public NetworkExplosion()
        {
            ThatIsType = SyncThatIsType.Explosion;
        }

        public NetworkExplosion(int id)
            :base(id)
        {

        }

        protected override BinaryBlob createBlob(int id)
        {
            BinaryBlob r = base.createBlob(id);
            r.BlobWriter.Write((float)0);
            r.BlobWriter.Write((int)0);
            return r;
        }

        public float Duration
        {
            get { return m_blob.ReadFloat(14); }
            set { m_blob.WriteFloat(14, value); }
        }

        public int Magnitude
        {
            get { return m_blob.ReadInt(18); }
            set { m_blob.WriteInt(18, value); }
        }
    }
}
