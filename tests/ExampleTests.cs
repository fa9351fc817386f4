using Xunit;

namespace Tests
{
    public class ExampleTests
    {
        [Fact]
        public void MainMenuShowsThenHostingOpensTheGameWithTheHostsShip()
        {
            using (var run = new ExampleRun())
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
