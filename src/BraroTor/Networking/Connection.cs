/*
 * Abstract base for a link to one remote IP endpoint. The endpoint is fixed at construction and
 * exposed read-only, while subclasses supply the byte-level Receive and Send.
 */
namespace BraroTor.Networking
{
    using Endpoint = System.Net.EndPoint;
    using IPEndpoint = System.Net.IPEndPoint;

    public abstract class Connection
    {
        public Connection(IPEndpoint endpoint)
        {
            m_remoteEndpoint = endpoint;
        }

        private IPEndpoint m_remoteEndpoint;

        public IPEndpoint RemoteEndpoint
        {
            get { return m_remoteEndpoint; }
        }

        public abstract byte[] Receive();

        public abstract int Send(byte[] data);
    }
}
