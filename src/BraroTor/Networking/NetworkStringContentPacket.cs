/*
 * Resource packet carrying one string: the type byte, the string id as an int at 1, then the text
 * in the string area from offset 5.
 */
using System;
using System.Linq;

namespace BraroTor.Networking
{
    public class NetworkStringContentPacket : NetworkStringResourcePacket
    {
        public NetworkStringContentPacket(int id, string value)
            : base(ResourcePacketType.Content)
        {
            Payload.BlobWriter.Write(id);
            Payload.Strings.WriteString(value);
        }

        public NetworkStringContentPacket(BinaryBlob blob)
            : base(blob)
        {
            // A received blob must have its string area positioned at 5 before Strings can be
            // read.
            Payload.Strings.SetPosition(5);
        }

        public int ResourceId
        {
            get { return Payload.ReadInt(1); }
        }

        public string ResourceValue
        {
            get
            {
                // Returns an empty string when the packet carries no text.
                if (Payload.Strings.Count() > 0)
                    return Payload.Strings[0];
                else return string.Empty;
            }
        }
    }
}
