/*
 * Exposes a player's deaths, kills, assists and score as ints over the NetworkScore given to it,
 * keeping no state of its own. Deaths, kills and assists are narrowed to short on write, so 32768
 * is stored as -32768; score is passed through unchanged.
 */
using BraroTor.Networking;

namespace BraroTor
{
    public class ScoreBook
    {
        private NetworkScore m_nScore;
        public ScoreBook(NetworkScore nScore)
        {
            m_nScore = nScore;
        }
        public int Deaths
        {
            get
            {
                return m_nScore.Deaths;
            }
            set
            {
                m_nScore.Deaths = (short)value;
            }
        }

        public int Kills
        {
            get
            {
                return m_nScore.Kills;
            }
            set
            {
                m_nScore.Kills = (short)value;
            }
        }

        public int Assist
        {
            get
            {
                return m_nScore.Assists;
            }
            set
            {
                m_nScore.Assists = (short)value;
            }
        }

        public int Score
        {
            get
            {
                return m_nScore.Score;
            }
            set
            {
                m_nScore.Score = value;
            }
        }
    }
}
