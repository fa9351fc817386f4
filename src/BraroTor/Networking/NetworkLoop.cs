/*
 * Runs the networking for a server or a client on two Loop workers over a shared static
 * TransportConnection: one drains incoming packets, the other sends state. StartServer or
 * StartClient must run before anything sends. Stop closes the connection and clears the shared
 * object, player, string and RPC registries. The server broadcasts every NetworkObject blob each
 * send pass, answers join, player and type queries, and serves string resources. The client
 * applies received objects, asks about ids whose type it lacks, and shuts down when the server
 * falls silent.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;

using BraroTor.Threading;

namespace BraroTor.Networking
{
    public class NetworkLoop
    {
        #region Class Definition

        public static event PlayerJoinAction OnPlayerJoin;
        public static event ServerNotResponding OnServerNotResponding;

        private static TransportConnection m_transportConnection = null;
        private static List<INetworkPacketHandler> m_packetHandlerList = new List<INetworkPacketHandler>();
        private static Thread m_thread = null;
        private static bool m_exit = false;
        private static Loop m_receiveLoop = null;
        private static Loop m_sendLoop = null;
        /// <summary>
        /// Applied to both loops' IterationInterval by StartServer only; StartClient leaves the
        /// loops at their own setting.
        /// </summary>
        private static long m_interval = 20;
        private static bool m_running = false;
        /// <summary>
        /// Server side: times the gap between string-table index broadcasts.
        /// </summary>
        private static Watch m_indexWatch;
        /// <summary>
        /// Client side: times the silence since the last received packet.
        /// </summary>
        private static Watch m_serverResponseWatch;
        /// <summary>
        /// A concurrent queue, so any thread can schedule packets while the send loop drains it.
        /// </summary>
        private static ConcurrentQueue<TransportPacket> m_scheduledPackets = new ConcurrentQueue<TransportPacket>();

        public static long Interval
        {
            get { return m_interval; }
            set { m_interval = value; }
        }

        #endregion

        #region Server Loop

        public static void StartServer(TransportConnection transportConnection)
        {
            NetworkObject.IsServer = true;
            m_transportConnection = transportConnection;
            UnitySyncObject.DebugLog("Server started");
            m_indexWatch = new Watch();
            m_indexWatch.Start();
            m_receiveLoop = new Loop(serverReceive);
            m_sendLoop = new Loop(serverSend);
            m_receiveLoop.Start();
            m_sendLoop.Start();
            m_receiveLoop.IterationInterval = m_interval;
            m_sendLoop.IterationInterval = m_interval;
            m_running = true;
        }

        /// <summary>
        /// Runs one receive pass and then one send pass on the calling thread, outside the loop
        /// workers.
        /// </summary>
        public static void serverIteration()
        {
            serverReceive();
            serverSend();
        }

        private static void serverSync(SyncPacket packet)
        {
            switch (packet.SyncType)
            {
                case SyncPacketType.Join:
                    SyncJoin joinPacket = new SyncJoin(packet.Payload);
                    joinPacket.ClientEndpoint = packet.ClientEndpoint;
                    if (OnPlayerJoin != null)
                    {
                        // The join handler is queued on UnitySyncObject.Singleton rather than
                        // called from the receive loop thread. The captured joinPacket carries the
                        // client's endpoint.
                        UnitySyncObject.Singleton.Enqueue(new SyncObjectTask((objects) =>
                        {
                            OnPlayerJoin((UdpTransportBroadcaster)m_transportConnection.TransportLayer, joinPacket);
                            return null;
                        }, null));
                    }
                    break;

                case SyncPacketType.Player:
                    NetworkPlayer player = NetworkPlayer.GetPlayer(packet.ClientEndpoint);
                    // A live player gets its id back. A known but dead player gets its remaining
                    // respawn time in ms. An unknown endpoint gets no reply.
                    if (player != null && player.IsAlive)
                    {
                        SyncPlayer retPlayerId = new SyncPlayer(player.PlayerId);
                        retPlayerId.ClientEndpoint = packet.ClientEndpoint;
                        m_transportConnection.SendPacket(retPlayerId);
                    }
                    else if (player != null)
                    {
                        SyncPlayerTimer retPlayerTimer = new SyncPlayerTimer(player.RespawnLeftMs);
                        retPlayerTimer.ClientEndpoint = packet.ClientEndpoint;
                        m_transportConnection.SendPacket(retPlayerTimer);
                    }
                    break;

                case SyncPacketType.WhatIs:
                    SyncWhatIs whatPacket = new SyncWhatIs(packet.Payload);
                    SyncThatIs thatPacket = new SyncThatIs();
                    // Every requested id is answered, with Unknown when no object has it, all in
                    // one ThatIs packet to the asking client. For example, asking about 4 and 9
                    // when only 4 exists returns 4 with its type and 9 with Unknown.
                    foreach (int i in whatPacket.WhatIs)
                    {
                        NetworkObject networkObject = NetworkObject.GetNetworkObject(i);
                        if (networkObject != null)
                        {
                            thatPacket.AddThatIs(new KeyValuePair<int, SyncThatIsType>(i, networkObject.ThatIsType));
                        }
                        else
                        {
                            thatPacket.AddThatIs(new KeyValuePair<int, SyncThatIsType>(i, SyncThatIsType.Unknown));
                        }
                    }
                    thatPacket.ClientEndpoint = packet.ClientEndpoint;
                    m_transportConnection.SendPacket(thatPacket);
                    break;
            }
        }

        private static void serverReceive()
        {
            // Drains every pending packet in one pass, so a burst is handled in a single
            // iteration.
            while (m_transportConnection.HasPacketIncoming)
            {
                TransportPacket packet = m_transportConnection.ReceivePacket();
                switch (packet.TypeCode)
                {
                    case TransportPacketType.Sync:
                        serverSync(new SyncPacket(packet.Payload) { ClientEndpoint = packet.ClientEndpoint});
                        break;

                    case TransportPacketType.Object:
                        NetworkObject.Update(new NetworkObject(packet.Payload));
                        break;

                    case TransportPacketType.Rpc:
                        RpcControl.InvokeRpc(new RpcPacket(packet.Payload));
                        break;

                    case TransportPacketType.Input:
                        // Input is applied only for endpoints with a registered player; anything
                        // else is dropped.
                        NetworkPlayer player = NetworkPlayer.GetPlayer(packet.ClientEndpoint);
                        if (player != null)
                        {
                            player.Update(new NetworkInput(packet.Payload));
                        }
                        break;

                    case TransportPacketType.Resource:
                        NetworkStringResourcePacket resPacket = new NetworkStringResourcePacket(packet.Payload);
                        // Only EmptyContent requests are answered. The reply is queued and leaves
                        // with the next serverSend.
                        if (resPacket.ResourceType == ResourcePacketType.EmptyContent)
                        {
                            NetworkString networkString = NetworkStringTable.GetString((new NetworkStringEmptyContentPacket(resPacket.Payload)).ResourceId);
                            SchedulePacket(new NetworkStringContentPacket(networkString.Id, networkString.Value));
                        }
                        break;
                }
            }
        }

        private static void serverSend()
        {
            foreach (NetworkObject networkObject in NetworkObject.NetworkObjects)
            {
                // Each pass sends the full blob of every object, not only what changed.
                m_transportConnection.SendPacket(new TransportPacket(TransportPacketType.Object, networkObject.Blob.Buffer));
                
                // A destroyed object is sent once more, carrying its Destroyed state, before it is
                // removed, so clients still receive that state.
                if (networkObject.ObjectState == NetworkObjectState.Destroyed)
                {
                    NetworkObject.RemoveObject(networkObject);
                }
            }

            // The string-table index is rebroadcast once more than 3 seconds have passed since the
            // last broadcast.
            if (m_indexWatch.ElapsedSeconds > 3)
            {
                m_transportConnection.SendPacket(new NetworkStringTableIndexPacket(NetworkStringTable.ResourceIndex));
                m_indexWatch.Reset();
            }
            commonSend();
        }
        #endregion

        #region Client Loop

        #region Cleaners

        public static void Stop()
        {
            // The loops are stopped before the connection is closed and set to null. The
            // registries are then cleared, and failures in ChatRpc cleanup are ignored.
            m_receiveLoop.Stop();
            m_sendLoop.Stop();
            m_transportConnection.Close();
            m_transportConnection = null;
            m_running = false;
            PlayerSync.Clean();
            PlayerScore.Clear();
            NetworkObject.Clear();
            NetworkStringTable.Clear();
            RpcControl.Clear();
            try
            {
                ChatRpc.CleanSingleton();
            }
            catch (Exception) { }
            // Reloading from config.ini discards in-memory settings that were never written to the
            // file, such as non-persistent ones.
            AppValues.LoadValues();
            if (m_serverResponseWatch != null)
            {
                m_serverResponseWatch.Reset();
                m_serverResponseWatch = null;
            }
        }

        #endregion

        public static void StartClient(TransportConnection transportConnection)
        {
            NetworkObject.IsServer = false;
            m_transportConnection = transportConnection;
            // Started at connect time, so a server that never answers also trips the five-second
            // check.
            m_serverResponseWatch = new Watch();
            m_serverResponseWatch.Start();
            m_receiveLoop = new Loop(clientReceive);
            m_sendLoop = new Loop(clientSend);
            m_receiveLoop.Start();
            m_sendLoop.Start();
            m_running = true;
        }

        private static void clientIteration()
        {
            clientReceive();
            clientSend();
        }

        private static void clientReceive()
        {
            try
            {
                while (m_transportConnection.HasPacketIncoming)
                {
                    TransportPacket packet = m_transportConnection.ReceivePacket();
                    switch (packet.TypeCode)
                    {
                        case TransportPacketType.Sync:
                            SyncPacket syncPacket = new SyncPacket(packet.Payload);
                            switch (syncPacket.SyncType)
                            {
                                case SyncPacketType.Player:
                                    PlayerSync.InvokePlayerSync(new SyncPlayer(syncPacket.Payload));
                                    break;

                                case SyncPacketType.PlayerTimer:
                                    PlayerSync.InvokePlayerTimerSync(new SyncPlayerTimer(syncPacket.Payload));
                                    break;

                                case SyncPacketType.ThatIs:
                                    NetworkObject.UpdateState((new SyncThatIs(syncPacket.Payload)).ThatIs);
                                    break;
                            }
                            break;

                        case TransportPacketType.Object:
                            NetworkObject.Update(new NetworkObject(packet.Payload));
                            break;

                        case TransportPacketType.Rpc:
                            RpcControl.InvokeRpc(new RpcPacket(packet.Payload));
                            break;

                        case TransportPacketType.Resource:
                            NetworkStringResourcePacket resPacket = new NetworkStringResourcePacket(packet.Payload);
                            if (resPacket.ResourceType == ResourcePacketType.TableIndex)
                            {
                                NetworkStringTable.UpdateTabeIndex((new NetworkStringTableIndexPacket(packet.Payload)).TableIndex);
                            }
                            else
                            {
                                NetworkStringContentPacket contPacket = new NetworkStringContentPacket(packet.Payload);
                                NetworkStringTable.UpdateTable(contPacket.ResourceId, contPacket.ResourceValue);
                            }
                            break;
                    }
                    // A packet of any type counts as the server being alive.
                    m_serverResponseWatch.Reset();
                }
            }
            catch (Exception ex)
            {
                // An exception ends this pass; packets still waiting are read in the next one.
                UnitySyncObject.DebugLog(ex);
            }

            // After more than five seconds without a packet, the handler is queued on
            // UnitySyncObject and the client stops itself.
            if (m_serverResponseWatch.ElapsedSeconds > 5)
            {
                if (OnServerNotResponding != null)
                {
                    UnitySyncObject.Singleton.Enqueue(new SyncObjectTask((objects) =>
                    {
                        OnServerNotResponding();
                        return null;
                    }, null));
                }
                Stop();
            }
        }

        private static void clientSend()
        {
            int[] unknownObjectIds = NetworkObject.UnkownObjectIds;
            // Sent on every pass while ids stay unknown, so a lost request is repeated until a
            // ThatIs answer arrives.
            if (unknownObjectIds.Length > 0)
            {
                m_transportConnection.SendPacket(new SyncWhatIs(unknownObjectIds));
            }
            commonSend();
        }

        #endregion

        #region Common

        public static bool IsRunning
        {
            get { return m_running; }
        }
        public static void RegisterPacketHandler(INetworkPacketHandler packetHandler)
        {
            m_packetHandlerList.Add(packetHandler);
        }

        public static void SendPacket(TransportPacket packet)
        {
            // Sends at once on the caller's thread; SchedulePacket instead defers sending to the
            // end of the next send pass.
            m_transportConnection.SendPacket(packet);
        }

        public static void SchedulePacket(TransportPacket packet)
        {
            m_scheduledPackets.Enqueue(packet);
        }

        private static void commonSend()
        {
            TransportPacket packet;
            while (m_scheduledPackets.TryDequeue(out packet))
            {
                m_transportConnection.SendPacket(packet);
            }
        }
        #endregion
    }
}
