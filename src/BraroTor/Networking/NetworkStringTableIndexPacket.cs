/*
 * Resource packet listing string ids: a short count at offset 1, then one int per id from offset
 * 3.
 */
using System;
using System.Linq;

namespace BraroTor.Networking
{
    public class NetworkStringTableIndexPacket : NetworkStringResourcePacket
    {
        public NetworkStringTableIndexPacket(int[] resourceIndex)
            : base(ResourcePacketType.TableIndex)
        {
            // The count is written as a short, so lengths above 32767 do not round-trip.
            Payload.BlobWriter.Write((short)resourceIndex.Length);
            foreach (int id in resourceIndex)
                Payload.BlobWriter.Write(id);
        }

        public NetworkStringTableIndexPacket(BinaryBlob blob)
            : base(blob)
        {
        }

        public int[] TableIndex
        {
            get
            {
                // Entry i is at 3 + 4i; for three ids the reads are at 3, 7 and 11.
                int[] index = new int[Payload.ReadShort(1)];
                for (int i = 0; i < index.Length; ++i)
                    index[i] = Payload.ReadInt(3 + i * 4);
                return index;
            }
        }

    }
}
