/*
 * Moves the camera to follow the local player, by default offset toward the mouse cursor. The
 * player comes from PlayerSync at Start and on each sync event. Update feeds the cursor's world
 * position into m_avgMousePos and a goal point into m_avgTargetPosition. It also toggles mouse
 * tracking with Space unless LocalInput ignores input. LateUpdate then either centres on the
 * player or places the camera from the cursor's screen offset. MoveByDragMouse sends
 * ToggleTracking to turn all tracking off or on.
 */
using UnityEngine;
using BraroTor.Networking;

public class TrackMouseAndTarget : MonoBehaviour {

    /// <summary>
    /// This property wraps trackedTransform. Assigning null clears it, and every tracking method
    /// then leaves the camera where it is.
    /// </summary>
    public GameObject TrackedGameObject {
        get {
            if (trackedTransform != null) {
                return trackedTransform.gameObject;
            }
            return null;
        }
        set {
            if (value != null) {
                trackedTransform = value.transform;
            }
            else {
                trackedTransform = null;
            }
        }
    }

    public Transform trackedTransform;

    public Vector2 MouseWorldPosition {
        get { return Camera.main.ScreenToWorldPoint(Input.mousePosition); }
    }

    public Vector2 AverageMouseWorldPosition {
        get {
            if (m_avgMousePos != null) {
                return m_avgMousePos.Average();
            }
            else {
            return Vector2.zero;
            }
        }
    }

    public Vector2 AverageCursorAndTargetPosition {
        get {
            if (trackedTransform != null) {
                var delta = (AverageMouseWorldPosition- (Vector2)trackedTransform.position);
                // The cursor offset from the player is clamped to maxDistance and then halved,
                // giving the midpoint; player (0,0) and cursor (8,6) give (4,3) when maxDistance
                // is at least 10.
                delta = Vector2.ClampMagnitude(delta, maxDistance);
                var avg = (Vector2)trackedTransform.position + delta*0.5f;

                return avg;
            }
            else {
                return Vector2.zero;
            }
        }

    }

    public Vector2 AverageTargetPosition {
        get {
            if (m_avgTargetPosition != null) {
                return m_avgTargetPosition.Average();
            }
            else {
                return Vector2.zero;
            }
        }
    }

    private float maxDistance;

    public bool DisableMouseTracking = false;

    public bool DisableAllTracking = false;

    public float Speed = 1.0f;

    private AverageVector2 m_avgMousePos = new AverageVector2(10);

    private AverageVector2 m_avgTargetPosition = new AverageVector2(20);

    // Use this for initialization
	void Start () {

	    // maxDistance is 0 until this runs, so before Start the midpoint collapses onto the
	    // player.
	    maxDistance = Screen.height/2;
        if (PlayerSync.MyPlayer != null) {
            TrackedGameObject = PlayerSync.MyPlayer.gameObject;
        }
        PlayerSync.OnPlayerSyncEvent += OnPlayerSync;


	    // Both averages are reset to current positions before the first Update adds samples.
	    m_avgMousePos.Reset(MouseWorldPosition);
	    m_avgTargetPosition.Reset(transform.position);

	}

    void OnPlayerSync(PlayerObject player) {
        if (player != null) {
            TrackedGameObject = player.gameObject;
            Debug.Log("Camera synced with player " + player.Entity.ObjectId);
        }
        else {
            TrackedGameObject = null;
            Debug.Log("Invalid player ");
        }
    }
	
	// Update is called once per frame
	void Update () {

	    var mousePos = MouseWorldPosition;
        m_avgMousePos.AddValue(mousePos);

	    // With mouse tracking off, the raw player position is sampled. Otherwise the cursor–player
	    // midpoint is sampled, which is zero while no player is tracked.
	    if (DisableMouseTracking && trackedTransform != null) {
	        m_avgTargetPosition.AddValue(trackedTransform.position);
	    }
	    else {
	        m_avgTargetPosition.AddValue(AverageCursorAndTargetPosition);
	    }

	    if (!LocalInput.IgnoreInput && Input.GetKeyDown(KeyCode.Space)) {
	        DisableMouseTracking = !DisableMouseTracking;
            Debug.Log("Mouse Tracking toggled: " + DisableMouseTracking);
	    }

	}

	void LateUpdate() {
        // LateUpdate runs after every Update, so the camera is placed after the player has moved
        // this frame.
        if (!DisableAllTracking) {
            if (DisableMouseTracking) {
                TrackTargetCentered();
            }
            else {
                DebugExt.DrawCross(AverageMouseWorldPosition, 10f);
                DebugExt.DrawCross(MouseWorldPosition, 10f);
                TrackAverageCursorAndCamera();
            }
        }
	}

    void TrackTargetCenteredOffsetVelocity() {
        if (TrackedGameObject != null && DisableMouseTracking) {
            var playerObj = trackedTransform.gameObject.GetComponent<PlayerObject>();
            var vel = Vector2.ClampMagnitude(playerObj.Entity.Velocity, Screen.height) * 0.45f;
            transform.position = new Vector3(trackedTransform.position.x+vel.x, trackedTransform.position.y+vel.y, transform.position.z);
        }
    }

    void FixedUpdate() {
    }

    void TrackTargetCentered() {
        if (TrackedGameObject != null && DisableMouseTracking) {
            // Only x and y follow the player; z is kept, so the camera stays at its depth.
            transform.position = new Vector3(trackedTransform.position.x, trackedTransform.position.y, transform.position.z);
        }
    }

    void TrackTargetSmart() {
        if (TrackedGameObject != null && DisableMouseTracking) {
            var avg = (Vector2)trackedTransform.position + ((Vector2)trackedTransform.position - AverageTargetPosition);

            transform.position = new Vector3(avg.x, avg.y, transform.position.z);
        }
    }
 

    /// <summary>
    /// The camera offset is the cursor's pixel distance from the screen centre, turned into world
    /// units through orthographicSize and screen size and then multiplied by 1.8. The offset lies
    /// along the camera's own right and up axes, so it follows the rotation set by RotateToGravity.
    /// </summary>
    void TrackAverageCursorAndCamera() {
        if (TrackedGameObject != null) {
            float originx = Screen.width/2;
            float originy = Screen.height/2;

            // the target which is at the center and will be the destination of the camera position + mouse deltapos
            Vector3 target = new Vector3(trackedTransform.position.x, trackedTransform.position.y,
                transform.position.z);

            // where is the mouse position in relation to the center of the screen
            Vector2 deltaMousePos = new Vector2(Input.mousePosition.x - originx, Input.mousePosition.y - originy);
            Debug.Log(deltaMousePos);
            
            // Screen.width/Screen.height is integer division, so a 1920×1080 screen gives 1 × 1.5
            // = 1.5 for the horizontal factor.
            var pixelDistance = Screen.width/Screen.height * 1.5f;
            float scale = 1.8f;

            // we need to scale delta in camera size
            var modscroll = Camera.main.orthographicSize;
            // For example, with orthographicSize 10 and a height of 1080, a cursor 540 px above
            // the centre gives 540 × (10/1080) × 1.8 = 9 units along up. The z part is dropped
            // here, so newPos keeps the camera's z.
            var deltaScaled = (Vector2)(transform.right*deltaMousePos.x*(modscroll/Screen.width) * pixelDistance*scale +
                                        transform.up*deltaMousePos.y*(modscroll/Screen.height) * scale);
            
            Vector3 newPos = target + (Vector3)deltaScaled;

            // set the camera
            transform.position = newPos;

        }
    }


    /// <summary>
    /// ToggleTracking(false) disables all tracking and ToggleTracking(true) re-enables it.
    /// </summary>
    public void ToggleTracking(bool value) {
        DisableAllTracking = !value;
    }
}
