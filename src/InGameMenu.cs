using UnityEngine;
using UnityEngine.UI;
using BraroTor;
using BraroTor.Networking;

public class InGameMenu : MonoBehaviour {

	public GameObject Menu;
	public GameObject Help;
	public GameObject ControlsHelp;
	public GameObject Options;
	public GameObject Hints;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ToggleMenu();
			// Options always close on Escape, whether the menu opens or closes.
			Options.SetActive(false);
		}
		if (Menu.activeSelf) {
			// Input is blocked every frame while the menu is open; only ToggleMenu clears it.
			LocalInput.IgnoreInput = true;
		}
		if (Input.GetKeyDown(KeyCode.F1)) {
			ToggleHelp();
		}
	}

	void Awake() {
		// Awake runs before the Bootloader starts the network, so the host is told by the missing
		// "Host" value, as Bootloader tells it.
		if (AppValues.GetValue ("Host") == string.Empty) {
			// Only the host sees the game password, read from app values into the scene's
			// "PasswordText".
			GameObject.Find ("PasswordText").GetComponent<Text> ().text = AppValues.GetValue ("GamePass");
		}
	}

	public void ToggleMenu() {
		Menu.SetActive (!Menu.activeSelf);
		if (!Menu.activeSelf) {
			LocalInput.IgnoreInput = false;
		}
	}

	public void ToggleHelp() {
		Help.SetActive (!Help.activeSelf);
		// Each panel flips on its own, so panels out of step stay out of step.
		ControlsHelp.SetActive (!ControlsHelp.activeSelf);
		Hints.SetActive (!Hints.activeSelf);
		Chat.GetInstance ().ShowChat ();
	}

	public void ToggleOptions() {
		Options.SetActive (!Options.activeSelf);
	}

	public void OnMainMenuClick() {

		GoToMain ();
	}

	public void OnQuitGameClick() {
		Quit ();
	}

	public void GoToMain() {
		NetworkLoop.Stop ();
		Application.LoadLevel (0);
	}

	public void Quit() {
		Application.Quit ();
	}

	public void OnOptionsClick() {
		// Options are saved each time the options button toggles the panel.
		AudioManager.SaveOptions ();
		ToggleOptions ();
	}

}
