namespace BraroTor.Networking
{
    /*
     * INetworkPacketHandler
     * 
     * A handler registered with NetworkLoop.RegisterPacketHandler.
     * 
     */
    public interface INetworkPacketHandler
    {
    }
}
