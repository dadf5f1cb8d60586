/*
 * Base limb that exposes a serialized name and transform; its physics type is always none here.
 */
using UnityEngine;

public class StickmanSkeletonLimb : MonoBehaviour
{
  [SerializeField] string limbName;
  [SerializeField] Transform limb;

  public virtual string GetLimbName() => limbName;
  public virtual Transform GetLimbTransform() => limb;
  public virtual PhysicsLimbType GetPhysicsLimbType() => PhysicsLimbType.none;
}
