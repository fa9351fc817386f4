/*
 * Frames packets for any ITransportLayer. Each packet is sent as a 4-byte type code, a 4-byte
 * payload length and then the payload, all written with BinaryWriter. Each Receive result is
 * parsed back the same way. SendPacket uses SendTo when the packet carries a client end point, and
 * otherwise Send, which on a broadcaster reaches every client. ReceivePacket expects the layer to
 * return exactly one whole frame, and it stamps the sender's end point on the packet so a reply
 * can go back to it.
 */
using System;
using System.Linq;
using System.IO;

namespace BraroTor.Networking
{
    /*
     * TransportConnection
     * 
     * Handles sending, receiving and managing packets for a single connection
     * 
     */

    public class TransportConnection
    {
        private ITransportLayer m_transportLayer;

        /*
         * Constructor
         * 
         * @param transportLayer The layer used for the connection.
         * 
         */
        public TransportConnection(ITransportLayer transportLayer)
        {
            m_transportLayer = transportLayer;
        }


        /*
         * HasPacketIncoming Property
         * 
         * Checks if the current connection has a packet pending.
         * 
         */
        public bool HasPacketIncoming
        {
            get
            {
                // On the TCP broadcaster this poll also accepts waiting clients.
                return m_transportLayer.GetInputSize() > 0;
            }
        }

        /*
         * TransportLayer Property
         * 
         * Gets the linked transport layer of the connection
         * 
         */
        public ITransportLayer TransportLayer
        {
            get
            {
                return m_transportLayer;
            }
        }

        /*
         * RecievePacket
         * 
         * Attempts to receive a packet for the given transport connection.
         * 
         */
        public TransportPacket ReceivePacket()
        {
            System.Net.IPEndPoint remoteEP = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);

            BinaryReader reader = new BinaryReader(new MemoryStream(m_transportLayer.Receive(ref remoteEP)));

            // BinaryReader reads little-endian ints, and a result shorter than the 8-byte header
            // throws EndOfStreamException here.
            int typeCode = reader.ReadInt32();
            int payloadSize = reader.ReadInt32();

            // A declared size that is negative or beyond the datagram reads only what is there, and
            // the packet is refused below.
            byte[] payload = reader.ReadBytes((int)Math.Min((uint)payloadSize, reader.BaseStream.Length - reader.BaseStream.Position));

            // A size field of -1 becomes 4294967295 as uint, so Min takes just the remaining
            // bytes, and this check then fails because no array has length -1.
            if (payload.Length != payloadSize)
            {
                reader.Close();
                throw new InvalidDataException("payload.length != payloadSize: Networking broken.");
            }

            reader.Close();

            return new TransportPacket((TransportPacketType)typeCode, payload) { ClientEndpoint = remoteEP };
        }

        /*
         * SendPacket
         * 
         * Sends a single packet accross the network.
         * 
         */
        public void SendPacket(TransportPacket packet)
        {
            MemoryStream stream = new MemoryStream();

            BinaryWriter writer = new BinaryWriter(stream);

            // The size goes at offset 4, which is where TcpConnectionLayer.GetInputSize reads it
            // to find the frame length.
            writer.Write((int)packet.TypeCode);
            writer.Write(packet.Payload.Buffer.Length);
            writer.Write(packet.Payload.Buffer);

            stream.Position = 0;

            // A packet that came in through ReceivePacket keeps its sender's end point, so sending
            // it back goes only to that sender.
            if (packet.ClientEndpoint != null)
                m_transportLayer.SendTo(stream.ToArray(), packet.ClientEndpoint);
            else
                m_transportLayer.Send(stream.ToArray());

            stream.Close();
        }


        /*
         * Close
         * 
         * Closes the transport layer, preventing further sending / receiving the packets
         * 
         */
        public void Close()
        {
            m_transportLayer.Close();
        }
    }
}
