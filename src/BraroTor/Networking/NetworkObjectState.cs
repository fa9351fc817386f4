/*
 * Two states for a network object: Exist (0) and Destroyed (1).
 */
namespace BraroTor.Networking
{
    public enum NetworkObjectState
    {
        Exist,
        Destroyed
    }
}
