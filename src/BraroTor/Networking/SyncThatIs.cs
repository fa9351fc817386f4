/*
 * Sync packet pairing object ids with their SyncThatIsType. It holds a one-byte count at 1, then
 * eight bytes per pair from 2: an int id and the type widened to an int.
 */
using System.Collections.Generic;

namespace BraroTor.Networking
{
    public class SyncThatIs : SyncPacket
    {
        public SyncThatIs()
            : base(SyncPacketType.ThatIs)
        {
            Payload.BlobWriter.Write((byte)0);
        }

        public SyncThatIs(KeyValuePair<int, SyncThatIsType>[] values)
            : base(SyncPacketType.ThatIs)
        {
            Payload.BlobWriter.Write((byte)0);
            foreach (KeyValuePair<int, SyncThatIsType> value in values)
                AddThatIs(value);
        }

        public SyncThatIs(BinaryBlob blob)
            : base(blob)
        {
        }

        public void AddThatIs(KeyValuePair<int, SyncThatIsType> val)
        {
            // Appends at the slot given by the current count. The second pair (index 1) goes to 10
            // and 14, and the count becomes 2.
            int index = Payload.ReadByte(1);
            Payload.WriteInt(2 + index * 8, val.Key);
            Payload.WriteInt(2 + index * 8 + 4, (byte)val.Value);
            // The count is one byte, so it wraps after 255 entries.
            Payload.WriteByte(1, (byte)++index);
        }

        public KeyValuePair<int,SyncThatIsType>[] ThatIs
        {
            get
            {
                KeyValuePair<int, SyncThatIsType>[] arr = 
                    new KeyValuePair<int, SyncThatIsType>[Payload.ReadByte(1)];
                for (int i = 0; i < arr.Length; ++i)
                {
                    // Reads pair i from 2 + 8i for the id and 6 + 8i for the type, mirroring
                    // AddThatIs.
                    arr[i] = new KeyValuePair<int, SyncThatIsType>(
                        Payload.ReadInt(2 + i * 8),
                        (SyncThatIsType)Payload.ReadInt(2 + i * 8 + 4));
                }
                return arr;
            }
        }
    }
}
