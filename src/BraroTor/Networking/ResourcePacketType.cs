namespace BraroTor.Networking
{
    public enum ResourcePacketType
    {
        Content,
        EmptyContent,
        Index,

        // The server writes Index, the client reads TableIndex.
        TableIndex = Index
    }
}
