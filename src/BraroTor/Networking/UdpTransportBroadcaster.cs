/*
 * Server-side UDP layer that tracks each client by end point with a Watch, reset on every datagram
 * received from that client. Receive notices unknown senders and raises OnNewConnection on the
 * main thread, but a sender is tracked only once AddConnection is called for it. Send forwards to
 * each tracked client heard from within the last second and drops the rest, raising
 * OnDropConnection on the main thread. Both events go through UnitySyncObject, so their handlers
 * run on the Unity thread rather than the network thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BraroTor.Threading;

namespace BraroTor.Networking
{
    /*
     * UdpTransportBroadcaster
     * 
     * The Udp transport layer which enables broadcast for multiple clients with different end points. 
     */
    public class UdpTransportBroadcaster : UdpTransportLayer
    {
        // Multi cast handlers.
        private Dictionary<IPEndPoint, Watch> m_remoteClients = new Dictionary<IPEndPoint, Watch>();

        public UdpTransportBroadcaster(int port) : base(port) {}
        public UdpTransportBroadcaster(int port, ConnectionAction action) : base(port)
        {
            // The handler passed here is subscribed before any datagram can be received.
            OnNewConnection += action;
        }

        // Responses to certain actions 
        public event ConnectionAction OnNewConnection;

        public event ConnectionAction OnDropConnection;

        /*
         * Send
         * 
         * Broadcasts / Replicates the same packet payload for all the pending clients with different end points.
         * 
         */
        public override int Send(byte[] data)
        {
            // Index-based, with --i after each removal, so the loop can shrink the dictionary
            // while walking it.
            for (int i  = 0; i < m_remoteClients.Count; ++i)
            {
                var kvp = m_remoteClients.ElementAt(i);

                // A client last heard 0.4 seconds ago gets the data; one last heard 1.2 seconds
                // ago is dropped.
                if (kvp.Value.ElapsedSeconds < 1)
                {
                    try
                    {
                        SendTo(data, kvp.Key);
                    }
                    catch
                    {
                        dropConnection(kvp.Key);
                        --i;
                    }
                }
                else
                {
                    dropConnection(kvp.Key);
                    --i;
                }
            }
            // Reports the full data length whether it reached any, some or no clients.
            return data.Length;
        }

        /// <summary>
        /// Removes the client without raising OnDropConnection.
        /// </summary>
        public void RemovePlayer(IPEndPoint endpoint)
        {
            if (m_remoteClients.ContainsKey(endpoint))
                m_remoteClients.Remove(endpoint);
        }

        private void dropConnection(IPEndPoint endpoint)
        {
            // Only the event is deferred to the main thread; the client is removed immediately
            // below.
            if (OnDropConnection != null)
                UnitySyncObject.Singleton.Enqueue(new SyncObjectTask((objects) =>
                    {
                        OnDropConnection((IPEndPoint)objects[0]);
                        return null;
                    }, endpoint));
            
            m_remoteClients.Remove(endpoint);
        }

        /*
         * Receive
         * 
         * Attempts to receive the first possible incoming connection, which means the first pending end point is anonymous here.
         * 
         */
        public override byte[] Receive()
        {
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
            return Receive(ref endpoint);
        }

        /*
         * AddConnection
         * 
         * Assigns the first connection for the given end point, if that end point's connection does not already exist.
         */
        public void AddConnection(IPEndPoint endpoint)
        {
            // The Watch is not started here, so it reads 0 and counts as live until the client's
            // first datagram starts it through Reset.
            if (!m_remoteClients.ContainsKey(endpoint))
                m_remoteClients.Add(endpoint, new Watch());
        }


        /*
         * Receive
         * 
         * Receives the first incoming pending packet, and also acts for handling incoming connections and responses.
         * 
         */
        public override byte[] Receive(ref IPEndPoint endpoint)
        {
            byte[] output = base.Receive(ref endpoint);

            // A ref parameter cannot be captured by a lambda, so the end point is copied to a
            // local first.
            IPEndPoint newEndpoint = endpoint;
            // An unknown sender raises OnNewConnection on every datagram it sends until
            // AddConnection tracks it; a known sender only has its timer reset.
            if (!m_remoteClients.ContainsKey(endpoint))
            {
                if (OnNewConnection != null)
                    UnitySyncObject.Singleton.Enqueue(new SyncObjectTask((objects) =>
                        {
                            OnNewConnection(newEndpoint);
                            return null;
                        }));
            }
            else
                m_remoteClients[endpoint].Reset();


            return output;
        }
    }
}
