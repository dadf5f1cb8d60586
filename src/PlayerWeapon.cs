/*
 * A player gun built on WeaponBase. Each Shoot raycasts along the shoot point's right axis, pushes
 * and damages what it hits, spawns an impact particle and draws a shrinking tracer, then damages
 * every damageable within a small sphere at the muzzle. Unlike EnemyWeapon it has no aim or range
 * gate, it withholds pushes from fast-moving bodies, and its tracer starts shrinking at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerWeapon : WeaponBase
{
    /// <summary>
    /// A hit body already moving at 15 or faster gets no shot force, though it still takes damage.
    /// </summary>
    public const float maxRbVelocity = 15f;
    public Transform shootPoint;
    public float maxShootRadius = 10f;
    public float recoilForce = 50f;
    public float shotForce = 200f;
    public float minShotAngleThreshold = 15f;
    public float shotTrailTime = 0.5f;
    public float weaponIKFollowRotation = 180f;

    /// <summary>
    /// Radius of the muzzle sphere that catches damageables the raycast misses because it starts
    /// inside them.
    /// </summary>
    public float shootPointOverlapRadius = 0.1f;

    public LayerMask shootLayerMask;

    public LineRenderer bulletLine;
    private Coroutine bullletLineCoroutine;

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


    public override void Shoot()
    {
        base.Shoot();

        RaycastHit hit;

        if (Physics.Raycast(shootPoint.position, shootPoint.right, out hit, maxShootRadius, shootLayerMask))
        {
            GameObject go = hit.collider.gameObject;
            if (go.GetComponent<Rigidbody>())
            {
                Vector3 v = go.GetComponent<Rigidbody>().velocity;
                // Compares squared speeds, so the limit here is 225.
                if (v.sqrMagnitude < PlayerWeapon.maxRbVelocity * PlayerWeapon.maxRbVelocity)
                {
                    go.GetComponent<Rigidbody>().AddForceAtPosition(shootPoint.right * shotForce, hit.point);
                }
            }

            if (go.GetComponent<IDamageable>() != null)
            {
                IDamageable dmg = go.GetComponent<IDamageable>();

                BulletDamageArgs args = new BulletDamageArgs()
                {
                    bulletDirection = shootPoint.right,
                    damage = shotForce,
                    hitInfo = hit
                };

                dmg.GetBulletDamage(args);
            }

            // The particle's forward axis is turned to face along the surface normal.
            SinglentonMonoBehaviour<EffectsManager>.instance
                .SummonParticle<BulletImpactParticle>(hit.point, Quaternion.FromToRotation(Vector3.forward, hit.normal));

            if (bullletLineCoroutine == null)
            {
                bullletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, hit.point));
            }
        }
        else
        {
            if (bullletLineCoroutine == null)
            {
                bullletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, shootPoint.position + shootPoint.right * maxShootRadius));
            }
        }

        //small radius overlap check
        Collider[] overlapped = Physics.OverlapSphere(shootPoint.position, shootPointOverlapRadius, shootLayerMask);

        // A damageable hit by the ray and also inside the sphere gets GetBulletDamage twice in one
        // shot; on a ray miss, hitInfo is the default RaycastHit.
        for (int i = 0; i < overlapped.Length; i++)
        {
            if (overlapped[i].GetComponent<IDamageable>() != null)
            {
                IDamageable dmg = overlapped[i].GetComponent<IDamageable>();

                BulletDamageArgs args = new BulletDamageArgs()
                {
                    bulletDirection = shootPoint.right,
                    damage = shotForce,
                    hitInfo = hit
                };

                dmg.GetBulletDamage(args);
            }
        }
    }



    /// <summary>
    /// Same timing formula as EnemyWeapon's tracer but without the initial wait, so the start point
    /// moves during 80% of fireRate × shotTrailTime × length; 0.5 × 0.5 × 10 gives 2.5 s total and
    /// 2 s of movement.
    /// </summary>
    IEnumerator animateBulletLine(Vector3 origin, Vector3 hitPoint)
    {
        bulletLine.gameObject.SetActive(true);

        float totalAnimationTime = fireRate * shotTrailTime * (origin - hitPoint).magnitude;
        float startDelay = 0.2f;

        bulletLine.SetPosition(0, origin);
        bulletLine.SetPosition(1, hitPoint);

        float t = startDelay;

        while (t < 1)
        {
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
    /// Unity joint-break message; marks the weapon broken, after which ShootInput neither fires nor
    /// reloads, and raises no event.
    /// </summary>
    private void OnJointBreak(float breakForce)
    {
        weaponState = WeaponState.broken;
    }
}
