/*
 * An enemy-held gun built on WeaponBase that hangs from a stickman's arm through hinge joints,
 * fires hitscan shots and draws a shrinking tracer. SaveWeaponSpawnSettings records the weapon's
 * pose relative to armsIKRoot and which skeleton limb each joint connects to;
 * EmployWeaponSpawnSettings replays that pose on a spawned skeleton, shifts joint limits and
 * spring targets by the rotation offset, and keeps the joints unbreakable for about a second while
 * the body settles. Shoot fires only when the barrel points within minShotAngleThreshold of the IK
 * target and the target lies inside maxShootRadius. A joint break marks the weapon broken and
 * raises OnWeaponJointBreak through CoroutineManager.RunAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyWeapon : WeaponBase
{
    /// <summary>
    /// Invoked from OnJointBreak; OnJointBreak checks it for null, so having no subscribers is
    /// allowed.
    /// </summary>
    [Header("Events")]
    public WeaponJointBreakEvent OnWeaponJointBreak;

    public Transform shootPoint;
    public float maxShootRadius = 10f;
    public float recoilForce = 50f;
    public float shotForce = 200f;
    /// <summary>
    /// Degrees; Shoot does nothing beyond the base cooldown when the barrel's right axis is further
    /// than this from the IK target direction.
    /// </summary>
    public float minShotAngleThreshold = 15f;
    /// <summary>
    /// Multiplies with fireRate and the shot length to give the tracer's total duration in
    /// animateBulletLine.
    /// </summary>
    public float shotTrailTime = 0.5f;
    public Rigidbody rb;
    public float weaponIKFollowRotation = 180f;
    [Header("WeaponSettings")]
    public Transform armsIKRoot;
    /// <summary>
    /// Pose and joint-to-limb wiring relative to armsIKRoot, written by SaveWeaponSpawnSettings and
    /// read by EmployWeaponSpawnSettings.
    /// </summary>
    public EnemyWeaponSpawnSettings spawnSettings;

    public delegate void WeaponJointBreakEvent();

    public HingeJoint limbConnectionJoint;


    public LayerMask shootLayerMask;

    public LineRenderer bulletLine;
    /// <summary>
    /// Non-null while a tracer animation runs; Shoot starts a new tracer only when this is null, so
    /// shots fired during an animation draw no line.
    /// </summary>
    protected Coroutine bullletLineCoroutine;

    public StickmanWeaponIK weaponIK;
    /// <summary>
    /// Break forces saved before being set to infinity on spawn, indexed like
    /// spawnSettings.jointConnections and restored after stabilization.
    /// </summary>
    private float[] startJointsBreakForce;

    /// <summary>
    /// Lazily creates an InfiniteAmmoSupplyModule on first access, so while that module is in place
    /// ShootInput never takes the reload branch.
    /// </summary>
    public override IAmmoSupplyModule ammoSupplyModule
    {
        get
        {
            if (_ammoSupplyModule == null)
            {
                _ammoSupplyModule = new InfiniteAmmoSupplyModule();
            }
            return _ammoSupplyModule;
        }
    }


    /// <summary>
    /// Copies tuning values from a serialized settings object; weapon state, ammo and spawn
    /// settings are left untouched.
    /// </summary>
    public void EmployCustomWeaponSettings(EnemyWeaponCustomSettings s)
    {
        fireRate = s.fireRate;
        maxShootRadius = s.maxShootRadius;
        recoilForce = s.recoilForce;
        shotForce = s.shotForce;
        minShotAngleThreshold = s.minShotAngleThreshold;
        shotTrailTime = s.shotTrailTime;
        weaponIKFollowRotation = s.weaponIKFollowRotation;

    }

    /// <summary>
    /// Places the weapon relative to armsIK from spawnSettings and connects each saved hinge joint
    /// to the skeleton limb with the saved name, found through
    /// StickmanSkeletonUtils.GetPhysicsLimb. spawnSettings and its jointConnections list must
    /// already be filled.
    /// </summary>
    public void EmployWeaponSpawnSettings(Transform armsIK, StickmanPhysicsController skeletonHolder)
    {
        transform.position = armsIK.TransformPoint(spawnSettings.localPosition);
        // The same product of arm rotation and inverse saved offset is reused below to derive
        // angleOffset.
        transform.rotation = armsIK.rotation * Quaternion.Inverse(spawnSettings.localRotation);

        var allPL = skeletonHolder.physicsLimbs;

        // Z Euler angle of the new weapon rotation, in the 0 to 360 range; each joint's limits and
        // spring target are shifted by it so they stay relative to the new orientation, e.g. 30
        // turns limits -45..45 into -75..15.
        float angleOffset = (armsIK.rotation * Quaternion.Inverse(spawnSettings.localRotation)).eulerAngles.z;


        for (int i = 0; i < spawnSettings.jointConnections.Count; i++)
        {
            spawnSettings.jointConnections[i].joint.connectedBody = StickmanSkeletonUtils.GetPhysicsLimb(allPL, spawnSettings.jointConnections[i].limbName).rb;


            // JointLimits and JointSpring are structs, so each is copied, edited and assigned
            // back; assigning into joint.limits.min directly would not compile.
            JointLimits limits = spawnSettings.jointConnections[i].joint.limits; 
            limits.min -= angleOffset;
            limits.max -= angleOffset;
            spawnSettings.jointConnections[i].joint.limits = limits;

            JointSpring js = spawnSettings.jointConnections[i].joint.spring;
            js.targetPosition -= angleOffset;
            spawnSettings.jointConnections[i].joint.spring = js;
        }

        // Joints are made unbreakable while the weapon snaps into place; the original values are
        // kept for stabilizeWeaponOnCreation to restore.
        startJointsBreakForce = new float[spawnSettings.jointConnections.Count];
        for (int i = 0; i < spawnSettings.jointConnections.Count; i++)
        {
            startJointsBreakForce[i] = spawnSettings.jointConnections[i].joint.breakForce;
            spawnSettings.jointConnections[i].joint.breakForce = Mathf.Infinity;
        }

        StartCoroutine(stabilizeWeaponOnCreation());

    }

    /// <summary>
    /// Zeroes the rigidbody's velocity and angular velocity every frame until about one second of
    /// deltaTime has accumulated, then restores each joint's saved break force. Needs
    /// startJointsBreakForce to have the same count as jointConnections.
    /// </summary>
    IEnumerator stabilizeWeaponOnCreation()
    {
        float t = 0f;

        while (t < 1)
        {
            t += Time.deltaTime;
            rb.velocity = new Vector3(0, 0, 0);
            rb.angularVelocity = new Vector3(0, 0, 0);
            yield return null;
        }

        for (int i = 0; i < spawnSettings.jointConnections.Count; i++)
        {
            spawnSettings.jointConnections[i].joint.breakForce = startJointsBreakForce[i];
        }

    }

    /// <summary>
    /// Records the weapon's position relative to armsIKRoot, the rotation taking its right axis
    /// onto armsIKRoot's, and every HingeJoint on this object with the limb name of its connected
    /// body. Does nothing when armsIKRoot is null; each joint's connectedBody must carry a
    /// StickmanSkeletonLimb.
    /// </summary>
    public void SaveWeaponSpawnSettings()
    {
        if (armsIKRoot != null)
        {
            var jointsconnections = new List<WeaponJointConnection>();
            foreach (var hingeJoint in GetComponents<HingeJoint>())
            {
                jointsconnections.Add(new WeaponJointConnection()
                {
                    joint = hingeJoint,
                    limbName = hingeJoint.connectedBody.GetComponent<StickmanSkeletonLimb>().GetLimbName()
                });
            }

            spawnSettings = new EnemyWeaponSpawnSettings()
            {
                localPosition = armsIKRoot.InverseTransformPoint(transform.position),
                localRotation = Quaternion.FromToRotation(transform.right, armsIKRoot.right),
                jointConnections = jointsconnections
            };
        }
    }

    /// <summary>
    /// Base is called first, so cooldown and lastShotTime are set even when the aim or range checks
    /// below skip the actual shot.
    /// </summary>
    public override void Shoot()
    {
        base.Shoot();

        // With a threshold of 15, a target 10 degrees off the barrel passes and one 20 degrees off
        // does not.
        if (Vector3.Angle(shootPoint.right, weaponIK.GetTargetDirection()) <= minShotAngleThreshold)
        {
            // Squared distances avoid a square root: a radius of 10 accepts squared distances up
            // to 100.
            if (((shootPoint.position - weaponIK.currentIKTarget.target.position).sqrMagnitude <= (maxShootRadius * maxShootRadius)))
            {
                // Recoil pushes the weapon body backwards along the barrel axis.
                rb.AddForce(-shootPoint.right * recoilForce);
                RaycastHit hit;
                if (Physics.Raycast(shootPoint.position, shootPoint.right, out hit, maxShootRadius, shootLayerMask))
                {
                    GameObject go = hit.collider.gameObject;

                    if (go.GetComponent<Rigidbody>())
                    {
                        go.GetComponent<Rigidbody>().AddForceAtPosition(shootPoint.right * shotForce, hit.point);
                    }

                    if (go.GetComponent<IDamageable>() != null)
                    {
                        IDamageable dmg = go.GetComponent<IDamageable>();

                        // Damage is set from shotForce, so raising shotForce also raises the
                        // damage dealt.
                        BulletDamageArgs args = new BulletDamageArgs()
                        {
                            bulletDirection = shootPoint.right,
                            damage = shotForce,
                            hitInfo = hit
                        };

                        dmg.GetBulletDamage(args);
                    }

                    if (bullletLineCoroutine == null)
                    {
                        bullletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, hit.point));
                    }
                }
                else
                {
                    if (bullletLineCoroutine == null)
                    {
                        // On a miss the tracer runs the full shot range along the barrel.
                        bullletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, shootPoint.position + shootPoint.right * maxShootRadius));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the tracer from origin to hit point, waits 20% of the total time, then slides its
    /// start toward the hit point and hides it, clearing bullletLineCoroutine. Total time is
    /// fireRate × shotTrailTime × length: 1 × 0.5 × 8 gives 4 s, a 0.8 s wait then 3.2 s of
    /// shrinking. A zero-length shot gives zero time, so t passes 1 on the first frame and the line
    /// hides at once.
    /// </summary>
    IEnumerator animateBulletLine(Vector3 origin, Vector3 hitPoint)
    {
        bulletLine.gameObject.SetActive(true);

        float totalAnimationTime = fireRate * shotTrailTime * (origin - hitPoint).magnitude;
        float startDelay = 0.2f;

        bulletLine.SetPosition(0, origin);
        bulletLine.SetPosition(1, hitPoint);
        yield return new WaitForSeconds(totalAnimationTime * startDelay);

        float t = startDelay;

        while (t < 1)
        {
            // Maps t from 0.2..1 onto 0..1, so the start point travels from origin to hitPoint
            // over the remaining 80% of the time.
            bulletLine.SetPosition(0, Vector3.Lerp(origin, hitPoint, (t - startDelay) / (1 - startDelay)));
            t += Time.deltaTime / totalAnimationTime;
            yield return null;
        }

        bulletLine.gameObject.SetActive(false);
        bullletLineCoroutine = null;
    }

    public override bool ShootInput()
    {
        return base.ShootInput();
    }

    /// <summary>
    /// Unity message sent when a joint on this object breaks. The weapon is marked broken
    /// immediately, after which ShootInput neither fires nor reloads; the event is passed to
    /// CoroutineManager.RunAction with an argument of 1.
    /// </summary>
    private void OnJointBreak(float breakForce)
    {
        weaponState = WeaponState.broken;
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() =>
        {
            if (OnWeaponJointBreak != null)
            {
                OnWeaponJointBreak.Invoke();
            }
        }, 1);
    }

}

/// <summary>
/// Inspector-editable tuning with the same defaults as EnemyWeapon's fields, except fireRate 1
/// where WeaponBase defaults to 0.5.
/// </summary>
[System.Serializable]
public class EnemyWeaponCustomSettings
{
    public float fireRate = 1;
    public float maxShootRadius = 10f;
    public float recoilForce = 50f;
    public float shotForce = 200f;
    public float minShotAngleThreshold = 15f;
    public float shotTrailTime = 0.5f;
    public float weaponIKFollowRotation = 180f;
}

/// <summary>
/// Weapon pose relative to its arm IK root plus the joint-to-limb wiring, as captured by
/// SaveWeaponSpawnSettings.
/// </summary>
[System.Serializable]
public struct EnemyWeaponSpawnSettings
{
    public Vector3 localPosition;
    public Quaternion localRotation;
    public List<WeaponJointConnection> jointConnections;
}

/// <summary>
/// Links one hinge joint on the weapon to a skeleton limb by name; the name is resolved to a
/// rigidbody at spawn time.
/// </summary>
[System.Serializable]
public struct WeaponJointConnection
{
    public HingeJoint joint;
    public string limbName;

}
