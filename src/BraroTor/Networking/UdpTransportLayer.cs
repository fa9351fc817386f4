/*
 * A thin wrapper around one UdpClient that implements ITransportLayer. The parameterless
 * constructor leaves the socket unbound for a client, which sends to RemoteEndpoint. The port
 * constructor binds the socket for a server, which answers whoever sent. Each Receive returns one
 * datagram and fills in the sender's end point. GetInputSize reports the bytes waiting on the
 * socket, so callers poll it before calling a Receive that would otherwise block.
 */
using System.Linq;

using System.Net;
using System.Net.Sockets;
using BraroTor.Threading;

namespace BraroTor.Networking
{
    /*
     * UdpTransportLayer
     * 
     * This is a Udp layer of the ITransportLayer, different from the Broadcaster class, which is designed to support multiple
     * connections through a single entities.
     * 
     * (Normally Broadcast alone is used for server to client, while this is used for client to server). 
     * 
     */
    public class UdpTransportLayer : ITransportLayer
    {
        /// <summary>
        /// This is null until it is set, and it is used only by Send.
        /// </summary>
        private IPEndPoint m_remoteEndpoint;
        private UdpClient m_client;
        
        /*
         * Constructor
         * 
         * An unbinded layer, which is used for the client's connective layer.
         * 
         */
        public UdpTransportLayer()
        {
            // The unbound socket gets a local port from the system at its first send.
            m_client = new UdpClient();
        }
        
        /*
         * Constructor2
         * 
         * A server binded layer which by default receives and sends packets from the given port.
         */
        public UdpTransportLayer(int port)
        {
            // Construction throws SocketException if the port is already in use.
            m_client = new UdpClient(port);
        }

        /*
         * UdpConnection Property
         * 
         * Gets the actual UdpClient object within the C# SDK.
         * 
         */
        public UdpClient UdpConnection
        {
            get
            {
                return m_client;
            }
        }

        /*
         * RemoteEndpoint 
         * 
         * Gets / Sets the current remote endpoint of this particular Udp layer. 
         */
        public IPEndPoint RemoteEndpoint
        {
            get
            {
                return m_remoteEndpoint;
            }
            set
            {
                m_remoteEndpoint = value;
            }
        }

        /*
         * GetInputSize
         * 
         * Gets the availability of data to receive for this particular connection.
         * 
         */
        public int GetInputSize()
        {
            // This counts the bytes queued on the socket, not the size of the next datagram.
            return m_client.Available;
        }

        /*
         * Close
         * 
         * This closes the connection from sending and receiving any further packets.
         * 
         */
        public void Close()
        {
            m_client.Close();
        }

        /*
         * Receive
         * 
         * Attempts to receive the first incoming packet, and assigns the remote endpoint for that particular packet.
         * The remote endpoint is later used to send a packet back to the end point.
         * 
         */
        public virtual byte[] Receive(ref IPEndPoint endpoint)
        {
            // Blocks until a datagram arrives, then overwrites the end point with the sender's.
            byte[] buffer = m_client.Receive(ref endpoint);
            return buffer;
        }

        /*
         * Receive (Overload)
         * 
         * Attempts to receive the first incoming packet.
         * 
         */
        public virtual byte[] Receive()
        {
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
            return Receive(ref endpoint);
        }

        /*
         * SendTo
         * 
         * Sends the payload to the given end point.
         */
        public int SendTo(byte[] data, IPEndPoint remoteEndpoint)
        { return m_client.Send(data, data.Length, remoteEndpoint); }
        

        /*
         * Send
         * 
         * Sends the payload to the assigned remote end point, only on clients
         */
        public virtual int Send(byte[] data)
        {
            try
            {
                // Any exception here is swallowed and 0 returned. The broadcaster's Send calls
                // SendTo directly, so there a failure propagates and drops the client.
                return SendTo(data, m_remoteEndpoint);
            }
            catch {
                return 0;
            }
        }
    }
}
