/*
 * Server announcement packet. After the sync type byte it holds a four-byte IPv4 address at 1, a
 * password flag at 5, the player count at 6 and the server name in the string area from 7.
 */
namespace BraroTor.Networking
{
    using IPEndpoint = System.Net.IPEndPoint;
    using IPAddress = System.Net.IPAddress;

    public class SyncHello : SyncPacket
    {
        public SyncHello(string serverName)
            : base(SyncPacketType.Hello)
        {
            // Zeroes the six bytes from 1 to 6, covering address, flag and count, so the name
            // starts at 7.
            byte[] addressBytes = new byte[6];
            Payload.WriteBytes(1, addressBytes);

            Payload.Strings.SetPosition(7);
            Payload.Strings.WriteString(serverName);
        }

        public SyncHello(BinaryBlob blob)
            : base(blob)
        {
            // A received blob needs its string area positioned at 7 before the name can be read.
            Payload.Strings.SetPosition(7);
        }

        public IPEndpoint ServerEndpoint
        {
            get 
            {
                // Only four address bytes are read, and the port is always 1100.
                byte[] ipBytes = Payload.ReadBytes(1, 4);
                return new IPEndpoint(new IPAddress(ipBytes), 1100);
            }
            set
            {
                Payload.WriteBytes(1, value.Address.GetAddressBytes());
            }
        }

        public bool IsPasswordProtected
        {
            get { return Payload.ReadByte(5) > 0; }
            set { Payload.WriteByte(5, (byte)(value?1:0)); }
        }

        public int PlayerCount
        {
            get { return Payload.ReadByte(6); }
            // Stored in one byte, so counts wrap above 255.
            set { Payload.WriteByte(6, (byte)value); }
        }

        public string ServerName
        {
            get
            {
                // An empty name falls back to the text of the server endpoint.
                if (Payload.Strings[0] == string.Empty)
                    return ServerEndpoint.ToString();
                return Payload.Strings[0];
            }
        }
    }
}
