/*
 * Sync packet carrying a timeout in milliseconds as an int at offset 1, counted down locally from
 * the moment it is received.
 */
using Timer = BraroTor.Networking.SyncPlayerTimer;

namespace BraroTor.Networking
{
    public class SyncPlayerTimer : SyncPacket
    {
        private Watch m_watch = new Watch();

        public SyncPlayerTimer(int timeout)
            : base(SyncPacketType.PlayerTimer)
        {
            Payload.BlobWriter.Write(timeout);
        }

        public SyncPlayerTimer(BinaryBlob blob)
            : base(blob)
        {
            // The countdown starts when the packet is received and wrapped, not when it was sent.
            m_watch.Start();
        }

        public int TimeoutLeft
        {
            // Goes negative once expired. A 3000 ms timeout read 1200 ms after receipt gives 1800;
            // read after 3500 ms it gives -500.
            get { return TimeoutMs - (int)m_watch.ElapsedMilliseconds; }
        }

        public int TimeoutMs
        {
            get { return Payload.ReadInt(1); }
        }
    }
}
