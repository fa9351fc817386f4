using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // The menu and UI jobs (5, 6, 7, 8, 12, 13, 14 of JOBS.md), each through runs of the example as a
    // player uses it.
    public class MenuJobTests
    {
        // Every host keeps its announcements on this machine.
        private const string Local = "BroadcastAddress=127.0.0.1\n";
        private const string HostConfig = Local + "PlayerName=Hosty\nPlayerColor=66CCCC\n";
        private const string ClientConfig = Local + "Host=127.0.0.1\nPlayerName=Clienty\nPlayerColor=FF0000\n";

        // Job 5: the volume bars and toggles, Apply saves them to config.ini; the next start sets the
        // bars from the saved volumes (a toggle off and on takes its volume back from its bar, so the
        // second Apply writes the saved volumes again, not the bars' defaults 1, 0.5 and 1); a bar
        // whose toggle is off cannot be set.
        [Fact]
        public void OptionsApplySavesTheVolumesAndTheNextStartAppliesThem()
        {
            string folder;
            string config;
            using (var run = new ExampleRun())
            {
                folder = run.Folder;
                config = Path.Combine(folder, "config.ini");
                run.Send("click OptionsButton");
                Assert.Contains("OptionsTitle: Options", run.Show());
                run.Send("set MasterScrollbar 0.8", "set MusicScrollbar 0.25", "set SoundsScrollbar 0.4", "click OptionsApplyButton");
                Assert.DoesNotContain("OptionsTitle", run.Show());
                Assert.Equal(new[] { "masterVolume=0.8", "musicVolume=0.25", "sfxVolume=0.4" }, File.ReadAllLines(config));
            }
            using (var run = new ExampleRun(folder: folder))
            {
                run.Show();
                File.Delete(config);
                run.Send("click OptionsButton",
                    "set MasterToggle false", "set MasterScrollbar 0.3", "set MasterToggle true",
                    "set MusicToggle false", "set MusicToggle true",
                    "set SoundsToggle false", "set SoundsToggle true",
                    "click OptionsApplyButton");
                run.Show();
                Assert.Equal(new[] { "masterVolume=0.8", "musicVolume=0.25", "sfxVolume=0.4" }, File.ReadAllLines(config));
                Assert.DoesNotContain("Exception", run.Log);
            }
        }

        // Job 6: the bars colour the indicator (hue 0.5, saturation 0.5, brightness 0.8 is #66CCCC),
        // Apply stores it and hides the panel; the hosted ship takes it, as its chat lines show
        // (PlayerObject.GetPlayerMessage writes the ship's entity colour).
        [Fact]
        public void ColourApplyStoresPlayerColorAndTheHostedShipTakesIt()
        {
            using (var run = ExampleRun.Hosting(() =>
            {
                var r = new ExampleRun(Local);
                r.Send("click HostGameButton");
                Assert.Contains("ColorTitle: Colour", r.Show());
                r.Send("set HueScrollbar 0.5", "set SaturationScrollbar 0.5", "set BrightnessScrollbar 0.8", "click ApplyButton");
                Assert.DoesNotContain("ColorTitle", r.Show());
                Assert.Contains("PlayerColor=66CCCC", File.ReadAllLines(Path.Combine(r.Folder, "config.ini")));
                r.Send("type HostNameInputField Painter", "click HostButton");
                return r;
            }))
            {
                Say(run, "look");
                run.ShowUntil("^TextField: .*Painter:<size=14><color=#66CCCC> look</color>");
            }
        }

        // Job 7: the credits show the run folder's file `credits`, scroll up to their end and hide.
        [Fact]
        public void CreditsShowTheFileScrollUpAndHideAtTheirEnd()
        {
            string folder = Directory.CreateTempSubdirectory("run").FullName;
            File.WriteAllText(Path.Combine(folder, "credits"), "Made by us\nThe End");
            using (var run = new ExampleRun(folder: folder))
            {
                Assert.DoesNotContain("CreditsText", run.Show());
                run.Send("click CreditsButton");
                run.ShowUntil(@"^CreditsText: Made by us\\nThe End$");
                run.WaitForLog(@"Score Needs exit [\d.,]+ > 360", 15);
                Assert.DoesNotContain("CreditsText", run.Show());
            }
        }

        // Job 8: Feedback opens the feedback address in the browser; Quit ends the program while
        // its input is still open.
        [Fact]
        public void FeedbackOpensTheBrowserAndQuitEndsTheProgram()
        {
            using (var run = new ExampleRun())
            {
                run.Send("click FeedbackButton");
                run.WaitUntil(() => run.Screen.Contains("xdg-open: https://feedback.example/form"), "the browser");
                run.Send("click QuitButton");
                run.WaitUntil(() => run.HasExited, "the program to end", 10);
            }
        }

        // Job 12: Tab shows a row a player with name, score, kills, assists and deaths, on the host
        // and on the client; Tab again hides the board.
        [Fact]
        public void TabShowsAScoreRowAPlayerForHostAndClient()
        {
            using (var host = ExampleRun.Hosting(() => new ExampleRun(HostConfig, 1)))
            using (var client = new ExampleRun(ClientConfig, 1))
            {
                client.WaitForLog("Camera synced with player");
                string rows = Row("Hosty") + Row("Clienty");
                foreach (ExampleRun run in new[] { host, client })
                {
                    run.Send("key Tab");
                    run.ShowUntil(rows);
                    run.Send("key Tab");
                    Assert.DoesNotContain("Name: ", run.Show());
                }
            }
        }

        // Job 13: Submit opens the input; each player's line goes through the server to both; the
        // client's join shows as a system line.
        [Fact]
        public void ChatLinesReachHostAndClientAndJoinsShowAsSystemLines()
        {
            using (var host = ExampleRun.Hosting(() => new ExampleRun(HostConfig, 1)))
            using (var client = new ExampleRun(ClientConfig, 1))
            {
                client.ShowUntil("^TextField: .*<color=#FF0000>Clienty joined</color>");
                Say(client, "hi from client");
                client.ShowUntil("^TextField: .*Clienty: <size=14><color=#FF0000> hi from client");
                host.ShowUntil("^TextField: .*Clienty: <size=14><color=#FF0000> hi from client");
                Say(host, "hello from host");
                host.ShowUntil("^TextField: .*Hosty:<size=14><color=#66CCCC> hello from host");
                client.ShowUntil("^TextField: .*Hosty:<size=14><color=#66CCCC> hello from host");
            }
        }

        // Job 14: Escape opens the menu (with the host's password) and ignores the ship's input
        // while it is open, Escape closes it; F1 swaps the hints for the help; Options opens and its
        // Apply saves; Main menu stops the network (a new host can bind) and opens level 0; Quit
        // ends the program; the new game spawns at its own spawn points.
        [Fact]
        public void InGameMenuOpensClosesHelpsSavesReturnsToMainMenuAndQuits()
        {
            using (var run = ExampleRun.Hosting(() =>
            {
                var r = new ExampleRun(Local);
                r.Send("click HostGameButton", "type HostNameInputField Hosty", "type HostPasswordInputField secret", "click HostButton");
                return r;
            }))
            {
                run.Send("key Escape", "axis Vertical 1", "wait 1");
                string open = run.Show();
                Assert.Contains("PasswordText: secret", open);
                Assert.True(Velocity(open) < 100, open);
                run.Send("key Escape");
                string closed = run.ShowUntil(@"^VelocityText\(Clone\): Velocity: [1-9]\d\d");
                Assert.DoesNotContain("MenuTitle", closed);

                run.Send("axis Vertical 0", "key F1");
                string help = run.Show();
                Assert.Contains("HelpText: ", help);
                Assert.Contains("ControlsHelpText: ", help);
                Assert.DoesNotContain("HintsText", help);

                run.Send("key Escape", "click OptionsButton");
                Assert.Contains("OptionsTitle: Options", run.Show());
                run.Send("set MusicScrollbar 0.3", "click OptionsApplyButton");
                string menu = run.Show();
                Assert.DoesNotContain("OptionsTitle", menu);
                Assert.Contains("MenuTitle: Menu", menu);
                Assert.Contains("musicVolume=0.3", File.ReadAllLines(Path.Combine(run.Folder, "config.ini")));

                run.Send("click MainMenuButton");
                run.ShowUntil("^MenuTitle: PlanetShock$");
                run.Send("click HostGameButton", "click HostButton");
                run.WaitUntil(() => Regex.Matches(run.Log, "Spawn Point chosen").Count == 2, "the second host's ship", 20);
                // The second game chooses among its own four spawn points alone.
                Assert.Equal("4", Regex.Matches(run.Log, @"\(Total (\d+)\)")[1].Groups[1].Value);
                run.Send("key Escape", "click QuitButton");
                run.WaitUntil(() => run.HasExited, "the program to end", 10);
                Assert.DoesNotContain("Exception", run.Log);
            }
        }

        // Opens the chat input, types the line and submits it, as a player does with Enter.
        private static void Say(ExampleRun run, string text)
        {
            run.Send("axis Submit 1", "type ChatInputField " + text, "axis Submit 0");
        }

        private static int Velocity(string screen)
        {
            return int.Parse(Regex.Match(screen, @"^VelocityText\(Clone\): Velocity: (\d+)", RegexOptions.Multiline).Groups[1].Value);
        }

        // A score board row: the texts of the player's name, score, kills, assists and deaths.
        private static string Row(string name)
        {
            return "(?=(?s:.*)^Name: " + name + @"\nScore: 0\nKills: 0\nAssists: 0\nDeaths: 0$)";
        }
    }
}
