/*
 * Sync packet naming a player object by its int id at offset 1; PlayerSync sends -1 when asking
 * for its own player.
 */
namespace BraroTor.Networking
{
    public class SyncPlayer : SyncPacket
    {
        public SyncPlayer(int id)
            : base(SyncPacketType.Player)
        {
            Payload.BlobWriter.Write(id);
        }

        public SyncPlayer(BinaryBlob blob)
            : base(blob)
        {
        }

        public int PlayerId
        {
            get { return Payload.ReadInt(1); }
        }
    }
}
