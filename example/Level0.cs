// Level 0, the main menu, as its scene would hold it: the objects that the menu's scripts look up by
// name or reach through their fields, created in the order their Start must run, with the buttons,
// input fields, scrollbars and toggles wired to the scripts' handlers as persistent listeners.
using UnityEngine;
using UnityEngine.UI;
using Layout = Example.Build;

namespace Example
{
    public static class Level0
    {
        public static void Build()
        {
            Layout.Object("UnitySyncObject", null, typeof(UnitySyncObject));
            // Its Awake refreshes the volumes on the main camera's AudioSource.
            Layout.Object("MainMenuBootloader", null, typeof(MainMenuBootloader));

            GameObject camera = Layout.Object("Main Camera", null, typeof(Camera), typeof(AudioSource));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            AudioSource music = camera.GetComponent<AudioSource>();
            music.clip = new AudioClip { name = "MenuMusic", length = 120f };
            music.loop = true;

            // The canvas. MainMenu finds its panels in Awake (so they are active then and hide in
            // their Start), instantiates the colour picker panel under it, and reads
            // "UI/ServerMenuPanel".
            GameObject ui = Layout.Object("UI", null, typeof(RectTransform));
            MainMenu menu = ui.AddComponent<MainMenu>();
            menu.ServerText = (GameObject)Resources.Load(MenuPrefabs.ServerText);

            // First child of UI: TogglePasswordPanel clears the first InputField under UI, which
            // is this panel's field when the panel is shown.
            GameObject passwordPanel = Panel("PasswordPanel", ui);
            Layout.Text("PasswordTitle", passwordPanel, "This game needs a password");
            Layout.Input("PasswordInputField", passwordPanel);
            Layout.Button("PasswordSubmitButton", passwordPanel, menu.OnPasswordSubmit);
            Layout.Button("PasswordCancelButton", passwordPanel, () => menu.TogglePasswordPanel(false));

            Layout.Text("MenuTitle", ui, "PlanetShock");
            Layout.Button("HostGameButton", ui, menu.ToggleHostGamePanel);
            Layout.Button("FindGamesButton", ui, menu.ToggleServerPanel);
            Layout.Button("OptionsButton", ui, menu.ToggleOptionsPanel);
            Button creditsButton = Layout.Button("CreditsButton", ui, menu.ToggleCreditsPanel);
            Layout.Button("FeedbackButton", ui, menu.OnFeedbackButton);
            Layout.Button("QuitButton", ui, menu.OnQuitButtonClick);

            GameObject hostPanel = Panel("HostGamePanel", ui);
            Layout.Text("HostGameTitle", hostPanel, "Host a game");
            Layout.Input("HostNameInputField", hostPanel).onValueChanged.AddListener(menu.OnNameChange);
            Layout.Input("GameNameInputField", hostPanel).onValueChanged.AddListener(menu.OnGameNameChange);
            Layout.Input("HostPasswordInputField", hostPanel).onEndEdit.AddListener(menu.OnPasswordChange);
            Layout.Button("HostButton", hostPanel, menu.OnHostGameButtonClick);
            Layout.Button("HostCloseButton", hostPanel, menu.ToggleHostGamePanel);

            GameObject serverPanel = Panel("ServerMenuPanel", ui);
            Layout.Text("ServerMenuTitle", serverPanel, "Join a game");
            Layout.Input("PlayerNameInputField", serverPanel).onValueChanged.AddListener(menu.OnNameChange);
            InputField address = Layout.Input("IpInputField", serverPanel);
            address.text = menu.ServerAddress;
            address.onEndEdit.AddListener(menu.OnIpChange);
            Layout.Text("SearchingForGamesText", serverPanel, "Searching for games...");
            GameObject serverList = Layout.Object("ServerList", serverPanel, typeof(RectTransform));
            ((RectTransform)serverList.transform).sizeDelta = new Vector2(300, 240);
            Layout.Toggle("ShowPasswordGamesToggle", serverPanel, true).onValueChanged.AddListener(menu.OnShowPasswordProtectedToggle);
            Layout.Button("RefreshButton", serverPanel, menu.UpdateServerList);
            Layout.Button("JoinButton", serverPanel, menu.OnJoinGameButtonClick);
            Layout.Button("JoinFirstButton", serverPanel, menu.OnJoinFirstButtonClick);
            Layout.Button("ServerCloseButton", serverPanel, menu.ToggleServerPanel);

            // SoundSettings before HideAtStart, so that its Start sets the scrollbars from the
            // stored volumes before the panel hides.
            GameObject optionsPanel = Layout.Object("OptionsPanel", ui, typeof(Image), typeof(SoundSettings), typeof(HideAtStart));
            SoundSettings sound = optionsPanel.GetComponent<SoundSettings>();
            Layout.Text("OptionsTitle", optionsPanel, "Options");
            sound.MasterScroll = Layout.Scrollbar("MasterScrollbar", optionsPanel, 1f);
            sound.MasterScroll.onValueChanged.AddListener(sound.OnMasterVolChange);
            sound.MusicScroll = Layout.Scrollbar("MusicScrollbar", optionsPanel, 0.5f);
            sound.MusicScroll.onValueChanged.AddListener(sound.OnMusicVolChange);
            sound.SoundsScroll = Layout.Scrollbar("SoundsScrollbar", optionsPanel, 1f);
            sound.SoundsScroll.onValueChanged.AddListener(sound.OnSoundVolChange);
            Layout.Toggle("MasterToggle", optionsPanel, true).onValueChanged.AddListener(sound.ToggleMaster);
            Layout.Toggle("MusicToggle", optionsPanel, true).onValueChanged.AddListener(sound.ToggleMusic);
            Layout.Toggle("SoundsToggle", optionsPanel, true).onValueChanged.AddListener(sound.ToggleSoundFX);
            Layout.Button("OptionsApplyButton", optionsPanel, menu.OnOptionsApplyButton);

            // The credits, saved inactive: the Credits button shows them, they scroll up from
            // below the screen and hide themselves at their end.
            GameObject credits = Layout.Object("Credits", ui, typeof(RectTransform));
            Text creditsText = Layout.Text("CreditsText", credits, "PlanetShock\nA multiplayer space game\nThanks for playing");
            creditsText.rectTransform.sizeDelta = new Vector2(400, 300);
            ScrollingCredits scrolling = credits.AddComponent<ScrollingCredits>();
            scrolling.CreditsText = creditsText;
            scrolling.OriginalY = -300f;
            scrolling.ScrollSpeed = 100f;
            credits.SetActive(false);
            creditsButton.onClick.AddListener(() => credits.SetActive(true));
        }

        // A panel that MainMenu finds in Awake and that hides in its Start.
        private static GameObject Panel(string name, GameObject parent)
        {
            return Layout.Object(name, parent, typeof(Image), typeof(HideAtStart));
        }
    }
}
