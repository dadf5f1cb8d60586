/*
 * Runs a ragdoll stickman enemy that takes damage from several kinds of limb hits, can shoot once
 * gameplay starts, and breaks apart and fades out when it dies. Awake fills health, equips a
 * weapon or turns weapon IK off, and subscribes to damage events from the physics controller and
 * to the gameplay-start event. It then starts a limb-settling coroutine and a random-animation
 * coroutine. Each damage handler lowers health through the property setter, which runs
 * OnHealthChange. When health first reaches zero or below, the enemy is marked dead and OnDeath
 * runs once, ending with the object being destroyed after destroyDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickmanEnemy : MonoBehaviour
{
    public StickmanPhysicsAnimation physicsAnimation;
    public StickmanWeaponIK stickmanWeaponIK;
    public EnemyWeapon enemyWeapon;
    public WorldHealthbar healthbar;
    [SerializeField] public StickmanEnemyWeaponType weaponType;
    public StickmanEnemyState stickmanEnemyState;

    [Header("Health/Damage")]
    public float maxHealth = 0f;
    private float _health = 0f;
    /// <summary>
    /// Every assignment, including the one in Initialize, runs OnHealthChange. Health is never
    /// clamped, so it can go far below zero.
    /// </summary>
    public float health
    {
        get { return _health; }
        protected set { _health = value; OnHealthChange(); }
    }
    /// <summary>
    /// With the default values this is 3 + 3 + 0.05 = 6.05 seconds. That is just longer than the
    /// limb fade that OnDeath starts with the same delay and duration.
    /// </summary>
    public float destroyDelay
    {
        get
        {
            return this.limbsDissapearTime + this.limbsDissapearDelay + 0.05f;
        }
    }
    /// <summary>
    /// Set only by the on_start_gameplay callback. Until then Update never fires the weapon and
    /// keeps the weapon's rigidbody still.
    /// </summary>
    internal bool playerJumped = false;
    /// <summary>
    /// Damage is scaled by this and a per-source modifier. For example, a bullet with damage 10
    /// removes 10 * 0.001 * 2500 = 25 health.
    /// </summary>
    public const float damageNormalizer = 1f / 1000f;
    public const float collisionDamageModifier = 1500f;
    public const float bulletDamageModifier = 2500f;
    public const float circularSawDamageModifier = 500f;
    public const float explosionDamageModifier = 500f;

    [Header("WeaponSettings")]
    public bool useCustomSettings;
    public EnemyWeaponCustomSettings enemyWeaponCustomSettings;

    [Header("RandomAnimations")]
    public List<string> randomAnimationsNames;
    [Header("Sounds")]
    float lastScreamTime = 0f;

    [Header("DeathEffect")]
    public float chanceToSplitLimbs = 0.3f;
    public float splitLimbsPercent = 0.7f;
    public float splitAwayForce = 400f;
    public float limbsDissapearDelay = 3f;
    public float limbsDissapearTime = 3f;

    public bool showRandomAnimations = true;
    /// <summary>
    /// Time counts at double speed while the player is within animationZoneTriggerRadius, so the 5
    /// second wait becomes 2.5 seconds.
    /// </summary>
    public float randomAnimatinosDelay = 5f;
    public float randomAnimationChance = 0.8f;
    public float animationZoneTriggerRadius = 7.5f;
    private float screamDelay = 1f;

    private void Awake()
    {
        this.Initialize();

    }
    private void Initialize()
    {
        // Going through the property runs OnHealthChange at once, so maxHealth must be above zero
        // here or the enemy goes straight into OnDeath. A positive value sets the healthbar to 1.
        health = maxHealth;

        physicsAnimation.Initialize();
        if (weaponType != StickmanEnemyWeaponType.None)
        {
            // enemyWeapon is assigned here before HandleEvents runs. If the order were reversed,
            // enemyWeapon could still be null and the joint-break event would never be subscribed.
            // Settings pass as null unless useCustomSettings is set.
            EquipWeapon(useCustomSettings ? enemyWeaponCustomSettings : null);
        }
        else
        {
            stickmanWeaponIK.doUpdateIK = false;
        }
        physicsAnimation.animationController.ShowAllGraphics(false);
        HandleEvents();

        StartCoroutine(stabilizeStickmanLimbs());
        StartCoroutine(randomAnimationLoop());
    }
    public float DistanceToPlayer()
    {
        // Measures between the "spine0" limbs of the player and of this enemy, not between their
        // root transforms.
        return Vector3.Distance(StickmanSkeletonUtils.GetSkeletonLimb(GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.physicsLimbs, "spine0").GetLimbTransform().position
            , StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimation.physicsController.physicsLimbs, "spine0").GetLimbTransform().position);
    }
    IEnumerator randomAnimationLoop()
    {
        // The flag is checked only after each full wait, so clearing it stops the loop at the end
        // of the current wait.
        while (showRandomAnimations)
        {
            float t = 0f;
            while (t < randomAnimatinosDelay)
            {
                t += Time.deltaTime * (DistanceToPlayer() < animationZoneTriggerRadius ? 2f : 1f);
                yield return null;
            }
            // Armed enemies still run the timer but never play a random animation.
            if (weaponType == StickmanEnemyWeaponType.None)
            {
                float r = UnityEngine.Random.Range(0f, 1f);
                if (r <= randomAnimationChance)
                {
                    // The upper bound is exclusive. An unarmed enemy therefore needs at least one
                    // name in randomAnimationsNames.
                    int randomIndex = UnityEngine.Random.Range(0, this.randomAnimationsNames.Count);
                    physicsAnimation.animationController.animator.Play(this.randomAnimationsNames[randomIndex]);
                }

            }
        }
    }
    IEnumerator stabilizeStickmanLimbs()
    {
        float t = 0f;
        // For about the first second after spawning, every limb's linear and angular velocity is
        // reset to zero each frame.
        while (t < 1f)
        {
            t += Time.deltaTime;
            for (int i = 0; i < physicsAnimation.physicsController.physicsLimbs.Length; i++)
            {
                physicsAnimation.physicsController.physicsLimbs[i].rb.velocity = new Vector3(0f, 0f, 0f);
                physicsAnimation.physicsController.physicsLimbs[i].rb.angularVelocity = new Vector3(0f, 0f, 0f);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Removes the same physics-controller and weapon handlers that HandleEvents added.
    /// </summary>
    private void OnDestroy()
    {
        physicsAnimation.physicsController.OnLimbCollision -= OnLimbCollision;
        if (enemyWeapon != null)
        {
            enemyWeapon.OnWeaponJointBreak -= OnWeaponJointBreak;
        }
        physicsAnimation.physicsController.OnLimbCollisionDamage -= OnLimbCollisionDamage;
        physicsAnimation.physicsController.OnLimbBulletDamage -= OnLimbBulletDamage;
        physicsAnimation.physicsController.OnLimbOtherDamage -= OnLimbOtherDamage;
    }
    private void OnHealthChange()
    {
        if (_health <= 0)
        {
            // This guard makes OnDeath run only once, even though later hits keep lowering health.
            if (stickmanEnemyState != StickmanEnemyState.dead)
            {
                stickmanEnemyState = StickmanEnemyState.dead;
                OnDeath();
            }
        }
        else
        {
            // The healthbar gets a fraction, for example 30 / 100 = 0.3.
            if (healthbar != null) healthbar.SetValue(_health / maxHealth);
        }
        // This is not gated on the dead state, so an unarmed enemy replays the shock animation on
        // every health change at or below half, whether alive or dead.
        if (_health <= maxHealth * 0.5f && weaponType == StickmanEnemyWeaponType.None)
        {
            physicsAnimation.PlayNonPhysicsAnimation("enemy_shock_0", 0.1f);
            physicsAnimation.PlayJointsFrequencyAnimation(JointsFrequencyState.weak_3_joint, 0.1f);
        }
    }
    private void HandleEvents()
    {
        physicsAnimation.physicsController.OnLimbCollisionDamage += OnLimbCollisionDamage;
        physicsAnimation.physicsController.OnLimbBulletDamage += OnLimbBulletDamage;
        physicsAnimation.physicsController.OnLimbOtherDamage += OnLimbOtherDamage;
        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnPlayerJump);
        physicsAnimation.physicsController.OnLimbCollision += OnLimbCollision;
        if (enemyWeapon != null)
        {
            enemyWeapon.OnWeaponJointBreak += OnWeaponJointBreak;
        }
    }
    public void OnLimbCollisionDamage(CollisionDamageArgs args, StickmanPhysicsLimb limb)
    {
        float damage = PhysicsUtils.GetDamageByCollision(args.collision) * damageNormalizer * collisionDamageModifier;
        health -= damage;

        // The right side reduces to minCollisionDamageThreshold itself, because 1000 * 0.001 = 1.
        // Health is already lowered above, so a killing hit has already marked the enemy dead and
        // does not scream.
        if (stickmanEnemyState != StickmanEnemyState.dead && damage > 1000f * physicsAnimation.physicsController.collisionDamageParameters.minCollisionDamageThreshold * damageNormalizer)
        {
            if (Time.time > lastScreamTime + screamDelay)
            {
                EffectsManager.instance.PlaySoundOnce(EffectsManager.instance.GetPlayerRandomScreamSoundName(), new SoundPlaySettings() { volume = UnityEngine.Random.Range(0.1f, 0.3f), pitch = UnityEngine.Random.Range(0.9f, 1.7f) }, 0f);
                lastScreamTime = Time.time;
            }

        }
        // Placed at the first contact point and rotated so its right axis points along the contact
        // normal.
        EffectsManager.instance.SummonParticle<DustParticle>(args.collision.contacts[0].point, Quaternion.FromToRotation(Vector3.right, args.collision.contacts[0].normal), null);
    }
    public void OnLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
    {
        float damage = args.damage * damageNormalizer * bulletDamageModifier;

        if (stickmanEnemyState != StickmanEnemyState.dead)
        {
            if (Time.time > lastScreamTime + screamDelay)
            {
                EffectsManager.instance.PlaySoundOnce(EffectsManager.instance.GetPlayerRandomScreamSoundName(), new SoundPlaySettings() { volume = UnityEngine.Random.Range(0.1f, 0.3f), pitch = UnityEngine.Random.Range(0.9f, 1.7f) }, 0f);
                lastScreamTime = Time.time;
            }
        }

        // Here health drops after the scream check, so unlike a collision, a killing bullet still
        // screams.
        health -= damage;
    }
    public void OnLimbOtherDamage(OtherDamageArgs args, StickmanPhysicsLimb limb)
    {
        // The two type checks are independent. Any other type removes no health but can still
        // trigger a scream.
        if (args.type == typeof(CircularSawCollisionArgs))
        {
            CircularSawCollisionArgs myArgs = (CircularSawCollisionArgs)args.argValue;
            // Saw and explosion damage skip damageNormalizer. A saw damage of 2 removes 2 * 500 =
            // 1000 health.
            health -= myArgs.damage * circularSawDamageModifier;

            EffectsManager.instance.SummonParticle<DustParticle>(myArgs.collision.contacts[0].point, Quaternion.FromToRotation(Vector3.right, myArgs.collision.contacts[0].normal), null);
        }
        if (args.type == typeof(ExplosionDamageArgs))
        {
            ExplosionDamageArgs myArgs = (ExplosionDamageArgs)args.argValue;
            health -= myArgs.damage * explosionDamageModifier;
        }
        if (stickmanEnemyState != StickmanEnemyState.dead)
        {
            if (Time.time > lastScreamTime + screamDelay)
            {
                EffectsManager.instance.PlaySoundOnce(EffectsManager.instance.GetPlayerRandomScreamSoundName(), new SoundPlaySettings() { volume = UnityEngine.Random.Range(0.1f, 0.3f), pitch = UnityEngine.Random.Range(0.9f, 1.7f) }, 0f);
                lastScreamTime = Time.time;
            }
        }

    }
    private void OnDeath()
    {
        if (healthbar != null) healthbar.ShowHealthbar(false);
        int hjNums = physicsAnimation.physicsController.physicsLimbs.Length;
        if (UnityEngine.Random.Range(0f, 1f) >= 1f - this.chanceToSplitLimbs)
        {
            // With 10 limbs and splitLimbsPercent 0.7, amountToBreak is 7, so 3 indices are
            // removed from the candidate list and the remaining 7 lose their hinge joints.
            int amountToBreak = Mathf.RoundToInt(Mathf.Clamp(hjNums * splitLimbsPercent, 0, hjNums));

            List<int> hjToBreak = new List<int>();
            for (int i = 0; i < hjNums; i++)
            {
                hjToBreak.Add(i);
            }
            // Removes hjNums - amountToBreak random entries. The random range shrinks by one each
            // pass to match the shrinking list.
            for (int i = 0; i < hjNums - amountToBreak; i++)
            {
                hjToBreak.RemoveAt(UnityEngine.Random.Range(0, hjNums - i));
            }
            for (int i = 0; i < hjToBreak.Count; i++)
            {
                // Destroys the hj component of every limb left in the list.
                Destroy(physicsAnimation.physicsController.physicsLimbs[hjToBreak[i]].hj);
            }
        }
        // A Vector2 from insideUnitCircle converts with z = 0. Taking the absolute y keeps the
        // direction in the upper half before it is normalized.
        Vector3 direction = UnityEngine.Random.insideUnitCircle;
        direction.y = Mathf.Abs(direction.y);
        direction = direction.normalized;
        Vector3 splitAwayDirection = UnityEngine.Random.insideUnitCircle;
        splitAwayDirection.y = Mathf.Abs(splitAwayDirection.y);
        splitAwayDirection = splitAwayDirection.normalized;
        EffectsManager.instance.PlaySoundOnce("bone-crack", new SoundPlaySettings() { volume = 0.2f, pitch = UnityEngine.Random.Range(0.6f, 1f) }, 0f);
        EffectsManager.instance.PlaySoundOnce("death-splat", new SoundPlaySettings() { volume = 0.2f, pitch = UnityEngine.Random.Range(0.6f, 1f) }, 0f);
        // The icon is parented to the head and placed 1.2 units from it along the random upward
        // direction.
        EffectsManager.instance.SummonFloatingIcon("EnemyDeathIcon", StickmanSkeletonUtils.GetPhysicsLimb(this.physicsAnimation.physicsController.physicsLimbs, "head").GetLimbTransform(), StickmanSkeletonUtils.GetPhysicsLimb(this.physicsAnimation.physicsController.physicsLimbs, "head").GetLimbTransform().position + direction * 1.2f, new Vector3(0f, 0f, 0f), FloatingInGameNotification.TargetRelativeOffset.world);
        for (int i = 0; i < hjNums; i++)
        {
            // Every limb fades to fully transparent, starting after limbsDissapearDelay and
            // lasting limbsDissapearTime.
            physicsAnimation.physicsController.physicsLimbs[i].DestroyColorAnimation(new Vector4(0f, 0f, 0f, 0f), limbsDissapearDelay, limbsDissapearTime);
        }
        StartCoroutine(death());
        // This runs after the destroy coroutine starts, so the controller is told about the death
        // while the object still exists.
        GameControllerBase.instance.OnEnemyDeath(this);
    }
    private void OnWeaponJointBreak()
    {

        // The weapon-lost icon appears only while weapon IK is active and the enemy is alive. The
        // steps after it run in every case.
        if (physicsAnimation.useWeaponIK && stickmanEnemyState != StickmanEnemyState.dead)
        {
            Vector3 splitForceDirection = UnityEngine.Random.insideUnitCircle;
            splitForceDirection.y = Mathf.Abs(splitForceDirection.y);
            Vector3 splitAwayDirection = UnityEngine.Random.insideUnitCircle;
            splitAwayDirection.y = Mathf.Abs(splitAwayDirection.y);

            EffectsManager.instance.SummonFloatingIcon("WeaponLoseIcon", stickmanWeaponIK.currentWeapon.transform, stickmanWeaponIK.currentWeapon.transform.position + splitAwayDirection * 2f, splitForceDirection * 0.5f, FloatingInGameNotification.TargetRelativeOffset.local);
        }
        physicsAnimation.useWeaponIK = false;
        physicsAnimation.PlayNonPhysicsAnimation("enemy_shock_0", 0.1f);
        physicsAnimation.PlayJointsFrequencyAnimation(JointsFrequencyState.weak_3_joint, 0.1f);
        // Sets the detached weapon's rigidbody mass to 1.
        stickmanWeaponIK.currentWeapon.rb.mass = 1f;
    }
    private void OnLimbCollision(Collision collision, StickmanPhysicsLimb limb, LimbCollisionDamage damageInfo)
    {
        // A damagePercent of -1 is treated as "no damage" and skipped.
        if (damageInfo.damagePercent != -1f)
        {
            health -= damageInfo.damage;
        }

    }
    public void OnPlayerJump()
    {
        playerJumped = true;
    }
    private void EquipWeapon(EnemyWeaponCustomSettings s)
    {
        // This repeats the check made in Initialize, so calling it for an unarmed enemy leaves
        // enemyWeapon unchanged.
        if (weaponType != StickmanEnemyWeaponType.None)
        {
            enemyWeapon = stickmanWeaponIK.InitializeWeapon(weaponType, s);
        }
    }
    private void Update()
    {
        if (enemyWeapon != null)
        {
            if (playerJumped)
            {
                if (stickmanEnemyState != StickmanEnemyState.dead)
                {
                    if (enemyWeapon.ShootInput())
                    {
                        // ShootInput is called every frame while alive after gameplay start. Only
                        // pistols and rifles play a shot sound.
                        if (weaponType == StickmanEnemyWeaponType.Pistol || weaponType == StickmanEnemyWeaponType.Rifle)
                        {
                            // Timed games use a much quieter shot volume range (0.01 to 0.03) than
                            // other game types (0.075 to 0.15).
                            if (GameControllerBase.instance.GetGameType() == GameType.Timed)
                            {
                                SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("rifle-shot-2", new SoundPlaySettings { volume = UnityEngine.Random.Range(0.01f, 0.03f), pitch = UnityEngine.Random.Range(0.8f, 1.2f) }, 0f);
                            }
                            else
                            {
                                SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("rifle-shot-2", new SoundPlaySettings { volume = UnityEngine.Random.Range(0.075f, 0.15f), pitch = UnityEngine.Random.Range(0.8f, 1.2f) }, 0f);
                            }
                        }
                    }
                }
            }
            else
            {
                // Before gameplay starts, the weapon's velocity is reset to zero every frame so it
                // stays where it is.
                enemyWeapon.rb.velocity = new Vector3(0f, 0f, 0f);
            }
        }
    }
    IEnumerator death()
    {
        // Waits the full fade time plus a small margin before removing the whole enemy object.
        yield return new WaitForSeconds(destroyDelay);
        Destroy(this.gameObject);
    }
}
