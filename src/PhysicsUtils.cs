using UnityEngine;

public static class PhysicsUtils
{
    public static bool LayerIsInLayerMask(int layer, LayerMask mask)
    {
        return (mask.value & (1 << layer)) != 0;
    }

    /// <summary>
    /// Angle of v from +X in degrees, from -180 to 180; positive counterclockwise.
    /// </summary>
    public static float GetSignedAngle(Vector2 v)
    {
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The relative speed of the two bodies.
    /// </summary>
    public static float GetDamageByCollision(Collision collision)
    {
        return collision.relativeVelocity.magnitude;
    }
}
