/*
 * Transport packet kinds: Sync (0), Object, Rpc, Input and Resource (4).
 */
namespace BraroTor.Networking
{
    public enum TransportPacketType
    {
        Sync,
        Object,
        Rpc,
        Input,
        Resource
    }
}
