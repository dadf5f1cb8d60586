/*
 * Plays each level scene through scripted input and checks what the player, enemies, camera, slow
 * motion, UI and saved progress show afterwards. Each test starts a scene with Game.Start, feeds
 * steps such as press, release, wait, tap and click to Game.Do, and then reads state through
 * Game.Player, Game.Find, Game.Named and the singleton instances. The first group covers whole
 * features. The group after the divider covers the rules those features rest on: charge timing,
 * zone detection, damage numbers, slow-motion phases, rewards and weapon spread. Steps run in
 * order, so each assertion sees only the time that earlier waits have let pass.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// A complete jump input: hold the jump button long enough to charge, then let go, which
    /// launches the player.
    /// </summary>
    static readonly string[] FullJump = { "press JumpButton", "wait 0.3", "release JumpButton" };

    /// <summary>
    /// The player's ragdoll limbs. Tests read their rigidbody velocity and position to see the
    /// launch; index 0 is the limb the camera and jump checks measure from.
    /// </summary>
    static StickmanPhysicsLimb[] PlayerLimbs => Game.Player.physicsAnimationController.physicsController.physicsLimbs;

    /// <summary>
    /// Reads the text of a named UI object; fails with an exception if the object or its Text
    /// component is missing.
    /// </summary>
    static string TextOf(string name) => Game.Named(name).GetComponent<Text>().text;

    /// <summary>
    /// Compares vectors by the length of their difference, since physics velocities and positions
    /// rarely match exactly. The message shows both values.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void L1_JumpStart_ChargeThrowsEveryLimbAlongTheArrowAndWakesEnemies()
    {
        // Killer_0 has enemies whose weapons only fire once the game leaves its waiting state, so
        // the weapon state shows whether the jump woke them.
        Game.Start("Killer_0");
        EnemyWeapon weapon = Game.Find<StickmanEnemy>().enemyWeapon;
        JumpDirectionArrow arrow = Game.Player.jumpDirectionArrow;
        Game.Do("press JumpButton", "wait 0.2");
        // Reads the charge while the button is still held, so the expected launch velocity below
        // uses the same value the release will apply.
        float charge = Game.Find<JumpStartButton>().getProgress;
        Assert.True(arrow.gameObject.activeSelf);
        // The arrow must sit on the first animation limb, not on the physics limb.
        AssertNear(Game.Player.physicsAnimationController.animationController.animationLimbs[0].transform.position, arrow.transform.position);
        Assert.Equal(charge, Game.Named("JumpFill").GetComponent<Image>().fillAmount);
        // Expected launch velocity is arrow rotation applied to +x, scaled by charge and
        // jumpForceFactor. For example, charge 0.5 at 45 degrees with factor 10 gives about (3.54,
        // 3.54, 0).
        Vector3 velocity = arrow.GetProgressArrowRotation() * Vector3.right * charge * Game.Player.jumpForceFactor;
        Assert.Equal(WeaponState.ready_to_shot, weapon.weaponState);

        Game.Do("release JumpButton");
        // Every limb gets the same velocity, so the ragdoll flies as one body and does not
        // stretch.
        Assert.All(PlayerLimbs, limb => AssertNear(velocity, limb.rb.velocity));
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Equal(GameState.gameplay, GameControllerBase.instance.GetGameState());
        Assert.Equal(WeaponState.cooldown, weapon.weaponState); // awake: it pulled the trigger
    }

    [Fact]
    public void L2_RunStart_RunsIntoSlowAimedZoneAndDirectionButtonJumps()
    {
        Game.Start("Parkour_1");
        RunZoneTrigger zone = GameControllerBase.instance.runZoneTrigger;
        Transform arrow = zone.runJumpDirectionArrow.transform;
        // Tapping run and waiting briefly must move the player past x 0.5 and put the zone in
        // motion_started; the camera's temporary follow is still running at that point.
        Game.Do("press RunButton", "wait 0.3", "release RunButton", "wait 0.1");
        Assert.True(Game.Player.transform.position.x > 0.5f);
        Assert.Equal(RunZoneTrigger.RunZoneState.motion_started, zone.state);
        Assert.False(CameraFollow.instance.TempCoroutineStoped());

        Game.Do("wait 0.8");
        // About 1.2 s after the press, the player is inside the zone and the slow motion holds in
        // its duration phase, with the aim arrow showing.
        Assert.Equal(SlowmotionManager.SlowmotionState.duration, SlowmotionManager.instance.state);
        Assert.True(arrow.gameObject.activeSelf);
        float angle = arrow.eulerAngles.z;
        // RotateLeft must raise the arrow's z angle and RotateRight must lower it, each by more
        // than 0.3 degrees over one second of holding.
        Game.Do("press RotateLeft", "wait 1", "release RotateLeft", "wait 0.5");
        Assert.True(arrow.eulerAngles.z > angle + 0.3f);
        angle = arrow.eulerAngles.z;
        Game.Do("press RotateRight", "wait 1", "release RotateRight", "wait 0.5");
        Assert.True(arrow.eulerAngles.z < angle - 0.3f);

        Game.Do("press DirectionButton", "wait 0.1", "release DirectionButton");
        // The direction button launches at its own angle field, not at the arrow's rotation, and
        // with full jumpForceFactor because there is no charge.
        Vector3 velocity = Quaternion.Euler(0, 0, Game.Find<RunJumpDirectionButton>().angle) * Vector3.right * Game.Player.jumpForceFactor;
        Assert.Equal(RunZoneTrigger.RunZoneState.zone_left, zone.state);
        Assert.False(arrow.gameObject.activeSelf);
        AssertNear(velocity, PlayerLimbs[0].rb.velocity, 0.05f);
        // Leaving the zone starts the slow motion's ease-out rather than cutting it off.
        Assert.Equal(SlowmotionManager.SlowmotionState.transitionOut, SlowmotionManager.instance.state);
    }

    [Fact]
    public void L3_Stunts_ShopCellsGiveButtonsIconsAndPressesPlayStuntsAndTransitions()
    {
        Game.Start("Parkour_0");
        // Each shop cell is pressed and then assigned by tapping a screen point, so the stunt that
        // was bought second ends up on Stunt0.
        Game.Do("click ShopButton", "press Shop_backflip", "tap 800 300", "press Shop_frontflip", "tap 500 300", "click CloseShopButton");
        Assert.Equal(CanvasManager.instance.GetStuntIcon("backflip"), Game.Named("Stunt1").GetComponent<InGameStuntButton>().stuntIconImage.sprite);
        Assert.Equal(CanvasManager.instance.GetStuntIcon("frontflip"), Game.Named("Stunt0").GetComponent<InGameStuntButton>().stuntIconImage.sprite);
        Animator animator = Game.Player.physicsAnimationController.animationController.animator;

        Game.Do("press Stunt1", "release Stunt1");
        // Animator layer 0 state names show which stunt plays. Pressing the other stunt during a
        // backflip goes through a transition state first, and a second press reaches the target
        // stunt.
        Assert.Equal("backflip", animator.GetState(0));
        Game.Do("press Stunt0", "release Stunt0");
        Assert.Equal("backflip_to_frontflip", animator.GetState(0));
        Game.Do("press Stunt0", "release Stunt0");
        Assert.Equal("frontflip", animator.GetState(0));
    }

    [Fact]
    public void L4_ArmedEnemies_GuardAimsAtTopLimbShootsAndBrokenJointDisarms()
    {
        Game.Start("Parkour_2");
        StickmanEnemy guard = Game.Find<StickmanEnemy>();
        Assert.StartsWith("Rifle", guard.enemyWeapon.name);
        // Parkour_2 has a rifle guard. A full jump brings the player into its range, and 0.85 s
        // later the guard has aimed and fired.
        Game.Do(FullJump);
        Game.Do("wait 0.85");
        // The weapon IK target is the limb whose entry in limbsWeaponIKPriority is 3; the lookup
        // uses the target's object name.
        Assert.Equal(3, StickmanSkeletonUtils.limbsWeaponIKPriority[guard.stickmanWeaponIK.currentIKTarget.target.name]);
        Assert.True(guard.enemyWeapon.bulletLine.gameObject.activeSelf);
        Assert.True(Game.Player.health < Game.Player.maxHealth);

        // A sudden upward push on the weapon must break it, and a broken weapon turns weapon IK
        // off for the guard.
        guard.enemyWeapon.rb.velocity += Vector3.up * 20;
        Game.Do("wait 0.1");
        Assert.Equal(WeaponState.broken, guard.enemyWeapon.weaponState);
        Assert.False(guard.physicsAnimation.useWeaponIK);
    }

    [Fact]
    public void L5_EnemyDeath_KillerJumpKillsBothCountFallsAndLastDeathWins()
    {
        Game.Start("Killer_0");
        Game.Do(FullJump);
        Game.Do("wait 0.6");
        // The order of FindObjectsOfType is taken as scene order here: the first enemy dies from
        // the jump at 0.6 s, and the second dies 0.4 s later.
        StickmanEnemy[] enemies = Object.FindObjectsOfType<StickmanEnemy>();
        Assert.Equal(new[] { StickmanEnemyState.dead, StickmanEnemyState.alive }, enemies.Select(e => e.stickmanEnemyState));
        Assert.Equal("1", TextOf("EnemiesCountText"));
        Game.Do("wait 0.4");
        Assert.All(enemies, e => Assert.Equal(StickmanEnemyState.dead, e.stickmanEnemyState));
        Assert.Equal("0", TextOf("EnemiesCountText"));
        // One floating notification per kill, so two are alive at once after both deaths.
        Assert.Equal(2, Object.FindObjectsOfType<FloatingInGameNotification>().Length);
        Game.Do("wait 2");
        // The win panel appears only after a delay following the last death. Enemies are destroyed
        // later still, once their own destroyDelay has run out.
        Assert.NotNull(Game.Named("KillerWin"));
        Game.Do("wait 6");
        Assert.Empty(Object.FindObjectsOfType<StickmanEnemy>());
    }

    [Fact]
    public void L6_PlayerDeath_ShotPlayerGetsSlowMotionZoomAndLosePanel()
    {
        Game.Start("Parkour_2");
        Game.Do(FullJump);
        Game.Do("wait 0.9");
        Assert.Equal(StickmanPlayerState.dead, Game.Player.playerState);
        Assert.NotEqual(SlowmotionManager.SlowmotionState.none, SlowmotionManager.instance.state);
        // On the player's death the camera follows the player's spine1 limb and zooms in below the
        // default orthographic size of 5.
        Assert.Same(PlayerLimbs.First(l => l.GetLimbName() == "spine1").transform, CameraFollow.instance.currentRunningSettings.target);
        Assert.True(Camera.main.orthographicSize < 5);
        Game.Do("wait 2");
        Assert.NotNull(Game.Named("ParkourLose"));
        // The lose panel replaces the in-game canvas and is not drawn over it.
        Assert.Null(Game.Named("InGameCanvas"));
    }

    [Fact]
    public void L7_Finish_WinShowsRewardSavesProgressAndMoneyNextLoadsLevelTwo()
    {
        Game.Start("Parkour_0");
        Game.Do(FullJump);
        Game.Do("wait 3");
        // A first win on Parkour_0 pays 100. The level is saved as completed and the next level as
        // unlocked, under the keys GetParkourFormat builds from the level index.
        Assert.Equal("100$", TextOf("Reward"));
        Assert.Equal(100, SinglentonMonoBehaviour<GameData>.instance.money);
        Assert.Equal(SerializedGameData.completedLevel, PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(0)));
        Assert.Equal(SerializedGameData.unlockedLevel, PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(1)));
        Game.Do("click NextLevelButton", "wait 0.6");
        // The wait lets the scene transition finish before the active scene is read.
        Assert.Equal("Parkour_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L8_Restart_RetrySpendsLifeAndResetsPlayerAndButtonsZeroLivesReload()
    {
        Game.Start("Parkour_2");
        Game.Do(FullJump);
        // Losing and pressing retry spends one of three lives, shown as "Lives 2/3".
        Game.Do("wait 3", "click RetryButton", "wait 0.5");
        Assert.Equal("Lives 2/3", TextOf("LevelInfo"));
        Assert.Equal(StickmanPlayerState.alive, Game.Player.playerState);
        Assert.Equal(Game.Player.maxHealth, Game.Player.health);
        Assert.False(Game.Player.physicsAnimationController.isRagdoll);
        // Retry puts the player back near the origin out of ragdoll with full health, and empties
        // the jump fill so a new charge can start.
        Assert.True(PlayerLimbs[0].transform.position.magnitude < 1);
        Assert.Equal(0, Game.Named("JumpFill").GetComponent<Image>().fillAmount);
        Assert.Null(Game.Named("ParkourLose"));
        Game.Do("press JumpButton", "wait 0.1");
        Assert.True(Game.Named("JumpFill").GetComponent<Image>().fillAmount > 0);

        GameControllerBase gc = GameControllerBase.instance;
        // Two restarts spend the two lives that are left. At zero lives the scene reloads with a
        // new controller, and lives are back at 3.
        Game.Do("release JumpButton", "click RestartButton", "click RestartButton", "wait 0.6");
        Assert.NotSame(gc, GameControllerBase.instance);
        Assert.Equal(3, GameControllerBase.instance.playerLifesCount);
    }

    [Fact]
    public void L9_Camera_FollowsSpineWithOffsetZoomsOnNearKillWithRealTimeSlowMotion()
    {
        Game.Start("Killer_0");
        // Taken before the jump: the near kill must point the camera at this enemy's spine1 limb.
        Transform firstKill = Game.Find<StickmanEnemy>().physicsAnimation.physicsController.physicsLimbs.First(l => l.GetLimbName() == "spine1").transform;
        Game.Do("wait 2");
        Transform cam = CameraFollow.instance.transform;
        // Before any jump the camera sits on the first player limb plus followOffset, pulled back
        // 10 units on z.
        AssertNear(PlayerLimbs[0].transform.position + CameraFollow.instance.followOffset + Vector3.back * 10, cam.position, 0.05f);
        Game.Do(FullJump);
        Game.Do("wait 0.9");
        Assert.Same(firstKill, CameraFollow.instance.currentRunningSettings.target);
        Assert.True(Camera.main.orthographicSize < 5);
        // A near kill drops timeScale to 0.1, and one second of waiting brings it back to 1.
        Assert.Equal(0.1f, Time.timeScale);
        Game.Do("wait 1");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void L10_RandomCoins_RollsThreeSlotsAddsTwiceTheNumberAndFadesOut()
    {
        Game.Start("Parkour_0");
        // The coin roll runs for a few seconds before the result is read.
        Game.Do("click CoinsButton", "wait 5");
        int money = SinglentonMonoBehaviour<GameData>.instance.money;
        // The three slots show one digit each and read as one number, and the reward is twice that
        // number. Slots 4, 0, 7 give 407 and 814 money, so the allowed range is 200 to 1998 for a
        // number from 100 to 999.
        Assert.InRange(money, 200, 1998);
        Assert.Equal(money / 2, int.Parse(TextOf("Slot0") + TextOf("Slot1") + TextOf("Slot2")));
        Assert.Equal("+" + money + "$", TextOf("CoinsReward"));
        Assert.Equal(money + "$", TextOf("Money"));
        Game.Do("wait 2");
        // The coins popup fades out and is destroyed about two seconds after the result.
        Assert.Null(Game.Named("RandomCoins"));
    }

    // Rules the jobs rest on.

    [Fact]
    public void L1_JumpCharge_SineRisesAndFallsWhileHeldOnePressPerReset()
    {
        Game.Start("Parkour_0");
        Image fill = Game.Named("JumpFill").GetComponent<Image>();
        // Expected fill after seven steps of 1/60 s at 10 rad/s: 0.5 × (1 − cos(70/60)) ≈ 0.5 × (1
        // − 0.394) ≈ 0.303.
        float sevenFrames = 0.5f * (1 - Mathf.Cos(7 * 10 / 60f)); // 10 rad/s from -90 degrees
        Game.Do("press JumpButton", "wait 0.1");
        Assert.Equal(sevenFrames, fill.fillAmount, 3);
        Game.Do("wait 0.2");
        // At 0.3 s the phase is about 3 rad, so the fill is about 0.995 near the top. At 0.6 s it
        // is about 6 rad, giving about 0.02 near the bottom; holding makes the fill swing and does
        // not cap it.
        Assert.True(fill.fillAmount > 0.95f);
        Game.Do("wait 0.3");
        Assert.True(fill.fillAmount < 0.05f);

        Game.Do("release JumpButton");
        Vector3 velocity = PlayerLimbs[0].rb.velocity;
        float charge = fill.fillAmount;
        // Only one jump per reset: a second press and release must change neither the fill nor the
        // velocity.
        Game.Do("press JumpButton", "wait 0.2", "release JumpButton");
        Assert.Equal(charge, fill.fillAmount);
        Assert.Equal(velocity, PlayerLimbs[0].rb.velocity);

        Game.Do("click RestartButton");
        // Restart sets the fill back to 0 and restarts the sine from its lowest point, so the same
        // seven-step value comes back.
        Assert.Equal(0, fill.fillAmount);
        Game.Do("press JumpButton", "wait 0.1");
        Assert.Equal(sevenFrames, fill.fillAmount, 3);
    }

    [Fact]
    public void L2_RunZone_OneFootEntersBothDetectedLeavingJumpsAtTheAim()
    {
        Game.Start("Parkour_1");
        RunZoneTrigger zone = GameControllerBase.instance.runZoneTrigger;
        Game.Do("press RunButton", "wait 0.3", "release RunButton");
        // Steps at most 120 frames of about 1/60 s, which is about 2 s, until the zone leaves
        // motion_started. This catches the first frame after entry.
        for (int i = 0; i < 120 && zone.state == RunZoneTrigger.RunZoneState.motion_started; i++) Game.Do("wait 0.0167");
        Assert.Equal(RunZoneTrigger.RunZoneState.zone_entered, zone.state);
        // Entry fires as soon as one foot crosses zoneStart, and the slow motion is still easing
        // in.
        Assert.Single(zone.detectionTargets, foot => foot.position.x > zone.zoneStart.position.x);
        Assert.Equal(SlowmotionManager.SlowmotionState.transitionIn, SlowmotionManager.instance.state);
        Game.Do("wait 0.2");
        // The zone waits for the second foot before it counts both as detected.
        Assert.Equal(RunZoneTrigger.RunZoneState.zone_all_detected, zone.state);

        // Without the direction button the zone stays all-detected while the player is inside it.
        // The jump only fires once every foot is past zoneEnd.
        Game.Do("wait 6");
        Assert.Equal(RunZoneTrigger.RunZoneState.zone_all_detected, zone.state);
        Game.Do("wait 2.5");
        Assert.All(zone.detectionTargets, foot => Assert.True(foot.position.x >= zone.zoneEnd.position.x));
        Assert.Equal(RunZoneTrigger.RunZoneState.zone_left, zone.state);
        // An automatic jump on leaving uses 30 degrees and full jumpForceFactor.
        AssertNear(Quaternion.Euler(0, 0, 30) * Vector3.right * Game.Player.jumpForceFactor, PlayerLimbs[0].rb.velocity);
    }

    [Fact]
    public void L8_RestartInRunZone_StopsItsSlowMotionResetsZoneAndDirectionButton()
    {
        Game.Start("Parkour_1");
        RunZoneTrigger zone = GameControllerBase.instance.runZoneTrigger;
        string[] run = { "press RunButton", "wait 0.3", "release RunButton", "wait 1" };
        Game.Do(run);
        // A restart during the zone's slow motion must end it, so timeScale is 1 again and the
        // ragdoll is off.
        Game.Do("click RestartButton", "wait 1");
        Assert.False(Game.Player.physicsAnimationController.isRagdoll);
        Assert.Equal(1f, Time.timeScale);

        Game.Do(run);
        // A jump from the direction button followed by a restart must not leave the button used
        // up: the next run still gets slow motion and a working button.
        Game.Do("click DirectionButton", "wait 0.1", "click RestartButton");
        Game.Do(run);
        Assert.Equal(SlowmotionManager.SlowmotionState.duration, SlowmotionManager.instance.state);
        Game.Do("click DirectionButton");
        Assert.Equal(RunZoneTrigger.RunZoneState.zone_left, zone.state);
        Assert.True(Game.Player.physicsAnimationController.isRagdoll);
    }

    [Fact]
    public void L9_Slowmotion_EasesInHoldsOrWaitsForItsEventEasesOutInRealTime()
    {
        Game.Start("Parkour_0");
        SlowmotionManager slow = SlowmotionManager.instance;
        // Parameters in order: target timeScale 0.1, 0.2 s in, 0.5 s hold, 0.4 s out.
        slow.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0.5f, 0.4f));
        Game.Do("wait 0.1");
        Assert.Equal(SlowmotionManager.SlowmotionState.transitionIn, slow.state);
        // Halfway through the ease-in, timeScale is 1 + (0.1 − 1) × 0.5 = 0.55.
        Assert.Equal(0.55f, Time.timeScale, 2);
        Game.Do("wait 0.2");
        Assert.Equal(SlowmotionManager.SlowmotionState.duration, slow.state);
        Assert.Equal(0.1f, Time.timeScale);
        Game.Do("wait 0.5");
        Assert.Equal(SlowmotionManager.SlowmotionState.transitionOut, slow.state);
        Game.Do("wait 0.4");
        Assert.Equal(SlowmotionManager.SlowmotionState.none, slow.state);
        Assert.Equal(1f, Time.timeScale);

        bool done = false;
        // A zero hold with a condition keeps the duration phase until the condition returns true,
        // however long that takes.
        slow.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.2f, 0.1f, 0f, 0.1f, () => done));
        Game.Do("wait 2");
        Assert.Equal(SlowmotionManager.SlowmotionState.duration, slow.state);
        Assert.Equal(0.2f, Time.timeScale);
        slow.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.5f, 0.1f, 0.1f, 0.1f));
        // A new request while one runs is refused, and the refusal is only logged.
        Assert.Contains("Can't start new slowmotion", Game.output.ToString());
        done = true;
        // After the condition turns true, the 0.1 s ease-out finishes within the 0.2 s wait.
        Game.Do("wait 0.2");
        Assert.Equal(1f, Time.timeScale);

        slow.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 5f, 0.2f));
        Game.Do("wait 0.5");
        // StopSlowmotion ends a long hold at once and sets timeScale to 1 without easing out.
        slow.StopSlowmotion();
        Assert.Equal(SlowmotionManager.SlowmotionState.none, slow.state);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void L9_TempFollow_RefusedWhileOneRunsThenCameraReturnsToItsSize()
    {
        Game.Start("Parkour_0");
        CameraFollow follow = CameraFollow.instance;
        Transform finish = Game.Named("Finish").transform;
        TempFollowSettings first = new TempFollowSettings { target = finish, targetCamSize = 8, inTransitionTime = 0.5f, followTime = 0.5f, outTransitionTime = 0.5f };
        follow.TempFollow(first);
        // This second request comes while the first is running, so it is ignored:
        // currentRunningSettings stays the same object and the size stays 8, not 2.
        follow.TempFollow(new TempFollowSettings { target = Game.Player.transform, targetCamSize = 2, inTransitionTime = 1, followTime = 1, outTransitionTime = 1 });
        Game.Do("wait 0.6");
        Assert.Same(first, follow.currentRunningSettings);
        Assert.Equal(8f, Camera.main.orthographicSize);
        // The camera keeps its z of −10 while it follows the target's x and y.
        AssertNear(new Vector3(finish.position.x, finish.position.y, -10), follow.transform.position, 0.5f);
        Game.Do("wait 1");
        Assert.True(follow.TempCoroutineStoped());
        // After 0.5 + 0.5 + 0.5 s the follow has ended and the size is back to 5.
        Assert.Equal(5f, Camera.main.orthographicSize);
    }

    /// <summary>
    /// A fake collision whose relative velocity has the given speed along +x, with no collider and
    /// an empty contact.
    /// </summary>
    static Collision Hit(float speed) => new Collision(null, Vector3.right * speed, new ContactPoint());

    /// <summary>
    /// Counts sounds that are playing one-shot, leaving out looping music, so a scream can be told
    /// apart from the music.
    /// </summary>
    static int Screams() => Object.FindObjectsOfType<SoundPlayerInstance>().Count(s => s.audioSource.isPlaying && !s.audioSource.loop);

    [Fact]
    public void L5_Damage_BulletCollisionSawExplosionFormulasAndScreamThreshold()
    {
        Game.Start("Killer_0");
        Game.Do("wait 1.1"); // past the scream delay
        StickmanEnemy enemy = Game.Find<StickmanEnemy>();
        IDamageable limb = enemy.physicsAnimation.physicsController.physicsLimbs[0];
        float health = enemy.health;
        void Drop(float expected) { Assert.Equal(health - expected, enemy.health, 3); health = enemy.health; }

        limb.GetCollisionDamage(new CollisionDamageArgs { collision = Hit(1.9f) });
        // Collision damage is speed × 1.5 below the scream threshold, so a hit at 1.9 costs 2.85
        // and makes no scream.
        Drop(1.9f * 1.5f);
        Assert.Equal(0, Screams());
        limb.GetCollisionDamage(new CollisionDamageArgs { collision = Hit(3.5f) });
        // Worked: 3.5 × 1.5 = 5.25, plus Lerp(5, 50, 0.5/17) ≈ 6.32, for about 11.57 in total, and
        // one scream.
        Drop(3.5f * 1.5f + Mathf.Lerp(5, 50, 0.5f / 17)); // plus the limb's damage above the threshold of 3
        Assert.Equal(1, Screams());
        limb.GetBulletDamage(new BulletDamageArgs { damage = 1 });
        // On this limb a bullet of damage 1 costs 2.5 health.
        Drop(2.5f);
        // A saw hit and an explosion, both of damage 0.002, each cost exactly 1 health on this
        // limb.
        limb.GetOtherDamage(new OtherDamageArgs { type = typeof(CircularSawCollisionArgs), argValue = new CircularSawCollisionArgs { collision = Hit(1), damage = 0.002f } });
        Drop(1);
        limb.GetOtherDamage(new OtherDamageArgs { type = typeof(ExplosionDamageArgs), argValue = new ExplosionDamageArgs { damage = 0.002f } });
        Drop(1);
        Game.Do("wait 1.5");
        // The health bar catches up to health / maxHealth after a delay; checked to one decimal.
        Assert.Equal(health / enemy.maxHealth, enemy.healthbar.value, 1);

        IDamageable playerLimb = PlayerLimbs[0];
        playerLimb.GetBulletDamage(new BulletDamageArgs { damage = 2 });
        playerLimb.GetCollisionDamage(new CollisionDamageArgs { collision = Hit(15) });
        // Player limbs use other numbers: a bullet of 2 together with a hit at 15 leaves 95. A hit
        // at 20 then costs 30 more.
        Assert.Equal(95, Game.Player.health, 3);
        playerLimb.GetCollisionDamage(new CollisionDamageArgs { collision = Hit(20) });
        Assert.Equal(65, Game.Player.health, 3);
    }

    [Fact]
    public void L5_EnemyDeath_OnceThenFadesAndIsDestroyedAfterItsDelay()
    {
        Game.Start("Killer_0");
        StickmanEnemy enemy = Game.Find<StickmanEnemy>();
        IDamageable head = enemy.physicsAnimation.physicsController.physicsLimbs[3];
        // The second bullet on an already dead enemy must not count a second death or add a second
        // notification.
        head.GetBulletDamage(new BulletDamageArgs { damage = 8 });
        head.GetBulletDamage(new BulletDamageArgs { damage = 8 });
        Assert.Equal(StickmanEnemyState.dead, enemy.stickmanEnemyState);
        Assert.Equal("1", TextOf("EnemiesCountText"));
        Assert.Single(Object.FindObjectsOfType<FloatingInGameNotification>());
        // The destroy delay is read as game time, so the slow motion from the kill stretches it in
        // real time.
        Assert.Equal(6.05f, enemy.destroyDelay, 3);

        Game.Do("wait 6.5"); // 6.05 s of game time, slowed by the near kill, are not over yet
        Assert.False(enemy == null);
        // The enemy fades during the delay: limb alpha is below half before it is destroyed.
        Assert.True(enemy.physicsAnimation.physicsController.physicsLimbs[0].spriteRenderer.color.a < 0.5f);
        Game.Do("wait 1");
        // Unity's overloaded == reports a destroyed object as null even though the C# reference
        // remains.
        Assert.True(enemy == null);
    }

    [Fact]
    public void L7_Reward_RepeatWinPaysSubsequentRewardAndKeepsCompletedNextLevel()
    {
        Game.Start("Parkour_0");
        string next = SerializedGameData.instance.GetParkourFormat(1);
        // The next level is already completed before the win, and the save must not lower it to
        // unlocked.
        PlayerPrefs.SetInt(next, SerializedGameData.completedLevel);
        Game.Do(FullJump);
        Game.Do("wait 1.5");
        Assert.Equal(SerializedGameData.completedLevel, PlayerPrefs.GetInt(next));

        Game.Load("Parkour_0");
        // A repeat win pays 20, so money goes from 100 to 120.
        Assert.Equal(20, GameControllerBase.instance.levelReward);
        Game.Do(FullJump);
        Game.Do("wait 1.5");
        Assert.Equal(120, SinglentonMonoBehaviour<GameData>.instance.money);
    }

    [Fact]
    public void L7_LastLevel_HidesNextButtonGroupsRewardInThreesMenuReturns()
    {
        Game.Start("Parkour_2");
        Game.Do("press JumpButton", "wait 0.15", "release JumpButton", "wait 3"); // half a charge: 45 degrees, into the finish
        Assert.NotNull(Game.Named("ParkourWin"));
        Assert.Null(Game.Named("NextLevelButton"));
        // Nothing is saved past the last parkour level.
        Assert.False(PlayerPrefs.HasKey(SerializedGameData.instance.GetParkourFormat(3)));

        GameResultCanvas result = CanvasManager.instance.gameResultCanvas;
        GameControllerBase.instance.levelReward = 1234567;
        // Calling the result screen directly with large rewards shows that digits are grouped in
        // threes with dots.
        result.ShowGameResult(GameResult.win, GameType.parkour);
        Assert.Equal("1.234.567$", TextOf("Reward"));
        GameControllerBase.instance.levelReward = 123456;
        result.ShowGameResult(GameResult.win, GameType.parkour);
        Assert.Equal("123.456$", TextOf("Reward"));

        Game.Do("click MenuButton", "wait 0.6");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L4_EnemyWeapons_EachTypeEquippedShotgunFiresFourSpreadPellets()
    {
        Game.Start("Killer_1");
        StickmanEnemy[] enemies = Object.FindObjectsOfType<StickmanEnemy>();
        // Each enemy's weapon name and IK pose name follow its weaponType.
        Assert.All(enemies, e => Assert.StartsWith(e.weaponType.ToString(), e.enemyWeapon.name));
        Assert.All(enemies, e => Assert.Equal(e.weaponType.ToString(), e.stickmanWeaponIK.poses[e.stickmanWeaponIK.currentEditorPoseID].poseName));
        EnemyShotgun shotgun = Assert.IsType<EnemyShotgun>(enemies.Single(e => e.weaponType == StickmanEnemyWeaponType.Shotgun).enemyWeapon);

        // A click on the jump button has no charge, so it starts the game but does not move the
        // player.
        Game.Do("click JumpButton"); // a jump without force: the player stays, the game starts
        Transform shootPoint = shotgun.shootPoint;
        // Moves the whole player so its first limb sits 5 units in front of the shotgun along
        // shootPoint.right.
        Game.Player.transform.position += shootPoint.position + shootPoint.right * 5 - PlayerLimbs[0].transform.position;
        Game.Do("wait 1.3");
        // Pellet angles are taken from each line's end point relative to the shooting direction.
        float[] angles = shotgun.lineRenderes.Select(l => PhysicsUtils.GetSignedAngle(l.GetPosition(1) - shootPoint.position) - PhysicsUtils.GetSignedAngle(shootPoint.right)).ToArray();
        Assert.All(shotgun.lineRenderes, l => Assert.True(l.gameObject.activeSelf));
        // Four pellets 5 degrees apart, centred on the aim; rounded to one decimal because physics
        // adds small errors.
        Assert.Equal(new[] { -7.5f, -2.5f, 2.5f, 7.5f }, angles.Select(a => Mathf.Round(a * 10) / 10));
    }
}
