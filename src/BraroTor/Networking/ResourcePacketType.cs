/*
 * Resource packet kinds: Content (0), EmptyContent (1) and TableIndex (2).
 */
namespace BraroTor.Networking
{
    public enum ResourcePacketType
    {
        Content,
        EmptyContent,
        TableIndex
    }
}
