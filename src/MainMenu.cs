/*
 * Drives the main menu: handlers show and hide panels that Awake looks up by name, a game finder
 * fills a server list, and player, game and password values are written to AppValues before scene
 * 1 loads. Hosting stores the names and an optional password. Joining stores the address and
 * either loads at once or, for a password-protected selected game, opens the password panel, whose
 * submit stores the password and loads. The finder starts when the server panel opens and stops
 * when it closes or on hosting or joining. Start relies on Awake having created and named the
 * color picker first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Diagnostics;
using BraroTor.Networking;
using BraroTor;

public class MainMenu : MonoBehaviour
{
    private GameObject m_uiObject;
    private string m_serverAddress = "127.0.0.1";
    private string m_playerName = "Drone";
    private string m_gameName = "PlanetShock";
    private string m_gamePassword = string.Empty;
    private bool m_menuActive = true;

    public GameObject ServerText;
    private GameObject m_serverList;
    private GameObject m_serverPanel;
    private GameObject m_hostPanel;
    private GameObject m_searchText;
    private GameObject m_optionsPanel;
    private GameObject m_passwordPanel;
    private GameObject m_colorPanel;

    /// <summary>
    /// Set by SetGame from the server list or by FindFirst; JoinGame treats null as an unprotected
    /// game and loads without asking for a password.
    /// </summary>
    private NetworkGame m_selectedGame;
    private NetworkGameFinder m_gameFinder;
    /// <summary>
    /// When false, UpdateServerList leaves password-protected games out of the list.
    /// </summary>
    private bool m_showPasswordProtected = true;

    public string PlayerName
    {
        get
        {
            return m_playerName;
        }

        set
        {
            m_playerName = value;
        }
    }

    public string ServerAddress
    {
        get
        {
            return m_serverAddress;
        }

        set
        {
            m_serverAddress = value;
        }
    }

    public string GameName
    {
        get
        {
            return m_gameName;
        }

        set
        {
            m_gameName = value;
        }
    }

    private string Password
    {
        get
        {
            return m_gamePassword;
        }

        set
        {
            m_gamePassword = value;
        }
    }

    private bool ShowPasswordGames
    {
        get
        {
            return m_showPasswordProtected;
        }

        set
        {
            m_showPasswordProtected = value;
        }
    }

    void Start()
    {
        m_uiObject = GameObject.Find("UI/ServerMenuPanel");
        m_gameFinder = new NetworkGameFinder();

        // Integer Random.Range excludes its upper bound, so a suffix from 100 to 998 is appended,
        // e.g. "Drone" becomes "Drone437".
        PlayerName += Random.Range(100, 999);
        // Finds the picker instance that Awake created and renamed; Awake runs before Start, so it
        // already exists here.
        m_colorPanel = GameObject.Find("ColorPickerPanel");
    }

    void Awake()
    {
        m_serverList = GameObject.Find("ServerList");
        m_serverPanel = GameObject.Find("ServerMenuPanel");
        m_hostPanel = GameObject.Find("HostGamePanel");
        m_searchText = GameObject.Find("SearchingForGamesText");
        m_optionsPanel = GameObject.Find("OptionsPanel");
        m_passwordPanel = GameObject.Find("PasswordPanel");


        // instantiate and fix color picker
        GameObject colorPickerPanel = (GameObject)Instantiate(Resources.Load("Prefabs/Menus/ColorPickerPanel"));
        // Renamed because Instantiate appends "(Clone)"; the lookups by the name ColorPickerPanel
        // in Start and ToggleColorPanel depend on this exact name.
        colorPickerPanel.name = "ColorPickerPanel";
        GameObject mainUi = GameObject.Find("UI");
        // Passing false keeps the prefab's local layout under the UI parent instead of preserving
        // its world position.
        colorPickerPanel.transform.SetParent(mainUi.transform, false);

        foreach (Button btn in colorPickerPanel.GetComponentsInChildren<Button>())
        {
            Image img = GameObject.Find("ColorIndicatorImage").GetComponent<Image>();

            // Only the button named ApplyButton gets a listener; the lambda captures the indicator
            // image so its color is read at the moment of the click.
            if (btn.gameObject.name == "ApplyButton")
                btn.onClick.AddListener(() => OnColorApplyButton(img));
        }
    }

    void Update() 
    {
    }

    public void OnQuitButtonClick()
    {
        UnityEngine.Debug.Log("Quit clicked");
        Quit();
    }

    public void Quit()
    { 
        Application.Quit();
    }

    public void OnHostGameButtonClick()
    {
        UnityEngine.Debug.Log("Passing to HostGame: " + ServerAddress + ", " + PlayerName + " and " + GameName);
        // A null or empty password hosts an open game; otherwise the password goes to the
        // three-argument overload and is stored.
        if (IsPassWordSet())
        {
            HostGame(PlayerName, GameName, Password);
        }
        else
        {
            HostGame(PlayerName, GameName);
        }
    }

    public void OnJoinGameButtonClick()
    {
        UnityEngine.Debug.Log("Passing to JoinGame: " + ServerAddress + " and " + PlayerName);
        JoinGame(ServerAddress, PlayerName);
    }

    public void OnJoinFirstButtonClick()
    {
        FindFirst(PlayerName);
    }

    public void HostGame(string playerName, string gameName)
    {
        HostGame(playerName, gameName, null);
    }

    public void HostGame(string playerName, string gameName, string passWord) 
    {  
        // Searching stops before the scene changes.
        m_gameFinder.Stop();
        AppValues.SetValue("PlayerName", playerName);
        AppValues.SetValue("GameName", gameName);
        // With a null password no GamePass value is written by this call.
        if (passWord != null)
        {
            AppValues.SetValue("GamePass", passWord, false);
        }
        // Loads the scene at build index 1 once the values above are stored.
        Application.LoadLevel(1);
    }

    public void JoinGame(string ip, string playerName)
    {
        m_gameFinder.Stop();
        AppValues.SetValue("PlayerName", playerName);
        AppValues.SetValue("Host", ip, false);
        // For a protected game the scene is not loaded here; loading waits for OnPasswordSubmit.
        if(m_selectedGame == null || !m_selectedGame.IsGamePasswordProtected)
        {
            Application.LoadLevel(1);
        }
        else
        {
            TogglePasswordPanel(true);
        }
    }

    public void FindFirst(string playername)
    {
        // Until a game is found there is none to join.
        NetworkGame[] games = m_gameFinder.FoundGames;
        if (games.Length == 0)
        {
            return;
        }
        // Takes the first entry, so the finder's order decides which game is joined;
        // m_selectedGame is set first so JoinGame can check for a password.
        m_selectedGame = games[0];
        ServerAddress = m_selectedGame.GameAddress;
        JoinGame(ServerAddress, PlayerName);
    }

    public void OnIpChange(string value)
    {
        ServerAddress = value;
    }

    public void OnNameChange(string value)
    {
        PlayerName = value;
    }

    public void OnGameNameChange(string value)
    {
        GameName = value;
    }

    public void OnFeedbackButton()
    {
        // Shell execution hands the address to the operating system, which opens it with its
        // default handler.
        Process.Start(new ProcessStartInfo("https://feedback.example/form") { UseShellExecute = true });
    }

    public void OnPasswordChange(string value)
    {
        // Empty input clears the password.
        if (value != null)
        {
            // Only a null value is ignored; any string, including an empty one, replaces the
            // stored password.
            Password = value;
            UnityEngine.Debug.Log("Password set");
        }
    }

    public void OnShowPasswordProtectedToggle(bool value)
    {
        ShowPasswordGames = value;
    }

    public void SetGame(NetworkGame game)
    {
        m_selectedGame = game;
    }

    public bool IsPassWordSet()
    {
        // Both null and empty count as no password.
        if (Password == null || Password == string.Empty)
        {
            return false;
        }
        return true;
    }

    public void OnPasswordSubmit()
    {
        // The password is read from the first InputField under the password panel.
        string pw = m_passwordPanel.GetComponentInChildren<InputField>().text;
        AppValues.SetValue("GamePass", pw, false);
        Application.LoadLevel(1);
    }

    public void UpdateServerList()
    {
        if(m_serverList != null)
        {
            // Passing true also collects inactive buttons, so hidden rows from an earlier listing
            // are destroyed too.
            Button[] buttons = m_serverList.GetComponentsInChildren<Button>(true);
            foreach(Button button in buttons)
            {
                Destroy(button.gameObject);
            }

            if(m_gameFinder.FoundGames.Length > 0)
            {
                int deleted = 0;

                NetworkGame[] games = m_gameFinder.FoundGames;
                m_searchText.SetActive(false);
                for(int i = 0;i < games.Length;++i)
                {
                    if(ShowPasswordGames == false && games[i].IsGamePasswordProtected)
                    {
                        // Counts skipped games so the rows after them close the gap.
                        deleted++;
                        continue;
                    }
                    UnityEngine.Debug.Log("Creating new ServerText for IP: " + games[i].GameAddress);
                    GameObject t = Instantiate(ServerText);

                    Text textName = t.GetComponent<Text>();

                    RectTransform parentSize = m_serverList.GetComponent<RectTransform>();
                    RectTransform childSize = t.GetComponent<RectTransform>(); 

                    t.transform.SetParent(m_serverList.transform, false);
                    float x = textName.rectTransform.anchoredPosition.x;
                    float y = textName.rectTransform.anchoredPosition.y;
                    // Each shown row moves 20 units further down; with games 0 and 2 shown and
                    // game 1 skipped, game 2 sits at offset (2 - 1) * 20 = 20.
                    textName.rectTransform.anchoredPosition = new Vector2(x, y - (i - deleted) * 20);
                    textName.text = games[i].GameName;

                    // GetComponentsInChildren lists the object's own Text first, so index 1 is the
                    // second Text, which gets the player count.
                    t.GetComponentsInChildren<Text>()[1].text = games[i].GamePlayerCount + " Player(s)";
                    t.GetComponent<ServerGame>().Game = games[i];

                    if (!games[i].IsGamePasswordProtected)
                    {
                        // The first Image in the row is hidden for open games, so it only shows on
                        // protected ones.
                        t.GetComponentInChildren<Image>().gameObject.SetActive(false);
                    }
                    
                    // From i = 12 on, the list grows by one row height per game, e.g. 15 games add
                    // three rows; i also counts skipped games.
                    if(i >= 12)
                    {
                        parentSize.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parentSize.rect.height + childSize.rect.height);
                    }
                }
            }
            else
            {
                UnityEngine.Debug.Log("No games found");
            }


        }
        else
        {
            UnityEngine.Debug.Log("ERROR: ServerListPanel not found!");
        }
    }

    public void ToggleServerPanel(bool value)
    {
        if(value)
        {
            m_gameFinder.Start();
            UnityEngine.Debug.Log("Started GameFinder");
            m_searchText.SetActive(true);
            Button[] buttons = m_serverList.GetComponentsInChildren<Button>(true);
            foreach (Button button in buttons)
            {
                Destroy(button.gameObject);
            }
        }
        else
        {
            m_gameFinder.Stop();
            UnityEngine.Debug.Log("Stopped GameFinder");
            m_searchText.SetActive(false);
        }
        // The panel is flipped whatever value is, so the caller's value must match the panel's
        // current state for the finder and the panel to stay in step.
        m_serverPanel.SetActive(!m_serverPanel.activeSelf);
        if (m_serverPanel.activeSelf)
        {
            m_hostPanel.SetActive(false);
            // Opening the server list also opens the color picker.
            ToggleColorPanel(true);

        }
    }

    public void ToggleServerPanel()
    {
        // The finder's running state decides whether this opens or closes the panel.
        ToggleServerPanel(!m_gameFinder.IsRunning);
        if (m_serverPanel.activeSelf)
        {
            // Prefills the name field from AppValues, which may hold a name from an earlier host
            // or join.
            GameObject.Find("PlayerNameInputField").GetComponent<InputField>().text = AppValues.GetValue("PlayerName");
        }
    }

    /// <summary>
    /// Mainly for server list - don't allow any more elements to be selected, if password panel is
    /// visible
    /// </summary>
    public void TogglePasswordPanel(bool value)
    {
        m_passwordPanel.SetActive(value);
        // Clears the first InputField found under this menu object.
        GetComponentInChildren<InputField>().text = string.Empty;
        // Server list buttons are disabled while the password panel shows and enabled again when
        // it hides.
        foreach (Button button in m_serverList.GetComponentsInChildren<Button>())
            button.interactable = !value;
    }

    public void ToggleHostGamePanel()
    {
        m_hostPanel.SetActive(!m_hostPanel.activeSelf);
        if(m_serverPanel.activeSelf)
        {
            // Closes the server panel and stops the finder, so both panels are never open
            // together.
            ToggleServerPanel(false);
        }

        if(m_hostPanel.activeSelf)
        {
            //host name
            GameObject.Find("HostNameInputField").GetComponent<InputField>().text = AppValues.GetValue("PlayerName");
            //game name
            GameObject.Find("GameNameInputField").GetComponent<InputField>().text = AppValues.GetValue("GameName");
            ToggleColorPanel(true);
        }
    }

    public void ToggleColorPanel(bool value)
    {
        // Looked up again if Start found nothing, e.g. when the picker was inactive at that time.
        if (m_colorPanel == null)
        {
            m_colorPanel = GameObject.Find("ColorPickerPanel");
        }

        if (m_colorPanel != null)
        {
            m_colorPanel.SetActive(true);
        }
    }

    public void ToggleCreditsPanel()
    {

        // Closes each of the other panels that is open; nothing else is shown here.
        if (m_serverPanel.activeSelf)
        {
            ToggleServerPanel(false);
        }

        if (m_hostPanel.activeSelf)
        {
            m_hostPanel.SetActive(false);
        }

        if (m_optionsPanel.activeSelf)
        {
            m_optionsPanel.SetActive(false);
        }
    }

    public void ToggleOptionsPanel()
    {
        m_optionsPanel.SetActive(!m_optionsPanel.activeSelf);
    }

    public void OnOptionsApplyButton()
    {
        // Options are saved before the panel closes.
        AudioManager.SaveOptions();
        ToggleOptionsPanel();
    }

    public void OnColorApplyButton(Image img)
    {
        // Stores the indicator's color as an RGB hex string under PlayerColor, then hides the
        // picker.
        AppValues.SetValue("PlayerColor", img.color.ToHexStringRGB());
        m_colorPanel.SetActive(false);
    }
}
