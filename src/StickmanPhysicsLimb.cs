/*
 * Routes every damage call and collision contact on one ragdoll limb to its
 * StickmanPhysicsController, passing the limb itself so the controller knows which limb was hit.
 * It also keeps a grounded flag from contacts with layers in the controller's groundedLayerMask.
 * It plays sprite color effects: a damage flash that blends to a color and back to
 * normalLimbColor, and a destroy fade that stops any running flash and then blocks new flashes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class StickmanPhysicsLimb : StickmanSkeletonLimb, IDamageable
{
  public StickmanPhysicsController physicsController;
  public Rigidbody rb;
  public HingeJoint hj;
  public PhysicsLimbType physicsLimbType;
  [HideInInspector] public JointAngleCalculationInfo jointAngleCalculationInfo;
  public bool isGrounded = false;
  public float collisionDamageModificator = 1;
  public float defaultLimbMass;

  [Header("Colors")]
  Coroutine damageColorAnimation, destroyColorAnimation;
  public SpriteRenderer spriteRenderer;
  public Color normalLimbColor;

  public override string GetLimbName() => base.GetLimbName();
  public override Transform GetLimbTransform() => base.GetLimbTransform();
  public override PhysicsLimbType GetPhysicsLimbType() => physicsLimbType;

  public void GetCollisionDamage(CollisionDamageArgs args)
  {
    physicsController.GetLimbCollisionDamage(args, this);
  }

  public void GetBulletDamage(BulletDamageArgs args)
  {
    physicsController.GetLimbBulletDamage(args, this);
  }

  public void GetOtherDamage(OtherDamageArgs args)
  {
    physicsController.GetLimbOtherDamage(args, this);
  }

  public void DamageColorAnimation(Color startColor, Color finalColor, float transitionIn, float transitionOut)
  {
    // A flash already in progress, or any destroy fade that has started, makes this call do
    // nothing, so flashes never stack or restart.
    if (damageColorAnimation != null || destroyColorAnimation != null) return;
    damageColorAnimation = StartCoroutine(damageColorAnimationCoroutine(startColor, finalColor, transitionIn, transitionOut));
  }

  public IEnumerator damageColorAnimationCoroutine(Color startColor, Color finalColor, float transitionIn, float transitionOut)
  {
    // This is the blend rate per second; for example, transitionIn 0.25 gives a rate of 4, so the
    // blend toward finalColor takes about a quarter second.
    float progressSpeed = 1 / transitionIn;

    yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0, x => x < 1, x => x += Time.deltaTime * progressSpeed,
        x =>
        {
          spriteRenderer.color = Color.Lerp(startColor, finalColor, x);
        });

    progressSpeed = 1 / transitionOut;

    yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0, x => x < 1, x => x += Time.deltaTime * progressSpeed,
        x =>
        {
          spriteRenderer.color = Color.Lerp(finalColor, normalLimbColor, x);
        });

    // The color is set to the resting color explicitly because the last blend step may stop just
    // short of x = 1. Clearing the handle lets the next flash start.
    spriteRenderer.color = normalLimbColor;
    damageColorAnimation = null;
  }

  public void DestroyColorAnimation(Color finalColor, float delay, float destroyTime)
  {
    if (destroyColorAnimation != null) return;

    // Stopping the flash keeps it from overwriting the destroy fade's colors.
    if (damageColorAnimation != null) StopCoroutine(damageColorAnimation);

    destroyColorAnimation = StartCoroutine(destroyColorAnimationCoroutine(finalColor, delay, destroyTime));
  }

  IEnumerator destroyColorAnimationCoroutine(Color finalColor, float delay, float destroyTime)
  {
    // The fade starts from the current color, which may be partway through a flash, so there is no
    // visible jump.
    var startColor = spriteRenderer.color;

    yield return new WaitForSeconds(delay);

    // Each step adds Time.deltaTime / destroyTime, so destroyTime 2 takes about two seconds. The
    // handle is never cleared, so later destroy and damage requests stay ignored.
    yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0, x => x < 1, x => x += Time.deltaTime * 1 / destroyTime,
        x =>
        {
          spriteRenderer.color = Color.Lerp(startColor, finalColor, x);
        });
  }

  public void OnCollisionEnter(Collision _collision)
  {
    // isGrounded is a single flag, not a contact count: leaving any ground collider clears it.
    if(PhysicsUtils.LayerIsInLayerMask(_collision.gameObject.layer, physicsController.groundedLayerMask)) isGrounded = true;

    // Every contact, ground included, is also reported as collision damage, with this limb's
    // object as a and the other object as b.
    physicsController.GetLimbCollisionDamage(new CollisionDamageArgs() { a = gameObject, b = _collision.gameObject, collision = _collision }, this);
  }

  public void OnCollisionExit(Collision collision)
  {
      if(PhysicsUtils.LayerIsInLayerMask(collision.gameObject.layer, physicsController.groundedLayerMask)) isGrounded = false;
  }
}

public class LimbBulletDamageInfo
{
  public float damage;
  public RaycastHit hitInfo;
}
