/*
 * Base for sync packets: a sync transport packet whose first payload byte is the SyncPacketType,
 * with every subclass field placed from offset 1. Construction without an argument gives an Empty
 * packet.
 */
namespace BraroTor.Networking
{
    public class SyncPacket : TransportPacket
    {
        public SyncPacket(SyncPacketType type = SyncPacketType.Empty)
            : base(TransportPacketType.Sync, new BinaryBlob())
        {
            Payload.BlobWriter.Write((byte)type);
        }

        /// <summary>
        /// Wraps received bytes without writing the type byte.
        /// </summary>
        public SyncPacket(BinaryBlob blob)
            : base(TransportPacketType.Sync, blob)
        {
        }

        public SyncPacketType SyncType
        {
            get { return (SyncPacketType)Payload.ReadByte(0); }
            set { Payload.WriteByte(0, (byte)value); }
        }
    }
}
