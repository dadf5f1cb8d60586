/*
 * Drives the player's stickman in Unity. Start sets health from the Health ability, subscribes to
 * the physics controller's limb damage events and to InputManager's jump and run events, and
 * points the camera at the spine0 limb. A run moves the transform along its right axis each Update
 * until a jump turns on the ragdoll and gives every limb one velocity. The damage handlers scale
 * each hit and pass it to TakeDamage, which reports a death to the game controller. ResetPlayer
 * restores the position saved in Awake.
 */
using UnityEngine;

/// <summary>
/// The player's stickman: starts by a jump from its position or by a run that ends in the run zone's
/// jump; a jump throws the ragdoll along the direction. Hits lower its health, and at zero it dies once.
/// </summary>
public class StickmanPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, which runs before any Start, so other components can reach it from their
    /// Start; with more than one player the last to wake wins.
    /// </summary>
    public static StickmanPlayer instance;

    public StickmanPhysicsAnimation physicsAnimationController;
    public StickmanMotionStartType motionStartType;
    public JumpDirectionArrow jumpDirectionArrow;

    /// <summary>
    /// Limb speed of a jump at full force (jumpForce 1).
    /// </summary>
    [Header("Motion")]
    public float jumpForceFactor = 15f;
    public float minRunSpeed = 3f;
    public float maxRunSpeed = 8f;
    /// <summary>
    /// Units per second along transform.right, between minRunSpeed and maxRunSpeed by the run
    /// input's force.
    /// </summary>
    private float runSpeed;
    private bool isRunning;
    /// <summary>
    /// Saved before anything moves the body; ResetPlayer puts the transform back here.
    /// </summary>
    private Vector3 startPosition;
    private InGameRotationButton[] rotationButtons;

    [Header("Health")]
    public float maxHealth = 100f;
    public float health { get; private set; }
    public StickmanPlayerState playerState;

    private void Awake()
    {
        instance = this;
        startPosition = transform.position;
    }

    private void Start()
    {
        // The Health ability multiplies the base: with a value of 1.5, 100 * 1.5 = 150.
        health = maxHealth * GetAbilityValue("Health");
        physicsAnimationController.Initialize();
        // The body starts animation-driven; only Jump turns the ragdoll on.
        physicsAnimationController.SetRagdoll(false);

        StickmanPhysicsController physicsController = physicsAnimationController.physicsController;
        physicsController.OnLimbCollisionDamage += OnLimbCollisionDamage;
        physicsController.OnLimbBulletDamage += OnLimbBulletDamage;
        physicsController.OnLimbOtherDamage += OnLimbOtherDamage;

        // InputManager.instance must exist by the time this Start runs.
        InputManager.instance.OnJumpInputEvent += OnJumpInput;
        InputManager.instance.OnRunStartInputEvent += OnRunStartInput;
        InputManager.instance.OnRunJumpInputEvent += OnRunJumpInput;

        rotationButtons = FindObjectsOfType<InGameRotationButton>();

        if (CameraFollow.instance != null)
        {
            // The camera follows the spine0 limb's transform, which keeps moving with the body
            // once the ragdoll flies.
            CameraFollow.instance.SetCameraTarget(StickmanSkeletonUtils.GetPhysicsLimb(physicsController.physicsLimbs, "spine0").GetLimbTransform());
        }
    }

    private void Update()
    {
        if (isRunning)
        {
            // Scaled by frame time: at runSpeed 5 and a 0.02 s frame the body moves 0.1 units.
            // Only Jump or ResetPlayer stops it.
            transform.position += transform.right * runSpeed * Time.deltaTime;
        }

        // The rotation buttons turn the run zone's aim while it is shown.
        RunZoneTrigger runZone = GameControllerBase.instance.runZoneTrigger;
        if (runZone != null && (runZone.state == RunZoneTrigger.RunZoneState.zone_entered || runZone.state == RunZoneTrigger.RunZoneState.zone_all_detected))
        {
            foreach (InGameRotationButton button in rotationButtons)
            {
                // Called on every frame a button is held, so the aim keeps turning for as long as
                // it stays pressed.
                if (button.isPressed) runZone.GetJumpDirectionRotation(button.direction);
            }
        }
    }

    private void OnJumpInput(JumpEventParams input)
    {
        physicsAnimationController.animationController.SetJumpFromPositionDirection(input.jumpDirection);
        physicsAnimationController.PlayNonPhysicsAnimation("jump_from_position", 0.1f);
        Jump(input);
    }

    private void OnRunJumpInput(JumpEventParams input)
    {
        // A jump from a run skips the jump_from_position animation and goes straight to the
        // launch.
        Jump(input);
    }

    /// <summary>
    /// Every limb leaves with the same velocity, so the joints hold and the ragdoll flies as one piece.
    /// </summary>
    private void Jump(JumpEventParams input)
    {
        // Stops Update from moving the transform under the flying ragdoll.
        isRunning = false;
        physicsAnimationController.SetRagdoll(true);
        // Direction (0.6, 0.8), force 0.5, factor 15 and ability 1 give a velocity of (4.5, 6).
        Vector3 velocity = (Vector3)input.jumpDirection * input.jumpForce * jumpForceFactor * GetAbilityValue("JumpForce");
        foreach (StickmanPhysicsLimb limb in physicsAnimationController.physicsController.physicsLimbs)
        {
            limb.rb.velocity = velocity;
        }

        // Fired on both kinds of jump, from position and from a run.
        GameEvents.FireEvent(GameEvent.on_start_gameplay);
    }

    private void OnRunStartInput(RunStartEventParams input)
    {
        // Mathf.Lerp clamps runForce to 0..1, so 0.5 gives 5.5 with the defaults 3 and 8.
        runSpeed = Mathf.Lerp(minRunSpeed, maxRunSpeed, input.runForce);
        // The animator gets a ratio of at most 1: 5.5 / 8 = 0.6875, and 3 / 8 = 0.375 at the
        // slowest.
        physicsAnimationController.animationController.SetRunSpeed(runSpeed / maxRunSpeed);
        physicsAnimationController.PlayNonPhysicsAnimation("run", 0.1f);
        isRunning = true;

        GameEvents.FireEvent(GameEvent.on_start_motion);
        if (CameraFollow.instance != null) CameraFollow.instance.OnStartRunning();
    }

    /// <summary>
    /// The used level's value of the named ability on the abilities screen; 1 without one.
    /// </summary>
    private float GetAbilityValue(string abilityName)
    {
        // Both a missing CanvasManager and a missing ability give null, and so a value of 1.
        AbilityProperty ability = CanvasManager.instance != null ? CanvasManager.instance.abilitiesCanvas.GetAbilityProperty(abilityName) : null;
        return ability != null ? ability.currentUsedValue : 1f;
    }

    public void ActivateStunt(string stuntName)
    {
        physicsAnimationController.animationController.PlayStuntAnimation(stuntName);
    }

    /// <summary>
    /// Back to the start: position, initialization pose, idle animation, still limbs, full health.
    /// </summary>
    public void ResetPlayer()
    {
        // Without this, Update would keep moving the reset body.
        isRunning = false;
        transform.position = startPosition;
        physicsAnimationController.SetRagdoll(false);
        foreach (StickmanPhysicsLimb limb in physicsAnimationController.physicsController.physicsLimbs)
        {
            limb.rb.velocity = Vector3.zero;
            limb.rb.angularVelocity = Vector3.zero;
        }
        physicsAnimationController.animationController.SetInitializationPose();
        physicsAnimationController.animationController.LevelReset();
        physicsAnimationController.PlayJointsFrequencyAnimation(JointsFrequencyState.default_joint, -1f);

        // Back to alive, so TakeDamage counts hits again after a death.
        playerState = StickmanPlayerState.alive;
        // Recomputed, so a changed Health ability level takes effect.
        health = maxHealth * GetAbilityValue("Health");
    }

    /// <summary>
    /// Scaled as StickmanEnemy scales its damage; hits below the controller's collision threshold do nothing.
    /// </summary>
    private void OnLimbCollisionDamage(CollisionDamageArgs args, StickmanPhysicsLimb limb)
    {
        float value = PhysicsUtils.GetDamageByCollision(args.collision);
        // The threshold is compared with the raw collision value, before scaling.
        if (value >= physicsAnimationController.physicsController.collisionDamageParameters.minCollisionDamageThreshold)
        {
            TakeDamage(value * StickmanEnemy.damageNormalizer * StickmanEnemy.collisionDamageModifier);
        }
    }

    private void OnLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
    {
        TakeDamage(args.damage * StickmanEnemy.damageNormalizer * StickmanEnemy.bulletDamageModifier);
    }

    private void OnLimbOtherDamage(OtherDamageArgs args, StickmanPhysicsLimb limb)
    {
        // Only saw and explosion args deal damage; any other type is ignored.
        if (args.type == typeof(CircularSawCollisionArgs))
        {
            TakeDamage(((CircularSawCollisionArgs)args.argValue).damage * StickmanEnemy.circularSawDamageModifier);
        }
        if (args.type == typeof(ExplosionDamageArgs))
        {
            TakeDamage(((ExplosionDamageArgs)args.argValue).damage * StickmanEnemy.explosionDamageModifier);
        }
    }

    private void TakeDamage(float damage)
    {
        // After death further hits change nothing, so OnPlayerDeath runs once per life.
        if (playerState == StickmanPlayerState.dead) return;

        health -= damage;
        // Health can go below zero: 10 health hit for 25 leaves -15 and the player dies.
        if (health <= 0f)
        {
            playerState = StickmanPlayerState.dead;
            physicsAnimationController.PlayJointsFrequencyAnimation(JointsFrequencyState.weak_3_joint, 0.1f);
            GameControllerBase.instance.OnPlayerDeath();
        }
    }
}
