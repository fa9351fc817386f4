/*
 * Runs the in-game chat box on top of TextArea. Pressing Submit opens and focuses the input field
 * and blocks LocalInput, and ending the edit posts the text and closes the field again. The log
 * hides itself once ChatAutoHideDelay seconds pass with no activity. The most recently started
 * instance becomes the static singleton that SendMessage and SystemMessage use. Submitted lines go
 * to OnSubmitTextEvent subscribers, but the visible log is appended to only when
 * NetworkObject.IsServer holds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Diagnostics;
using BraroTor.Networking;

public class Chat : TextArea {
	public delegate void SubmitTextAction (Chat chat, string submitText) ;
	static Chat m_singleton= null;
	float m_areaSize;
	bool m_isFocused;
	public float ChatAutoHideDelay= 3;
	public event SubmitTextAction OnSubmitTextEvent;
	Stopwatch m_clock;
	GameObject m_chatBG;
	/// <summary>
	/// SubmitText sets this, and it clears only once the Submit axis returns to 0. This stops the
	/// same held key press that ended an edit from reopening the input in Update.
	/// </summary>
	bool m_submitted= false;
	
	public string ChatText {
		get {
			return TextField.text;
		}
		set {
			TextField.text= value;
			// Every write, including the one in Clean, shows the log and restarts the auto-hide
			// timer.
			ShowChat();
		}
	}
	
	public static Chat GetInstance () {
		return m_singleton;
	}
	
	public void Clean () {
		OnSubmitTextEvent= null;
		ChatText = string.Empty;
	}
	
	protected override void Start () {
		// The panel is built under "UI Hud" and its parts are then found by name, so the prefab
		// must contain ChatInputField, TextField, Scrollbar and ScrollView objects.
		GameObject chatPanel= GameObject.Instantiate(Resources.Load("Prefabs/ChatPanel")) as GameObject;
		chatPanel.transform.SetParent(GameObject.Find("UI Hud").transform);
		
		TextInput= GameObject.Find("ChatInputField").GetComponent<InputField>();
		TextField= GameObject.Find("TextField").GetComponent<Text>();
		
		ScrollBar= GameObject.Find("Scrollbar").GetComponent<Scrollbar>();
		m_chatBG= GameObject.Find("ScrollView");
		
		TextInput.onEndEdit.AddListener(TextSubmitListener);
		
		if (m_singleton != null) {
			UnityEngine.Debug.Log("extra chat appeared!");
		}
		
		m_singleton= this;
		m_isFocused= false;
		
		EventSystem.current.SetSelectedGameObject(null);
		
		// The input starts closed, and only Update opens it.
		TextInput.interactable= false;
		
		m_clock= new Stopwatch();
		m_clock.Start();
		
		base.Start();
	}
	
	void TextSubmitListener (string text) {
		SubmitText();
	}
	
	protected override void Update () {
		// The input opens only on a fresh press: it must be closed, the axis must read exactly 1,
		// and the key must not still be held from the last submission.
		if (!TextInputIsActive && Input.GetAxis("Submit")==1 && !m_submitted) {
			//enable input only if its closed and focus it
			TextInput.interactable= true;
			LocalInput.IgnoreInput= true;
			TextInput.Select();
			m_isFocused= true;
			ShowChat();
		} else {
			if (Input.GetAxis("Submit")==0) {
				m_submitted= false;
			}
		}
		
		base.Update();
	}
	
	protected override void LateUpdate () {
		base.LateUpdate();
		
		if (!m_isFocused) {
			// The log hides only when nobody is typing and the timer, which every ShowChat
			// restarts, passes the delay. With the default of 3, the log vanishes just over 3
			// seconds after the last message.
			if (m_clock.Elapsed.TotalSeconds > ChatAutoHideDelay && !TextInputIsActive ) {
				UnityEngine.Debug.Log("ChatAutoHideDelay exceeded");
				HideChat();
			}
		}
	}

	public bool TextInputIsActive {
		get {
			return TextInput.interactable;
		}
	}
	
	public void ShowChat() {
		m_chatBG.SetActive(true);
		TextField.enabled= true;
		
		m_clock.Reset();
		m_clock.Start();
	}
	
	public void HideChat() {
		m_chatBG.SetActive(false);
		TextField.enabled= false;
		
		m_clock.Stop();
		m_clock.Reset();
	}
	
	public void SendChatMessage (GameText msg) {
		ShowChat();
		SendGameMessage(msg);
	}
	
	public void SendChatMessage (string msg) {
		// The leading space matches the prefix that SubmitText adds.
		msg= " "+msg;
		SendChatMessage(new GameText(msg));
	}
	
	public void SubmitText () {
		// Text is sent only if it is not blank, Submit is still held and Update opened the chat.
		// If the edit ends any other way, the field simply closes and keeps its text.
		if (TextInput.text.Trim() != string.Empty && Input.GetAxis("Submit")==1 && m_isFocused) {
			SendChatMessage(new GameText (" "+TextInput.text));
			if (OnSubmitTextEvent!= null) {
				OnSubmitTextEvent(this, " "+TextInput.text);
			}
			TextInput.text= string.Empty;
			EventSystem.current.SetSelectedGameObject(null);
		}
		
		// These steps run at the end of every edit, so the input always closes and LocalInput
		// always gets input back.
		m_isFocused= false;
		m_submitted= true;
		TextInput.interactable= false;
		LocalInput.IgnoreInput= false;
	}

	public override void SendGameMessage(GameText newText) {
	  // On the server, the message goes on a new line prefixed with the local player's name and
	  // passed through GetPlayerMessage; with no player it is posted unchanged. Clients append
	  // nothing here, and their log changes only through ChatText.
	  if (NetworkObject.IsServer) {
      if (PlayerSync.MyPlayer != null) {
        base.SendGameMessage(new GameText ("\n"+PlayerSync.MyPlayer.Player.PlayerName+":"+PlayerSync.MyPlayer.GetPlayerMessage(newText.Message)));
      } else {
			  base.SendGameMessage(newText);
      }
	  }
	}

	
	/// <summary>
	/// This needs a started Chat, because m_singleton is null until Start runs.
	/// </summary>
	public static void SendMessage (GameText msg) {
		m_singleton.SendChatMessage(msg);
	}
	
	public static void SystemMessage (string msg) {
		SendMessage(new SystemText(msg));
	}
}
