/*
 * Routes incoming RPC packets to registered services. A static map keyed by each service's UID
 * holds the services. InvokeRpc looks up the packet's UID and queues the call onto the Unity main
 * thread, passing the method name and the packet's string table, so the service runs there instead
 * of on the network thread. RpcPacket reads its own layout from the payload: the UID as an int at
 * offset 0, and the method name as the first string.
 */
using System.Collections.Generic;
using BraroTor.Threading;

namespace BraroTor.Networking
{
    /*
     * RpcPacket
     * 
     * This is a custom derived packet for receiving rpcs
     * 
     */
    public class RpcPacket : TransportPacket
    {
        public RpcPacket()
            : base(TransportPacketType.Rpc, new BinaryBlob())
        {
            RpcUID = 0;
            // Strings start at offset 4 so that the 4-byte UID written at offset 0 is not read as
            // string data.
            Payload.Strings.SetPosition(4);
        }
        public RpcPacket(BinaryBlob data)
            : base(TransportPacketType.Rpc, data)
        {
            Payload.Strings.SetPosition(4);
        }

        public int RpcUID
        {
            get
            {
                return Payload.ReadInt(0);
            }
            set
            {
                Payload.WriteInt(0, value);
            }
        }
        public string Method
        {
            get
            {
                return Payload.Strings[0];
            }
        }
    }

    public class RpcControl
    {
        public RpcControl()
        {
        }
        /// <summary>
        /// Static, so every RpcControl instance and the network thread share one registry; the
        /// dictionary is used without a lock.
        /// </summary>
        private static Dictionary<int, IRpcService> m_rpcServices = new Dictionary<int, IRpcService>();
        private static RpcPacket m_currentInvoke = null;

        /*
         * InvokeRpc
         * 
         * This is called by the NetworkController whenever the specific RpcPacket was determined for this instance.
         * The packet will then be determined of its method and will be invoked within the Unity Application Thread's.
         * 
         */
        public static void InvokeRpc(RpcPacket packet)
        {
            // An unknown UID is only logged; the packet is dropped.
            if (m_rpcServices.ContainsKey(packet.RpcUID))
            {
                m_currentInvoke = packet;
                IRpcService service = m_rpcServices[packet.RpcUID];
                // The task captures the service and packet at lookup time, so unregistering the
                // service afterwards does not stop a call that is already queued.
                UnitySyncObject.Singleton.Enqueue(new SyncObjectTask((objects) =>
                    {
                        service.Invoke(packet.Method, packet.Payload.Strings);
                        return null;
                    }));
                m_currentInvoke = null;
            }
            else
                UnitySyncObject.DebugLog("Could not find instance: " + packet.RpcUID + " Unable to call method: " + packet.Method);
        }

        public static void Clear()
        {
            m_rpcServices.Clear();
        }

        /*
         * UnRegister
         * 
         * Unregisters the provided service, which means that its related RPC functions will no longer be invokable.
         */
        public static void UnRegister(IRpcService service)
        {
            // Removing a UID that was never registered does nothing.
            m_rpcServices.Remove(service.GetUID());
        }

        /*
         * Register
         * 
         * Registers a service and allows incoming RPCs to access the instance.
         */
        public static void Register(IRpcService service)
        {

            // A second service with the same UID replaces the first and logs a message, so only
            // the newest registration receives calls.
            if (!m_rpcServices.ContainsKey(service.GetUID()))
                m_rpcServices.Add(service.GetUID(), service);
            else
            {
                m_rpcServices[service.GetUID()] = service;
                UnityEngine.Debug.Log("RPC Broken.");
            }
        }
    }
}
