/*
 * Aims an enemy's weapon at the player with 2D IK. InitializeWeapon spawns the prefab for a weapon
 * type, picks the matching pose and targets the player. When enabled and in gameplay, UpdateIK
 * periodically re-picks the highest-priority player limb with a clear line of fire. It then turns
 * anchorsHolder toward that limb, applies the selected pose's anchor positions and runs each
 * Anima2D limb solver. Debug spheres record the last target choice for gizmo drawing.
 */
using Anima2D;
using BraneNor.WeaponIK;
using System.Collections.Generic;
using UnityEngine;
 
public class StickmanWeaponIK : MonoBehaviour
{
    public WeaponIKTarget currentIKTarget;
    /// <summary>
    /// Seconds between target searches, which raycast at every player limb.
    /// </summary>
    public float targetResolveDelay = 1f;

    public StickmanAnimationController animationController;
    public List<IKAnchor> anchors;

    public List<IKAnchorsPose> poses;
    public Transform anchorsHolder;
    public Transform directionStartPoint;
 
    /// <summary>
    /// Index into poses, set by SetPose and read by UpdateIK.
    /// </summary>
    public int currentEditorPoseID;

    public bool doUpdateIK;

    [Header("WeaponPrefabs")]
    public int weaponPrefabID;
    public WeaponUnit[] weaponUnits;

    public EnemyWeapon currentWeapon;
    public StickmanPlayer targetPlayer;

    public LayerMask shotBlockMask;

    float lastTargetResolutionTime = 0;
    /// <summary>
    /// Rebuilt on each target search; maps each visible limb to its gizmo colour.
    /// </summary>
    Dictionary<Transform, Color> debugSpheres;

    public Vector3 GetTargetDirection()
    {
        if (currentIKTarget.target != null)
        {
            return (currentIKTarget.target.position - directionStartPoint.position).normalized;
        }

        // Means "no target": every component is negative infinity.
        return Vector3.one * float.NegativeInfinity;
    }

    public EnemyWeapon InitializeWeapon(StickmanEnemyWeaponType weaponType, EnemyWeaponCustomSettings customSettings = null)
    {
        // The enum name must equal a weaponUnits weaponName, and that same name selects the IK
        // pose.
        int weaponID = GetWeaponID(weaponType.ToString());
        SetPose(weaponUnits[weaponID].weaponName);
        weaponPrefabID = weaponID;
        Transform newWeapon = Instantiate(weaponUnits[weaponID].weaponPrefab, animationController.animationPhysicsController.transform);
        currentWeapon = newWeapon.GetComponent<EnemyWeapon>();
        currentWeapon.weaponIK = this;
        // Spawn settings are applied first, so the custom settings below are applied after them.
        currentWeapon.EmployWeaponSpawnSettings(anchorsHolder,animationController.animationPhysicsController.physicsController);
        // Only the Z rotation offset comes from the weapon.
        currentIKTarget.rotationOffset = new Vector3(0, 0, currentWeapon.weaponIKFollowRotation);
        targetPlayer = GameControllerBase.instance.stickmanPlayer;


        if(customSettings != null)
        {
            currentWeapon.EmployCustomWeaponSettings(customSettings);
        }
        return currentWeapon;
    }

    public void SetPose(string poseName)
    {
        for (int i = 0; i < poses.Count; i++)
        {
            if (poses[i].poseName == poseName)
            {
                currentEditorPoseID = i;
                // The first match wins; if no pose has that name, currentEditorPoseID stays
                // unchanged.
                return;
            }
        }

    }

    public int GetWeaponID(string weaponName)
    {
        for (int i = 0; i < weaponUnits.Length; i++)
        {
            if(weaponUnits[i].weaponName == weaponName)
            {
                return i;
            }
        }

        return -1;
    }

    void ResolveTargetTransform()
    {
        // Example: with a delay of 1 and a search at t=3.2, calls before t=4.2 return here and
        // keep the old target.
        if (Time.time < lastTargetResolutionTime + targetResolveDelay)
        {
            return;
        }

        lastTargetResolutionTime = Time.time;

        debugSpheres = new Dictionary<Transform, Color>();
        StickmanPhysicsController physicsController = targetPlayer.physicsAnimationController.physicsController;
        List<StickmanPhysicsLimb> visiblePhysicsLimb = new List<StickmanPhysicsLimb>();

        for (int i = 0; i < physicsController.physicsLimbs.Length; i++)
        {
            Transform targetTransform = physicsController.physicsLimbs[i].GetLimbTransform();

            Ray ray = new Ray(anchorsHolder.position, (targetTransform.position - anchorsHolder.position).normalized);

            RaycastHit hit;
            // Casts from anchorsHolder toward the limb, limited to the weapon's max shoot radius
            // and to shotBlockMask. The limb counts as visible only if its own transform is the
            // first thing hit.
            if (Physics.Raycast(ray, out hit, currentWeapon.maxShootRadius, shotBlockMask))
            {
                if (hit.collider.gameObject.transform == targetTransform.transform)
                {
                    visiblePhysicsLimb.Add(physicsController.physicsLimbs[i]);
                }
            }

        }
        
        

        Color max = Color.white;
        Color min = Color.black;
        
        int[] priorities = new int[visiblePhysicsLimb.Count];
        int maxPriority = int.MinValue;
        StickmanPhysicsLimb maxPriorityLimb = 
        null;
        
        for (int i = 0; i < visiblePhysicsLimb.Count; i++)
        {
            var limbName = visiblePhysicsLimb[i].GetLimbName();
            int currentPriority = StickmanSkeletonUtils.limbsWeaponIKPriority[limbName];
            priorities[i] = currentPriority;
            // Strict greater-than means that on a tie the earlier limb is kept.
            if (currentPriority > maxPriority)
            {
                maxPriority = currentPriority;
                maxPriorityLimb = visiblePhysicsLimb[i];
            }
        }

        int minPriority = Mathf.Min(priorities);

        for (int i = 0; i < visiblePhysicsLimb.Count; i++)
        {
            // If no limb is visible, this loop does nothing and the previous target is kept.
            if (visiblePhysicsLimb[i] == maxPriorityLimb )
            {
                debugSpheres.Add(visiblePhysicsLimb[i].GetLimbTransform(), Color.yellow);
                currentIKTarget.target = visiblePhysicsLimb[i].GetLimbTransform();
            }
            else
            {
                // The grey shade is the priority divided by the priority span, and Color.Lerp
                // clamps it. With priorities 5, 3 and 1 the span is 4, so the limb with 3 gets t
                // 0.75 (dark) and the one with 1 gets 0.25 (light).
                debugSpheres.Add(visiblePhysicsLimb[i].GetLimbTransform(), Color.Lerp(max, min, ((float)priorities[i] / (maxPriority - minPriority))));
            }
        }
    }

    public void UpdateIK()
    {
        if (!doUpdateIK)
        {
            return;
        }

        // Outside play mode the gameplay-state check is skipped, and the IK still runs.
        if (Application.isPlaying)
        {
            if (GameControllerBase.instance.GetGameState() != GameState.gameplay)
            {
                return;
            }
        }

        ResolveTargetTransform();

        if (currentIKTarget.target != null)
        {
            Vector3 direction = (currentIKTarget.target.position - directionStartPoint.position).normalized;
            // Rotates the holder so that directionStartPoint's right axis, turned by the Z offset,
            // points along the line to the target.
            anchorsHolder.localRotation =
                Quaternion.FromToRotation(Quaternion.Euler(currentIKTarget.rotationOffset) * directionStartPoint.right,
                    direction);
            IKAnchorsPose currentConfiguration = poses[currentEditorPoseID];
            // anchors[i] is paired with configuration[i] by index, so both lists must share their
            // order and the configuration must have at least as many entries. Each solver is
            // enabled before it is updated manually.
            for (int i = 0; i < anchors.Count; i++)
            {
                Transform anchor = anchors[i].transform;
                anchor.localPosition = currentConfiguration.configuration[i].localPosition;
                anchor.localRotation = currentConfiguration.configuration[i].localRotation;
                currentConfiguration.configuration[i].anchor.ikLimb2D.enabled = true;
                currentConfiguration.configuration[i].anchor.ikLimb2D.UpdateIK();
            }
        }
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Nothing is drawn until a target search has run.
        if(debugSpheres != null)
        {
            if(debugSpheres.Count > 0)
            {
                foreach(var eachPair in debugSpheres)
                {
                    Gizmos.color = eachPair.Value;
                    Gizmos.DrawSphere(eachPair.Key.position, 0.15f);
                }
            }
        }
    }
}
