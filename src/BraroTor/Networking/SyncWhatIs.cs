/*
 * Sync packet asking about object ids: a one-byte count at 1, then one int per id from offset 2.
 */
namespace BraroTor.Networking
{
    public class SyncWhatIs : SyncPacket
    {
        public SyncWhatIs()
            : base(SyncPacketType.WhatIs)
        {
            Payload.BlobWriter.Write((byte)0);
        }

        public SyncWhatIs(int[] whatIs)
            : base(SyncPacketType.WhatIs)
        {
            Payload.BlobWriter.Write((byte)0);
            foreach (int what in whatIs)
                AddWhatIs(what);
        }

        public SyncWhatIs(BinaryBlob blob)
            : base(blob)
        {
        }

        public void AddWhatIs(int val)
        {
            // The new id goes after the existing ones; with two ids present, the third is written
            // at 10.
            int index = Payload.ReadByte(1);
            Payload.WriteInt(2 + index * 4, val);
            // The count is one byte, so it wraps after 255 ids.
            Payload.WriteByte(1, (byte)++index);
        }

        public int[] WhatIs
        {
            get
            {
                int[] arr = new int[Payload.ReadByte(1)];
                for (int i = 0; i < arr.Length; ++i)
                {
                    arr[i] = Payload.ReadInt(2 + i * 4);
                }
                return arr;
            }
        }
    }
}
