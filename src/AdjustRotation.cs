/*
 * Turns the object about the Z axis to face a direction in the XY plane. The direction comes from
 * a fixed point, from another transform, or from the velocity of the network moving object found
 * on the object's parents or children. Start disables the component on clients unless
 * AllowOnClient is set. It looks up the moving object only on the server, or on a client once the
 * local player exists. LateUpdate turns the direction into an angle, adding 90 degrees when
 * TopView is set, and then either snaps to it or turns toward it at a limited rate.
 */
using UnityEngine;

using BraroTor.Networking;

public class AdjustRotation : MonoBehaviour
{
    public enum RotationMode { Point, Transform, Velocity };
    public RotationMode Mode = RotationMode.Point;

    public Vector3 TargetPoint = Vector3.zero;
    public Transform TargetTransform;

    public bool TopView = false;
    public float RotateSpeed = 1.0f;

    public bool Instant = true;
    public bool AllowOnClient = false;

    private NetworkMovingObject m_movingObject;
    
    void Start()
    {
        if (!NetworkObject.IsServer && !AllowOnClient)
        {
            this.enabled = false;
        }
        else if (NetworkObject.IsServer || PlayerSync.MyPlayer != null)
        {
            // Parents are searched first; children are tried only when the parent has no moving
            // object, so Velocity mode with neither leaves the target at zero.
            var behavior = gameObject.GetComponentInParent<NetworkGameObject>();
            if (behavior != null)
            {
                m_movingObject = behavior.GetNetworkObject<NetworkMovingObject>();

                if (m_movingObject == null)
                {
                    behavior = gameObject.GetComponentInChildren<NetworkGameObject>();
                    m_movingObject = behavior != null ? behavior.GetNetworkObject<NetworkMovingObject>() : null;
                }
            }
        }
    }

    void LateUpdate()
    {
        Vector2 target = Vector2.zero;
        float velocity = 1.0f;

        switch (Mode)
        {
            case RotationMode.Point:
                // The cast to Vector2 drops Z, so a target above or below the object in depth does
                // not change the angle.
                target = (Vector2)(TargetPoint - transform.position);
                break;
            case RotationMode.Transform:
                if (TargetTransform != null)
                    target = (Vector2)(TargetTransform.position - transform.position);
                break;
            case RotationMode.Velocity:
                if (m_movingObject != null)
                {
                    Vector3 velo = m_movingObject.Velocity;
                    target = (Vector2)velo;
                    velocity = Mathf.Min(velo.magnitude / 50, 5);
                }
                break;
        }

        // Atan2 measures from +X, so a target of (0, 1) gives 90 degrees, or 180 with TopView; a
        // zero target gives Atan2(0, 0) = 0.
        float angle = (Mathf.Atan2(target.y, target.x) + (TopView ? Mathf.PI / 2 : 0)) * Mathf.Rad2Deg;

        var targetRotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // No two rotations are more than 180 degrees apart, so a 360 degree step always reaches
        // the target in one call.
        float maxDegree = 360;

        if (!Instant)
        {
            // With RotateSpeed 1 at 60 frames per second this is 10 / 60, about 0.17 degrees per
            // frame, or 10 degrees per second.
            maxDegree = 10 * Time.deltaTime * RotateSpeed;
        }

        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, maxDegree);
    }

    public void Rotate(Vector2 direction)
    {
        // This only sets a world point, so it affects Point mode alone, and the facing drifts if
        // the object later moves away from where it was called.
        TargetPoint = transform.position + (Vector3)direction;
    }
}
