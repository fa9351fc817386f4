/*
 * Client sync packet that carries only the sync type byte. Its color and name accessors return
 * fixed values, red and an empty string, without reading the payload.
 */
using UnityEngine;

namespace BraroTor.Networking
{
    public class SyncClient : SyncPacket
    {
        public SyncClient()
            : base(SyncPacketType.Client)
        {
        }

        public SyncClient(BinaryBlob blob)
            : base(blob)
        {
        }

        public UnityEngine.Color32 PlayerColor
        {
            get
            {
                return Color.red;
            }
        }

        public string PlayerName
        {
            get 
            {
                return string.Empty;
            }
        }
    }
}
