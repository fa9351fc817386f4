/*
 * Client-side tracking of which PlayerObject is the local player. A SyncPlayer reply is resolved
 * on the Unity sync queue into MyPlayer, and if that object is unknown a SyncWhatIs is sent for
 * its id. MyPlayer listens to its player's destroyed event, which clears it and raises the respawn
 * timer event. RequestMyPlayer asks again only once any received respawn timer has run out, and
 * Clean resets the events and the current player.
 */
using BraroTor.Threading;
using UnityEngine;

namespace BraroTor.Networking
{
    using PObject = PlayerObject;
    using Timer = SyncPlayerTimer;

    public class PlayerSync
    {
        public delegate void PlayerSyncAction(PObject player);

        public delegate void PlayerRespawnTimerAction(float time);

        public static event PlayerSyncAction OnPlayerSyncEvent;
        public static event PlayerRespawnTimerAction OnPlayerRespawnTimerEvent;

        private static PObject m_myPlayer;
        /// <summary>
        /// Last respawn timer packet received; null when none is pending.
        /// </summary>
        public static Timer m_respawnTimer = null;
        
        public static void RequestMyPlayer()
        {
            // While a timer is still running nothing is sent. Once it is used up it is cleared, so
            // later requests go straight through.
            if (m_respawnTimer == null || m_respawnTimer.TimeoutLeft <= 0)
            {
                // Sends -1 as the player id.
                NetworkLoop.SchedulePacket(new SyncPlayer(-1));
                m_respawnTimer = null;
            }
        }

        private static void onDestroy()
        {
            MyPlayer = null;
            if(NetworkObject.IsServer == false && OnPlayerRespawnTimerEvent != null)
                OnPlayerRespawnTimerEvent(30);
        }

        public static PObject MyPlayer
        {
            get { return m_myPlayer; }
            set
            {
                // The destroyed handler moves from the old player to the new one, and listeners
                // are told only when the player actually changes.
                PObject tLastPlayer = m_myPlayer;
                m_myPlayer = value;
                if (m_myPlayer != tLastPlayer)
                {
                    if(tLastPlayer != null)
                        tLastPlayer.OnDestroyedEvent -= onDestroy;
                    if(m_myPlayer != null)
                        m_myPlayer.OnDestroyedEvent += onDestroy;
                    InvokePlayerSyncEvent(value);
                }
            }
        }

        public static void InvokePlayerSyncEvent(PObject player)
        {
            if (OnPlayerSyncEvent != null)
                OnPlayerSyncEvent(player);
        }

        public static void InvokePlayerTimerSync(Timer packet)
        {
            UnitySyncObject.DebugLog("InvokePlayerTimerSync");
            m_respawnTimer = packet;
        }

        public static void InvokePlayerSync(SyncPlayer packet)
        {
            // The PlayerObject lookup and listener calls run when UnitySyncObject drains its
            // queue, not on the thread that received the packet.
            UnitySyncObject.Singleton.Enqueue(new SyncObjectTask(delegate(object[] objects)
                {
                    PObject player = PObject.GetPlayerObject(packet.PlayerId);
                    if (player != null)
                    {
                        MyPlayer = player;
                        return null;
                    }
                    else
                    {
                        MyPlayer = null;
                        SyncWhatIs whatIs = new SyncWhatIs();
                        whatIs.AddWhatIs(packet.PlayerId);
                        NetworkLoop.SchedulePacket(whatIs);
                        return null;
                    }
                }));
        }

        public static void Clean()
        {
            OnPlayerSyncEvent = null;
            OnPlayerRespawnTimerEvent = null;
            m_myPlayer = null;
        }
    }
}
