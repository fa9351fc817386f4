/*
 * Carries TransportConnection's length-prefixed frames over TCP in two roles.
 * TcpTransportBroadcaster is the server side: it listens on a port and accepts waiting clients
 * whenever its input size is polled. It keys each TcpConnectionLayer by remote end point, reads
 * from the first client that has a whole packet, and sends to one client or to all, dropping any
 * client whose send throws. TcpConnectionLayer wraps one non-blocking socket. It frames the stream
 * by peeking at the 8-byte header, so each Receive returns exactly one packet, much like a
 * datagram. A layer built from an end point is the client side and reconnects when a send fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;

namespace BraroTor.Networking
{
    /*
     * TcpTransportBroadcaster
     * 
     * Handles mulitple connections through a handler referal, where the first server connects to this, while the rest
     * clients, each with seperate connections. A single listener binds the connections, and the responses are mulit cast
     * through this. 
     * 
     */
    
    
    public class TcpTransportBroadcaster : ITransportLayer
    {
        private TcpListener m_listener;

        private Dictionary<IPEndPoint, TcpConnectionLayer> m_connections = new Dictionary<IPEndPoint, TcpConnectionLayer>();

        public event ConnectionAction OnNewConnection;
        public event ConnectionAction OnDropConnection;

        /*
         * Constructor
         */
        public TcpTransportBroadcaster(int port)
        {
            // Listens on all interfaces and starts at construction, so clients can queue for
            // acceptance before the first Listen call.
            m_listener = new TcpListener(IPAddress.Any, port);
            m_listener.Start();
        }

        /*
         * Listen
         * 
         * This method listens for further incoming connections.
         */

        public void Listen()
        {
            // Pending keeps Listen from blocking; at most one client is accepted per call.
            if (m_listener.Pending())
            {
                TcpClient newClient = m_listener.AcceptTcpClient();
                // Dictionary.Add throws if the same remote end point is already present.
                m_connections.Add((IPEndPoint)newClient.Client.RemoteEndPoint, new TcpConnectionLayer(newClient));
                if (OnNewConnection != null)
                    OnNewConnection((IPEndPoint)newClient.Client.RemoteEndPoint);
            }
        }

        /*
         * GetInputSize
         * 
         * Gets the total input size of all open connections.
         * 
         */
        public int GetInputSize()
        {
            int output = 0;
            // Polling the input size is also what accepts new clients. The result sums whole
            // packets only: clients holding a 20-byte packet, another 20-byte packet and half a
            // packet give 40.
            Listen();
            foreach (var client in m_connections)
            {
                output += client.Value.GetInputSize();
            }
            return output;
        }

        /*
         * Receive
         * 
         * This receives the first packet inside the connection, the remote end point is filled out but not a requirement to 
         * send.
         */
        public byte[] Receive(ref IPEndPoint endpoint)
        {
            // The first client in dictionary order with a complete packet is read, and the end
            // point is set to that client's.
            foreach (var client in m_connections)
            {
                if (client.Value.GetInputSize() > 0)
                    return client.Value.Receive(ref endpoint);
            }
            return null;
        }

        /*
         * Receive
         * 
         * Overload of Receive(ref IPEndPoint endpoint), where the endpoint reference is not yet allocated.
         */
        public byte[] Receive()
        {
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
            return Receive(ref endpoint);
        }

        /*
         * Send
         * 
         * Broadcasts / replicates the payload to all the connections, if any fail it is treated as a client droppage.
         * 
         */
        public int Send(byte[] data)
        {
            // The loop indexes through Values instead of using foreach because a failed client is
            // removed mid-loop; --i then retries the same position.
            for (int i = 0; i < m_connections.Values.Count; ++i) {

                TcpConnectionLayer client = m_connections.Values.ElementAt(i);
                try
                {
                    client.Send(data);
                }
                catch
                {
                    dropConnection(client.Endpoint);
                    --i;
                }
            }
            // Always returns 0, whatever was sent.
            return 0;
        }

        /*
         * SendTo
         * 
         * Sends payload to a singular client based on the provided end point. If a client of the queried end point is not
         * found, nothing is sent; if the send fails, the client is dropped.
         */
        public int SendTo(byte[] data, IPEndPoint endpoint)
        {
            if (m_connections.ContainsKey(endpoint))
            {
                try
                {
                    // Broadcaster-side connections have no stored end point, so their Send
                    // rethrows a failure and it reaches this catch.
                    return m_connections[endpoint].Send(data);
                }
                catch
                {
                    dropConnection(endpoint);
                }
            }
            return 0;
        }

        /// <summary>
        /// The drop event is raised synchronously on the calling thread, after the entry is
        /// removed.
        /// </summary>
        private void dropConnection(IPEndPoint endpoint)
        {
            m_connections.Remove(endpoint);
            if (OnDropConnection != null)
                OnDropConnection(endpoint);
        }

        /*
         * Close
         * 
         * Closes the entire broadcaster layer
         */
        public void Close()
        {
            m_listener.Stop();
        }
    }

    /*
     * TcpConnectionLayer
     * 
     * This handles the a single Tcp Connection, where it replicates features very similar to UDP for better syncing
     * with rest of API.
     */
    public class TcpConnectionLayer : ITransportLayer
    {
        private Socket m_client;

        private IPEndPoint m_endpoint;

        public TcpConnectionLayer(TcpClient client)
        {
            m_client = client.Client;
            // NoDelay sends small packets at once instead of coalescing them. Non-blocking mode
            // keeps Receive and Send from waiting, which is why GetInputSize checks Available
            // first.
            m_client.NoDelay = true;
            m_client.Blocking = false;
        }

        /// <summary>
        /// The connect runs in blocking mode so the constructor returns only once connected.
        /// Setting m_endpoint here is what marks this layer as a client that reconnects on a failed
        /// send.
        /// </summary>
        public TcpConnectionLayer(IPEndPoint endpoint) : this(new TcpClient())
        {
            m_endpoint = endpoint;
            m_client.Blocking = true;
            m_client.Connect(endpoint);
            m_client.Blocking = false;
        }

        protected TcpConnectionLayer() { }

        /// <summary>
        /// This is the socket's live remote end point, not the stored m_endpoint, so it also works
        /// for accepted connections.
        /// </summary>
        public IPEndPoint Endpoint
        {
            get
            {
                return (IPEndPoint)m_client.RemoteEndPoint;
            }
        }

        /*
         * GetInputSize
         * 
         * The size of the first packet in the stream, once the whole of it has arrived: its header (type and payload
         * size, as TransportConnection writes them) and its payload.
         */
        public virtual int GetInputSize()
        {
            // The header is the 4-byte type code then the 4-byte payload size. Peek leaves the
            // bytes in the socket, so nothing is consumed until the whole packet is there.
            byte[] header = new byte[8];
            if (m_client.Available < header.Length)
                return 0;
            m_client.Receive(header, SocketFlags.Peek);
            // A payload size of 12 gives 20; the method returns 0 until all 20 bytes are
            // available.
            int size = header.Length + BitConverter.ToInt32(header, 4);
            return m_client.Available >= size ? size : 0;
        }

        public virtual byte[] Receive(ref IPEndPoint endpoint) 
        { endpoint = Endpoint; return Receive(); }

        public virtual byte[] Receive()
        {
            // The buffer holds exactly one frame, header included, so TransportConnection can
            // parse it like a datagram.
            byte[] buffer = new byte[GetInputSize()];
            m_client.Receive(buffer);
            return buffer;
        }

        public void Close()
        {
            m_client.Close();
        }

        public virtual int Send(byte[] data)
        {
            try
            {
                return m_client.Send(data);
            }
            catch {
                // A client of the broadcaster that fails is dropped there.
                if (m_endpoint == null)
                  throw;
                // A client waits for the reconnect to finish and returns 0; the data whose send
                // failed is not resent.
                m_client.BeginConnect(m_endpoint, null, null).AsyncWaitHandle.WaitOne();
                
                return 0;
            }
        }

        
        /// <summary>
        /// A connection has a single peer, so the given end point is ignored.
        /// </summary>
        public virtual int SendTo(byte[] data, IPEndPoint endpoint)
        { return Send(data); }
    }
}
