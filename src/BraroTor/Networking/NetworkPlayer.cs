/*
 * Server-side record of a remote player, found by the endpoint its packets come from. It keeps the
 * most recent NetworkInput and answers the IPlayerController queries from it, so game logic reads
 * remote input the same way as local input. Update is fed each input packet. While the player has
 * no live object and the respawn watch has passed three seconds, Update spawns a new object on the
 * Unity sync queue and waits for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraroTor.Threading;

namespace BraroTor.Networking
{
    using NEndpoint = System.Net.EndPoint;
    using IPEndpoint = System.Net.IPEndPoint;

    public partial class NetworkPlayer : Player, IPlayerController
    {
        private NEndpoint m_playerEndpoint;
        private NetworkInput m_networkInput;
        /// <summary>
        /// Started at construction and exposed through PacketWatch.
        /// </summary>
        private Watch m_lastPacket = new Watch();

        public NetworkPlayer(string playerName, IPEndpoint endpoint)
            : base(playerName)
        {
            m_playerEndpoint = endpoint;
            m_lastPacket.Start();
        }

        public NEndpoint PlayerEndpoint
        {
            get { return m_playerEndpoint; }
        }

        public static NetworkPlayer GetPlayer(IPEndpoint endpoint)
        {
            // Linear search by endpoint over all network players; returns null when none matches.
            foreach (NetworkPlayer player in NetworkPlayers)
            {
                if (player.PlayerEndpoint.Equals(endpoint))
                {
                    return player;
                }
            }
            return null;
        }

        public override PlayerObject SpawnPlayer()
        {
            // PlayerId is taken from the spawned object's network id, which ties the player to its
            // current object.
            m_unityPlayerObject = PlayerObject.SpawnPlayer(this, PlayerColor).GetComponent<PlayerObject>();
            PlayerId = m_unityPlayerObject.NObject.ObjectId;
            return m_unityPlayerObject;
        }

        public static bool RemovePlayer(IPEndpoint endpoint)
        {
            NetworkPlayer player = GetPlayer(endpoint);
            if (player != null)
            {
                // Marks the score object destroyed first, then removes the player by id.
                player.PlayerNetworkScore.ObjectState = NetworkObjectState.Destroyed;
                return Player.RemovePlayer(player.PlayerId);
            }
            return false;
        }

        public bool IsAlive
        {
            get { return NPlayerObject != null && NPlayerObject.ObjectState == NetworkObjectState.Exist; }
        }

        public static NetworkPlayer[] NetworkPlayers
        {
            get
            {
                List<NetworkPlayer> players = new List<NetworkPlayer>();

                // Filters the shared player list down to network players only.
                foreach (Player player in Player.Players)
                    if (player is NetworkPlayer)
                        players.Add(player as NetworkPlayer);

                return players.ToArray();
            }
        }

        public Watch PacketWatch
        {
            get { return m_lastPacket; }
        }

        public void Update(NetworkInput input)
        {
            m_networkInput = input;
            // Covers both cases: no object yet, and an object that was destroyed.
            if ((NPlayerObject != null && NPlayerObject.ObjectState == NetworkObjectState.Destroyed) || NPlayerObject == null)
            {
                if (m_respawnWatch.ElapsedSeconds > 3)
                {
                    WaitableSyncTask wtask = new WaitableSyncTask(delegate(object[] objects)
                    {
                        SpawnPlayer();
                        return null;
                    });
                    UnitySyncObject.Singleton.Enqueue(wtask);
                    // Blocks the calling thread until the queued spawn has run, so the spawn is
                    // finished before Update returns.
                    wtask.WaitDone();
                }
            }
        }

        public float GetAxis(int axis)
        {
            if (m_networkInput == null)
                return 0;
            // Returns the value of the first entry with a matching id. The result is 0 when there
            // is no input yet or the axis is absent.
            foreach (NetworkAxis nAxis in m_networkInput.Axis)
                if (nAxis.Axis == axis)
                    return nAxis.AxisValue;
            return 0;
        }

        public float GetAxis(AxisCode code)
        {
            return GetAxis((int)code);
        }

        public UnityEngine.Vector2 GetMousePosition()
        {
            if (m_networkInput == null)
                return default(UnityEngine.Vector2);
            return m_networkInput.MousePosition;
        }

        public bool GetButton(AxisCode code)
        {
            // Only a positive value counts as pressed; 0 and negative values do not.
            return GetAxis(code) > 0;
        }
    }
}
