/*
 * Base for string-table packets: a resource transport packet whose first payload byte holds the
 * ResourcePacketType, with subclass fields from offset 1. The blob constructor expects that byte
 * to be present already.
 */
namespace BraroTor.Networking
{
    public class NetworkStringResourcePacket : TransportPacket
    {
        public NetworkStringResourcePacket(ResourcePacketType type)
            : base(TransportPacketType.Resource, new BinaryBlob())
        {
            Payload.BlobWriter.Write((byte)type);
        }

        public NetworkStringResourcePacket(BinaryBlob blob)
            : base(TransportPacketType.Resource, blob)
        {
        }

        public ResourcePacketType ResourceType
        {
            get { return (ResourcePacketType)Payload.ReadByte(0); }
            set { Payload.WriteByte(0, (byte)value); }
        }
    }
}
