using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static readonly string[] FullJump = { "press JumpButton", "wait 0.3", "release JumpButton" };

    static StickmanPhysicsLimb[] PlayerLimbs => Game.Player.physicsAnimationController.physicsController.physicsLimbs;

    static string TextOf(string name) => Game.Named(name).GetComponent<Text>().text;

    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void L1_JumpStart_ChargeThrowsEveryLimbAlongTheArrowAndWakesEnemies()
    {
        Game.Start("Killer_0");
        EnemyWeapon weapon = Game.Find<StickmanEnemy>().enemyWeapon;
        JumpDirectionArrow arrow = Game.Player.jumpDirectionArrow;
        Game.Do("press JumpButton", "wait 0.2");
        float charge = Game.Find<JumpStartButton>().getProgress;
        Assert.True(arrow.gameObject.activeSelf);
        Assert.Equal(charge, Game.Named("JumpFill").GetComponent<Image>().fillAmount);
        Vector3 velocity = arrow.GetProgressArrowRotation() * Vector3.right * charge * Game.Player.jumpForceFactor;
        Assert.Equal(WeaponState.ready_to_shot, weapon.weaponState);

        Game.Do("release JumpButton");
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
        Game.Do("press RunButton", "wait 0.3", "release RunButton", "wait 0.1");
        Assert.True(Game.Player.transform.position.x > 0.5f);
        Assert.Equal(RunZoneTrigger.RunZoneState.motion_started, zone.state);
        Assert.False(CameraFollow.instance.TempCoroutineStoped());

        Game.Do("wait 0.8");
        Assert.Equal(SlowmotionManager.SlowmotionState.duration, SlowmotionManager.instance.state);
        Assert.True(arrow.gameObject.activeSelf);
        float angle = arrow.eulerAngles.z;
        Game.Do("press RotateLeft", "wait 1", "release RotateLeft");
        Assert.True(arrow.eulerAngles.z > angle + 0.3f);
        angle = arrow.eulerAngles.z;
        Game.Do("press RotateRight", "wait 1", "release RotateRight");
        Assert.True(arrow.eulerAngles.z < angle - 0.3f);

        Vector3 velocity = arrow.right * Game.Player.jumpForceFactor;
        Game.Do("click DirectionButton");
        Assert.Equal(RunZoneTrigger.RunZoneState.zone_left, zone.state);
        Assert.False(arrow.gameObject.activeSelf);
        AssertNear(velocity, PlayerLimbs[0].rb.velocity, 0.05f);
        Assert.Equal(SlowmotionManager.SlowmotionState.transitionOut, SlowmotionManager.instance.state);
    }

    [Fact]
    public void L3_Stunts_ShopCellsGiveButtonsIconsAndPressesPlayStuntsAndTransitions()
    {
        Game.Start("Parkour_0");
        Game.Do("click ShopButton", "press Shop_backflip", "tap 800 300", "press Shop_frontflip", "tap 500 300", "click CloseShopButton");
        Assert.Equal(CanvasManager.instance.GetStuntIcon("backflip"), Game.Named("Stunt1").GetComponent<InGameStuntButton>().stuntIconImage.sprite);
        Assert.Equal(CanvasManager.instance.GetStuntIcon("frontflip"), Game.Named("Stunt0").GetComponent<InGameStuntButton>().stuntIconImage.sprite);
        Animator animator = Game.Player.physicsAnimationController.animationController.animator;

        Game.Do("press Stunt1", "release Stunt1");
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
        Game.Do(FullJump);
        Game.Do("wait 0.85");
        Assert.Equal(3, StickmanSkeletonUtils.limbsWeaponIKPriority[guard.stickmanWeaponIK.currentIKTarget.target.name]);
        Assert.True(guard.enemyWeapon.bulletLine.gameObject.activeSelf);
        Assert.True(Game.Player.health < Game.Player.maxHealth);

        guard.enemyWeapon.rb.AddForce(Vector3.up * 20, ForceMode.VelocityChange);
        Game.Do("wait 0.1");
        Assert.Equal(WeaponState.broken, guard.enemyWeapon.weaponState);
        Assert.False(guard.physicsAnimation.useWeaponIK);
    }

    [Fact]
    public void L5_EnemyDeath_KillerJumpKillsBothCountFallsAndLastDeathWins()
    {
        Game.Start("Killer_0");
        Game.Do(FullJump);
        Game.Do("wait 1");
        StickmanEnemy[] enemies = Object.FindObjectsOfType<StickmanEnemy>();
        Assert.All(enemies, e => Assert.Equal(StickmanEnemyState.dead, e.stickmanEnemyState));
        Assert.Equal("0", TextOf("EnemiesCountText"));
        Assert.Equal(2, Object.FindObjectsOfType<FloatingInGameNotification>().Length);
        Game.Do("wait 2");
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
        Assert.Same(PlayerLimbs.First(l => l.GetLimbName() == "spine1").transform, CameraFollow.instance.currentRunningSettings.target);
        Assert.True(Camera.main.orthographicSize < 5);
        Game.Do("wait 2");
        Assert.NotNull(Game.Named("ParkourLose"));
        Assert.Null(Game.Named("InGameCanvas"));
    }

    [Fact]
    public void L7_Finish_WinShowsRewardSavesProgressAndMoneyNextLoadsLevelTwo()
    {
        Game.Start("Parkour_0");
        Game.Do(FullJump);
        Game.Do("wait 3");
        Assert.Equal("100$", TextOf("Reward"));
        Assert.Equal(100, SinglentonMonoBehaviour<GameData>.instance.money);
        Assert.Equal(SerializedGameData.completedLevel, PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(0)));
        Assert.Equal(SerializedGameData.unlockedLevel, PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(1)));
        Game.Do("click NextLevelButton", "wait 0.6");
        Assert.Equal("Parkour_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L8_Restart_RetrySpendsLifeAndResetsPlayerAndButtonsZeroLivesReload()
    {
        Game.Start("Parkour_2");
        Game.Do(FullJump);
        Game.Do("wait 3", "click RetryButton", "wait 0.5");
        Assert.Equal("Lives 2/3", TextOf("LevelInfo"));
        Assert.Equal(StickmanPlayerState.alive, Game.Player.playerState);
        Assert.Equal(Game.Player.maxHealth, Game.Player.health);
        Assert.False(Game.Player.physicsAnimationController.isRagdoll);
        Assert.True(PlayerLimbs[0].transform.position.magnitude < 1);
        Assert.Equal(0, Game.Named("JumpFill").GetComponent<Image>().fillAmount);
        Assert.Null(Game.Named("ParkourLose"));
        Game.Do("press JumpButton", "wait 0.1");
        Assert.True(Game.Named("JumpFill").GetComponent<Image>().fillAmount > 0);

        GameControllerBase gc = GameControllerBase.instance;
        Game.Do("release JumpButton", "click RestartButton", "click RestartButton", "wait 0.6");
        Assert.NotSame(gc, GameControllerBase.instance);
        Assert.Equal(3, GameControllerBase.instance.playerLifesCount);
    }

    [Fact]
    public void L9_Camera_FollowsSpineWithOffsetZoomsOnNearKillWithRealTimeSlowMotion()
    {
        Game.Start("Killer_0");
        Game.Do("wait 2");
        Transform cam = CameraFollow.instance.transform;
        AssertNear(PlayerLimbs[0].transform.position + CameraFollow.instance.followOffset + Vector3.back * 10, cam.position, 0.05f);
        Game.Do(FullJump);
        Game.Do("wait 0.7");
        Assert.Equal("spine1", CameraFollow.instance.currentRunningSettings.target.name);
        Assert.NotSame(Game.Player.transform, CameraFollow.instance.currentRunningSettings.target.root);
        Assert.Equal(0.1f, Time.timeScale);
        Game.Do("wait 1.2");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void L10_RandomCoins_RollsThreeSlotsAddsTwiceTheNumberAndFadesOut()
    {
        Game.Start("Parkour_0");
        Game.Do("click CoinsButton", "wait 5");
        int money = SinglentonMonoBehaviour<GameData>.instance.money;
        Assert.InRange(money, 200, 1998);
        Assert.Equal(money / 2, int.Parse(TextOf("Slot0") + TextOf("Slot1") + TextOf("Slot2")));
        Assert.Equal("+" + money + "$", TextOf("CoinsReward"));
        Assert.Equal(money + "$", TextOf("Money"));
        Game.Do("wait 2");
        Assert.Null(Game.Named("RandomCoins"));
    }
}
