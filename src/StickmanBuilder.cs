using System.Collections.Generic;
using System.Reflection;
using BraneNor.WeaponIK;
using Anima2D;
using UnityEngine;

/// <summary>
/// Builds stickmen: the player and the armed enemies, all with the same 14-limb skeleton.
/// </summary>
public static class StickmanBuilder
{
    public const int PlayerLayer = 8, EnemyLayer = 9, WeaponLayer = 10;

    static readonly string[] limbNames = { "spine0", "spine1", "spine2", "head", "rarm1", "rarm2", "larm1", "larm2", "rleg1", "rleg2", "rleg3", "lleg1", "lleg2", "lleg3" };
    static readonly float[] limbX = { 0, 0, 0, 0, 0.3f, 0.6f, -0.3f, -0.6f, 0.2f, 0.2f, 0.2f, -0.2f, -0.2f, -0.2f };
    static readonly float[] limbY = { 0, 0.35f, 0.7f, 1.05f, 0.7f, 0.7f, 0.7f, 0.7f, -0.35f, -0.7f, -1.05f, -0.35f, -0.7f, -1.05f };
    /// <summary>
    /// The limb each limb's hinge joint holds on to; spine0 is the root.
    /// </summary>
    static readonly int[] jointTo = { -1, 0, 1, 2, 2, 4, 2, 6, 0, 8, 9, 0, 11, 12 };

    static readonly FieldInfo limbNameField = typeof(StickmanSkeletonLimb).GetField("limbName", BindingFlags.Instance | BindingFlags.NonPublic);
    static readonly FieldInfo limbField = typeof(StickmanSkeletonLimb).GetField("limb", BindingFlags.Instance | BindingFlags.NonPublic);

    static Dictionary<StickmanEnemyWeaponType, Transform> weaponPrefabs = new Dictionary<StickmanEnemyWeaponType, Transform>();

    /// <summary>
    /// A child object; with no parent it is a scene root, built inactive and activated by the scene builder.
    /// </summary>
    public static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Sets a limb's private name and transform, as the Inspector did.
    /// </summary>
    static void SetLimb(StickmanSkeletonLimb limb, string name)
    {
        limbNameField.SetValue(limb, name);
        limbField.SetValue(limb, limb.transform);
    }

    /// <summary>
    /// The animation skeleton ("Animation") and the ragdoll ("Physics") under root, tied by a StickmanPhysicsAnimation.
    /// </summary>
    static StickmanPhysicsAnimation Skeleton(GameObject root, int layer)
    {
        GameObject animationRoot = Child("Animation", root.transform, Vector3.zero);
        StickmanAnimationController animation = animationRoot.AddComponent<StickmanAnimationController>();
        animation.animator = animationRoot.AddComponent<Animator>();
        animation.posesHolder = animationRoot.AddComponent<StickmanSkeletonPoseHolder>();
        animation.colorSchemes = new List<StickmanAnimationController.StickmanAnimationSkeletonColorScheme>();
        animation.customTransitions = new[] { new StickmanAnimationController.CustomStuntAnimationTransition { startStunt = "backflip", endStunt = "frontflip", transitionAnimation = "backflip_to_frontflip", transitionTime = 0.2f } };

        GameObject physicsRoot = Child("Physics", root.transform, Vector3.zero);
        StickmanPhysicsController physics = physicsRoot.AddComponent<StickmanPhysicsController>();

        int n = limbNames.Length;
        animation.animationLimbs = new StickmanAnimationLimb[n];
        physics.physicsLimbs = new StickmanPhysicsLimb[n];
        for (int i = 0; i < n; i++)
        {
            Vector3 position = new Vector3(limbX[i], limbY[i], 0);
            GameObject a = Child(limbNames[i], animationRoot.transform, position);
            StickmanAnimationLimb animationLimb = a.AddComponent<StickmanAnimationLimb>();
            animationLimb.spriteRenderer = a.AddComponent<SpriteRenderer>();
            SetLimb(animationLimb, limbNames[i]);
            animation.animationLimbs[i] = animationLimb;

            GameObject p = Child(limbNames[i], physicsRoot.transform, position);
            p.layer = layer;
            StickmanPhysicsLimb physicsLimb = p.AddComponent<StickmanPhysicsLimb>();
            physicsLimb.physicsController = physics;
            physicsLimb.physicsLimbType = i == 0 ? PhysicsLimbType.root : PhysicsLimbType.child;
            physicsLimb.rb = p.AddComponent<Rigidbody>();
            physicsLimb.defaultLimbMass = physicsLimb.rb.mass;
            p.AddComponent<SphereCollider>().radius = 0.15f;
            physicsLimb.spriteRenderer = p.AddComponent<SpriteRenderer>();
            physicsLimb.normalLimbColor = Color.white;
            SetLimb(physicsLimb, limbNames[i]);
            physics.physicsLimbs[i] = physicsLimb;
        }
        for (int i = 1; i < n; i++)
        {
            HingeJoint hj = physics.physicsLimbs[i].gameObject.AddComponent<HingeJoint>();
            hj.connectedBody = physics.physicsLimbs[jointTo[i]].rb;
            hj.axis = Vector3.forward;
            physics.physicsLimbs[i].hj = hj;
        }
        animation.posesHolder.SavePose("default", animation);

        StickmanPhysicsAnimation physicsAnimation = root.AddComponent<StickmanPhysicsAnimation>();
        physicsAnimation.physicsController = physics;
        physicsAnimation.animationController = animation;
        return physicsAnimation;
    }

    /// <summary>
    /// The player at position; its jump arrow is a hidden child turned by the jump button.
    /// </summary>
    public static StickmanPlayer Player(Vector3 position, StickmanMotionStartType motionStartType)
    {
        GameObject root = Child("Player", null, position);
        StickmanPhysicsAnimation physicsAnimation = Skeleton(root, PlayerLayer);
        // Only hard hits hurt the player, so flying into the finish or through an enemy does not.
        physicsAnimation.physicsController.collisionDamageParameters.minCollisionDamageThreshold = 16f;
        StickmanPlayer player = root.AddComponent<StickmanPlayer>();
        player.physicsAnimationController = physicsAnimation;
        player.motionStartType = motionStartType;
        GameObject arrow = Child("JumpArrow", root.transform, Vector3.zero);
        Child("ArrowSprite", arrow.transform, new Vector3(1, 0, 0)).AddComponent<SpriteRenderer>();
        arrow.SetActive(false);
        player.jumpDirectionArrow = arrow.AddComponent<JumpDirectionArrow>();
        return player;
    }

    /// <summary>
    /// An enemy at position holding its weapon towards aimAt (nothing turns the weapon afterwards).
    /// </summary>
    public static StickmanEnemy Enemy(Vector3 position, StickmanEnemyWeaponType weaponType, Vector3 aimAt)
    {
        GameObject root = Child("Enemy" + weaponType, null, position);
        StickmanEnemy enemy = root.AddComponent<StickmanEnemy>();
        StickmanPhysicsAnimation physicsAnimation = Skeleton(root, EnemyLayer);
        enemy.physicsAnimation = physicsAnimation;
        enemy.weaponType = weaponType;
        enemy.maxHealth = 20f;
        enemy.randomAnimationsNames = new List<string> { "idle_0" };

        GameObject bar = Child("Healthbar", root.transform, Vector3.zero);
        GameObject background = Child("HealthbarBackground", root.transform, Vector3.zero);
        enemy.healthbar = bar.AddComponent<WorldHealthbar>();
        enemy.healthbar.followTarget = physicsAnimation.physicsController.physicsLimbs[3].transform;
        enemy.healthbar.followOffset = new Vector3(0, 0.6f, 0);
        enemy.healthbar.healthbarBackground = background.transform;
        enemy.healthbar.aboveSpriteRenderer = bar.AddComponent<SpriteRenderer>();
        enemy.healthbar.belowSpriteRenderer = background.AddComponent<SpriteRenderer>();

        StickmanWeaponIK ik = root.AddComponent<StickmanWeaponIK>();
        ik.animationController = physicsAnimation.animationController;
        ik.anchorsHolder = Child("WeaponIK", root.transform, new Vector3(0, 0.7f, 0)).transform;
        Vector3 aim = aimAt - ik.anchorsHolder.position;
        ik.anchorsHolder.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg);
        ik.directionStartPoint = Child("DirectionStart", ik.anchorsHolder, Vector3.zero).transform;
        ik.anchors = new List<IKAnchor>();
        ik.poses = new List<IKAnchorsPose>();
        foreach (string weapon in new[] { "Pistol", "Shotgun", "Rifle" })
            ik.poses.Add(new IKAnchorsPose { poseName = weapon, configuration = new List<IKAnchorConfiguration>() });
        foreach (string limb in new[] { "rarm2", "larm2" })
        {
            IKAnchor anchor = new IKAnchor { transform = Child(limb + "Anchor", ik.anchorsHolder, Vector3.zero).transform };
            anchor.ikLimb2D = StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimation.animationController.animationLimbs, limb).gameObject.AddComponent<IkLimb2D>();
            ik.anchors.Add(anchor);
            foreach (IKAnchorsPose pose in ik.poses)
                pose.configuration.Add(new IKAnchorConfiguration { anchor = anchor, localPosition = new Vector3(limb == "rarm2" ? 0.6f : 0.9f, 0, 0), localRotation = Quaternion.identity });
        }
        ik.weaponUnits = new WeaponUnit[3];
        for (int i = 0; i < 3; i++)
        {
            StickmanEnemyWeaponType type = (StickmanEnemyWeaponType)(i + 1);
            ik.weaponUnits[i] = new WeaponUnit { weaponName = type.ToString(), weaponPrefab = WeaponPrefab(type), weaponIKPose = type.ToString() };
        }
        ik.currentIKTarget = new WeaponIKTarget();
        ik.shotBlockMask = 1 << PlayerLayer;
        ik.doUpdateIK = true;
        physicsAnimation.useWeaponIK = true;
        physicsAnimation.weaponIK = ik;
        enemy.stickmanWeaponIK = ik;
        return enemy;
    }

    /// <summary>
    /// The weapon prefab, mounted one unit in front of the shoulder and hinged to rarm2.
    /// </summary>
    static Transform WeaponPrefab(StickmanEnemyWeaponType type)
    {
        Transform prefab;
        if (weaponPrefabs.TryGetValue(type, out prefab) && prefab) return prefab;

        GameObject root = new GameObject(type.ToString());
        root.SetActive(false);
        root.layer = WeaponLayer;
        bool shotgun = type == StickmanEnemyWeaponType.Shotgun;
        EnemyWeapon weapon = shotgun ? root.AddComponent<EnemyShotgun>() : root.AddComponent<EnemyWeapon>();
        weapon.rb = root.AddComponent<Rigidbody>();
        weapon.rb.mass = 0.5f;
        root.AddComponent<SphereCollider>().radius = 0.1f;
        HingeJoint hj = root.AddComponent<HingeJoint>();
        hj.breakForce = 300f;
        weapon.limbConnectionJoint = hj;
        weapon.fireRate = type == StickmanEnemyWeaponType.Rifle ? 0.4f : shotgun ? 1.2f : 0.8f;
        weapon.shootPoint = Child("ShootPoint", root.transform, new Vector3(0.3f, 0, 0)).transform;
        weapon.shootLayerMask = 1 << PlayerLayer;
        weapon.spawnSettings = new EnemyWeaponSpawnSettings
        {
            localPosition = new Vector3(1, 0, 0),
            localRotation = Quaternion.identity,
            jointConnections = new List<WeaponJointConnection> { new WeaponJointConnection { joint = hj, limbName = "rarm2" } }
        };
        LineRenderer[] lines = new LineRenderer[shotgun ? 4 : 1];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = Child("BulletLine" + i, root.transform, Vector3.zero).AddComponent<LineRenderer>();
            lines[i].gameObject.SetActive(false);
        }
        weapon.bulletLine = lines[0];
        if (shotgun) ((EnemyShotgun)weapon).lineRenderes = lines;
        Resources.MakePrefab(root);
        return weaponPrefabs[type] = root.transform;
    }
}
