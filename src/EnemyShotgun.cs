/*
 * Fires an enemy shotgun blast. Shoot starts the cooldown, then checks that the barrel points
 * close enough to the IK target and that the target is in range. If both hold, it raycasts a fan
 * of pellets, pushing hit rigidbodies and passing damage args to IDamageable hits. Each pellet's
 * start and end points feed animateBulletLine, which shrinks one line renderer per pellet. The
 * stored coroutine handle lets only one trail animation run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class EnemyShotgun : EnemyWeapon {

    /// <summary>
    /// Needs at least bulletsCount entries, because pellet i is drawn by entry i.
    /// </summary>
    public LineRenderer[] lineRenderes;

    public float shotSpreadAngle = 15f;

    public int bulletsCount = 4;



    public override bool ShootInput() {
        return base.ShootInput();
    }

    public override void Shoot() {
        // Cooldown and shot time are set before the aim checks, so a shot rejected for angle or
        // range still uses up the cooldown.
        weaponState = WeaponState.cooldown;
        lastShotTime = Time.time;


        if (Vector3.Angle(shootPoint.right, weaponIK.GetTargetDirection()) <= minShotAngleThreshold) {

            if ((shootPoint.position - weaponIK.currentIKTarget.target.position).sqrMagnitude
                <= maxShootRadius * maxShootRadius) {

                Vector3[] origins = new Vector3[bulletsCount];
                Vector3[] hitPoints = new Vector3[bulletsCount];

                rb.AddForce(-shootPoint.right * recoilForce);

                for (int i = 0; i < bulletsCount; i++) {

                    // Spreads pellets evenly across the cone, e.g. 15 degrees and 4 pellets give
                    // -7.5, -2.5, 2.5, 7.5. A single pellet flies straight ahead.
                    float angle = Mathf.Lerp(-shotSpreadAngle * 0.5f,shotSpreadAngle * 0.5f,bulletsCount > 1 ? (float)i / (bulletsCount - 1) : 0.5f);

                    // Each pellet's direction is the muzzle's right axis turned about the world Z
                    // axis by that pellet's spread angle.
                    Vector3 dir = Quaternion.Euler(0, 0, angle) * shootPoint.right;

                    RaycastHit hit;

                    if (Physics.Raycast(shootPoint.position, dir, out hit, maxShootRadius,shootLayerMask)) {

                        GameObject hitObject = hit.collider.gameObject;

                        if (hitObject.GetComponent<Rigidbody>()) {                          //Add Force
                            hitObject.GetComponent<Rigidbody>().AddForceAtPosition(dir * shotForce, hit.point);
                        }

                        if (hitObject.GetComponent<IDamageable>() != null) {                //Deal Damage
                            IDamageable hitDamaegable = hitObject.GetComponent<IDamageable>();

                            BulletDamageArgs damageArgs = new BulletDamageArgs();
                            damageArgs.bulletDirection = dir;
                            damageArgs.damage = shotForce;
                            damageArgs.hitInfo = hit;

                            hitDamaegable.GetBulletDamage(damageArgs);
                        }

                        origins[i] = shootPoint.position;
                        hitPoints[i] = hit.point;
                    }
                    else {
                        // A miss still gets a trail, running the full range along the pellet's
                        // direction.
                        origins[i] = shootPoint.position;
                        hitPoints[i] = shootPoint.position + dir * maxShootRadius;
                    }
                }

                // While a trail animation is still running, a new volley still deals its hits but
                // draws no trails.
                if (bullletLineCoroutine == null) {
                    bullletLineCoroutine = StartCoroutine(animateBulletLine(origins, hitPoints));
                }
            }
        }
    }

    IEnumerator animateBulletLine(Vector3[] origins, Vector3[] hitPoints) {

        int bCount = origins.Length;

        for (int i = 0; i < bCount; i++) {
            lineRenderes[i].gameObject.SetActive(true);
        }

        float startDelay = 0.2f;

        float[] totalAnimationsTime = new float[bCount];

        for (int i = 0; i < bCount; i++) {
            totalAnimationsTime[i] = fireRate * shotTrailTime * (origins[i] - hitPoints[i]).magnitude;

            lineRenderes[i].SetPosition(0, origins[i]);
            lineRenderes[i].SetPosition(1, hitPoints[i]);
        }

        // All pellets share the middle pellet's duration, which is index 2 with 4 pellets. The
        // first 20 percent of it is spent waiting with the full lines shown.
        yield return new WaitForSeconds(totalAnimationsTime[bCount / 2] * startDelay);

        float t = startDelay;

        while (t < 1) {
            for (int i = 0; i < bCount; i++) {
                // t runs from 0.2 to 1, so the fraction runs from 0 to 1 and each line's start
                // slides from the muzzle to its end point.
                lineRenderes[i].SetPosition(0, Vector3.Lerp(origins[i], hitPoints[i], (t - startDelay) / (1f - startDelay)));
            }

            t += Time.deltaTime / totalAnimationsTime[bCount / 2];
            yield return null;
        }

        for (int i = 0; i < bCount; i++) {
            lineRenderes[i].gameObject.SetActive(false);
        }

        bullletLineCoroutine = null;
    }
}
