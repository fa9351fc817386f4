/*
 * Records every hit on one player as an ordered list of sender and damage entries. ClearDamage
 * books them all at once: the last sender gets the kill, other senders get assists and points, and
 * then the list is emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraroTor
{
    public class DamageBook
    {
        private List<KeyValuePair<Player, int>> m_book = new List<KeyValuePair<Player, int>>();

        public void AddDamage(Player sender, int damage)
        {
            m_book.Add(new KeyValuePair<Player, int>(sender, damage));
        }

        public void ClearDamage()
        {
            if (m_book.Count > 0)
            {
                try
                {
                    // The sender of the last entry is the killer; each of that sender's entries
                    // scores double, so hits of 10 and 20 from the killer give 60.
                    var finalKvp = m_book.Last();
                    for (int i = 0; i < m_book.Count; ++i)
                    {
                        var kvp = m_book[i];
                        // Assists count per entry, not per sender, so another player who hit three
                        // times gets three assists.
                        if (kvp.Key != finalKvp.Key)
                        {
                            kvp.Key.PlayerScoreBook.Assist++;
                            kvp.Key.PlayerScoreBook.Score += kvp.Value;
                        }
                        else
                        {
                            kvp.Key.PlayerScoreBook.Score += kvp.Value * 2;
                        }
                    }
                    finalKvp.Key.PlayerScoreBook.Kills++;
                }
                catch (Exception e)
                {
                    // An exception is only logged, and the book is still cleared below, so a
                    // partly booked list is never booked twice.
                    UnityEngine.Debug.Log(e);
                }

                m_book.Clear();
            }
        }
    }
}
