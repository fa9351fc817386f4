/*
 * Runs the example from its main menu into a hosted game. It checks that only the host-game button
 * shows, then clicks, types a name and hosts. It waits for the velocity HUD line and the
 * camera-sync log, with no exception logged.
 */
using Xunit;

namespace Tests
{
    public class ExampleTests
    {
        [Fact]
        public void MainMenuShowsThenHostingOpensTheGameWithTheHostsShip()
        {
            // The host keeps its announcements on this machine.
            using (var run = new ExampleRun("BroadcastAddress=127.0.0.1\n"))
            {
                string menu = run.Show();
                Assert.Contains("HostGameButtonText: HostGameButton", menu);
                Assert.DoesNotContain("HostButtonText", menu);

                run.Send("click HostGameButton", "type HostNameInputField Tester", "click HostButton");
                run.ShowUntil("^VelocityText\\(Clone\\): Velocity");
                run.WaitForLog("Camera synced with player");
                Assert.DoesNotContain("Exception", run.Log);
            }
        }
    }
}
