/*
 * Join request: the sync type byte, the player color in three bytes at 1, then the name and an
 * optional password as the first and second strings from offset 4.
 */
using System;
using System.Linq;
using UnityEngine;

namespace BraroTor.Networking
{
    public class SyncJoin : SyncPacket
    {
        public SyncJoin(string name)
            : base(SyncPacketType.Join)
        {
            // Every join starts with green; PlayerColor can overwrite it.
            Payload.WriteColor(1, (UnityEngine.Color32)Color.green);
            Payload.Strings.SetPosition(4);
            Payload.Strings.WriteString(name);
        }

        public SyncJoin(string name, string password)
            : base(SyncPacketType.Join)
        {
            Payload.WriteColor(1, (UnityEngine.Color32)Color.green);
            Payload.Strings.SetPosition(4);
            Payload.Strings.WriteString(name);
            Payload.Strings.WriteString(password);
        }

        public SyncJoin(BinaryBlob blob)
            : base(blob)
        {
            // A received blob needs its string area positioned at 4 before reading.
            Payload.Strings.SetPosition(4);
        }

        public string PlayerName
        {
            get { return Payload.Strings[0]; }
        }

        public UnityEngine.Color32 PlayerColor
        {
            get { return Payload.ReadColor(1); }
            set { Payload.WriteColor(1, value); }
        }

        public string Password
        {
            get
            {
                // A join without a password yields an empty string.
                if (Payload.Strings.Count() > 1)
                    return Payload.Strings[1];
                return string.Empty;
            }
        }
    }
}
