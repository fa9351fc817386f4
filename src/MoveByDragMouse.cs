/*
 * Pans the object toward the mouse cursor while the middle button is held. Tab toggles panning,
 * and a player sync turns it off. Each change of Enabled sends ToggleTracking with the opposite
 * value to this object, so camera tracking stops while panning is on.
 */
using BraroTor.Networking;
using UnityEngine;

public class MoveByDragMouse : MonoBehaviour {

    private bool m_enabled = true;

    public bool Enabled {
        get {
            return m_enabled;
        }
        set {
            m_enabled = value;
            gameObject.SendMessage("ToggleTracking", !value);
        }
    }

    public Vector2 Position {
        get { return gameObject.transform.position; }
        set {
            var z = gameObject.transform.position.z;
            gameObject.transform.position = new Vector3(value.x, value.y, z);
        }
    }

    public Vector2 MouseWorldPosition {
        get { return Camera.main.ScreenToWorldPoint(Input.mousePosition); }
    }

    public float speedMultiplier = 2.0f;

    // Use this for initialization
	void Start () {
        PlayerSync.OnPlayerSyncEvent += OnPlayerSync;
	}

    void OnPlayerSync(PlayerObject player) {
        Enabled = false;

    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Tab)) {
            Enabled = !Enabled;
        }



	    if (Enabled && Input.GetMouseButton(2)) {
            // Each frame covers deltaTime × speedMultiplier of the gap to the cursor; e.g. a
            // 10-unit gap at 60 fps with multiplier 2 moves about 0.33 units.
            var delta = MouseWorldPosition - Position;
	        transform.Translate(delta * Time.deltaTime * speedMultiplier, Space.World);
	    }

    }
    
}
