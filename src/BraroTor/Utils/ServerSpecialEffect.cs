using BraroTor.Networking;

namespace BraroTor.Utils
{
    /*
     * ServerSpecialEffect
     * 
     * Shows the effects of the server's explosion objects on a client.
     * 
     */
    public class ServerSpecialEffect
    {
        private static bool m_init = false;

        /*
         * Init
         * 
         * Subscribes to the network events, once.
         */
        public static void Init()
        {
            if (!m_init)
            {
                m_init = true;
                NetworkObject.OnTypeDiscoveredEvent += OnNetworkExplosionDiscovered;
            }
        }

        /*
         * OnNetworkExplosionDiscovered
         * 
         * NetworkExplosion keeps no position of its own: it is read where NetworkMovingObject keeps it (offsets 6 and 10).
         */
        public static void OnNetworkExplosionDiscovered(NetworkObject nObject, SyncThatIsType type)
        {
            if (type == SyncThatIsType.Explosion)
            {
                NetworkExplosion explosion = new NetworkExplosion(nObject.ObjectId);
                SpecialEffects.CreateExplosion(new NetworkMovingObject(nObject.Blob).Position, explosion.Magnitude);
            }
        }
    }
}
