/*
 * Callback type that receives one IPEndPoint and returns nothing.
 */
using System.Net;

namespace BraroTor.Networking
{
    public delegate void ConnectionAction(IPEndPoint endpoint);
}
