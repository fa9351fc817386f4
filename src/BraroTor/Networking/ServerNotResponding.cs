/*
 * Callback type with no arguments and no return value.
 */
namespace BraroTor.Networking
{
    public delegate void ServerNotResponding();
}
