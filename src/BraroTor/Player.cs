/*
 * The base class for a player in a match, holding the player's name, color, id, score and damage
 * records and the spawned ship. Every player that is constructed joins a static list and raises
 * OnNewPlayer. Static members look players up by id, count them, and remove them along with their
 * network objects. Each player's score lives in one NetworkScore created with it: ScoreBook writes
 * through to it, and the PlayerColor setter copies the color there, so both reach the network.
 * Subclasses implement SpawnPlayer and set m_unityPlayerObject, which stays null until the first
 * spawn.
 */
using System.Collections.Generic;
using System.Linq;

using BraroTor.Networking;
using BraroTor.Threading;
using UnityEngine;

namespace BraroTor
{
    /*
     * Player
     * 
     * Stores the player application information for the United Network Dispatcher's server and client
     * 
     */
    public abstract class Player
    {
        private ScoreBook m_scoreBook;

        // Scores linked with the actual NetworkObject counterpart
        private NetworkScore m_nScore;

        // Stored player ID.
        private int m_playerId;

        // Network's NetworkDivert branch of the player object
        protected PlayerObject m_unityPlayerObject;

        // Method to spawn in the player UID
        public abstract PlayerObject SpawnPlayer();

        public delegate void NewPlayerAction(Player newPlayer);

        // Tracks the given damage per sender, gets cleared when the damage is booked.
        private DamageBook m_damageBook = new DamageBook();

        // Stored / Assigned player colors 
        private Color32 m_playerColor = Color.green;

        // Player name, which is preset in the login screen mainly for the Server
        private string m_playerName = string.Empty;

        // Watch for the respawn protection counter.
        protected Watch m_respawnWatch = new Watch();
        public Player(string playerName)
        {
            // NetworkScore must exist before ScoreBook, which wraps it.
            m_playerName = playerName;
            m_nScore = new NetworkScore(this);
            m_scoreBook = new ScoreBook(m_nScore);

            // The player is listed before OnNewPlayer fires, so handlers already see it in Players
            // and PlayerCount. It stays listed until RemovePlayer matches its id.
            m_players.Add(this);
            if (OnNewPlayer != null)
                OnNewPlayer(this);
        }

        // List of pending players in the given game.
        private static List<Player> m_players = new List<Player>();

        /*
         * OnNewPlayer Event
         * 
         * On new player enters this event is invoked.
         * 
         */
        public static event NewPlayerAction OnNewPlayer;

        /*
         * GetPlayer Static Method
         * 
         * Gets a player given the unique id assigned by the server.
         * 
         */
        public static Player GetPlayer(int id)
        {
            // This is a linear search where the first match wins. Ids default to 0 until assigned,
            // so GetPlayer(0) can return a player that has not spawned yet.
            foreach (var player in m_players)
            {
                if (player.PlayerId == id)
                    return player;
            }
            return null;
        }

        /*
         * PlayerNetworkScore Property
         * 
         * Gets the networkscore object aassociated with the player.
         */
        public NetworkScore PlayerNetworkScore
        { get { return m_nScore; } }

        /*
         * PlayerColor Property
         * 
         * Gets the assigned playerobject color when spawned.
         */
        public Color32 PlayerColor
        {
            get
            {
                return m_playerColor;
            }
            set
            {
                m_playerColor = value;
                // Copying the color into NetworkScore keeps the score's color in step with the
                // player's.
                m_nScore.Color = value;
            }
        }

        /*
         * UnityPlayerObject Property
         * 
         * Gets the actual unity playerobject will be null if respawning.
         */
        public PlayerObject UnityPlayerObject
        { get { return m_unityPlayerObject; } }

        /*
         * NPlayerObject Property
         * 
         * Gets the linked NetworkObject which can handle unique network information.
         */
        public NetworkObject NPlayerObject
        { get 
        { 
            // Null before the first spawn, so callers such as LocalPlayer.GetAxis check it.
            if (m_unityPlayerObject == null) return null;
            return m_unityPlayerObject.NObject; 
        } }

        /*
         * PlayerName Property
         *
         * Gets the given player name.
         */
        public string PlayerName
        {
            get
            {
                return m_playerName;
            }
        }

        /*
         * PlayerScoreBook
         * 
         * Gets the player score book object
         */

        public ScoreBook PlayerScoreBook
        {
            get
            {
                return m_scoreBook;
            }
        }

        /*
         * PlayerDamageBook Property
         * 
         * Gets the player damage book object
         */
        public DamageBook PlayerDamageBook
        {
            get
            {
                return m_damageBook;
            }
        }

        /*
         * RespawnLeftMs Property
         * 
         * Gets the time left for player to respawn
         */
        public int RespawnLeftMs
        {
            get
            {
                // This counts down from 3000 ms. At 1200 ms elapsed it gives 1800, past 3 seconds
                // it goes negative, and on a watch that was never started it stays at 3000.
                return 3000 - (int)m_respawnWatch.ElapsedMilliseconds;
            }
        }

        public Watch RespawnWatch
        {
            get
            {
                return m_respawnWatch;
            }
        }

        public static bool RemovePlayer(int id)
        {
            // Only the first player with the id is removed, and that player's network object is
            // destroyed before the player leaves the list.
            for (int i = 0; i < m_players.Count; ++i)
            {
                if (m_players[i].PlayerId == id)
                {
                    NetworkObject.Destroy(m_players[i].NPlayerObject);
                    m_players.RemoveAt(i);
                    return true;
                }
            }
            return false; 
        }
        /*
         * PlayerCount Property
         * 
         * Gets total player count given the existing players on instance.
         */
        public static int PlayerCount
        {
            get
            {
                return m_players.Count;
            }
        }


        /*
         * Players Property
         * 
         * Gets the existing players on the instance list.
         */
        public static Player[] Players
        {
            get
            {
                // A copy is returned, so callers can iterate it while players are added or
                // removed.
                return m_players.ToArray();
            }
        }

        public int PlayerObjectId
        {
            get
            {
                // Unlike NPlayerObject, this does no null check, so it needs a spawned ship and
                // throws NullReferenceException without one.
                return m_unityPlayerObject.NObject.ObjectId;
            }
        }

        /*
         * PlayerId Property
         * 
         * Gets the unique id for the given player.
         */
        public int PlayerId
        {
            get
            {
                return m_playerId;
            }
            set
            {
                m_playerId = value;
            }
        }
    }
}
