/*
 * Tests parts of the library that need no running engine: AppValues reading and writing its
 * config, a SyncJoin read back from its own payload, and the UDP and TCP transport layers over
 * loopback. The assembly attribute turns off xUnit's parallel runs, since tests share static
 * state. The transport tests poll a TransportConnection for up to about 2 s per packet and close
 * every connection in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using BraroTor;
using BraroTor.Networking;
using Xunit;

// The game keeps its settings and network state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ValuesAreWrittenToConfigAndReadBackExceptThoseNotPersistent()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string before = Directory.GetCurrentDirectory();
            // The config is written in a fresh temp folder made current, and the old directory is
            // restored in the finally block.
            Directory.SetCurrentDirectory(folder);
            try
            {
                // The "#" line is a comment, and GamePass starts out saved in the file.
                File.WriteAllLines(AppValues.APP_VALUES_CONFIG_FILE, new[] { "# comment", "Volume=0.5", "GamePass=saved" });
                AppValues.LoadValues();
                Assert.Equal("0.5", AppValues.GetValue("Volume"));
                // A key the file lacks reads back as an empty string.
                Assert.Equal(string.Empty, AppValues.GetValue("Missing"));

                AppValues.SetValue("PlayerName", "Ace");
                // Passing false keeps GamePass in memory only: the rewritten file drops it even
                // though it was loaded from there, yet GetValue still returns it.
                AppValues.SetValue("GamePass", "secret", false);
                string[] lines = File.ReadAllLines(AppValues.APP_VALUES_CONFIG_FILE);
                Assert.Contains("PlayerName=Ace", lines);
                Assert.Contains("Volume=0.5", lines);
                Assert.DoesNotContain(lines, l => l.StartsWith("GamePass"));
                Assert.Equal("secret", AppValues.GetValue("GamePass"));

                // Reloading from the file brings back PlayerName, which SetValue wrote.
                AppValues.LoadValues();
                Assert.Equal("Ace", AppValues.GetValue("PlayerName"));
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
            }
        }
    }

    public class PacketTests
    {
        // A join read back gives its name, an empty one too (the last string of a blob).
        [Fact]
        public void AnEmptyNameIsReadBackFromAJoin()
        {
            // Round trip: the payload of a join with an empty name is wrapped in a new BinaryBlob
            // and read back as a SyncJoin.
            Assert.Equal(string.Empty, new SyncJoin(new BinaryBlob(new SyncJoin("").Payload.Buffer)).PlayerName);
        }
    }

    public class TransportTests
    {
        private static TransportPacket receive(TransportConnection connection)
        {
            // Polls every 10 ms, up to 200 times (about 2 s), before failing. Any exception from
            // ReceivePacket reaches the caller, which the refused-datagram test relies on.
            for (int i = 0; i < 200 && !connection.HasPacketIncoming; ++i)
            {
                Thread.Sleep(10);
            }
            Assert.True(connection.HasPacketIncoming, "no packet arrived");
            return connection.ReceivePacket();
        }

        private static void assertSame(TransportPacketType type, byte[] payload, TransportPacket packet)
        {
            Assert.Equal(type, packet.TypeCode);
            Assert.Equal(payload, packet.Payload.Buffer);
        }

        [Fact]
        public void EveryPacketTypeCrossesUdpBothWays()
        {
            // Each test uses its own port, so sockets from different tests do not meet.
            var server = new UdpTransportBroadcaster(31100);
            var clientLayer = new UdpTransportLayer { RemoteEndpoint = new IPEndPoint(IPAddress.Loopback, 31100) };
            var serverConnection = new TransportConnection(server);
            var clientConnection = new TransportConnection(clientLayer);
            try
            {
                foreach (TransportPacketType type in Enum.GetValues(typeof(TransportPacketType)))
                {
                    // The payload holds the type byte, so each packet differs; replies are
                    // reversed, so an echo of the request would fail the assert.
                    byte[] payload = { 1, 2, (byte)type, 250 };
                    clientConnection.SendPacket(new TransportPacket(type, payload));
                    TransportPacket received = receive(serverConnection);
                    assertSame(type, payload, received);

                    // The broadcaster sends to every client it has heard from.
                    server.AddConnection(received.ClientEndpoint);
                    serverConnection.SendPacket(new TransportPacket(type, payload.Reverse().ToArray()));
                    assertSame(type, payload.Reverse().ToArray(), receive(clientConnection));
                }
            }
            finally
            {
                serverConnection.Close();
                clientConnection.Close();
            }
        }

        // A datagram whose declared payload size is beyond its bytes, or negative, is refused.
        [Fact]
        public void ADatagramShorterThanItsDeclaredPayloadIsRefused()
        {
            var server = new UdpTransportBroadcaster(31104);
            var serverConnection = new TransportConnection(server);
            try
            {
                using (var sender = new System.Net.Sockets.UdpClient())
                {
                    foreach (int size in new[] { 1000000, -1 })
                    {
                        // A 4-byte 1, then the 4-byte declared size, then only two bytes: a size
                        // of 1000000 is too large and -1 is negative.
                        byte[] datagram = BitConverter.GetBytes(1).Concat(BitConverter.GetBytes(size)).Concat(new byte[] { 1, 2 }).ToArray();
                        sender.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, 31104));
                        // The refusal surfaces through receive as an InvalidDataException.
                        Assert.Throws<InvalidDataException>(() => receive(serverConnection));
                    }
                }
            }
            finally
            {
                serverConnection.Close();
            }
        }

        // Packets sent back to back arrive one by one; the server answers each at its sender, and
        // drops a client whose connection is gone.
        [Fact]
        public void EveryPacketTypeCrossesTcpBothWays()
        {
            var server = new TcpTransportBroadcaster(31102);
            var serverConnection = new TransportConnection(server);
            var clientConnection = new TransportConnection(new TcpConnectionLayer(new IPEndPoint(IPAddress.Loopback, 31102)));
            IPEndPoint dropped = null;
            // Records the endpoint the server drops, so the test can see the drop after the client
            // closes.
            server.OnDropConnection += endpoint => dropped = endpoint;
            var types = (TransportPacketType[])Enum.GetValues(typeof(TransportPacketType));
            try
            {
                // Everything is sent before anything is read, so the stream must split the packets
                // apart again at the other end.
                foreach (TransportPacketType type in types)
                {
                    clientConnection.SendPacket(new TransportPacket(type, new byte[] { 9, (byte)type, 0, 7 }));
                }
                foreach (TransportPacketType type in types)
                {
                    byte[] payload = { 9, (byte)type, 0, 7 };
                    TransportPacket received = receive(serverConnection);
                    assertSame(type, payload, received);

                    // ClientEndpoint sends the reply back to the connection the packet came from.
                    serverConnection.SendPacket(new TransportPacket(type, payload.Reverse().ToArray()) { ClientEndpoint = received.ClientEndpoint });
                    assertSame(type, payload.Reverse().ToArray(), receive(clientConnection));
                }

                clientConnection.Close();
                // The server keeps sending, up to 100 times 10 ms apart, until a send finds the
                // connection gone and raises OnDropConnection.
                for (int i = 0; i < 100 && dropped == null; ++i)
                {
                    serverConnection.SendPacket(new TransportPacket(TransportPacketType.Sync, new byte[] { 1 }));
                    Thread.Sleep(10);
                }
                Assert.NotNull(dropped);
            }
            finally
            {
                clientConnection.Close();
                serverConnection.Close();
            }
        }
    }
}
