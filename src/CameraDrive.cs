/*
 * Plays a scripted camera animation when activateKey is pressed. It hides the three UI roots found
 * by name, disables the camera's tracking, gravity-rotation and zoom scripts, enables the
 * Animator, and 0.1 s later plays the state named by CameraDriveState. OnEndCameraDrive returns
 * the Animator to IDLE, disables it and re-enables the scripts. While the Animator is off, Update
 * keeps the UI shown.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CameraDrive : MonoBehaviour
{
	
	public KeyCode activateKey = KeyCode.F10;
	
	public string CameraDriveState;
	
	
	private int m_hudIndex;
   	private Animator m_animator;
	
	private List<GameObject> m_uiObjects;
	
	private List<MonoBehaviour> m_cameraScripts;
	
	public bool UiState {
		get {
			// Only the first entry, the UI Hud, is read as the state of the whole group.
			return m_uiObjects [0].activeSelf;
		}
		set {
			m_uiObjects.ForEach (obj => obj.SetActive (value));
		}
	}
	
	void Awake () {
		m_animator = GetComponent<Animator> ();
		
		m_uiObjects = new List<GameObject> ();
		m_uiObjects.Add (GameObject.Find ("UI Hud"));
		m_hudIndex = 0;
		m_uiObjects.Add (GameObject.Find ("UI Menus"));
		m_uiObjects.Add (GameObject.Find ("UI Max"));
		
		
		m_cameraScripts = new List<MonoBehaviour> ();
		// Get the TrackMouseAndTarget script
		m_cameraScripts.Add(GetComponent<TrackMouseAndTarget> ());
		// Get the RotateToGravity script
		m_cameraScripts.Add(GetComponent<RotateToGravity> ());
		
		m_cameraScripts.Add(GetComponent<LogZoom> ());
	}
	
	public bool CameraScriptState {
		get {
			if (m_cameraScripts.Count > 0) {
				return m_cameraScripts [0].enabled;
			}
			return false;
		}
		set {
			foreach (var script in m_cameraScripts) {
				script.enabled = value;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		m_animator.enabled = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!m_animator.isActiveAndEnabled) {
			UiState = true;
		}
		
		if (Input.GetKeyDown (activateKey)) {
			UiState = false;
			CameraScriptState = false;

			m_animator.enabled = true;
			// Invoke looks the method up by its string name, so renaming beginCameraDrive breaks
			// this call without a compile error.
			Invoke ("beginCameraDrive", 0.1f);
		}
	}
	
	private void beginCameraDrive () {
		m_animator.Play (CameraDriveState);
	}
	
	public void OnEndCameraDrive () {
		m_animator.Play ("IDLE");
		m_animator.enabled = false;
		CameraScriptState = true;
	}
}
