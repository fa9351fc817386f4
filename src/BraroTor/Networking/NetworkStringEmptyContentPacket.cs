/*
 * Resource packet with only a string id at offset 1 and no text. NetworkStringTable sends one to
 * request a string it does not hold.
 */
namespace BraroTor.Networking
{
    public class NetworkStringEmptyContentPacket : NetworkStringResourcePacket
    {
        public NetworkStringEmptyContentPacket(int id)
            : base(ResourcePacketType.EmptyContent)
        {
            Payload.BlobWriter.Write(id);
        }

        public NetworkStringEmptyContentPacket(BinaryBlob blob)
            : base(blob)
        {
        }

        public int ResourceId
        {
            get { return Payload.ReadInt(1); }
        }
    }
}
