/*
 * Eight sync packet kinds, from Empty (0) through Client (7).
 */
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
        Client
    }
}
