/*
 * Drives the server menu panel. Escape toggles it, and the buttons host a game, join the typed
 * address or join the first discovered game. Each button closes the menu and stops the
 * NetworkGameFinder, which starts in Start and runs while the menu is in use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerMenu : MonoBehaviour {
	GameObject m_uiObject;
	string m_serverAddress= "127.0.0.1";
	NetworkGameFinder m_gameFinder;

	bool m_menuActive= true;
	
	public string ServerAddress {
		get {
			return m_serverAddress;
		}
		set {
			m_serverAddress= value;
		}
	}
	
	void Start () {
    // The panel is found by path, so it must exist under UI when this starts.
    m_uiObject= GameObject.Find("UI/ServerMenuPanel");
		m_gameFinder= new NetworkGameFinder();
		m_gameFinder.Start();
  }
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			ToggleServerMenu();
		}
	}
	
	public void ToggleServerMenu() {
		// m_menuActive starts as true, so the first Escape hides the panel.
		ToggleServerMenu(!m_menuActive);
	}
	
	public void ToggleServerMenu (bool state) {
		m_menuActive= state;
		m_uiObject.SetActive(m_menuActive);
	}
	
	public void OnServerAddressValueChange (Text value) {
		UnityEngine.Debug.Log(value.text);
		ServerAddress = value.text;
	}

	public void OnJoinServerButtonClick () {
		NetworkGameObject.InitAllClient(ServerAddress);
		ToggleServerMenu(false);
		m_gameFinder.Stop();
	}
	
	public void OnHostServerButtonClick () {
		NetworkGameObject.InitAllServer();
		ToggleServerMenu(false);
    m_gameFinder.Stop();
	}

	public void OnFindFirstButtonClick () {
		// Until a game is found there is none to join.
		NetworkGame[] games = m_gameFinder.FoundGames;
		// With no game found yet, nothing happens and the finder keeps running.
		if (games.Length == 0) {
			return;
		}
		NetworkGameObject.InitAllClient(games[0].GameAddress);
		ToggleServerMenu(false);
		m_gameFinder.Stop();
	}
}
