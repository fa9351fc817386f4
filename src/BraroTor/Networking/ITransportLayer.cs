using System.Net;

namespace BraroTor.Networking
{
    /*
     * ITransportLayer
     * 
     * The layer that a TransportConnection sends and receives its packets through.
     * 
     */
    public interface ITransportLayer
    {
        int GetInputSize();

        byte[] Receive(ref IPEndPoint endpoint);

        int Send(byte[] data);

        int SendTo(byte[] data, IPEndPoint endpoint);

        void Close();
    }
}
