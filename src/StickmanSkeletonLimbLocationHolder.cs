using UnityEngine;

/// <summary>
/// One limb's local position and rotation inside a saved pose.
/// </summary>
[System.Serializable]
public class StickmanSkeletonLimbLocationHolder
{
    public string limbName;
    public Vector3 localPosition;
    public Quaternion localRotation;
}
