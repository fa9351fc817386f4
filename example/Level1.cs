// Level 1, the game: the camera, the sound, the UI canvases (HUD, menus, score board, radar), the
// planet with its gravity and atmosphere, the spawn points, the input and the start of the network.
// Level 2 is the same level with the in-game server menu (ServerMenu) in place of the Bootloader.
// Objects are made in the order their Start must run.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Layout = Example.Build;

namespace Example
{
    public static class Level1
    {
        private const float PlanetRadius = 300f;
        private const float AtmosphereRadius = 600f;
        private const float GravityRadius = 1500f;
        private const float SpawnDistance = 800f;

        public static void Build(bool serverMenu)
        {
            // The camera scripts hear of the local player's ship when it spawns, so they start first.
            buildCamera();
            Layout.Add<EventSystem>("EventSystem", null);
            buildSound();

            GameObject ui = canvas("UI");
            buildRadar(ui, serverMenu);
            buildHud();
            buildMenus();
            GameObject max = canvas("UI Max");
            Image crosshair = Layout.Add<Image>("Crosshair", max);
            crosshair.sprite = Layout.Sprite("crosshair");

            // The planet and the satellite after the radar and the status box they use.
            buildPlanet();
            buildSatellite();

            // Spawn points and UnitySyncObject start before the network does.
            for (int i = 0; i < 4; ++i)
            {
                float angle = i * Mathf.PI / 2f;
                GameObject spawnPoint = Layout.Object("SpawnPoint" + (i + 1), null, typeof(SpawnPoint));
                spawnPoint.transform.position = new Vector3(Mathf.Sin(angle) * SpawnDistance, Mathf.Cos(angle) * SpawnDistance, 0f);
            }
            Layout.Object("LocalInput", null, typeof(LocalInput));
            Layout.Object("UnitySyncObject", null, typeof(UnitySyncObject));

            if (serverMenu)
            {
                buildServerMenu(ui);
            }
            else
            {
                Layout.Object("Bootloader", null, typeof(Bootloader));
            }
        }

        // A UI root; placed by a RectTransform as a canvas is.
        private static GameObject canvas(string name)
        {
            return Layout.Object(name, null, typeof(RectTransform));
        }

        private static GameObject panel(string name, GameObject parent)
        {
            return Layout.Object(name, parent, typeof(Image));
        }

        private static void buildCamera()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, SpawnDistance, -10f);
            camera.AddComponent<Camera>();
            // The music source: AudioManager takes it from the main camera.
            AudioSource music = camera.AddComponent<AudioSource>();
            music.clip = GamePrefabs.Clip("music", 120f);
            music.loop = true;
            camera.AddComponent<TrackMouseAndTarget>();
            GamePrefabs.AddScript(camera, "RotateToGravity");
            LogZoom zoom = camera.AddComponent<LogZoom>();
            // Orthographic size 5^(level/2): 125 at the start, 25 to about 1400.
            zoom.defaultZoomLevel = 6f;
            zoom.minZoomLevel = 4f;
            zoom.maxZoomLevel = 9f;
            camera.AddComponent<MoveByDragMouse>();
            // CameraDrive requires the Animator. Its drive lasts 5 s and ends with OnEndCameraDrive.
            camera.AddComponent<CameraDrive>().CameraDriveState = "CameraDrive";
            camera.GetComponent<Animator>().States["CameraDrive"] = new AnimationClip
            {
                name = "CameraDrive",
                length = 5f,
                events = new[] { new AnimationEvent { functionName = "OnEndCameraDrive", time = 5f } }
            };

            GameObject background = Layout.Object("Background", camera);
            background.transform.localPosition = new Vector3(0f, 0f, 100f);
            background.transform.localScale = new Vector3(300f, 300f, 1f);
            background.AddComponent<SpriteRenderer>().sprite = Layout.Sprite("starfield");
            background.AddComponent<ScaleToCameraZoom>();
        }

        private static void buildSound()
        {
            Layout.Object("AudioManager", null, typeof(AudioManager));
            PlayAmbienceClip ambience = Layout.Add<PlayAmbienceClip>("Ambience", null);
            ambience.AmbienceClip = GamePrefabs.Clip("spaceAmbience", 60f);
            ambience.Loop = true;
            ambience.AttachToGameObject = true;
        }

        // Level 1 shows the off-screen objects on a circle around the ship, level 2 on the screen's edge.
        private static void buildRadar(GameObject ui, bool edge)
        {
            GameObject radarObject = Layout.Object("Radar", ui);
            Radar radar = edge ? (Radar)radarObject.AddComponent<ScreenEdgeRadar>() : radarObject.AddComponent<CircularRadar>();
            // Ships and planets block the line of sight; the gravity and atmosphere triggers do not.
            radar.RadarLayerMask = GameLayers.Mask(GameLayers.Ships, GameLayers.Planet);
            radar.UpdateInterval = 0.2f;
            radar.Radius = 1000f;
            radar.AwayFromPlanetWarningDistance = 5000f;
        }

        // "UI Hud": chat, heads-up text, the player's status panel and the local player's HUD.
        private static void buildHud()
        {
            GameObject hud = canvas("UI Hud");

            // Chat puts the "Prefabs/ChatPanel" into "UI Hud"; ChatRpc finds the Chat on its object.
            Layout.Object("Chat", hud, typeof(Chat), typeof(ChatRpc));

            Text headsUp = Layout.Text("HeadsUpText", hud, "");
            headsUp.gameObject.AddComponent<HeadsUp>();
            headsUp.rectTransform.anchoredPosition = new Vector2(0f, 200f);

            GameObject status = panel("PlayerStatusPanel", hud);
            status.transform.localPosition = new Vector3(-440f, -300f, 0f);
            Layout.Text("HullLabel", status, "Hull");
            Image ball = Layout.Add<Image>("HealthBarBallImage", status);
            ball.sprite = Layout.Sprite("healthBall");

            // The satellite's status console (StandalonePhysicsTurnToMouse finds it by name).
            Text statusBox = Layout.Text("StatusBox", hud, "Satellite");
            statusBox.gameObject.AddComponent<DynamicStringContainer>();
            statusBox.rectTransform.anchoredPosition = new Vector2(500f, 250f);

            Layout.Object("LocalPlayerHud", hud, typeof(LocalPlayerHud));
        }

        // "UI Menus": the in-game menu with its panels, the options and the score board.
        private static void buildMenus()
        {
            GameObject menus = canvas("UI Menus");
            InGameMenu inGameMenu = menus.AddComponent<InGameMenu>();

            // Found by InGameMenu.Awake ("PasswordText"), then hidden.
            GameObject menu = panel("MenuPanel", menus);
            menu.AddComponent<HideAtStart>();
            Layout.Text("MenuTitle", menu, "Menu");
            Layout.Text("PasswordLabel", menu, "Game password:");
            Layout.Text("PasswordText", menu, "");
            Layout.Button("ResumeButton", menu, inGameMenu.ToggleMenu);
            Layout.Button("OptionsButton", menu, inGameMenu.OnOptionsClick);
            Layout.Button("HelpButton", menu, inGameMenu.ToggleHelp);
            Layout.Button("MainMenuButton", menu, inGameMenu.OnMainMenuClick);
            Layout.Button("QuitButton", menu, inGameMenu.OnQuitGameClick);
            inGameMenu.Menu = menu;

            GameObject options = panel("OptionsPanel", menus);
            SoundSettings sound = options.AddComponent<SoundSettings>();
            Layout.Text("OptionsTitle", options, "Options");
            sound.MasterScroll = volume("Master", options, sound.OnMasterVolChange, sound.ToggleMaster);
            sound.MusicScroll = volume("Music", options, sound.OnMusicVolChange, sound.ToggleMusic);
            sound.SoundsScroll = volume("Sounds", options, sound.OnSoundVolChange, sound.ToggleSoundFX);
            // Saves the volumes and closes the panel.
            Layout.Button("OptionsApplyButton", options, inGameMenu.OnOptionsClick);
            options.SetActive(false);
            inGameMenu.Options = options;

            GameObject help = panel("HelpPanel", menus);
            Layout.Text("HelpText", help,
                "Fly around the planet and shoot the other ships. Each kill scores, each death costs.\n"
                + "Esc: menu   F1: help   Tab: scores and camera drag   Enter: chat   F10: camera drive");
            help.SetActive(false);
            inGameMenu.Help = help;

            GameObject controls = panel("ControlsHelpPanel", menus);
            Layout.Text("ControlsHelpText", controls,
                "Up/Down: thrust   Left/Right: turn   Right mouse: turn to the mouse\n"
                + "Fire 1/Fire 2: weapons   Wheel: zoom   Space: centre the camera   Middle mouse: drag");
            controls.SetActive(false);
            inGameMenu.ControlsHelp = controls;

            // Shown until F1 swaps it for the help.
            GameObject hints = panel("HintsPanel", menus);
            Layout.Text("HintsText", hints, "F1: help   Esc: menu   Tab: scores");
            inGameMenu.Hints = hints;

            buildScoreBoard(menus);
        }

        private static Scrollbar volume(string name, GameObject parent, UnityAction<float> onChange, UnityAction<bool> onToggle)
        {
            Layout.Text(name + "Label", parent, name + " volume");
            Scrollbar scrollbar = Layout.Scrollbar(name + "Scrollbar", parent, 1f);
            scrollbar.onValueChanged.AddListener(onChange);
            Toggle toggle = Layout.Toggle(name + "Toggle", parent, true);
            toggle.onValueChanged.AddListener(onToggle);
            return scrollbar;
        }

        private static void buildScoreBoard(GameObject menus)
        {
            ScoreBoard board = Layout.Add<ScoreBoard>("ScoreBoard", menus);
            board.ScoreRowPrefab = (GameObject)Resources.Load(GamePrefabs.ScoreRow);

            // Found by ScoreBoard.Awake, then hidden until Tab.
            GameObject table = panel("ScoreTable", board.gameObject);
            table.AddComponent<HideAtStart>();
            table.AddComponent<HideTAB>();
            GameObject background = panel("ScoreBG", table);
            GameObject header = Layout.Object("ScoreHeader", background, typeof(RectTransform));
            ((RectTransform)header.transform).anchoredPosition = new Vector2(0f, 150f);
            string[] columns = { "Name", "Score", "Kills", "Assists", "Deaths" };
            for (int i = 0; i < columns.Length; ++i)
            {
                Text text = Layout.Text("Header" + columns[i], header, columns[i]);
                text.rectTransform.anchoredPosition = new Vector2(-200f + 100f * i, 0f);
            }
        }

        // The planet: a kinematic body with gravity, its gravity field, atmosphere and radar icon.
        private static void buildPlanet()
        {
            GameObject planet = new GameObject("Planet");
            planet.layer = GameLayers.Planet;
            planet.AddComponent<Rigidbody2D>().isKinematic = true;
            planet.AddComponent<CircleCollider2D>().radius = PlanetRadius;
            GravityAttract gravity = planet.AddComponent<GravityAttract>();
            // Pulls about 37 units/s² at the surface, 9 at the atmosphere's edge, 1.5 at the field's edge.
            gravity.Mass = 5e10;
            gravity.mask = GameLayers.Mask(GameLayers.Ships, GameLayers.Projectiles);
            planet.AddComponent<PlanetObject>().RadarIcon = Layout.Sprite("planetIcon");
            planet.AddComponent<SceneObject>();
            FollowingText label = planet.AddComponent<FollowingText>();
            label.Text = "Planet";

            GameObject surface = Layout.Object("PlanetSurface", planet);
            surface.AddComponent<SpriteRenderer>().sprite = Layout.Sprite("planet");
            surface.AddComponent<AutoRotate>().Speed = 2f;

            // Registers itself with the GravityRegistry of the ships that enter it.
            GameObject field = Layout.Object("GravityField", planet);
            field.layer = GameLayers.IgnoreRaycast;
            trigger(field, GravityRadius);
            GamePrefabs.AddScript(field, "GravityRegistryTrigger").GetComponent<PointEffector2D>().forceMagnitude = -20f;

            GameObject atmosphere = Layout.Object("Atmosphere", planet);
            atmosphere.layer = GameLayers.IgnoreRaycast;
            trigger(atmosphere, AtmosphereRadius);
            AtmosphereDrag drag = atmosphere.AddComponent<AtmosphereDrag>();
            drag.OutAtmosphereDrag = 0f;
            drag.InAtmosphereDrag = 0.5f;
            drag.minRadius = PlanetRadius;
            atmosphere.AddComponent<AtmosphereTriggers>();
            atmosphere.AddComponent<SpriteRenderer>().sprite = Layout.Sprite("atmosphere");
        }

        private static void trigger(GameObject gameObject, float radius)
        {
            CircleCollider2D collider = gameObject.AddComponent<CircleCollider2D>();
            collider.isTrigger = true;
            collider.radius = radius;
        }

        // Turns toward the mouse while Mlook is held, without the network (no collider: nothing pulls it).
        private static void buildSatellite()
        {
            GameObject satellite = new GameObject("Satellite");
            satellite.transform.position = new Vector3(60f, SpawnDistance + 40f, 0f);
            Rigidbody2D body = satellite.AddComponent<Rigidbody2D>();
            body.angularDrag = 1f;
            StandalonePhysicsTurnToMouse turn = satellite.AddComponent<StandalonePhysicsTurnToMouse>();
            turn.TopView = false;
            turn.RotationTorque = 10f;
            turn.MaxAngularVelocity = 50f;
            satellite.AddComponent<SpriteRenderer>().sprite = Layout.Sprite("satellite");
        }

        // Level 2: the server panel under "UI", shown at the start and toggled by Escape.
        private static void buildServerMenu(GameObject ui)
        {
            ServerMenu serverMenu = Layout.Add<ServerMenu>("ServerMenu", null);
            GameObject serverPanel = panel("ServerMenuPanel", ui);
            Layout.Text("ServerMenuTitle", serverPanel, "Server");
            InputField address = Layout.Input("ServerAddressInputField", serverPanel);
            address.text = serverMenu.ServerAddress;
            // The field sets ServerMenu.ServerAddress, as a persistent listener bound to the property would.
            address.onValueChanged.AddListener((UnityAction<string>)Delegate.CreateDelegate(
                typeof(UnityAction<string>), serverMenu, typeof(ServerMenu).GetProperty("ServerAddress").GetSetMethod()));
            Layout.Button("HostServerButton", serverPanel, serverMenu.OnHostServerButtonClick);
            Layout.Button("JoinServerButton", serverPanel, serverMenu.OnJoinServerButtonClick);
            Layout.Button("FindFirstButton", serverPanel, serverMenu.OnFindFirstButtonClick);
        }
    }
}
