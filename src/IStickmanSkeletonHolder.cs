/// <summary>
/// Implemented by objects that can hand out the array of their stickman skeleton limbs.
/// </summary>
public interface IStickmanSkeletonHolder
{
    StickmanSkeletonLimb[] GetSkeletonLimbs();
}
