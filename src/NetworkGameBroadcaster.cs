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
    /// address (or the setting BroadcastAddress) on BroadcastPort; the advertised server address is
    /// the first address DNS returns for this host.
    /// </summary>
    private void broadcast()
    {
        NetworkLoop.SchedulePacket(new SyncHello(ServerName)
        {
            ClientEndpoint = new IPEndPoint(broadcastAddress(), BroadcastPort),
            ServerEndpoint = new IPEndPoint(Dns.GetHostAddresses(Dns.GetHostName())[0], 1100),
            PlayerCount = Player.PlayerCount,
            IsPasswordProtected=m_isPasswordProtected
        });
        return;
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
