// The main menu's prefabs, as a Unity project holds them in its Resources folder: the colour
// picker panel, the server prefab that announces a hosted game, and the server-list row.
using UnityEngine;
using UnityEngine.UI;
using Layout = Example.Build;

namespace Example
{
    public static class MenuPrefabs
    {
        public const string ColorPickerPanel = "Prefabs/Menus/ColorPickerPanel";
        public const string ServerPrefab = "Prefabs/ServerPrefab";
        // The row that MainMenu.ServerText points to; no script loads it by this path, the level
        // assigns it to the field.
        public const string ServerText = "Prefabs/Menus/ServerText";

        public static void Register()
        {
            Engine.RegisterPrefab(ColorPickerPanel, BuildColorPickerPanel);
            Engine.RegisterPrefab(ServerPrefab, BuildServerPrefab);
            Engine.RegisterPrefab(ServerText, BuildServerText);
        }

        // Instantiated by MainMenu.Awake under "UI". MainMenu looks up "ColorIndicatorImage" and
        // wires the button named "ApplyButton" to OnColorApplyButton; the panel is shown by
        // MainMenu.ToggleColorPanel (host or server panel opened) and hidden by the apply.
        private static GameObject BuildColorPickerPanel()
        {
            GameObject panel = Layout.Object("ColorPickerPanel", null, typeof(RectTransform), typeof(HideAtStart), typeof(ExampleColorReceiver));

            Layout.Text("ColorTitle", panel, "Colour");

            Scrollbar hueScroll = Layout.Scrollbar("HueScrollbar", panel, 0f);
            hueScroll.gameObject.AddComponent<Image>();
            ColorHuePicker hue = hueScroll.gameObject.AddComponent<ColorHuePicker>();

            Scrollbar saturationScroll = Layout.Scrollbar("SaturationScrollbar", panel, 1f);
            saturationScroll.gameObject.AddComponent<Image>();
            ColorSaturationPicker saturation = saturationScroll.gameObject.AddComponent<ColorSaturationPicker>();
            Image saturationBackground = Layout.Add<Image>("SaturationBackground", saturationScroll.gameObject);

            Scrollbar brightnessScroll = Layout.Scrollbar("BrightnessScrollbar", panel, 1f);
            brightnessScroll.gameObject.AddComponent<Image>();
            ColorBrightnessPicker brightness = brightnessScroll.gameObject.AddComponent<ColorBrightnessPicker>();

            Image indicatorImage = Layout.Add<Image>("ColorIndicatorImage", panel);
            ColorIndicator indicator = indicatorImage.gameObject.AddComponent<ColorIndicator>();

            // MainMenu.Awake adds the listener (OnColorApplyButton with the indicator's image).
            Layout.Button("ApplyButton", panel, null);

            hue.Indicator = indicator;
            hue.HueScrollBar = hueScroll;
            hue.BrightnessBar = brightness;
            hue.SaturationBar = saturation;

            saturation.Indicator = indicator;
            saturation.SaturationScrollBar = saturationScroll;
            saturation.BrightnessBar = brightness;
            saturation.SaturationBackGround = saturationBackground;

            brightness.Indicator = indicator;
            brightness.BrightnessScrollBar = brightnessScroll;
            brightness.SaturationPicker = saturation;

            indicator.HuePicker = hue;

            hueScroll.onValueChanged.AddListener(hue.OnDrag);
            saturationScroll.onValueChanged.AddListener(saturation.OnDrag);
            brightnessScroll.onValueChanged.AddListener(brightness.OnDrag);
            return panel;
        }

        // Instantiated by NetworkGameObject.InitAllServer when a game is hosted: announces the game
        // on port 1101 and keeps the server's score singleton.
        private static GameObject BuildServerPrefab()
        {
            return Layout.Object("ServerPrefab", null, typeof(NetworkGameBroadcaster), typeof(ServerScore));
        }

        // One row of the server list (MainMenu.UpdateServerList): the game name in the row's own
        // Text, the player count in the second Text, the lock icon as the first Image, and the
        // row's Button selecting its game (ServerGame.SetIP). The Button sits on the row itself,
        // as the list removes rows by their Buttons.
        private static GameObject BuildServerText()
        {
            GameObject row = new GameObject("ServerText");
            Text gameName = row.AddComponent<Text>();
            gameName.text = "Game name";
            ((RectTransform)row.transform).sizeDelta = new Vector2(300, 20);
            ServerGame serverGame = row.AddComponent<ServerGame>();
            Button button = row.AddComponent<Button>();
            button.onClick.AddListener(serverGame.SetIP);

            Layout.Text("PlayerCountText", row, "0 Player(s)");
            Image lockImage = Layout.Add<Image>("LockImage", row);
            lockImage.sprite = Layout.Sprite("lock");
            return row;
        }
    }
}
