// The prefabs of the game level, as a Unity project keeps them under Resources/Prefabs: the ship,
// the projectiles, the effects, the HUD pieces, the chat panel and the score row.
using System;
using BraroTor;
using BraroTor.Networking;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The layers of the game level (a Unity project names them in its tag manager).
    internal static class GameLayers
    {
        public const int Default = 0;
        public const int IgnoreRaycast = 2;
        public const int Ships = 8;
        public const int Projectiles = 9;
        public const int Planet = 10;

        public static int Mask(params int[] layers)
        {
            int mask = 0;
            foreach (int layer in layers)
            {
                mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class GamePrefabs
    {
        public const string Ship = "Prefabs/Ships/ShipAiOrbital";
        public const string Slug = "Prefabs/Projectiles/Slug";
        public const string LightRocket = "Prefabs/Projectiles/Light Rocket";
        public const string Explosion = "Prefabs/Effects/Explosion";
        public const string ProjectileImpact = "Prefabs/Effects/ProjectileImpact";
        public const string RadarIndicator = "Prefabs/Hud/RadarIndicator";
        public const string EntityIndicator = "Prefabs/Hud/EntityIndicator";
        public const string LofIndicator = "Prefabs/Hud/LofIndicator";
        public const string VelocityText = "Prefabs/Hud/VelocityText";
        public const string HudResourceBar = "Prefabs/Hud/HudResourceBar";
        public const string HullBar = "Prefabs/Hud/HullBar";
        public const string ChatPanel = "Prefabs/ChatPanel";
        // Not loaded by the scripts: the level assigns it to ScoreBoard.ScoreRowPrefab.
        public const string ScoreRow = "Prefabs/Hud/ScoreRow";

        public static void Register()
        {
            Engine.RegisterPrefab(Ship, buildShip);
            Engine.RegisterPrefab(Slug, buildSlug);
            Engine.RegisterPrefab(LightRocket, buildLightRocket);
            Engine.RegisterPrefab(Explosion, () => buildEffect("Explosion", 1.5f, "explosion"));
            Engine.RegisterPrefab(ProjectileImpact, () => buildEffect("ProjectileImpact", 0.5f, null));
            Engine.RegisterPrefab(RadarIndicator, buildRadarIndicator);
            Engine.RegisterPrefab(EntityIndicator, buildEntityIndicator);
            Engine.RegisterPrefab(LofIndicator, buildLofIndicator);
            Engine.RegisterPrefab(VelocityText, buildVelocityText);
            Engine.RegisterPrefab(HudResourceBar, buildHudResourceBar);
            Engine.RegisterPrefab(HullBar, buildHullBar);
            Engine.RegisterPrefab(ChatPanel, buildChatPanel);
            Engine.RegisterPrefab(ScoreRow, buildScoreRow);
        }

        // A blank placeholder for a missing sound.
        internal static AudioClip Clip(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }

        // Scripts that the game keeps internal are added by their type name.
        internal static Component AddScript(GameObject gameObject, string typeName)
        {
            return gameObject.AddComponent(typeof(Bootloader).Assembly.GetType(typeName, true));
        }

        private static SpriteRenderer sprite(string name, GameObject parent, string art, string tag)
        {
            SpriteRenderer renderer = Build.Add<SpriteRenderer>(name, parent);
            renderer.sprite = Build.Sprite(art);
            if (tag != null)
            {
                renderer.gameObject.tag = tag;
            }
            return renderer;
        }

        private static ParticleSystem particles(string name, GameObject parent, Vector3 localPosition)
        {
            ParticleSystem system = Build.Add<ParticleSystem>(name, parent);
            system.transform.localPosition = localPosition;
            return system;
        }

        // The player's ship: the networked PlayerObject with its hull, controls, physics and art.
        private static GameObject buildShip()
        {
            GameObject ship = new GameObject("ShipAiOrbital");
            ship.layer = GameLayers.Ships;

            Rigidbody2D body = ship.AddComponent<Rigidbody2D>();
            body.mass = 1f;
            body.angularDrag = 1f;

            // Each required component before the script that requires it. The controls come before
            // the PlayerObject: on the server they copy the body's pose into the entity in Update,
            // from which PlayerObject's Update then sets the transform.
            ship.AddComponent<Destructible>().HullStrength = 100;
            SpaceFighterControls controls = ship.AddComponent<SpaceFighterControls>();
            controls.MaxVelocity = 400f;
            controls.Acceleration = 5000f;
            controls.Deceleration = 2500f;
            controls.Rotation = 30f;

            // PhysicsRotateTowards requires a GameEntityController, which the controls are.
            PhysicsRotateTowards turn = ship.AddComponent<PhysicsRotateTowards>();
            // The ship thrusts along its up axis.
            turn.TopView = true;
            turn.RotationTorque = 10f;
            turn.MaxAngularVelocity = 50f;

            ship.AddComponent<PlayerObject>();

            // The planets' gravity fields register with it; the camera rolls by it.
            AddScript(ship, "GravityRegistry");

            PlayClipOnStart launch = ship.AddComponent<PlayClipOnStart>();
            launch.AudioClips = new[] { Clip("shipLaunch", 1f) };
            PlayClipOnDestroyed wreck = ship.AddComponent<PlayClipOnDestroyed>();
            wreck.AudioClips = new[] { Clip("shipExplosion", 2f) };

            // The solid hull: tagged "Player" under the root that holds the GravityRegistry.
            GameObject hull = Build.Object("Hull", ship);
            hull.layer = GameLayers.Ships;
            hull.tag = "Player";
            hull.AddComponent<CircleCollider2D>().radius = 8f;

            sprite("ShipSprite", ship, "ship", "PlayerColor");
            sprite("ShipStripes", ship, "shipStripes", "PlayerColor");
            sprite("Cockpit", ship, "shipCockpit", null);

            // The engine trail takes the player's colour.
            particles("EngineTrail", ship, new Vector3(0f, -8f, 0f));

            // The weapons are direct children of the ship, since WeaponController.Start reads the
            // PlayerObject of its parent; each sits at its muzzle, outside the hull, turned so that
            // its right axis, along which the projectile flies, is the ship's up axis. The two muzzles
            // sit apart, so that the slugs do not shoot down the ship's own rockets.
            weapon("SlugGun", ship, -5f, AxisCode.Action0, ProjectileType.Slug, "Prefabs/Projectiles/Slug", 200f, 4f);
            weapon("RocketLauncher", ship, 5f, AxisCode.Action1, ProjectileType.Missile, "Prefabs/Projectiles/Light Rocket", 50f, 0.5f);

            return ship;
        }

        private static void weapon(string name, GameObject ship, float x, AxisCode input, ProjectileType type, string prefab, float muzzleVelocity, float rateOfFire)
        {
            ProjectileWeapon weapon = Build.Add<ProjectileWeapon>(name, ship);
            weapon.transform.localPosition = new Vector3(x, 12f, 0f);
            weapon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            weapon.FireInput = input;
            weapon.Type = type;
            weapon.ProjectilePrefab = (GameObject)Resources.Load(prefab);
            weapon.MuzzleVelocity = muzzleVelocity;
            weapon.RateOfFire = rateOfFire;
        }

        // The projectiles: a trigger body that damages what it meets and expires after its lifetime.
        private static GameObject projectile(string name, float mass, float radius, int damage, DamageInfo.DType type, float lifetime, string fireClip)
        {
            GameObject root = new GameObject(name);
            root.layer = GameLayers.Projectiles;
            root.AddComponent<Rigidbody2D>().mass = mass;
            CircleCollider2D collider = root.AddComponent<CircleCollider2D>();
            collider.isTrigger = true;
            collider.radius = radius;
            DamageSender sender = root.AddComponent<DamageSender>();
            sender.DamageValue = damage;
            sender.DamageType = type;
            root.AddComponent<LifeExistance>().Lifetime = lifetime;
            root.AddComponent<PlayClipOnStart>().AudioClips = new[] { Clip(fireClip, 0.5f) };
            return root;
        }

        private static GameObject buildSlug()
        {
            GameObject slug = projectile("Slug", 0.1f, 1.5f, 10, DamageInfo.DType.Kinetic, 2f, "slugFire");
            slug.AddComponent<SlugObject>();
            sprite("SlugSprite", slug, "slug", null);
            return slug;
        }

        private static GameObject buildLightRocket()
        {
            GameObject rocket = projectile("Light Rocket", 1f, 2f, 30, DamageInfo.DType.Impact, 6f, "rocketLaunch");
            // A rocket can be shot down.
            rocket.AddComponent<Destructible>().HullStrength = 10;
            MissileObject missile = rocket.AddComponent<MissileObject>();
            missile.FuelTime = 3f;
            missile.Acceleration = 5000f;
            missile.Radius = 30f;
            missile.Magnitude = 1f;
            sprite("RocketSprite", rocket, "lightRocket", null);
            missile.EngineGlow = particles("EngineGlow", rocket, new Vector3(-2f, 0f, 0f));
            missile.EngineTrail = particles("EngineTrail", rocket, new Vector3(-3f, 0f, 0f));
            return rocket;
        }

        // An effect plays its particles once; SpecialEffects installs the watcher that ends it.
        private static GameObject buildEffect(string name, float duration, string clip)
        {
            GameObject effect = new GameObject(name);
            ParticleSystem system = effect.AddComponent<ParticleSystem>();
            system.loop = false;
            system.duration = duration;
            effect.AddComponent<LifeExistance>().Lifetime = duration + 0.5f;
            if (clip != null)
            {
                effect.AddComponent<PlayClipOnStart>().AudioClips = new[] { Clip(clip, 2f) };
            }
            return effect;
        }

        private static Image image(string name, GameObject parent, string art)
        {
            Image image = Build.Add<Image>(name, parent);
            if (art != null)
            {
                image.sprite = Build.Sprite(art);
            }
            return image;
        }

        private static GameObject buildRadarIndicator()
        {
            GameObject root = new GameObject("RadarIndicator");
            RadarIndicator indicator = root.AddComponent<RadarIndicator>();
            indicator.IndicatorSprite = Build.Sprite("shipIndicator");
            indicator.RadarSprite = Build.Sprite("radarBlip");
            image("RadarIndicatorImage", root, null);
            return root;
        }

        private static GameObject buildEntityIndicator()
        {
            GameObject root = new GameObject("EntityIndicator");
            root.AddComponent<EntityIndicator>().IndicatorSprite = Build.Sprite("entityIndicator");
            image("EntityIndicatorImage", root, null);
            return root;
        }

        private static GameObject buildLofIndicator()
        {
            GameObject root = new GameObject("LofIndicator");
            LineOfFireIndicator indicator = root.AddComponent<LineOfFireIndicator>();
            indicator.IndicatorSprite = Build.Sprite("lineOfFire");
            indicator.RelativePosition = true;
            AdjustRotation rotation = root.AddComponent<AdjustRotation>();
            rotation.Mode = AdjustRotation.RotationMode.Point;
            rotation.TopView = true;
            // The indicator is the local player's, on the host and on a client alike.
            rotation.AllowOnClient = true;
            image("LofIndicatorImage", root, null);
            return root;
        }

        private static GameObject buildVelocityText()
        {
            Text text = Build.Text("VelocityText", null, "Velocity: 0");
            text.rectTransform.anchoredPosition = new Vector2(-540f, -320f);
            return text.gameObject;
        }

        private static GameObject buildHudResourceBar()
        {
            GameObject bar = new GameObject("HudResourceBar");
            AddScript(bar, "HudResourceBar");
            ((RectTransform)bar.transform).sizeDelta = new Vector2(200f, 20f);
            bar.AddComponent<Image>().sprite = Build.Sprite("hudBar");
            return bar;
        }

        private static GameObject buildHullBar()
        {
            GameObject bar = new GameObject("HullBar");
            ResourceBar resourceBar = bar.AddComponent<ResourceBar>();
            resourceBar.OffsetY = 12f;
            ((RectTransform)bar.transform).sizeDelta = new Vector2(40f, 4f);
            image("Background", bar, "hullBarBackground");
            Image foreground = image("Foreground", bar, "hullBarForeground");
            // Shrinks toward its left end.
            foreground.rectTransform.pivot = new Vector2(0f, 0.5f);
            return bar;
        }

        // The chat's view: Chat finds these children by name once it has put the panel in "UI Hud".
        private static GameObject buildChatPanel()
        {
            GameObject panel = new GameObject("ChatPanel");
            panel.AddComponent<Image>();
            ((RectTransform)panel.transform).anchoredPosition = new Vector2(-440f, -200f);
            GameObject view = Build.Object("ScrollView", panel, typeof(Image));
            Text field = Build.Text("TextField", view, "");
            field.rectTransform.sizeDelta = new Vector2(380f, 200f);
            Build.Scrollbar("Scrollbar", view, 0f);
            InputField input = Build.Input("ChatInputField", panel);
            ((RectTransform)input.transform).anchoredPosition = new Vector2(0f, -110f);
            return panel;
        }

        // One row of the score board; ScoreRow finds its texts by these names.
        private static GameObject buildScoreRow()
        {
            GameObject row = new GameObject("ScoreRow");
            row.AddComponent<RectTransform>().sizeDelta = new Vector2(500f, 30f);
            row.AddComponent<ScoreRow>();
            string[] columns = { "Name", "Score", "Kills", "Assists", "Deaths" };
            for (int i = 0; i < columns.Length; ++i)
            {
                Text text = Build.Text(columns[i], row, "");
                text.rectTransform.anchoredPosition = new Vector2(-200f + 100f * i, 0f);
            }
            return row;
        }
    }
}
