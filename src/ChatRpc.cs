/*
 * Carries chat between peers as an RPC service with UID 2 and one method, "settext". The server
 * appends whatever text arrives to its Chat and rebroadcasts the whole log, and clients replace
 * their log with what the server sends. Start finds a Chat on this object, its children or its
 * parent, registers with RpcControl and forwards submitted lines.
 */
using UnityEngine;
using BraroTor.Networking;

public class ChatRpc : MonoBehaviour, IRpcService {
	
	static ChatRpc m_singleton= null;
	public const int CHAT_RPC_UID= 2;
	
	Chat m_chat= null;
	
	Chat findChat () {
		Chat res= gameObject.GetComponent<Chat>();
		if (res== null) {
			res=  gameObject.GetComponentInChildren<Chat>();
		}
		if (res== null) {
			res=  gameObject.GetComponentInParent<Chat>();
		}
		return res;
	}

	void Start () {
		m_chat= findChat();
		if (m_chat== null) {
			UnityEngine.Debug.Log("Could not find chat");
			return;
		}
		
		RpcControl.Register(this);
		m_chat.OnSubmitTextEvent+= OnChatTextSubmit;
		m_singleton= this;
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Runs only on the server: it appends an indented line and broadcasts the full log.
	/// </summary>
	public static void PrintSystem (string text) {
		if (m_singleton!= null && NetworkObject.IsServer) {
			m_singleton.m_chat.ChatText+= "\n "+text;
			m_singleton.SendText(m_singleton.m_chat.ChatText);
		}
	}
	
	public void Clean () {
		m_chat.Clean();
		m_chat= null;
	}
	
	
	/// <summary>
	/// This needs Start to have found a Chat and set the singleton.
	/// </summary>
	public static void CleanSingleton () {
		m_singleton.Clean();
		m_singleton= null;
	}
	
	public int GetUID () {
		return CHAT_RPC_UID;
	}
	
	public void SendSystemText (string text) {
		SendText(new SystemText(text).Message);
	}
	
	public void SendText (string text) {
		RpcPacket packet= new RpcPacket();
		packet.RpcUID= CHAT_RPC_UID;
		packet.Payload.Strings.WriteString("settext");
		packet.Payload.Strings.WriteString(text);
		NetworkLoop.SchedulePacket(packet);
	}
	
	public void OnChatTextSubmit (Chat sender, string text) {
		// The server sends its whole log, which its Chat has already extended locally. A client
		// sends only its new line, prefixed with its name, for the server to append.
		if (NetworkObject.IsServer)
			SendText(sender.ChatText);
		else if (PlayerSync.MyPlayer != null)
			SendText("\n"+BraroTor.AppValues.GetValue("PlayerName")+": "+PlayerSync.MyPlayer.GetPlayerMessage(text));
		else
			SendText("\n"+text);
	}
	
	public void Invoke(string method, BinaryBlob.StringBlob parameters) {
		if (method.ToLower() == "settext") {
			if (NetworkObject.IsServer) {
				m_chat.ChatText+= parameters.GetString(1);
				SendText(m_chat.ChatText);
			} else {
				m_chat.ChatText= parameters.GetString(1);
			}
		}
	}
}
