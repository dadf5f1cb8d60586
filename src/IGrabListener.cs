/*
 * Notified when a stickman grab limb attaches to a rigidbody and when it lets go.
 */
using UnityEngine;

public interface IGrabListener
{
    void OnGrab(StickmanPhysicsController.GrabLimb grabLimb, Rigidbody connectionRb);
    void OnUngrab(StickmanPhysicsController.GrabLimb grabLimb);
}
