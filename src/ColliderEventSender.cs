/*
 * Invokes a UnityEvent when this object collides with something on a layer in collisionMask. A
 * single-type sender fires only once; a reusable one fires on every matching hit.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderEventSender : MonoBehaviour
{
    public enum ColliderEventType
    {
        reusable = 0,
        single = 1
    }
    public enum ColliderEventProgress
    {
        none = 0,
        used = 1
    }

    public ColliderEventType eventType;
    [HideInInspector]public ColliderEventProgress progress;
    public LayerMask collisionMask;
    public UnityEvent collisionEvent;

    private void OnCollisionEnter(Collision collision)
    {
        if(eventType == ColliderEventType.reusable || 
            (eventType == ColliderEventType.single && progress == ColliderEventProgress.none))
        {
            // Bit test on the mask: a hit on layer 8 needs bit 1<<8 set in collisionMask.
            if((collisionMask & (1 << collision.gameObject.layer)) == (1 << collision.gameObject.layer))
            {
                // Marked used only on a matching hit, so a non-matching collision never consumes a
                // single-type sender.
                progress = ColliderEventProgress.used;
                collisionEvent.Invoke();
            }
        }
    }
}
