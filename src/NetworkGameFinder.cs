/*
 * Listens on UDP port 1101 for game announcements and keeps a table of games heard, keyed by the
 * server endpoint each announcement carries. Start opens the connection and runs searchLoop
 * through a Loop with IterationInterval 5000; each pass drains the waiting packets, turns each
 * Sync Hello into a fresh NetworkGame, then drops entries that report IsOld. A lock on
 * m_foundGames guards the table, and FoundGames returns a copied array of it. Stop halts the loop
 * and closes the transport.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BraroTor;
using BraroTor.Networking;
using BraroTor.Threading;
using System;

public class NetworkGame
{
    /// <summary>
    /// A newer announcement replaces the whole object, which restarts this watch.
    /// </summary>
    public NetworkGame(SyncHello packet)
    {
        m_gameName = packet.ServerName;
        m_gameAddress = packet.ServerEndpoint.Address.ToString();
        m_broadcastEndpoint = packet.ServerEndpoint;
        m_playerCount = packet.PlayerCount;
        m_passwordProtected = packet.IsPasswordProtected;
        m_watch.Start();
    }

    public bool IsOld
    {
        get
        {
            // An entry not refreshed before its watch passes 10 is removed by the next searchLoop
            // pass.
            return m_watch.ElapsedSeconds > 10;
        }
    }

    public String GameName
    {
        get
        {
            return m_gameName;
        }
    }

    public bool IsGamePasswordProtected
    {
        get
        {
            return m_passwordProtected;
        }
    }

    public int GamePlayerCount
    {
        get
        {
            return m_playerCount;
        }
    }

    public String GameAddress
    {
        get
        {
            return m_gameAddress;
        }
    }

    public IPEndPoint BroadcastEndpoint
    {
        get
        {
            return m_broadcastEndpoint;
        }
    }

    private string m_gameName;
    private string m_gameAddress;
    private IPEndPoint m_broadcastEndpoint;
    private int m_playerCount;
    private bool m_passwordProtected;
    private Watch m_watch = new Watch();
}

public class NetworkGameFinder
{
    private Loop m_loop;
    private TransportConnection m_searchConnection;
    /// <summary>
    /// Several announcements from one server endpoint collapse into one entry.
    /// </summary>
    private Dictionary<IPEndPoint, NetworkGame> m_foundGames = new Dictionary<IPEndPoint, NetworkGame>();

    private void searchLoop()
    {
        try
        {
            while (m_searchConnection.HasPacketIncoming)
            {
                TransportPacket packet = m_searchConnection.ReceivePacket();

                // Only Sync packets of Hello type are used; other packets are read and dropped.
                if (packet.TypeCode == TransportPacketType.Sync)
                {
                    // The payload is parsed twice: as a generic SyncPacket to read its type, then
                    // as SyncHello.
                    SyncPacket syncPacket = new SyncPacket(packet.Payload);
                    if (syncPacket.SyncType == SyncPacketType.Hello)
                    {
                        SyncHello hello = new SyncHello(packet.Payload);
                        lock (m_foundGames)
                        {
                            if (m_foundGames.ContainsKey(hello.ServerEndpoint))
                            {
                                m_foundGames[hello.ServerEndpoint] = new NetworkGame(hello);
                            }
                            else
                            {
                                m_foundGames.Add(hello.ServerEndpoint, new NetworkGame(hello));
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            // Pruning sits in finally so it runs even when receiving or parsing throws; it walks a
            // copy from FoundGames because removing from the dictionary while enumerating it would
            // throw.
            NetworkGame[] games = FoundGames;
            foreach(NetworkGame game in games)
            {
                if (game.IsOld)
                {
                    lock (m_foundGames)
                    {
                        m_foundGames.Remove(game.BroadcastEndpoint);
                    }
                }           
            }
        }
    }

    public bool IsRunning
    {
        get
        {
            // Null means Start never succeeded or Stop has run.
            return m_searchConnection != null;
        }
    }

    public bool Start()
    {
        try
        {
            // Port 1101 matches NetworkGameBroadcaster's default BroadcastPort; any exception here
            // makes Start return false with no loop started.
            m_searchConnection = new TransportConnection(new UdpTransportLayer(1101));
        }catch
        {
            return false;
        }

        m_loop = new Loop(searchLoop);
        m_loop.IterationInterval = 5000;
        m_loop.Start();
        return true;      
    }

    public void Stop()
    {
        if(m_loop!=null)
        {
            m_loop.Stop();
        }

        if(m_searchConnection!=null)
        {
            // Clearing the field makes IsRunning false; the found games are kept.
            m_searchConnection.TransportLayer.Close();
            m_searchConnection = null;
        }
    }

    public NetworkGame[] FoundGames
    {
        get
        {
            lock (m_foundGames)
            {
                return m_foundGames.Values.ToArray();
            }
        }
    }
}
