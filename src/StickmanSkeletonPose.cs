using System.Collections.Generic;


/// <summary>
/// Stores info about stickman skeleton pose for quick access and conviniency
/// </summary>
[System.Serializable]
public class StickmanSkeletonPose {

    /// <summary>
    /// Label identifying this pose; nothing shown requires it to be unique.
    /// </summary>
    public string poseName;

    public List<StickmanSkeletonLimbLocationHolder> limbsLocations;
}
