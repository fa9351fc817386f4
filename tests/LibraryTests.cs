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
            Directory.SetCurrentDirectory(folder);
            try
            {
                File.WriteAllLines(AppValues.APP_VALUES_CONFIG_FILE, new[] { "# comment", "Volume=0.5" });
                AppValues.LoadValues();
                Assert.Equal("0.5", AppValues.GetValue("Volume"));
                Assert.Equal(string.Empty, AppValues.GetValue("Missing"));

                AppValues.SetValue("PlayerName", "Ace");
                AppValues.SetValue("GamePass", "secret", false);
                string[] lines = File.ReadAllLines(AppValues.APP_VALUES_CONFIG_FILE);
                Assert.Contains("PlayerName=Ace", lines);
                Assert.Contains("Volume=0.5", lines);
                Assert.DoesNotContain(lines, l => l.StartsWith("GamePass"));
                Assert.Equal("secret", AppValues.GetValue("GamePass"));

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
            Assert.Equal(string.Empty, new SyncJoin(new BinaryBlob(new SyncJoin("").Payload.Buffer)).PlayerName);
        }
    }

    public class TransportTests
    {
        private static TransportPacket receive(TransportConnection connection)
        {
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
            var server = new UdpTransportBroadcaster(31100);
            var clientLayer = new UdpTransportLayer { RemoteEndpoint = new IPEndPoint(IPAddress.Loopback, 31100) };
            var serverConnection = new TransportConnection(server);
            var clientConnection = new TransportConnection(clientLayer);
            try
            {
                foreach (TransportPacketType type in Enum.GetValues(typeof(TransportPacketType)))
                {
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

        [Fact]
        public void EveryPacketTypeCrossesTcpBothWays()
        {
            var server = new TcpTransportBroadcaster(31102);
            var serverConnection = new TransportConnection(server);
            var clientConnection = new TransportConnection(new TcpConnectionLayer(new IPEndPoint(IPAddress.Loopback, 31102)));
            try
            {
                foreach (TransportPacketType type in Enum.GetValues(typeof(TransportPacketType)))
                {
                    byte[] payload = { 9, (byte)type, 0, 7 };
                    clientConnection.SendPacket(new TransportPacket(type, payload));
                    assertSame(type, payload, receive(serverConnection));

                    serverConnection.SendPacket(new TransportPacket(type, payload.Reverse().ToArray()));
                    assertSame(type, payload.Reverse().ToArray(), receive(clientConnection));
                }
            }
            finally
            {
                clientConnection.Close();
                serverConnection.Close();
            }
        }
    }
}
