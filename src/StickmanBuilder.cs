/*
 * Builds stickmen entirely in code. Each one gets two matching sets of 14 limbs: an animation rig
 * of sprite limbs, and a physics rig of rigidbodies linked by hinge joints. A
 * StickmanPhysicsAnimation on a root that starts inactive joins the two rigs. Player adds a jump
 * arrow and a damage threshold on that rig, and Enemy adds a health bar above the head and weapon
 * IK turned once toward a target. Weapon templates are built on first use and cached per weapon
 * type in a static dictionary, so every enemy shares them. The limb tables are parallel arrays:
 * index i names the same limb in each.
 */
using System.Collections.Generic;
using System.Reflection;
using Anima2D;
using BraneNor.WeaponIK;
using UnityEngine;

// Builds the player and the armed enemies, all on the same 14-limb skeleton.
public static class StickmanBuilder
{
    /// <summary>
    /// The player and enemy numbers go on every physics limb of that side, and the weapon number
    /// goes on each weapon root; 1 &lt;&lt; PlayerLayer is the mask that enemy IK and enemy weapons
    /// are given.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9, WeaponLayer = 10;

    /// <summary>
    /// Limb i has its name here, its rest x and y in limbX and limbY, and its parent in jointTo;
    /// for example index 5, rarm2, rests at (0.6, 0.7) and hangs on index 4, rarm1. Both rigs give
    /// a limb the same name, which is how Enemy finds rarm2 and larm2 among the animation limbs.
    /// </summary>
    static readonly string[] limbNames = { "spine0", "spine1", "spine2", "head", "rarm1", "rarm2", "larm1", "larm2", "rleg1", "rleg2", "rleg3", "lleg1", "lleg2", "lleg3" };
    /// <summary>
    /// Offsets from the root in its local space: the shoulders are at spine2's height of 0.7, and
    /// each leg runs down from the root in steps of 0.35 to -1.05, 0.2 to either side.
    /// </summary>
    static readonly float[] limbX = { 0, 0, 0, 0, 0.3f, 0.6f, -0.3f, -0.6f, 0.2f, 0.2f, 0.2f, -0.2f, -0.2f, -0.2f };
    static readonly float[] limbY = { 0, 0.35f, 0.7f, 1.05f, 0.7f, 0.7f, 0.7f, 0.7f, -0.35f, -0.7f, -1.05f, -0.35f, -0.7f, -1.05f };
    // The limb that each limb's hinge joint holds on to; spine0 is the root.
    static readonly int[] jointTo = { -1, 0, 1, 2, 2, 4, 2, 6, 0, 8, 9, 0, 11, 12 };
    /// <summary>
    /// Filled by WeaponPrefab and static, so templates built for one scene are reused in the next
    /// unless they were destroyed.
    /// </summary>
    static readonly Dictionary<StickmanEnemyWeaponType, Transform> weaponPrefabs = new Dictionary<StickmanEnemyWeaponType, Transform>();

    // With no parent the object is a scene root, built inactive for the scene builder to activate.
    public static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // A root is deactivated before any component is added, so its components and its
        // children's only get Awake and OnEnable when the scene builder activates it, after the
        // builders have set their fields.
        if (parent == null) go.SetActive(false);
        // With false the object keeps its local values rather than its world ones, so the position
        // set next is relative to the parent, or world space for a root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // Sets a limb's private name and transform, as the Inspector did.
    static void SetLimb(StickmanSkeletonLimb limb, string name)
    {
        // Both animation and physics limbs come through here as StickmanSkeletonLimb, whose
        // non-public fields limbName and limb are written; if either field is renamed, GetField
        // returns null and SetValue throws a NullReferenceException.
        typeof(StickmanSkeletonLimb).GetField("limbName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(limb, name);
        typeof(StickmanSkeletonLimb).GetField("limb", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(limb, limb.transform);
    }

    /// <summary>
    /// Builds both rigs under root and adds the StickmanPhysicsAnimation that links their
    /// controllers. Each pass of the loop makes limb i in both rigs at the same rest position, so
    /// animationLimbs[i] and physicsLimbs[i] are always the same limb. Only the physics limbs get
    /// the layer, a Rigidbody, a collider and a joint; the animation limbs carry just a sprite.
    /// </summary>
    static StickmanPhysicsAnimation Skeleton(GameObject root, int layer)
    {
        GameObject animationRoot = Child("Animation", root.transform, Vector3.zero);
        StickmanAnimationController animation = animationRoot.AddComponent<StickmanAnimationController>();
        animation.animator = animationRoot.AddComponent<Animator>();
        animation.posesHolder = animationRoot.AddComponent<StickmanSkeletonPoseHolder>();
        animation.colorSchemes = new List<StickmanAnimationController.StickmanAnimationSkeletonColorScheme>();
        animation.customTransitions = new[] { new StickmanAnimationController.CustomStuntAnimationTransition { startStunt = "backflip", endStunt = "frontflip", transitionAnimation = "backflip_to_frontflip", transitionTime = 0.2f } };
        StickmanPhysicsController physics = Child("Physics", root.transform, Vector3.zero).AddComponent<StickmanPhysicsController>();

        int n = limbNames.Length;
        animation.animationLimbs = new StickmanAnimationLimb[n];
        physics.physicsLimbs = new StickmanPhysicsLimb[n];
        for (int i = 0; i < n; i++)
        {
            Vector3 position = new Vector3(limbX[i], limbY[i], 0);
            StickmanAnimationLimb a = animation.animationLimbs[i] = Child(limbNames[i], animationRoot.transform, position).AddComponent<StickmanAnimationLimb>();
            a.spriteRenderer = a.gameObject.AddComponent<SpriteRenderer>();
            SetLimb(a, limbNames[i]);

            StickmanPhysicsLimb p = physics.physicsLimbs[i] = Child(limbNames[i], physics.transform, position).AddComponent<StickmanPhysicsLimb>();
            p.gameObject.layer = layer;
            p.physicsController = physics;
            p.physicsLimbType = i == 0 ? PhysicsLimbType.root : PhysicsLimbType.child;
            p.rb = p.gameObject.AddComponent<Rigidbody>();
            // Read straight after AddComponent, so this is the Rigidbody's default mass of 1.
            p.defaultLimbMass = p.rb.mass;
            // Spheres of radius 0.15 on limbs 0.35 apart along the spine and legs leave a 0.05 gap
            // between neighbours.
            p.gameObject.AddComponent<SphereCollider>().radius = 0.15f;
            p.spriteRenderer = p.gameObject.AddComponent<SpriteRenderer>();
            p.normalLimbColor = Color.white;
            SetLimb(p, limbNames[i]);
            // spine0 is the root, with -1 in jointTo, so it gets no joint; physicsLimbs[-1] would
            // throw.
            if (i == 0) continue;
            p.hj = p.gameObject.AddComponent<HingeJoint>();
            // Every jointTo entry is lower than its own index, so the parent's Rigidbody already
            // exists when this runs; for example the head, 3, hangs on spine2, 2.
            p.hj.connectedBody = physics.physicsLimbs[jointTo[i]].rb;
            // Hinging about z keeps every limb turning in the x-y plane the figure is laid out in.
            p.hj.axis = Vector3.forward;
        }
        // Runs after the loop, once every animation limb exists at its rest position.
        animation.posesHolder.SavePose("default", animation);

        StickmanPhysicsAnimation physicsAnimation = root.AddComponent<StickmanPhysicsAnimation>();
        physicsAnimation.physicsController = physics;
        physicsAnimation.animationController = animation;
        return physicsAnimation;
    }

    /// <summary>
    /// Builds the player on PlayerLayer at position; the root stays inactive until the scene
    /// builder activates it.
    /// </summary>
    public static StickmanPlayer Player(Vector3 position, StickmanMotionStartType motionStartType)
    {
        GameObject root = Child("Player", null, position);
        StickmanPhysicsAnimation physicsAnimation = Skeleton(root, PlayerLayer);
        // Only hits harder than a full-charge jump hurt the player, so flying into the finish does not.
        physicsAnimation.physicsController.collisionDamageParameters.minCollisionDamageThreshold = 16f;
        StickmanPlayer player = root.AddComponent<StickmanPlayer>();
        player.physicsAnimationController = physicsAnimation;
        player.motionStartType = motionStartType;
        // The sprite sits one unit along the arrow's x axis, so turning the arrow swings the
        // sprite around the player's root; the arrow starts hidden.
        GameObject arrow = Child("JumpArrow", root.transform, Vector3.zero);
        Child("ArrowSprite", arrow.transform, Vector3.right).AddComponent<SpriteRenderer>();
        arrow.SetActive(false);
        player.jumpDirectionArrow = arrow.AddComponent<JumpDirectionArrow>();
        return player;
    }

    // The weapon points at aimAt: nothing turns it after it is mounted.
    public static StickmanEnemy Enemy(Vector3 position, StickmanEnemyWeaponType weaponType, Vector3 aimAt)
    {
        // Named after the weapon type, for example EnemyShotgun.
        GameObject root = Child("Enemy" + weaponType, null, position);
        StickmanEnemy enemy = root.AddComponent<StickmanEnemy>();
        StickmanPhysicsAnimation physicsAnimation = enemy.physicsAnimation = Skeleton(root, EnemyLayer);
        enemy.weaponType = weaponType;
        enemy.maxHealth = 20f;
        enemy.randomAnimationsNames = new List<string> { "idle_0" };

        WorldHealthbar bar = enemy.healthbar = Child("Healthbar", root.transform, Vector3.zero).AddComponent<WorldHealthbar>();
        // physicsLimbs[3] is the head, so the bar follows the physics head 0.6 above it.
        bar.followTarget = physicsAnimation.physicsController.physicsLimbs[3].transform;
        bar.followOffset = new Vector3(0, 0.6f, 0);
        // The background is a sibling of the bar under root, not its child.
        bar.healthbarBackground = Child("HealthbarBackground", root.transform, Vector3.zero).transform;
        bar.aboveSpriteRenderer = bar.gameObject.AddComponent<SpriteRenderer>();
        bar.belowSpriteRenderer = bar.healthbarBackground.gameObject.AddComponent<SpriteRenderer>();

        // One StickmanWeaponIK is shared by the enemy and the physics animation, so both refer to
        // the same component.
        StickmanWeaponIK ik = enemy.stickmanWeaponIK = physicsAnimation.weaponIK = root.AddComponent<StickmanWeaponIK>();
        physicsAnimation.useWeaponIK = ik.doUpdateIK = true;
        ik.animationController = physicsAnimation.animationController;
        ik.currentIKTarget = new WeaponIKTarget();
        // The same player-only mask that WeaponPrefab gives each weapon's shootLayerMask.
        ik.shotBlockMask = 1 << PlayerLayer;
        // Placed at 0.7, the shoulders' height in the limb tables.
        ik.anchorsHolder = Child("WeaponIK", root.transform, new Vector3(0, 0.7f, 0)).transform;
        // Turns the holder about z toward aimAt. The holder sits at the root's position plus 0.7
        // up, so for an enemy at (0, 0) aiming at (5, 0.7), aim is (5, 0) and the angle 0; aiming
        // at (-5, 0.7) gives 180. The z part of aimAt is ignored.
        Vector3 aim = aimAt - ik.anchorsHolder.position;
        ik.anchorsHolder.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg);
        ik.directionStartPoint = Child("DirectionStart", ik.anchorsHolder, Vector3.zero).transform;
        ik.anchors = new List<IKAnchor>();
        ik.poses = new List<IKAnchorsPose>();
        // Always three units, one for each of enum values 1 to 3, whatever weaponType this enemy
        // has.
        ik.weaponUnits = new WeaponUnit[3];
        for (int i = 0; i < 3; i++)
        {
            // The enum name names the unit, picks its IK pose and is that pose's own name, so unit
            // i and pose i always match; i = 0 gives value 1. WeaponPrefab runs for all three, so
            // the first enemy builds every template.
            string weapon = ((StickmanEnemyWeaponType)(i + 1)).ToString();
            ik.weaponUnits[i] = new WeaponUnit { weaponName = weapon, weaponPrefab = WeaponPrefab((StickmanEnemyWeaponType)(i + 1)), weaponIKPose = weapon };
            ik.poses.Add(new IKAnchorsPose { poseName = weapon, configuration = new List<IKAnchorConfiguration>() });
        }
        // Each hand gets an anchor under the holder and an IkLimb2D on that animation limb, found
        // by name. Every pose places rarm2's anchor 0.6 and larm2's 0.9 along the holder's x, the
        // aim direction, so all three weapons are held the same way.
        foreach (string limb in new[] { "rarm2", "larm2" })
        {
            IKAnchor anchor = new IKAnchor { transform = Child(limb + "Anchor", ik.anchorsHolder, Vector3.zero).transform };
            anchor.ikLimb2D = StickmanSkeletonUtils.GetSkeletonLimb(ik.animationController.animationLimbs, limb).gameObject.AddComponent<IkLimb2D>();
            ik.anchors.Add(anchor);
            foreach (IKAnchorsPose pose in ik.poses)
                pose.configuration.Add(new IKAnchorConfiguration { anchor = anchor, localPosition = new Vector3(limb == "rarm2" ? 0.6f : 0.9f, 0, 0), localRotation = Quaternion.identity });
        }
        return enemy;
    }

    // Mounted one unit in front of the shoulder, hinged to rarm2.
    static Transform WeaponPrefab(StickmanEnemyWeaponType type)
    {
        // A cached template that has since been destroyed tests false under Unity's object
        // comparison, so it is built again.
        if (weaponPrefabs.TryGetValue(type, out Transform prefab) && prefab) return prefab;
        // Built as an inactive root, as Child does for every root, so none of its components wake
        // on the template itself.
        GameObject root = Child(type.ToString(), null, Vector3.zero);
        root.layer = WeaponLayer;
        bool shotgun = type == StickmanEnemyWeaponType.Shotgun;
        // EnemyShotgun is handled through the EnemyWeapon variable and cast back below to set its
        // line array.
        EnemyWeapon weapon = shotgun ? root.AddComponent<EnemyShotgun>() : root.AddComponent<EnemyWeapon>();
        weapon.rb = root.AddComponent<Rigidbody>();
        weapon.rb.mass = 0.5f;
        root.AddComponent<SphereCollider>().radius = 0.1f;
        weapon.limbConnectionJoint = root.AddComponent<HingeJoint>();
        // The hand joint breaks once the force on it passes 300.
        weapon.limbConnectionJoint.breakForce = 300f;
        // Rifle 0.4, Shotgun 1.2, any other type 0.8.
        weapon.fireRate = type == StickmanEnemyWeaponType.Rifle ? 0.4f : shotgun ? 1.2f : 0.8f;
        // 0.3 ahead of the weapon's centre along its own x axis.
        weapon.shootPoint = Child("ShootPoint", root.transform, new Vector3(0.3f, 0, 0)).transform;
        weapon.shootLayerMask = 1 << PlayerLayer;
        weapon.spawnSettings = new EnemyWeaponSpawnSettings
        {
            localPosition = Vector3.right,
            localRotation = Quaternion.identity,
            jointConnections = new List<WeaponJointConnection> { new WeaponJointConnection { joint = weapon.limbConnectionJoint, limbName = "rarm2" } }
        };
        // A shotgun gets four bullet lines and every other weapon one, all starting inactive.
        // bulletLine is always the first, and the shotgun also keeps the whole array.
        LineRenderer[] lines = new LineRenderer[shotgun ? 4 : 1];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = Child("BulletLine" + i, root.transform, Vector3.zero).AddComponent<LineRenderer>();
            lines[i].gameObject.SetActive(false);
        }
        weapon.bulletLine = lines[0];
        if (shotgun) ((EnemyShotgun)weapon).lineRenderes = lines;
        // The dictionary holds the transform of what Resources.MakePrefab returns for root, and
        // later calls for this type return that same object.
        return weaponPrefabs[type] = Resources.MakePrefab(root).transform;
    }
}
