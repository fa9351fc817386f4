/*
 * Builds and tears down the local player's HUD. On Start, and whenever PlayerSync reports a
 * player, it spawns a line-of-fire indicator and a velocity readout and records both for removal.
 * It also gives the player a hull bar in the status panel and tints the health ball. A null player
 * clears the recorded elements, and Update refreshes the velocity text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BraroTor.Networking;

public class LocalPlayerHud : MonoBehaviour
{
	List<RectTransform> m_localUiElements;
	PlayerObject m_myPlayer;
	static GameObject m_container;
	
	private Text m_velocityText;

	// Use this for initialization
	void Start ()
	{
		PlayerSync.OnPlayerSyncEvent += OnPlayerSync;
		m_localUiElements = new List<RectTransform>();
		m_myPlayer = PlayerSync.MyPlayer;
		if (m_myPlayer != null) {
			initializeHud();
		}
    }
    
	void Update ()
	{
		if (m_velocityText != null && m_myPlayer != null) {
			// The magnitude is cut to a whole number, so (3, 4) reads "Velocity: 5".
			m_velocityText.text = "Velocity: " + (int)(m_myPlayer.Entity.Velocity.magnitude);
		}
	}

	public void OnPlayerSync (PlayerObject player)
	{
		Debug.Log ("Hud PlayerSync");
		m_myPlayer = player;
		if (m_myPlayer != null) {
			initializeHud ();
		} else {
			Debug.Log ("ClearUIElements");
			clearUiElements ();
		}
	}
	
	private void initializeHud ()
	{
		//instantiate line of fire indicator
		m_localUiElements.Add (LineOfFireIndicator.SpawnLineOfFireIndicator (m_myPlayer.gameObject).gameObject.transform as RectTransform);
		
		//instatiate velocity text
		m_velocityText = AddVelocityText (m_myPlayer.gameObject).GetComponent<Text> ();
		m_localUiElements.Add (m_velocityText.rectTransform);
		
		// The previous hull bar object is destroyed first, so the player keeps only the
		// status-panel bar.
		if (m_myPlayer.HullBar != null) {
			GameObject.Destroy ((m_myPlayer.HullBar as MonoBehaviour).gameObject);
		}
		
		m_myPlayer.HullBar = HudResourceBar.SpawnHudResourceBar ();
		
		Image hpBallRenderer = GameObject.Find ("HealthBarBallImage").GetComponent<Image> ();
		hpBallRenderer.color = m_myPlayer.Entity.EntityColor;
	}

	private void clearUiElements ()
	{
		if (m_localUiElements != null && m_localUiElements.Count > 0) {
			for (int i = 0; i < m_localUiElements.Count; i++) {
				// Entries whose objects are already destroyed are removed in place. i steps back
				// so the entry shifted into slot i is not skipped.
				if (m_localUiElements [i] == null) {
					m_localUiElements.RemoveAt(i);
					i--;
					continue;
				}
				GameObject.Destroy (m_localUiElements [i].gameObject);
			}
		}
		
		m_localUiElements.Clear ();
	}
	
	
	
	private GameObject AddVelocityText (GameObject player)
	{
		GameObject velocityText = (GameObject)GameObject.Instantiate ((GameObject)Resources.Load ("Prefabs/Hud/VelocityText"));
		velocityText.transform.SetParent (Container, false);
		return velocityText;
	}

	/// <summary>
	/// Found by name once, then cached in a static field shared by all instances.
	/// </summary>
	public static RectTransform Container {
		get {
			if (m_container == null) {
				m_container = GameObject.Find ("UI Hud");
			}
			return m_container.transform as RectTransform;
		}
	}

}
