/*
 * A string value paired with an integer id, so network objects can carry a fixed-size id instead
 * of the text itself.
 */
using System.Linq;

namespace BraroTor.Networking
{
    /// <summary>
    /// Referenced from Network object so that network objects have a certain size.
    /// </summary>
    public class NetworkString
    {
        private static int m_lastId = 0;

        public NetworkString(string value)
        {
            m_value = value;
            // The id comes from a process-wide counter starting at 1. The table stores its own
            // instance for that id, not this one.
            m_id = ++m_lastId;
            NetworkStringTable.UpdateTable(m_id, value);
        }

        /// <summary>
        /// The value stays empty until it is set.
        /// </summary>
        public NetworkString(int id)
        {
            m_id = id;
        }

        /// <summary>
        /// Does not touch the table; the table itself uses this constructor when storing entries.
        /// </summary>
        public NetworkString(int id, string value)
        {
            m_id = id;
            m_value = value;
        }

        private int m_id;
        private string m_value = string.Empty;

        public int Id
        {
            get { return m_id; }
        }

        public string Value
        {
            get { return m_value; }
            set 
            {
                m_value = value;
            }
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
