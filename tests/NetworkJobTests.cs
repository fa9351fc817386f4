using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    // The network jobs (1 to 4, 19, 22) between two or three runs of the example on this machine.
    public class NetworkJobTests
    {
        private const string Config = "BroadcastAddress=127.0.0.1\n";
        private const string ClientConfig = Config + "Host=127.0.0.1\nPlayerName=Bob\n";

        // Job 1: the host panel fills in the saved name and game name, Host: the host's ship spawns
        // at a spawn point and a finder on the machine lists the announced game with its player count;
        // a password typed and deleted again hosts an open game, which a finder hiding protected
        // games still lists.
        [Fact]
        public void HostingSpawnsTheHostsShipAndAnnouncesTheGame()
        {
            using (ExampleRun host = ExampleRun.Hosting(() =>
            {
                var run = new ExampleRun(Config + "PlayerName=Alice\nGameName=AliceGame\n");
                run.Send("click HostGameButton", "type HostPasswordInputField oops", "type HostPasswordInputField", "click HostButton");
                return run;
            }))
            using (var finder = new ExampleRun(Config))
            {
                host.ShowUntil("^VelocityText\\(Clone\\): Velocity");
                Assert.Matches("Spawn Point chosen: \\((-?800|-?0)\\.00, (-?800|-?0)\\.00\\)", host.Log);
                host.Send("key Tab");
                host.ShowUntil("^Name: Alice$");

                finder.Send("click FindGamesButton", "set ShowPasswordGamesToggle false");
                string list = RefreshUntil(finder, "^ServerText\\(Clone\\): AliceGame$");
                Assert.Contains("PlayerCountText: 1 Player(s)", list);
                Assert.DoesNotContain("Exception", host.Log + finder.Log);
            }
        }

        // Job 3: a client joins by the typed address under its saved name; it spawns both ships,
        // learns its own one and gets both names through the string table; the host spawns the
        // client's ship.
        [Fact]
        public void JoiningByAddressShowsBothShipsAndNamesOnBothSides()
        {
            using (ExampleRun host = Host("AliceGame"))
            using (var client = new ExampleRun(Config + "PlayerName=Bob\n"))
            {
                client.Send("click FindGamesButton", "type IpInputField 127.0.0.1", "click JoinButton");
                client.WaitForLog("Camera synced with player \\d+");
                int own = int.Parse(Regex.Match(client.Log, "Camera synced with player (\\d+)").Groups[1].Value);
                int hosts = int.Parse(Regex.Match(host.Log, "Camera synced with player (\\d+)").Groups[1].Value);
                Assert.NotEqual(hosts, own);
                Assert.Contains("spawning player ID:" + hosts, client.Log);
                Assert.Contains("spawning player ID:" + own, client.Log);

                client.Send("key Tab");
                client.ShowUntil("^Name: Alice$(?s:.*)^Name: Bob$");
                host.Send("key Tab");
                host.ShowUntil("^Name: Alice$(?s:.*)^Name: Bob$");
                Assert.True(Regex.Matches(host.Log, "Spawn Point chosen").Count >= 2);
                Assert.DoesNotContain("Exception", host.Log + client.Log);
            }
        }

        // Job 4: the server panel hides a protected game when its toggle is off and lists it when on;
        // its row selects the game, and Join as Join first then ask for the password.
        [Fact]
        public void FindGamesListsHidesAndSelectsAProtectedGame()
        {
            using (ExampleRun host = Host("Locked", "secret"))
            using (var client = new ExampleRun(Config))
            {
                client.Send("click FindGamesButton", "set ShowPasswordGamesToggle false");
                // The searching text hides once a game is found, even if none is listed.
                string hidden = RefreshUntil(client, "\\A(?![\\s\\S]*SearchingForGamesText)[\\s\\S]*^JoinButtonText");
                Assert.DoesNotContain("ServerText(Clone)", hidden);

                client.Send("set ShowPasswordGamesToggle true");
                RefreshUntil(client, "^ServerText\\(Clone\\): Locked$");
                client.Send("click ServerText(Clone)", "click JoinButton");
                Assert.Contains("PasswordTitle", client.ShowUntil("^PasswordTitle"));
                client.WaitForLog("GameAddress set to 127.0.0.1");

                client.Send("click PasswordCancelButton");
                Assert.DoesNotContain("PasswordTitle", client.Show());
                client.Send("click JoinFirstButton");
                client.ShowUntil("^PasswordTitle");
                Assert.DoesNotContain("Exception", client.Log);
            }
        }

        // Job 2: the host sees its password in the in-game menu; a client with a wrong password gets
        // no ship and is back in the main menu when the server stays silent; the right one is let in.
        [Fact]
        public void AWrongPasswordIsRefusedAndTheRightOneLetIn()
        {
            using (ExampleRun host = Host("Locked", "secret"))
            using (var wrong = new ExampleRun(Config))
            {
                host.Send("key Escape");
                host.ShowUntil("^PasswordText: secret$");
                host.Send("key Escape", "key Tab");

                wrong.Send("click FindGamesButton", "type PlayerNameInputField Mallory");
                RefreshUntil(wrong, "^ServerText\\(Clone\\): Locked$");
                wrong.Send("click JoinFirstButton", "type PasswordInputField guess", "click PasswordSubmitButton");
                wrong.ShowUntil("^HintsText");

                using (var right = new ExampleRun(Config))
                {
                    right.Send("click FindGamesButton", "type PlayerNameInputField Bob");
                    RefreshUntil(right, "^ServerText\\(Clone\\): Locked$");
                    right.Send("click JoinFirstButton", "type PasswordInputField secret", "click PasswordSubmitButton");
                    right.WaitForLog("Camera synced with player");
                    host.ShowUntil("^Name: Bob$");

                    wrong.ShowUntil("^MenuTitle: PlanetShock$", 10);
                    Assert.DoesNotContain("Camera synced", wrong.Log);
                    Assert.DoesNotContain("Mallory", host.Show());
                }
            }
        }

        // Job 19: a client that goes to the main menu is dropped by the server, its ship and score
        // removed; a client whose server stops is back in the main menu after 5 s.
        [Fact]
        public void ALeavingClientIsDroppedAndAClientOfAStoppedServerReturnsToTheMenu()
        {
            ExampleRun host = Host("AliceGame");
            try
            {
                using (var leaving = new ExampleRun(ClientConfig, 1))
                {
                    leaving.WaitForLog("Camera synced with player \\d+");
                    string own = Regex.Match(leaving.Log, "Camera synced with player (\\d+)").Groups[1].Value;
                    host.Send("key Tab");
                    host.ShowUntil("^Name: Bob$");

                    leaving.Send("key Escape", "click MainMenuButton");
                    leaving.ShowUntil("^MenuTitle: PlanetShock$");
                    host.WaitUntil(() => !host.Show().Contains("Name: Bob"), "Bob's score removed", 5);
                    host.WaitForLog("Destroying: " + own + "\\b", 3);
                }

                using (var staying = new ExampleRun(ClientConfig, 1))
                {
                    staying.WaitForLog("Camera synced with player");
                    host.Dispose();
                    Stopwatch clock = Stopwatch.StartNew();
                    staying.ShowUntil("^MenuTitle: PlanetShock$", 12);
                    Assert.InRange(clock.Elapsed.TotalSeconds, 4, 10);
                    Assert.DoesNotContain("Exception", staying.Log);
                }
            }
            finally
            {
                host.Dispose();
            }
        }

        // Job 22: in level 2, Escape hides and shows the server panel; Host starts the server there,
        // Join by address and Join first start clients there.
        [Fact]
        public void ServerMenuHostsJoinsByAddressAndJoinsFirstFound()
        {
            using (ExampleRun host = ExampleRun.Hosting(() =>
            {
                var run = new ExampleRun(Config + "PlayerName=Alice\n", 2);
                run.ShowUntil("^ServerMenuTitle: Server$");
                run.Send("key Escape");
                Assert.DoesNotContain("ServerMenuTitle", run.Show());
                run.Send("key Escape");
                run.ShowUntil("^ServerMenuTitle: Server$");
                run.Send("click HostServerButton");
                return run;
            }))
            {
                Assert.DoesNotContain("ServerMenuTitle", host.Show());

                // Each panel starts a finder on port 1101, so the second client starts after the
                // first has joined (and stopped its finder).
                using (var byAddress = new ExampleRun(Config + "PlayerName=Bob\n", 2))
                {
                    byAddress.ShowUntil("^ServerMenuTitle");
                    byAddress.Send("type ServerAddressInputField 127.0.0.1", "click JoinServerButton");
                    byAddress.WaitForLog("Camera synced with player");
                    using (var first = new ExampleRun(Config + "PlayerName=Carol\n", 2))
                    {
                        first.ShowUntil("^ServerMenuTitle");
                        // Before a game is found, Join first finds none to join.
                        first.Send("click FindFirstButton");
                        Thread.Sleep(6500);
                        first.Send("click FindFirstButton");
                        first.WaitForLog("Camera synced with player");
                        host.Send("key Tab");
                        host.ShowUntil("^Name: Bob$(?s:.*)^Name: Carol$");
                        Assert.DoesNotContain("Exception", host.Log + byAddress.Log + first.Log);
                        Assert.DoesNotContain("Device line", first.Log);
                    }
                }
            }
        }

        // Hosts from the main menu as a player named Alice; returns once the host's ship is synced.
        private static ExampleRun Host(string gameName, string password = null)
        {
            return ExampleRun.Hosting(() =>
            {
                var host = new ExampleRun(Config);
                host.Send("click HostGameButton", "type HostNameInputField Alice", "type GameNameInputField " + gameName);
                if (password != null)
                {
                    host.Send("type HostPasswordInputField " + password);
                }
                host.Send("click HostButton");
                return host;
            });
        }

        // Clicks Refresh in the open server panel until the screen matches.
        private static string RefreshUntil(ExampleRun run, string pattern)
        {
            string screen = null;
            run.WaitUntil(() =>
            {
                run.Send("click RefreshButton");
                return Regex.IsMatch(screen = run.Show(), pattern, RegexOptions.Multiline);
            }, "server list /" + pattern + "/", 15);
            return screen;
        }
    }
}
