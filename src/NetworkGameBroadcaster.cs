using BraroTor;
using BraroTor.Networking;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class NetworkGameBroadcaster : MonoBehaviour
{
    public float BroadcastInterval = 0.5f;
    public int BroadcastPort = 1101;
    public string ServerName = "This is a default game name.";
    private bool m_isPasswordProtected;

    private void Start()
    {
        if (AppValues.GetValue("GameName") != string.Empty)
        {
            ServerName = AppValues.GetValue("GameName");
        }

        if(AppValues.GetValue("GamePass")!= string.Empty)
        {
            m_isPasswordProtected = true;
        }

        InvokeRepeating("broadcast", 1.0f, BroadcastInterval);
    }

    
    /// <summary>
    /// Announces the game every BroadcastInterval seconds, after a 1 s delay, to the broadcast
    /// address (or the setting BroadcastAddress) on BroadcastPort, with the server address.
    /// </summary>
    private void broadcast()
    {
        NetworkLoop.SchedulePacket(new SyncHello(ServerName)
        {
            ClientEndpoint = new IPEndPoint(broadcastAddress(), BroadcastPort),
            ServerEndpoint = new IPEndPoint(serverAddress(), 1100),
            PlayerCount = Player.PlayerCount,
            IsPasswordProtected=m_isPasswordProtected
        });
        return;
    }

    /// <summary>
    /// The address that this host sends its announcements from, where their receivers reach it: an
    /// IPv4 address, as the announcement holds four bytes for it. Connecting the socket sends nothing.
    /// </summary>
    private IPAddress serverAddress()
    {
        using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
        {
            socket.EnableBroadcast = true;
            socket.Connect(broadcastAddress(), BroadcastPort);
            return ((IPEndPoint)socket.LocalEndPoint).Address;
        }
    }

    /// <summary>
    /// The setting BroadcastAddress, where one is set, keeps the announcement to that address.
    /// </summary>
    private static IPAddress broadcastAddress()
    {
        string address = AppValues.GetValue("BroadcastAddress");
        return address != string.Empty ? IPAddress.Parse(address) : IPAddress.Broadcast;
    }
}
