/*
 * Envelope for every packet. It holds a type code kept as a field outside the payload, and a
 * BinaryBlob payload whose layout the subclasses define. It also holds the sender's endpoint, once
 * a caller sets it, and a watch started at construction that measures the packet's age.
 */
using System;

namespace BraroTor.Networking
{
    using Endpoint = System.Net.IPEndPoint;

    public class TransportPacket
    {
        /// <summary>
        /// Raw bytes are wrapped in a BinaryBlob and then handled the same way as a blob.
        /// </summary>
        public TransportPacket(TransportPacketType type, byte[] payload)
            :this(type, new BinaryBlob(payload))
        {
        }

        private TransportPacketType m_typeCode;
        private Endpoint m_clientEndpoint;
        private BinaryBlob m_payload;
        private Watch m_packetAge = new Watch();

        public TransportPacket(TransportPacketType type, BinaryBlob payload)
        {
            m_typeCode = type;
            m_payload = payload;
            m_packetAge.Start();
        }

        public Endpoint ClientEndpoint
        {
            get { return m_clientEndpoint; }
            // No constructor sets this, so it is null until assigned.
            set { m_clientEndpoint = value; }
        }

        public Watch PacketAge
        {
            get
            {
                return m_packetAge;
            }
        }

        public TransportPacketType TypeCode
        {
            get { return m_typeCode; }
        }

        public BinaryBlob Payload
        {
            get { return m_payload; }
        }
    }
}
