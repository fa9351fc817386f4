/*
 * Adds a hull value and a color to a moving network object: createBlob appends a four-byte int and
 * three color bytes, read back at offsets 26 and 30.
 */
using UnityEngine;
using Color = UnityEngine.Color;
using Color32 = UnityEngine.Color32;

namespace BraroTor.Networking
{
    public class NetworkEntity : NetworkMovingObject
    {
        public NetworkEntity(UnityEngine.Color color)
            :base(SyncThatIsType.Entity)
        {
            EntityColor = color;
        }

        public NetworkEntity()
            :base(SyncThatIsType.Entity)
        {
            EntityColor = Color.green;
        }

        public NetworkEntity(int id)
            :base(id)
        {

        }

        protected override BinaryBlob createBlob(int id)
        {
            BinaryBlob r = base.createBlob(id);
            r.BlobWriter.Write((int)0);
            r.BlobWriter.Write((byte)0);
            r.BlobWriter.Write((byte)0);
            r.BlobWriter.Write((byte)0);
            return r;
        }

        public int Hull
        {
            get { return Blob.ReadInt(26); }
            set { Blob.WriteInt(26, value); }
        }

        /// <summary>
        /// The color sits in three bytes at 30 to 32; the alpha read back is fixed by
        /// BinaryBlob.ReadColor, not taken from the stored value.
        /// </summary>
        public Color32 EntityColor
        {
            get { return Blob.ReadColor(30); }
            set { Blob.WriteColor(30, value); }
        }
    }
}
