using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named poses of a skeleton: each keeps every limb's local position and rotation.
/// </summary>
public class StickmanSkeletonPoseHolder : MonoBehaviour
{
    public List<StickmanSkeletonPose> poses = new List<StickmanSkeletonPose>();

    /// <summary>
    /// Overwrites the pose of that name, or adds it.
    /// </summary>
    public void SavePose(string poseName, IStickmanSkeletonHolder skeleton)
    {
        StickmanSkeletonPose pose = poses.Find(p => p.poseName == poseName);
        if (pose == null)
        {
            pose = new StickmanSkeletonPose() { poseName = poseName };
            poses.Add(pose);
        }

        pose.limbsLocations = new List<StickmanSkeletonLimbLocationHolder>();
        foreach (StickmanSkeletonLimb limb in skeleton.GetSkeletonLimbs())
        {
            Transform limbTransform = limb.GetLimbTransform();
            pose.limbsLocations.Add(new StickmanSkeletonLimbLocationHolder()
            {
                limbName = limb.GetLimbName(),
                localPosition = limbTransform.localPosition,
                localRotation = limbTransform.localRotation
            });
        }
    }

    /// <summary>
    /// A name with no saved pose leaves the skeleton as it is.
    /// </summary>
    public void ApplyPose(string poseName, IStickmanSkeletonHolder skeleton)
    {
        StickmanSkeletonPose pose = poses.Find(p => p.poseName == poseName);
        if (pose == null) return;

        StickmanSkeletonLimb[] limbs = skeleton.GetSkeletonLimbs();
        foreach (StickmanSkeletonLimbLocationHolder location in pose.limbsLocations)
        {
            Transform limbTransform = StickmanSkeletonUtils.GetSkeletonLimb(limbs, location.limbName).GetLimbTransform();
            limbTransform.localPosition = location.localPosition;
            limbTransform.localRotation = location.localRotation;
        }
    }
}
