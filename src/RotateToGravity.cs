/*
 * Turns the camera so that the strongest gravity source on the followed player points down on
 * screen. The target comes from PlayerSync at Start and on each sync event, and its
 * GravityRegistry is cached. Each LateUpdate picks the source with the greatest force over squared
 * distance and slerps the z rotation toward it. Registration snaps the rotation at once.
 */
using BraroTor.Networking;
using UnityEngine;

[RequireComponent(typeof(TrackMouseAndTarget))]
class RotateToGravity : MonoBehaviour {

    public float RotateSpeed = 1f;

    private GameObject m_target;
    public GameObject Target { get { return m_target; } set {m_target = value;} }

    private GravityRegistry m_gravityRegistry;

  
    // Use this for initialization
    void Start() {
        PlayerSync.OnPlayerSyncEvent += OnPlayerSync;
        if (PlayerSync.MyPlayer != null) {
            RegisterCameraTarget(PlayerSync.MyPlayer.gameObject);
        }
    }



    void OnPlayerSync(PlayerObject player) {
        // A null player only clears Target, and LateUpdate then stops rotating.
        if (player != null) {
            RegisterCameraTarget(player.gameObject);
        }
        else {
            Target = null;
        }
    }

    void RegisterCameraTarget(GameObject target) {
        if (target != null && target.GetComponent<GravityRegistry>() != null) {
            // Only the first valid target is taken. A new player is tracked only after a null sync
            // has cleared the old target.
            if (Target != null) {
                Debug.Log("Registering Failed, since camera already has a target: " + Target.GetHashCode());
            }
            else {
                Target = target;
                m_gravityRegistry = Target.GetComponent<GravityRegistry>();
                rotateToTarget(instant: true);
                Debug.Log("Camera Gravity synced with Player " + m_gravityRegistry + m_gravityRegistry.gameObject.GetHashCode());
            }
        }
        else {
            Debug.Log("Error with registering camera to gravity");
        }
    }

    // Update is called once per frame
    void LateUpdate() {

        if (m_target != null) {
            rotateToTarget();
        }

    }

    void rotateToTarget(bool instant = false) {
        var gravity = findHighestGravity();

        // With no sources, the zero vector is replaced by straight down, so the camera returns
        // upright.
        if (gravity == Vector2.zero) {
            gravity = -Vector2.up;
        }

        // rotation angle in degrees
        var rotation = (Mathf.Atan2(gravity.y, gravity.x) + Mathf.PI/2)* Mathf.Rad2Deg;

        // rotate the object
        var dir = Quaternion.AngleAxis(rotation, Vector3.forward);
        // Atan2 measures gravity's angle from +x, and adding 90° maps straight down (−90°) to 0;
        // gravity toward +x gives 90°, turning screen-down to +x. Slerp's t is clamped to 1, so
        // the ×1000 instant factor lands on the goal within one frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, dir, Time.smoothDeltaTime * (instant ? 1000 : RotateSpeed));

    }

    /// <summary>
    /// Finds the target rotation relative to all gravity sources
    /// </summary>
    /// <returns>The highest gravity direction normalized.</returns>
    Vector2 findHighestGravity() {
        var forceList = m_gravityRegistry.GetGravitySources();
        var rotationDir = Vector2.zero;
        var highestGravity = 0f;
        var vel = Target.GetComponent<Rigidbody2D>().velocity;
        foreach (var force in forceList) {
            var relPos = force.transform.position - m_target.transform.position;
            var normRelPos = relPos.normalized;

            // A source pulls with its force over the square of its distance; the strongest pull
            // decides the direction, the unit vector toward that source.
            var gravity = Mathf.Abs(force.forceMagnitude) / relPos.sqrMagnitude;
            // With >=, a later source wins a tie, and the first source is taken even at zero
            // force.
            if (gravity >= highestGravity) {
                highestGravity = gravity;
                rotationDir = normRelPos;
            }
        }
        return rotationDir;
    }

}
