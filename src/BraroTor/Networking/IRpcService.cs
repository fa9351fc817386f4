namespace BraroTor.Networking
{
    /*
     * IRpcService
     * 
     * A service registered with RpcControl, whose methods are invoked by incoming RpcPackets.
     * 
     */
    public interface IRpcService
    {
        int GetUID();

        void Invoke(string method, BinaryBlob.StringBlob parameters);
    }
}
