using System.Collections.Generic;

public static class StickmanSkeletonUtils
{
    /// <summary>
    /// Sprite sorting orders: the left (far) limbs behind the body, the right (near) ones in front.
    /// </summary>
    public static Dictionary<string, int> limbsOrderLayers = new Dictionary<string, int>()
    {
        { "larm2", 0 }, { "larm1", 1 },
        { "lleg3", 2 }, { "lleg2", 3 }, { "lleg1", 4 },
        { "spine0", 5 }, { "spine1", 6 }, { "spine2", 7 }, { "head", 8 },
        { "rleg3", 9 }, { "rleg2", 10 }, { "rleg1", 11 },
        { "rarm2", 12 }, { "rarm1", 13 }
    };

    /// <summary>
    /// Which visible limb an armed enemy aims at first: head and spine, then arms, then legs.
    /// </summary>
    public static Dictionary<string, int> limbsWeaponIKPriority = new Dictionary<string, int>()
    {
        { "head", 3 }, { "spine0", 3 }, { "spine1", 3 }, { "spine2", 3 },
        { "rarm1", 2 }, { "rarm2", 2 }, { "larm1", 2 }, { "larm2", 2 },
        { "rleg1", 1 }, { "rleg2", 1 }, { "rleg3", 1 },
        { "lleg1", 1 }, { "lleg2", 1 }, { "lleg3", 1 }
    };

    /// <summary>
    /// The first limb with that name, or null.
    /// </summary>
    public static StickmanSkeletonLimb GetSkeletonLimb(StickmanSkeletonLimb[] limbs, string name)
    {
        for (int i = 0; i < limbs.Length; i++)
            if (limbs[i].GetLimbName() == name)
                return limbs[i];
        return null;
    }

    public static StickmanPhysicsLimb GetPhysicsLimb(StickmanPhysicsLimb[] limbs, string name)
    {
        return (StickmanPhysicsLimb)GetSkeletonLimb(limbs, name);
    }
}
