/*
 * Callback type receiving a UdpTransportBroadcaster sender and a SyncJoin.
 */
namespace BraroTor.Networking
{
    public delegate void PlayerJoinAction(UdpTransportBroadcaster sender, SyncJoin join);
}
