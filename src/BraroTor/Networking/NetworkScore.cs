/*
 * Scoreboard entry for one player, kept as a network object. After the six header bytes the blob
 * holds three color bytes at 6, then kills, deaths and assists as shorts at 9, 11 and 13. The
 * score follows as an int at 15, and at 19 sits the id of a NetworkString carrying the player
 * name.
 */
using System.Text;

namespace BraroTor.Networking
{
    public class NetworkScore : NetworkObject
    {
        public NetworkScore(Player player)
        {
            // The base constructor has already registered the object with the header only; the
            // fields below are appended in layout order.
            ThatIsType = SyncThatIsType.Score;
            m_blob.BlobWriter.Write(new byte[3]);
            m_blob.BlobWriter.Write((short)0);
            m_blob.BlobWriter.Write((short)0);
            m_blob.BlobWriter.Write((short)0);
            m_blob.BlobWriter.Write((int)0);
            // Creating the NetworkString assigns a new string id and puts the name into the local
            // string table.
            m_blob.BlobWriter.Write(new NetworkString(player.PlayerName).Id);
            this.Color = player.PlayerColor;
        }

        public NetworkScore(int id)
            : base(id)
        {
        }

        public UnityEngine.Color32 Color
        {
            get { return m_blob.ReadColor(6); }
            set { m_blob.WriteColor(6, value); }
        }

        public short Kills
        {
            get { return m_blob.ReadShort(9); }
            set { m_blob.WriteShort(9, value); }
        }

        public short Deaths
        {
            get { return m_blob.ReadShort(11); }
            set { m_blob.WriteShort(11, value); }
        }
        public short Assists
        {
            get { return m_blob.ReadShort(13); }
            set { m_blob.WriteShort(13, value); }
        }

        public int Score
        {
            get { return m_blob.ReadInt(15); }
            set { m_blob.WriteInt(15, value); }
        }

        public string PlayerName
        {
            get 
            {
                // The name id resolves through the local string table. An unknown id yields an
                // empty string, which is reported as "Player".
                NetworkString result = NetworkStringTable.GetString(m_blob.ReadInt(19));
                if (result.Value != string.Empty)
                    return result.Value;
                return "Player";
            }
        }
    }
}
