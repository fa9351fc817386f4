namespace BraroTor.Networking
{
    public enum SyncPacketType
    {
        Empty,
        Join,
        Player,
        PlayerTimer,
        WhatIs,
        ThatIs,
        Hello,
        Client,

        // Names read by NetworkLoop and NetworkGameFinder, the same values that the packets write.
        JoinSync = Join,
        PlayerSync = Player,
        PlayerSyncTimer = PlayerTimer,
        HelloSync = Hello
    }
}
