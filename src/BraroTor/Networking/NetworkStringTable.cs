/*
 * Process-wide table of NetworkString entries by id. UpdateTable stores or overwrites text.
 * UpdateTabeIndex compares a list of ids against the table, scheduling a request for each missing
 * id and dropping each id that is not listed. Remove drops one id and schedules the remaining
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraroTor.Networking
{
    /// <summary>
    /// Communicates over the network to and from all NetwokStringTables.
    /// </summary>
    public class NetworkStringTable
    {
        static Dictionary<int, NetworkString> m_strings = new Dictionary<int,NetworkString>();

        public static NetworkString GetString(int id)
        {
            // A miss returns a new empty entry that is not added to the table.
            if (m_strings.ContainsKey(id))
                return m_strings[id];
            else return new NetworkString(id, string.Empty);
        }

        public static int[] ResourceIndex
        {
            get
            {
                return m_strings.Keys.ToArray();
            }
        }

        public static void UpdateTabeIndex(int[] index)
        {
            //Send a request for strings that do not exist here.
            foreach (int i in index)
            {
                if (m_strings.ContainsKey(i) == false)
                {
                    // Each missing id gets its own request packet.
                    NetworkLoop.SchedulePacket(new NetworkStringEmptyContentPacket(i));
                }
            }
            //Remove the strings that are not here anymore.
            List<int> indexList = index.ToList<int>();
            // Keys.Count is reread on each pass and i steps back after a removal, so the key that
            // moves into the removed slot is not skipped.
            for (int i = 0; i < m_strings.Keys.Count; ++i)
            {
                if (indexList.Contains(m_strings.Keys.ElementAt(i)) == false)
                {
                    m_strings.Remove(m_strings.Keys.ElementAt(i));
                    --i;
                }
            }
        }

        public static void Remove(int id)
        {
            if (m_strings.ContainsKey(id))
                m_strings.Remove(id);
            // The index is scheduled even when the id was not present.
            NetworkLoop.SchedulePacket(new NetworkStringTableIndexPacket(ResourceIndex));
        }

        public static void Clear()
        {
            m_strings.Clear();
        }

        public static void UpdateTable(int id, string dat)
        {
            if (m_strings.ContainsKey(id))
            {
                // Updates the stored instance in place, so anything already holding it sees the
                // new text.
                m_strings[id].Value = dat;
            }
            else
            {
                NetworkString str = new NetworkString(id, dat);
                m_strings.Add(id, str);
            }
        }
    }
}
