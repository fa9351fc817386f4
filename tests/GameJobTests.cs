/*
 * Hosts one game in this process, driven through the level 0 menu, with a second example run
 * joining it as client "Bo". It is shared as an xUnit class fixture by every GameJobTests test.
 * HostedGame steps the engine frame by frame in real time and captures screen output, so tests can
 * read HUD lines from it. It finds ships through PlayerSync and the network player list. Tests
 * place ships with Place, feed device input to the host or the client, run frames and assert on
 * physics, HUD text, scores, sounds and the client's log. Every test leaves state the next one
 * meets, so ships are placed back near (0, 1000) at rest.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BraroTor;
using BraroTor.Networking;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // One game for all of GameJobTests: hosted in this process through level 0 as a player hosts it,
    // with a client "Bo" beside it, a run of the example joined by address.
    public sealed class HostedGame : IDisposable
    {
        /// <summary>
        /// Working directory before the fixture moves into a new temp folder; Dispose always
        /// restores it.
        /// </summary>
        private readonly string m_before;
        /// <summary>
        /// Receives everything Engine.Show writes; Show clears it first, so each call returns only
        /// the latest screen.
        /// </summary>
        private readonly StringWriter m_screen = new StringWriter();

        /// <summary>
        /// Set only after the host's ship exists; it stays null if construction fails before that,
        /// which Dispose checks.
        /// </summary>
        public ExampleRun Client { get; private set; }

        public HostedGame()
        {
            m_before = Directory.GetCurrentDirectory();
            // The config is written into a fresh temp directory made current, so LoadValues reads
            // this file and no other.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("game").FullName);
            try
            {
                // PlayerColor #FF0000 is the red the radar test expects on the health ball, as the
                // channels (1, 0, 0).
                File.WriteAllText(AppValues.APP_VALUES_CONFIG_FILE, "BroadcastAddress=127.0.0.1\nPlayerColor=#FF0000\n");
                AppValues.LoadValues();
                Example.Program.Register();
                // Screen output stays redirected to m_screen until Dispose sets it back to
                // Console.Out.
                Engine.ScreenOutput = m_screen;
                // Another run of the example may take port 1100 first: then back to the menu and again.
                for (int attempt = 0; !NetworkLoop.IsRunning; ++attempt)
                {
                    // At most 20 attempts; each one reloads level 0 and repeats the player's three
                    // menu inputs, with short runs between.
                    Assert.True(attempt < 20, "port 1100 stays busy");
                    ExampleRun.WaitForFreePorts();
                    Engine.LoadLevel(0);
                    Run(0.1);
                    Engine.Device("click HostGameButton");
                    Engine.Device("type HostNameInputField Ace");
                    Engine.Device("click HostButton");
                    Run(0.2);
                }
                // The client starts only once the host's own ship exists, so it joins a game
                // already running.
                RunUntil(() => PlayerSync.MyPlayer != null, "the host's ship");
                Client = new ExampleRun("Host=127.0.0.1\nPlayerName=Bo\nPlayerColor=#0000FF\n", 1);
                // Up to 20 s for a network player named Bo to have a live ship on the host; then
                // half a second more of frames runs.
                RunUntil(() => Other != null, "the client's ship", 20);
                Run(0.5);
            }
            catch
            {
                // No caller receives an instance when the constructor throws, so the catch undoes
                // the directory, output and network itself.
                Dispose();
                throw;
            }
        }

        // Frames of 1/60 s with real time between them: the network and the delayed tasks run on real
        // time. A frame that does not end within 5 s fails (the main thread is stuck).
        public void Run(double seconds)
        {
            // Steps seconds × 60 frames: Run(0.1) steps 6 frames, Run(0.05) steps 3 and Run(1.0 /
            // 60) steps one.
            for (int i = 0; i < seconds * 60; ++i)
            {
                // Step runs on a pool thread so a stuck frame fails after 5000 ms instead of
                // hanging the test; Wait blocks, so frames still run one at a time.
                Assert.True(Task.Run(() => Engine.Step(1f / 60)).Wait(5000), "the frame did not end");
                // About one frame of wall time between steps keeps real-time work in pace with the
                // 1/60 s engine time.
                Thread.Sleep(16);
            }
        }

        /// <summary>
        /// Checks the condition before every single frame, so a condition already true runs no
        /// frame. It fails once the wall-clock limit passes, and state adds detail to the failure
        /// message.
        /// </summary>
        public void RunUntil(Func<bool> condition, string what, double seconds = 10, Func<string> state = null)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "waited for " + what + (state == null ? "" : ": " + state()));
                Run(1.0 / 60);
            }
        }

        public string Show()
        {
            // Without this clear, lines from earlier screens would stay in the string that line()
            // searches.
            m_screen.GetStringBuilder().Clear();
            Engine.Show();
            return m_screen.ToString();
        }

        public static T[] All<T>() where T : UnityEngine.Object
        {
            // Tests count explosions and sounds by calling this before and after an action.
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        public PlayerObject Ship
        {
            get { return PlayerSync.MyPlayer; }
        }

        public Player Host
        {
            // Takes the last LocalPlayer in Player.Players as the host's player.
            get { return Player.Players.OfType<LocalPlayer>().Last(); }
        }

        public BraroTor.Networking.NetworkPlayer Bo
        {
            // Null while no network player named Bo is listed; if there are several, the last one
            // wins.
            get { return BraroTor.Networking.NetworkPlayer.NetworkPlayers.LastOrDefault(p => p.PlayerName == "Bo"); }
        }

        // The client's ship on the host, while it lives.
        public PlayerObject Other
        {
            // Unity's overloaded null check also reports a destroyed ship as null, which is how
            // tests see a ship go and come back.
            get { return Bo == null || Bo.UnityPlayerObject == null ? null : Bo.UnityPlayerObject; }
        }

        // Puts a ship at rest at a place, its up axis turned by the angle.
        public static void Place(PlayerObject ship, Vector2 position, float angle)
        {
            ship.transform.position = position;
            // Angle 90 turns the up axis from (0, 1) to (-1, 0), so the ship faces left; -90 makes
            // it face right.
            ship.transform.eulerAngles = new Vector3(0f, 0f, angle);
            Rigidbody2D body = ship.GetComponent<Rigidbody2D>();
            // Velocity and spin are zeroed, so each placement starts from rest whatever the ship
            // did before.
            body.velocity = Vector2.zero;
            body.angularVelocity = 0f;
        }

        public void Dispose()
        {
            try
            {
                // The client is stopped first, then the axes a test may have left on are zeroed.
                if (Client != null)
                {
                    Client.Dispose();
                }
                foreach (string axis in new[] { "Vertical", "Horizontal", "Action0", "Action1", "Mlook" })
                {
                    Engine.Device("axis " + axis + " 0");
                }
                InGameMenu menu = All<InGameMenu>().FirstOrDefault();
                if (menu != null && NetworkLoop.IsRunning)
                {
                    // Goes back to the main menu through the in-game menu, with one frame to act
                    // on it. If the loop still runs afterwards, the finally block stops it.
                    menu.GoToMain();
                    Engine.Step(1f / 60);
                }
            }
            finally
            {
                // Runs even when the steps above throw, so the loop, the output and the directory
                // are always restored.
                if (NetworkLoop.IsRunning)
                {
                    NetworkLoop.Stop();
                }
                Engine.ScreenOutput = Console.Out;
                Directory.SetCurrentDirectory(m_before);
            }
        }
    }

    /// <summary>
    /// xUnit builds one HostedGame for the class and a new GameJobTests for each test, so the
    /// constructor below runs before every test.
    /// </summary>
    public class GameJobTests : IClassFixture<HostedGame>
    {
        private readonly HostedGame game;

        public GameJobTests(HostedGame game)
        {
            this.game = game;
            // Each test starts from live ships, no input and the pointer in the middle.
            game.RunUntil(() => game.Ship != null && game.Other != null, "both ships", 8);
            foreach (string axis in new[] { "Vertical", "Horizontal", "Action0", "Action1", "Mlook" })
            {
                Engine.Device("axis " + axis + " 0");
            }
            Engine.Device("mouse 640 360");
            // Set false for every test, whatever the previous test left.
            Camera.main.GetComponent<TrackMouseAndTarget>().DisableMouseTracking = false;
        }

        /// <summary>
        /// Finds the screen line that starts with name and a colon and returns the text after ": "
        /// with a trailing \r cut, or null if there is none. Escape keeps the parentheses literal.
        /// For example, "VelocityText(Clone): Velocity: 42" gives "Velocity: 42".
        /// </summary>
        private static string line(string screen, string name)
        {
            Match match = Regex.Match(screen, "^" + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline);
            return match.Success ? match.Groups[1].Value.TrimEnd('\r') : null;
        }

        // Job 9.
        [Fact]
        public void VerticalThrustsAndHorizontalTurnsOnTheHostAndThroughTheClientsInputPackets()
        {
            PlayerObject ship = game.Ship;
            PlayerObject other = game.Other;
            // Both ships face up, 400 apart at y 1000, clear of each other.
            HostedGame.Place(ship, new Vector2(-200f, 1000f), 0f);
            HostedGame.Place(other, new Vector2(200f, 1000f), 0f);

            Engine.Device("axis Vertical 1");
            Engine.Device("axis Horizontal 1");
            // The client's axis goes through its own run, so it reaches the host only through
            // input packets.
            game.Client.Send("axis Vertical 1");
            game.Run(1);
            Engine.Device("axis Vertical 0");
            Engine.Device("axis Horizontal 0");
            game.Client.Send("axis Vertical 0");

            Rigidbody2D body = ship.GetComponent<Rigidbody2D>();
            // The dot product with transform.up measures speed along the nose: more than 40 after
            // one second of thrust.
            Assert.True(Vector2.Dot(body.velocity, ship.transform.up) > 40f, "thrust along the ship's up: " + body.velocity);
            // A negative angular velocity is a clockwise turn in Unity 2D.
            Assert.True(body.angularVelocity < -5f, "Horizontal 1 turns clockwise: " + body.angularVelocity);
            // The HUD shows the magnitude truncated by the int cast: a magnitude of 57.8 shows
            // "Velocity: 57".
            Assert.Equal("Velocity: " + (int)ship.Entity.Velocity.magnitude, line(game.Show(), "VelocityText(Clone)"));
            // The client's input reached its ship on the host; its HUD shows the speed it got.
            Assert.True(other.GetComponent<Rigidbody2D>().velocity.y > 20f, "the client's ship thrusts: " + other.GetComponent<Rigidbody2D>().velocity);
            // Waits until the client's HUD shows a first digit from 1 to 9. Substring(10) drops
            // "Velocity: ", which is ten characters, and leaves the number.
            int shown = int.Parse(line(game.Client.ShowUntil("^VelocityText\\(Clone\\): Velocity: [1-9]"), "VelocityText(Clone)").Substring(10));
            Assert.True(shown > 20, "client HUD velocity " + shown);
        }

        // Job 9: a press of ToggleMlook turns the ship toward the mouse until the next press.
        [Fact]
        public void ToggleMlookKeepsTheShipTurningTowardTheMouse()
        {
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            PhysicsRotateTowards turn = game.Ship.GetComponent<PhysicsRotateTowards>();
            // The angle in degrees, 0 to 180, between where the rotator faces and the pointer's
            // world position.
            Func<float> error = () => Vector2.Angle(turn.FaceDirection, (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - turn.MyPosition);
            // Space stops the camera leaning toward the mouse, as the camera test shows, so moving
            // the pointer does not move the view; the last line presses it again.
            Engine.Device("key Space");
            game.Run(0.1);
            // The pointer 90 degrees to the left of where the ship faces.
            Vector3 pointer = Camera.main.WorldToScreenPoint(turn.MyPosition + (Vector2)(Quaternion.Euler(0f, 0f, 90f) * turn.FaceDirection) * 100f);
            Engine.Device("mouse " + (int)pointer.x + " " + (int)pointer.y);
            game.Run(0.1);
            Assert.True(error() > 60f, "the pointer is to the side: " + error());
            // A press means the axis held at 1 for 0.1 s and then set to 0; the turning must go on
            // after the release.
            Engine.Device("axis ToggleMlook 1");
            game.Run(0.1);
            Engine.Device("axis ToggleMlook 0");
            game.RunUntil(() => error() < 10f, "the ship to face the pointer", 5, () => error() + " degrees");
            // A second press drops the target, so HasTarget is false afterwards.
            Engine.Device("axis ToggleMlook 1");
            game.Run(0.1);
            Engine.Device("axis ToggleMlook 0");
            game.Run(0.1);
            Assert.False(turn.HasTarget);
            Engine.Device("key Space");
        }

        // Job 9: the server caps the speed of every ship.
        [Fact]
        public void SpeedIsCappedAtMaxVelocity()
        {
            Rigidbody2D body = game.Ship.GetComponent<Rigidbody2D>();
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            // (600, 800) has a magnitude of 1000, well over the cap the asserts expect: 400 on the
            // entity.
            body.velocity = new Vector2(600f, 800f);
            game.Run(0.1);
            // Capped in each fixed step, before gravity adds its bit.
            Assert.InRange(game.Ship.Entity.Velocity.magnitude, 399f, 400.001f);
            Assert.InRange(body.velocity.magnitude, 399f, 401f);
            // Placed again at rest, so the next test does not start at top speed.
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
        }

        // Job 10.
        [Fact]
        public void SlugsAndMissilesFireWithACooldownReachTheClientAndExpire()
        {
            HostedGame.Place(game.Ship, new Vector2(0f, 1200f), 0f);
            // The other ship is off to the side at x 400, out of the path of the shots fired
            // straight up from x 0.
            HostedGame.Place(game.Other, new Vector2(400f, 1000f), 0f);
            // The owner id separates this ship's projectiles from any fired by the client.
            int owner = game.Ship.Entity.ObjectId;

            Engine.Device("axis Action0 1");
            Engine.Device("axis Action1 1");
            game.Run(0.6);
            Engine.Device("axis Action0 0");
            Engine.Device("axis Action1 0");
            SlugObject[] slugs = HostedGame.All<SlugObject>().Where(s => s.OwnerId == owner).ToArray();
            MissileObject missile = HostedGame.All<MissileObject>().Single(m => m.OwnerId == owner);
            // RateOfFire 4: a slug every 0.25 s; 0.5: one missile.
            Assert.Equal(3, slugs.Length);
            Assert.True(slugs.All(s => s.GetComponent<Rigidbody2D>().velocity.y > 150f));
            Assert.True(((MissileProjectile)missile.NetworkProjectile).EngineOn);

            // After 0.6 + 2.2 = 2.8 s, the newest slug is about 2.3 s old.
            game.Run(2.2);
            Assert.True(slugs.All(s => s == null), "slugs end after their 2 s");
            Assert.True(missile != null && ((MissileProjectile)missile.NetworkProjectile).EngineOn);
            // By 4.0 s the missile, fired at about 0 s, is past its 3 s of burn.
            game.Run(1.2);
            Assert.False(((MissileProjectile)missile.NetworkProjectile).EngineOn, "the fuel is burnt after 3 s");
            Vector2 coasting = missile.GetComponent<Rigidbody2D>().velocity;
            Assert.True(coasting.magnitude > 150f, "it coasts " + coasting);

            // Counted before, so a rise afterwards belongs to this missile.
            int explosions = HostedGame.All<ParticleSystem>().Count(p => p.name.StartsWith("Explosion"));
            game.RunUntil(() => missile == null, "the missile's end", 4);
            Assert.True(HostedGame.All<ParticleSystem>().Count(p => p.name.StartsWith("Explosion")) > explosions, "the missile explodes");
            // The client had every projectile: none was missing when its end arrived.
            Thread.Sleep(300);
            Assert.DoesNotContain("Could not find projectile", game.Client.Log);
        }

        // Job 11.
        [Fact]
        public void ShipsShootEachOtherDownAndBothPlayersRespawnAfterTheCountdown()
        {
            PlayerObject ship = game.Ship;
            PlayerObject other = game.Other;
            Player host = game.Host;
            Player bo = game.Bo;
            // Earlier tests in the shared game have already changed the scores, so the asserts
            // compare differences.
            int hostKills = host.PlayerScoreBook.Kills, hostDeaths = host.PlayerScoreBook.Deaths, hostScore = host.PlayerScoreBook.Score;
            int boKills = bo.PlayerScoreBook.Kills, boDeaths = bo.PlayerScoreBook.Deaths;
            // Face to face, 100 apart: beyond the reach of the wrecks.
            HostedGame.Place(ship, new Vector2(-50f, 1100f), -90f);
            HostedGame.Place(other, new Vector2(50f, 1100f), 90f);
            int explosions = HostedGame.All<ParticleSystem>().Count(p => p.name.StartsWith("Explosion"));

            Engine.Device("axis Action0 1");
            game.Client.Send("axis Action0 1");
            // Both hulls below 100 within 3 s shows that hits landed both ways.
            game.RunUntil(() => other.Entity.Hull < 100 && ship.Entity.Hull < 100, "hits on both ships", 3);
            Transform bar = ((MonoBehaviour)other.HullBar).transform.Find("Foreground");
            game.Run(0.1);
            // The bar's Foreground x scale follows hull / 100 to two decimals: a hull of 64 gives
            // 0.64.
            Assert.Equal(other.Entity.Hull / 100f, bar.localScale.x, 2);
            game.RunUntil(() => ship == null && other == null, "both ships destroyed", 5,
                () => "hulls " + (ship == null ? "-" : "" + ship.Entity.Hull) + " and " + (other == null ? "-" : "" + other.Entity.Hull));
            Engine.Device("axis Action0 0");
            game.Client.Send("axis Action0 0");

            // At least two more: one for each wreck.
            Assert.True(HostedGame.All<ParticleSystem>().Count(p => p.name.StartsWith("Explosion")) >= explosions + 2, "two explosions");
            Assert.StartsWith("Respawning in ", line(game.Show(), "HeadsUpText"));
            Assert.Matches("Ace.* was killed by .*Bo", Chat.GetInstance().ChatText);
            Assert.Matches("Bo.* was killed by .*Ace", Chat.GetInstance().ChatText);
            Assert.Equal(hostKills + 1, host.PlayerScoreBook.Kills);
            Assert.Equal(hostDeaths + 1, host.PlayerScoreBook.Deaths);
            Assert.Equal(boKills + 1, bo.PlayerScoreBook.Kills);
            Assert.Equal(boDeaths + 1, bo.PlayerScoreBook.Deaths);
            // Every hit was the killer's: twice the 100 hull, less the death's 50.
            Assert.Equal(hostScore + 150, host.PlayerScoreBook.Score);
            // The client's HUD must show the countdown with 1 to 3 seconds left.
            string client = game.Client.ShowUntil("^HeadsUpText: Respawning in [1-3]");
            Assert.Contains("was killed by", client);

            // The host goes on running and both ships come back after 3 s.
            game.RunUntil(() => game.Ship != null && game.Other != null, "both ships respawned", 6);
            game.Run(0.1);
            // A respawned ship starts with a hull of 100.
            Assert.Equal(100, game.Ship.Entity.Hull);
            // At least two camera syncs in the client's log: its first ship and the new one.
            game.Client.WaitUntil(() => Regex.Matches(game.Client.Log, "Camera synced with player").Count >= 2, "the client's new ship");
        }

        // Job 11: the damage book scores the killer's hits double and gives assists their damage.
        [Fact]
        public void DamageBookBooksKillAssistsAndScore()
        {
            Player host = game.Host;
            Player bo = game.Bo;
            // The scores belong to the players of the shared game, so the asserts compare
            // differences here too.
            int hostKills = host.PlayerScoreBook.Kills, hostAssists = host.PlayerScoreBook.Assist, hostScore = host.PlayerScoreBook.Score;
            int boKills = bo.PlayerScoreBook.Kills, boAssists = bo.PlayerScoreBook.Assist, boScore = bo.PlayerScoreBook.Score;
            DamageBook book = new DamageBook();
            book.AddDamage(bo, 30);
            book.AddDamage(host, 20);
            book.AddDamage(bo, 50);
            // ClearDamage books the result. Bo's 30 + 50 = 80 is doubled to 160 with the kill,
            // since Bo dealt both the last and the most damage. The host's 20 counts as one assist
            // worth 20.
            book.ClearDamage();

            Assert.Equal(boKills + 1, bo.PlayerScoreBook.Kills);
            Assert.Equal(boScore + 160, bo.PlayerScoreBook.Score);
            Assert.Equal(boAssists, bo.PlayerScoreBook.Assist);
            Assert.Equal(hostKills, host.PlayerScoreBook.Kills);
            Assert.Equal(hostAssists + 1, host.PlayerScoreBook.Assist);
            Assert.Equal(hostScore + 20, host.PlayerScoreBook.Score);
        }

        // Job 15.
        [Fact]
        public void HeadsUpTellsOfTheOwnShipsAtmosphereAndWarnsFarFromThePlanet()
        {
            // Another ship crossing the atmosphere tells nothing.
            HostedGame.Place(game.Ship, new Vector2(0f, 1200f), 0f);
            // The other ship crosses from y 500 to y 700 while the own ship stays at y 1200.
            HostedGame.Place(game.Other, new Vector2(0f, 500f), 0f);
            game.Run(0.1);
            HostedGame.Place(game.Other, new Vector2(0f, 700f), 0f);
            game.Run(0.1);
            Assert.Equal("", line(game.Show(), "HeadsUpText"));

            HostedGame.Place(game.Ship, new Vector2(0f, 500f), 0f);
            game.Run(0.1);
            // The atmosphere's edge lies between y 500 and y 700 on this axis: moving to 500
            // enters it, and moving to 700 leaves it.
            Assert.Equal("Entering Atmosphere", line(game.Show(), "HeadsUpText"));
            HostedGame.Place(game.Ship, new Vector2(0f, 700f), 0f);
            game.Run(0.1);
            Assert.Equal("Exiting Atmosphere", line(game.Show(), "HeadsUpText"));

            HostedGame.Place(game.Ship, new Vector2(0f, 6000f), 0f);
            // At y 6000 the warning appears within 2 s; back at y 1000 it clears within 3 s.
            game.RunUntil(() => line(game.Show(), "HeadsUpText").StartsWith("Turn back!"), "the warning", 2);
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            game.RunUntil(() => line(game.Show(), "HeadsUpText") == "", "the warning to go", 3);
        }

        // Job 16.
        [Fact]
        public void RadarShowsOffScreenShipsAndPlanetAndTheHudShowsTheOwnShip()
        {
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            // 600 to the right is off the screen, so the other ship shows on the radar.
            HostedGame.Place(game.Other, new Vector2(600f, 1000f), 0f);
            game.Run(0.5);
            RadarIndicator[] indicators = HostedGame.All<RadarIndicator>();
            RadarIndicator otherOnRadar = indicators.Single(i => i.Target == game.Other.gameObject);
            RadarIndicator planet = indicators.Single(i => i.Target == GameObject.Find("Planet"));
            Assert.True(otherOnRadar.ShowOnRadar && planet.ShowOnRadar);
            Vector2 centre = Camera.main.WorldToScreenPoint(game.Ship.transform.position);
            // The indicator sits 324 screen units from the ship's screen point, compared to 0
            // decimals.
            Assert.Equal(324f, ((Vector2)otherOnRadar.transform.position - centre).magnitude, 0);
            Assert.True(otherOnRadar.transform.position.x > centre.x, "the other ship is to the right");

            // Within the screen the ship has its plain indicator.
            HostedGame.Place(game.Other, new Vector2(40f, 1000f), 0f);
            game.Run(0.5);
            // At 40 apart the ship is on screen, so its radar indicator hides.
            Assert.False(otherOnRadar.ShowOnRadar);

            Assert.Contains(HostedGame.All<ResourceBar>(), b => b.Target == game.Other.gameObject);
            Assert.Contains(HostedGame.All<LineOfFireIndicator>(), l => l.Target == game.Ship.gameObject);
            Assert.Equal("PlayerStatusPanel", ((MonoBehaviour)game.Ship.HullBar).transform.parent.name);
            Color ball = GameObject.Find("HealthBarBallImage").GetComponent<Image>().color;
            // Red, matching the PlayerColor #FF0000 that the fixture wrote to the config.
            Assert.Equal(new[] { 1f, 0f, 0f }, new[] { ball.r, ball.g, ball.b });
            Assert.StartsWith("Velocity: ", line(game.Show(), "VelocityText(Clone)"));
        }

        // Job 17.
        [Fact]
        public void CameraFollowsLeansZoomsRollsDragsAndDrives()
        {
            GameObject camera = Camera.main.gameObject;
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            game.Run(0.1);
            // Right after placing, the camera sits on the ship; the distance is compared to 0
            // decimals.
            Assert.Equal(0f, Vector2.Distance(camera.transform.position, game.Ship.transform.position), 0);
            // Moving the pointer to x 1280 must pull the camera more than 50 units to the right of
            // the ship.
            Engine.Device("mouse 1280 360");
            game.Run(0.1);
            Assert.True(camera.transform.position.x > game.Ship.transform.position.x + 50f, "leans toward the mouse");
            Engine.Device("key Space");
            game.Run(0.1);
            Assert.Equal(0f, Vector2.Distance(camera.transform.position, game.Ship.transform.position), 0);
            Engine.Device("key Space");

            // Gravity points down on the screen: the strongest, not the last source the ship met.
            PointEffector2D moon = new GameObject("Moon").AddComponent<PointEffector2D>();
            moon.transform.position = new Vector2(1000f, 2000f);
            // A negative forceMagnitude makes the effector attract. The moon sits 2000 above the
            // ship, so if it counted, up would point to -y; the assert wants +x.
            moon.forceMagnitude = -20f;
            HostedGame.Place(game.Ship, new Vector2(1000f, 0f), 0f);
            game.Run(0.1);
            // Register and Unregister are sent as messages to the ship, to add the moon as a
            // gravity source by hand and then take it away.
            game.Ship.gameObject.SendMessage("Register", moon);
            game.Run(2);
            Assert.Equal(1f, Vector2.Dot(camera.transform.up, Vector2.right), 1);
            game.Ship.gameObject.SendMessage("Unregister", moon);
            UnityEngine.Object.Destroy(moon.gameObject);

            float size = Camera.main.orthographicSize;
            Transform background = camera.transform.Find("Background");
            // One frame of scroll 0.4, then 0.5 s of frames, must shrink the size below 80%. The
            // background scale stays at the size ratio × 300, so a ratio of 0.7 gives 210.
            Engine.Device("axis Mouse ScrollWheel 0.4");
            game.Run(1.0 / 60);
            Engine.Device("axis Mouse ScrollWheel 0");
            game.Run(0.5);
            Assert.True(Camera.main.orthographicSize < size * 0.8f, "zooms in");
            Assert.Equal(Camera.main.orthographicSize / size * 300f, background.localScale.x, 0);
            // The matching -0.4 scroll zooms back out for later tests.
            Engine.Device("axis Mouse ScrollWheel -0.4");
            game.Run(1.0 / 60);
            Engine.Device("axis Mouse ScrollWheel 0");

            // Drag mode: the middle button drifts the rolled camera toward the pointer, which it no
            // longer follows.
            Vector2 before = camera.transform.position;
            // The pointer's world position is taken before dragging starts.
            Vector2 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Engine.Device("key Tab");
            Engine.Device("mousebutton 2 1");
            game.Run(0.3);
            Engine.Device("mousebutton 2 0");
            Vector2 dragged = camera.transform.position;
            Assert.True(Vector2.Distance(before, dragged) > 10f, "dragged from " + before + " to " + dragged);
            // Moved more than 10 units, and within about 25 degrees of the direction to the
            // pointer, since the cosine is above 0.9.
            Assert.True(Vector2.Dot((dragged - before).normalized, (pointer - before).normalized) > 0.9f, "dragged toward " + pointer + ": " + dragged);
            game.Run(0.2);
            // Exactly the same position 0.2 s after the button is up: no drift.
            Assert.Equal(dragged, (Vector2)camera.transform.position);
            Engine.Device("key Tab");

            // F10 removes the HUD and puts the camera's Animator in CameraDrive; when the
            // animation ends, the HUD and LogZoom are back.
            Engine.Device("key F10");
            game.Run(0.2);
            Assert.Null(GameObject.Find("UI Hud"));
            Assert.Equal("CameraDrive", camera.GetComponent<Animator>().CurrentState);
            // The drive's animation ends it.
            game.RunUntil(() => GameObject.Find("UI Hud") != null, "the end of the drive", 10);
            Assert.True(camera.GetComponent<LogZoom>().enabled);
            // Back where gravity points down the screen, as the other tests expect.
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            // Two seconds of frames at the usual spot before the next test begins.
            game.Run(2);
        }

        // Job 18.
        [Fact]
        public void PlanetPullsBodiesInRangeAndItsAtmosphereSlowsThem()
        {
            Rigidbody2D body = game.Ship.GetComponent<Rigidbody2D>();
            HostedGame.Place(game.Ship, new Vector2(0f, 1600f), 0f);
            game.Run(1.0 / 60);
            // Placed again after one frame, which clears any velocity that frame gave, before
            // checking that nothing pulls at y 1600.
            HostedGame.Place(game.Ship, new Vector2(0f, 1600f), 0f);
            game.Run(0.3);
            Assert.Equal(0f, body.velocity.magnitude, 3);
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            game.Run(0.5);
            // At y 1000 the ship is pulled straight down: a speed below -1 in y and less than 0.1
            // in x, with no drag yet.
            Assert.True(body.velocity.y < -1f && Math.Abs(body.velocity.x) < 0.1f, "pulled down " + body.velocity);
            Assert.Equal(0f, body.drag);

            HostedGame.Place(game.Ship, new Vector2(0f, 450f), 0f);
            game.Run(0.1);
            // Inside the atmosphere at y 450 the drag is 0.25; back at y 1000 it returns to 0, so
            // drag follows the current position.
            Assert.Equal(0.25f, body.drag, 2);
            HostedGame.Place(game.Ship, new Vector2(0f, 1000f), 0f);
            game.Run(0.1);
            Assert.Equal(0f, body.drag);
        }

        // Job 20.
        [Fact]
        public void SoundsPlayAtStartOnDestructionAndAsAmbienceAtTheSetVolume()
        {
            // Finds AudioSources by clip name; a sound that is played shows up as an extra source,
            // so counts before and after show that it played.
            Func<string, AudioSource[]> sources = clip => HostedGame.All<AudioSource>().Where(s => s.clip != null && s.clip.name == clip).ToArray();
            AudioSource ambience = sources("spaceAmbience").Single();
            Assert.True(ambience.isPlaying && ambience.loop);
            Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying, "the music");
            Assert.Equal("Ambience", ambience.transform.parent.name);

            setSoundVolume("0.5");
            // The ambience takes the new volume as soon as the menu applies it.
            Assert.Equal(0.5f, ambience.volume);

            HostedGame.Place(game.Ship, new Vector2(0f, 1200f), 0f);
            Engine.Device("axis Action0 1");
            game.Run(0.1);
            Engine.Device("axis Action0 0");
            // The newest source with the slugFire clip belongs to the shot just fired.
            AudioSource fire = sources("slugFire").Last();
            Assert.True(fire.isPlaying);
            Assert.Equal(0.5f, fire.volume);

            int wrecks = sources("shipExplosion").Length;
            // 100 heat damage credited to Bo takes a full hull of 100 down to 0.
            game.Ship.GetComponent<Destructible>().ReceiveDamage(new DamageInfo(DamageInfo.DType.Heat, 100, game.Bo.PlayerId));
            game.RunUntil(() => sources("shipExplosion").Length > wrecks, "the wreck's sound", 2);
            game.RunUntil(() => game.Ship != null, "the new ship", 6);
            game.Run(0.1);
            // The respawned ship's launch sound plays at the volume set through the menu.
            Assert.Contains(sources("shipLaunch"), s => s.isPlaying && s.volume == 0.5f);

            // Volume back to 1 for later tests.
            setSoundVolume("1");
        }

        // Through the in-game menu's options, as a player sets it.
        private void setSoundVolume(string volume)
        {
            // Escape opens the in-game menu, then options, the slider, apply, and Escape closes
            // it; each input gets 0.05 s, which is 3 frames.
            foreach (string device in new[] { "key Escape", "click OptionsButton", "set SoundsScrollbar " + volume, "click OptionsApplyButton", "key Escape" })
            {
                Engine.Device(device);
                game.Run(0.05);
            }
            // IgnoreInput must be false afterwards, or later device input would not reach the
            // game.
            Assert.False(LocalInput.IgnoreInput);
        }

        // Job 21.
        [Fact]
        public void SatelliteTurnsTowardTheMouseWhileMlookIsHeld()
        {
            GameObject satellite = GameObject.Find("Satellite");
            HostedGame.Place(game.Ship, new Vector2(0f, 800f), 0f);
            // The ship sits at y 800 with Space pressed, so the view stays put while the pointer
            // moves.
            Engine.Device("key Space");
            game.Run(0.1);
            Func<float> error = () =>
            {
                Vector2 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                return Vector2.Angle(satellite.transform.right, target - (Vector2)satellite.transform.position);
            };
            // The pointer 60 degrees to the left of where the satellite faces.
            Vector2 aim = Quaternion.Euler(0f, 0f, 60f) * satellite.transform.right;
            Vector3 pointer = Camera.main.WorldToScreenPoint((Vector2)satellite.transform.position + aim * 100f);
            Engine.Device("mouse " + (int)pointer.x + " " + (int)pointer.y);
            game.Run(0.2);
            Assert.True(error() > 30f);
            Engine.Device("axis Mlook 1");
            float closest = 180f;
            // Up to 150 frames (2.5 s) with Mlook held, stopping once the error drops below 3
            // degrees; the closest angle reached counts, not the last.
            for (int i = 0; i < 150 && closest > 3f; ++i)
            {
                game.Run(1.0 / 60);
                closest = Math.Min(closest, error());
            }
            Assert.True(closest <= 3f, "it came within " + closest + " degrees");
            Assert.Contains("Angular Velocity: ", line(game.Show(), "StatusBox"));
            Engine.Device("axis Mlook 0");
            game.Run(0.1);
            // Releasing Mlook drops the satellite's target.
            Assert.False(satellite.GetComponent<StandalonePhysicsTurnToMouse>().HasTarget);
            Engine.Device("key Space");
        }
    }
}
