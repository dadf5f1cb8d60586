/*
 * Drives the running game through the Game harness in xUnit facts. Each fact starts a scene, acts
 * on one group of components (effects pooling, scene transition, hinge joints, enemy weapon
 * mounts, outfit layout, healthbars, ammo, indicators, input scaling or the UI positioning scene),
 * moves time with "wait" commands and asserts the state that results. Each fact calls Game.Start
 * first, so singleton instances and the Game.Find and Game.Named lookups read the scene that was
 * just loaded. Timed checks bracket a threshold with two waits, one just before it and one just
 * after, so each delay is pinned down without depending on the frame it lands on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PartsTests
{
    // A weapon with a clip, as a subclass of WeaponBase would plug one in.
    class ClipWeapon : WeaponBase
    {
        /// <summary>
        /// The ammo fact expects this clip to allow two shots before it reloads, and to report a
        /// count of 2 after reloading.
        /// </summary>
        public LimitedAmmoSupplyModule clip = new LimitedAmmoSupplyModule(2, 2);
        /// <summary>
        /// Returns the same field on every read, so the counts the test reads through gun.clip are
        /// the ones the weapon spends.
        /// </summary>
        public override IAmmoSupplyModule ammoSupplyModule => clip;
    }

    /// <summary>
    /// The object is switched off before the caller adds components to it, so fields such as
    /// healthbarStrip can be assigned before the component runs; the caller activates it
    /// afterwards. Passing false to SetParent keeps local values instead of the world position.
    /// </summary>
    static GameObject Inactive(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go;
    }

    [Fact]
    public void U1_Effects_PooledSoundsParticlesWithCooldownAndFadingIcons()
    {
        Game.Start("Parkour_0");
        EffectsManager fx = SinglentonMonoBehaviour<EffectsManager>.instance;

        // The instance stays active until its sound is done: it is still active after 0.9 s and
        // has been returned to the pool by 1.1 s.
        SoundPlayerInstance once = fx.PlaySoundOnce("bone-crack", new SoundPlaySettings { pitch = 2 });
        Assert.True(once.audioSource.isPlaying);
        Game.Do("wait 0.9");
        Assert.True(once.gameObject.activeSelf);
        Game.Do("wait 0.2");
        Assert.False(once.gameObject.activeSelf);
        // A returned instance is handed out again, here for a different sound, so a caller must
        // not keep using an instance after its sound has ended.
        Assert.Same(once, fx.PlaySoundOnce("impact_1", new SoundPlaySettings()));
        // The third argument acts as a cooldown: impact_1 has just played, so a second request
        // within 0.5 s returns null and plays nothing.
        Assert.Null(fx.PlaySoundOnce("impact_1", new SoundPlaySettings(), 0.5f));
        // An unknown name also gives null, so callers must check the result before using it.
        Assert.Null(fx.PlaySoundOnce("no-such-sound", new SoundPlaySettings()));
        Assert.True(fx.PlaySoundLoop("scream_0", new SoundPlaySettings()).audioSource.loop);

        int dust = 0;
        // The second dust summon comes 0.05 s after the first, falls inside the particle cooldown
        // and never calls its callback, so the count stays at 1.
        fx.SummonParticle<DustParticle>(Vector3.zero, Quaternion.identity, p => dust++);
        Game.Do("wait 0.05");
        fx.SummonParticle<DustParticle>(Vector3.zero, Quaternion.identity, p => dust++);
        Assert.Equal(1, dust);

        fx.SummonFloatingIcon("EnemyDeathIcon", Game.Player.transform, Vector3.zero, Vector3.zero, FloatingInGameNotification.TargetRelativeOffset.world);
        // Found straight after summoning, while it is the only notification in the scene.
        FloatingInGameNotification icon = Game.Find<FloatingInGameNotification>();
        // About halfway through the fade the line's alpha is near 0.5. By 0.55 s the icon has
        // destroyed itself, which Unity's overloaded == reports as null.
        Game.Do("wait 0.25");
        Assert.InRange(icon.lineSr.color.a, 0.4f, 0.6f);
        Game.Do("wait 0.3");
        Assert.True(icon == null);
    }

    [Fact]
    public void U1_Rules_CooldownIsPerTypeAndThePoolKeepsEachObjectOnce()
    {
        Game.Start("Parkour_0");
        EffectsManager fx = SinglentonMonoBehaviour<EffectsManager>.instance;
        var spawned = new List<UnityPoolObject>();
        // The four summons in this frame give four callbacks, two of them for the same explosion
        // type, so no summon here is held back by another type's cooldown.
        fx.SummonParticle<DustParticle>(Vector3.zero, Quaternion.identity, spawned.Add);
        fx.SummonParticle<BloodParticle>(Vector3.zero, Quaternion.identity, spawned.Add);
        fx.SummonParticle<ExplosionParticle>(Vector3.zero, Quaternion.identity, spawned.Add);
        fx.SummonParticle<ExplosionParticle>(Vector3.zero, Quaternion.identity, spawned.Add);
        Assert.Equal(4, spawned.Count);
        // 0.15 s is longer than the dust cooldown seen in the previous fact, so the fifth summon
        // succeeds.
        Game.Do("wait 0.15");
        fx.SummonParticle<DustParticle>(Vector3.zero, Quaternion.identity, spawned.Add);
        Assert.Equal(5, spawned.Count);

        // Pushed twice, handed out once; a sound instance the pool did not make is destroyed on push.
        SoundPlayerInstance a = fx.PlaySoundLoop("scream_2", new SoundPlaySettings());
        a.Push();
        // The second push must not add the instance again; if it did, the next two requests would
        // both return a.
        a.Push();
        Assert.Same(a, fx.PlaySoundLoop("scream_2", new SoundPlaySettings()));
        Assert.NotSame(a, fx.PlaySoundLoop("scream_2", new SoundPlaySettings()));
        // Made outside the pool, so pushing it destroys it. The wait lets Unity's end-of-frame
        // Destroy take effect before the null check.
        SoundPlayerInstance stray = Object.Instantiate(fx.soundInstnacePrefab);
        stray.Push();
        Game.Do("wait 0.02");
        Assert.True(stray == null);
    }

    [Fact]
    public void U2_SceneTransition_PlaysEnableWaitsHalfASecondThenLoads()
    {
        Game.Start("Parkour_0");
        SceneTransitionCanvas transition = SceneTransitionCanvas.instance;
        // LoadScene starts the enable animation at once but swaps scenes only after about half a
        // second: the active scene is still Parkour_0 at 0.45 s and is Parkour_1 at 0.55 s.
        transition.LoadScene("Parkour_1");
        Assert.Equal("transition-enable", transition.animator.GetState(0));
        Game.Do("wait 0.45");
        Assert.Equal("Parkour_0", SceneManager.GetActiveScene().name);
        Game.Do("wait 0.1");
        Assert.Equal("Parkour_1", SceneManager.GetActiveScene().name);
        // The same canvas instance survives the load, and no second one exists afterwards.
        Assert.Same(transition, SceneTransitionCanvas.instance);
        Assert.Single(Object.FindObjectsOfType<SceneTransitionCanvas>());
    }

    [Fact]
    public void U3_HingeJointSettings_CaptureWriteAndMakeAJointWithTheSameSettings()
    {
        Game.Start("Parkour_0");
        StickmanPhysicsLimb[] limbs = Game.Player.physicsAnimationController.physicsController.physicsLimbs;
        HingeJoint hj = StickmanSkeletonUtils.GetPhysicsLimb(limbs, "rarm2").hj;
        // Every limit, spring and motor field gets a distinct non-default value, so any field that
        // is not copied shows up in the equality checks.
        hj.limits = new JointLimits { min = -30, max = 60, bounciness = 0.2f };
        hj.spring = new JointSpring { spring = 50, damper = 5, targetPosition = 10 };
        hj.motor = new JointMotor { force = 7, targetVelocity = 3, freeSpin = true };
        // useMotor is left false; the new joint must keep it false even though the motor values
        // are copied.
        hj.useLimits = hj.useSpring = true;

        // GetSettings builds a holder read from the joint, while WriteSettingsToAsset fills a
        // holder that already exists; the new joint is built from the written one.
        HingeJointSettingsHolder captured = HingeJointUtils.GetSettings(hj), holder = ScriptableObject.CreateInstance<HingeJointSettingsHolder>();
        HingeJointUtils.WriteSettingsToAsset(holder, hj);
        Assert.Equal(60, captured.limits.max);
        // Builds a new joint from the holder for the larm2 body; it keeps the source joint's
        // connectedBody, as asserted below.
        HingeJoint made = HingeJointUtils.GetJoint(StickmanSkeletonUtils.GetPhysicsLimb(limbs, "larm2").rb, holder);

        Assert.NotSame(hj, made);
        Assert.Equal(hj.limits, made.limits);
        Assert.Equal(hj.spring, made.spring);
        Assert.Equal(hj.motor, made.motor);
        Assert.Same(hj.connectedBody, made.connectedBody);
        Assert.True(made.useLimits && made.useSpring && !made.useMotor);
    }

    [Fact]
    public void U4_EnemyWeaponMount_SavedOnOneSkeletonEmployedOnAnother()
    {
        Game.Start("Killer_0");
        Game.Do("wait 1.1");
        StickmanEnemy[] enemies = Object.FindObjectsOfType<StickmanEnemy>();
        EnemyWeapon placed = enemies[0].enemyWeapon;
        // Places the weapon at (0.8, 0.2) in the local space of the arms root, turned 30 degrees,
        // with limits -10..40 and a spring target of 5, so each value can be traced after the
        // move.
        Transform arms = placed.armsIKRoot = enemies[0].stickmanWeaponIK.anchorsHolder;
        placed.transform.position = arms.TransformPoint(new Vector3(0.8f, 0.2f, 0));
        placed.transform.rotation = arms.rotation * Quaternion.Euler(0, 0, 30);
        placed.limbConnectionJoint.limits = new JointLimits { min = -10, max = 40 };
        placed.limbConnectionJoint.spring = new JointSpring { targetPosition = 5 };
        // Saving records the pose relative to armsIKRoot and the name of the limb the joint is
        // attached to, here rarm2.
        placed.SaveWeaponSpawnSettings();
        Assert.Equal("rarm2", placed.spawnSettings.jointConnections[0].limbName);

        EnemyWeapon copy = Object.Instantiate(placed);
        Transform otherArms = enemies[1].stickmanWeaponIK.anchorsHolder;
        StickmanPhysicsController other = enemies[1].physicsAnimation.physicsController;
        // Applied to a copy on the second enemy: the same local pose under that enemy's arms root,
        // and the joint reattached to its rarm2 body.
        copy.EmployWeaponSpawnSettings(otherArms, other);

        Vector3 local = otherArms.InverseTransformPoint(copy.transform.position);
        Assert.Equal(0.8f, local.x, 3);
        Assert.Equal(0.2f, local.y, 3);
        Assert.Equal(30f, (Quaternion.Inverse(otherArms.rotation) * copy.transform.rotation).eulerAngles.z, 2);
        HingeJoint joint = copy.limbConnectionJoint;
        // Limits and spring target are shifted by minus the weapon's world z angle. With an angle
        // of 30, min -10 becomes -40, max 40 becomes 10, and target 5 becomes -25.
        float angle = copy.transform.eulerAngles.z;
        Assert.Same(StickmanSkeletonUtils.GetPhysicsLimb(other.physicsLimbs, "rarm2").rb, joint.connectedBody);
        Assert.Equal(-10 - angle, joint.limits.min, 3);
        Assert.Equal(40 - angle, joint.limits.max, 3);
        Assert.Equal(5 - angle, joint.spring.targetPosition, 3);
        // The source weapon's joint keeps -10, so the shift is applied to the copy only.
        Assert.Equal(-10, placed.limbConnectionJoint.limits.min);
        // breakForce stays infinite right after employing and becomes 300 somewhere between 0.9 s
        // and 1.1 s later.
        Assert.Equal(Mathf.Infinity, joint.breakForce);
        Game.Do("wait 0.9");
        Assert.Equal(Mathf.Infinity, joint.breakForce);
        Game.Do("wait 0.2");
        Assert.Equal(300f, joint.breakForce);
    }

    [Fact]
    public void U5_OutfitEditor_SortsButtonsByTheirGroupAndBindsPriceTexts()
    {
        Game.Start("Parkour_0");
        // The jump starts play; the outfit fact in ScreenTests shows that the outfit screen opens
        // only once play has started.
        Game.Do("press JumpButton", "wait 0.3", "release JumpButton", "click OutfitsButton");
        Transform panel = Game.Named("Outfits").transform;
        GameObject helmets = new GameObject("Helmets", typeof(RectTransform)), chests = new GameObject("Chests", typeof(RectTransform));
        helmets.transform.SetParent(panel, false);
        chests.transform.SetParent(panel, false);
        Game.Named("OutfitCap").transform.SetParent(helmets.transform, false);
        Game.Named("OutfitHelmet").transform.SetParent(helmets.transform, false);
        OutfitItemButton vest = Game.Named("OutfitVest").GetComponent<OutfitItemButton>();
        vest.transform.SetParent(chests.transform, false);

        OutfitButtonsSorter sorter = panel.gameObject.AddComponent<OutfitButtonsSorter>();
        sorter.groups = new List<OutfitButtonSortingGroup>
        {
            new OutfitButtonSortingGroup { root = helmets, rawLength = 3, buttonWidth = 100, buttonHeight = 100 },
            new OutfitButtonSortingGroup { root = chests, rawLength = 2, rightOffset = 500, topOffset = 20, buttonWidth = 100, buttonHeight = 50, gapWidth = 10, gapHeight = 5 }
        };
        // The vest sits under chests, which is the root of the second group.
        Assert.Same(sorter.groups[1], sorter.GetGroup(vest));
        // Index 3 in a row length of 2 gives column 1, row 1. x = 500 + 1*(100+10) + 100/2 = 660
        // and y = -(20 + 1*(50+5) + 50/2) = -100, so the position marks the button's centre.
        sorter.SetSortedPosition(3, vest);
        Assert.Equal(new Vector2(660, -100), ((RectTransform)vest.transform).anchoredPosition);

        OutfitButtonHelper helper = panel.gameObject.AddComponent<OutfitButtonHelper>();
        helper.buttonsRoot = panel.gameObject;
        OutfitItemButton[] buttons = panel.GetComponentsInChildren<OutfitItemButton>();
        Text[] prices = Array.ConvertAll(buttons, b => b.itemPriceText);
        foreach (OutfitItemButton b in buttons) b.itemPriceText = null;
        // Each button's price text is cleared first, so the assertion shows that
        // SetButtonsTextPrice found every original text again under buttonsRoot.
        helper.SetButtonsTextPrice();
        // Three buttons across both groups: the cap and helmet under helmets and the vest under
        // chests.
        Assert.Equal(3, buttons.Length);
        Assert.Equal(prices, Array.ConvertAll(buttons, b => b.itemPriceText));
    }

    [Fact]
    public void U5_Healthbars_UIStripWidthAndWorldBarScaleFollowTheValue()
    {
        Game.Start("Killer_0");
        GameObject bar = Inactive("Healthbar", Game.Find<Canvas>().transform);
        UIHealthbar ui = bar.AddComponent<UIHealthbar>();
        ui.healthbarStrip = UIBuilder.Image("Strip", bar.transform).rectTransform;
        bar.SetActive(true);

        // SetValue animates: the strip starts at its full width of 100 and reaches about 50 after
        // 1.5 s, so a value of 1 maps to 100 units. The height is left at 100.
        ui.SetValue(0.5f);
        Assert.Equal(100, ui.healthbarStrip.sizeDelta.x);
        Game.Do("wait 1.5");
        Assert.InRange(ui.healthbarStrip.sizeDelta.x, 49, 51);
        Assert.Equal(100, ui.healthbarStrip.sizeDelta.y);
        // SetValueHard sets the width at once, with no animation.
        ui.SetValueHard(0.2f);
        Assert.Equal(20, ui.healthbarStrip.sizeDelta.x, 3);
        // A negative value ends with the strip image hidden; SetValue(1) later shows it again.
        ui.SetValue(-1);
        Game.Do("wait 1.5");
        Assert.False(ui.healthbarStrip.GetComponent<Image>().enabled);
        ui.SetValue(1);
        Game.Do("wait 1.5");
        Assert.True(ui.healthbarStrip.GetComponent<Image>().enabled);

        StickmanEnemy enemy = Game.Find<StickmanEnemy>();
        WorldHealthbar world = enemy.healthbar;
        // The world bar's scale is clamped, so 1.5 shows as 1.
        world.SetValue(1.5f);
        Game.Do("wait 0.05");
        Assert.Equal(1, world.transform.localScale.x, 3);
        world.SetValue(0.25f);
        // After the target moves 2 units right, the bar follows it with an x offset of -0.5, and
        // its background sits exactly on the bar.
        world.followTarget.position += Vector3.right * 2;
        Game.Do("wait 1.5");
        Assert.InRange(world.transform.localScale.x, 0.24f, 0.26f);
        Assert.Equal(world.followTarget.position.x - 0.5f, world.transform.position.x, 3);
        Assert.Equal(world.transform.position, world.healthbarBackground.position);
    }

    [Fact]
    public void U5_WeaponAmmo_LimitedShootsEmptiesReloadsReadiesInfiniteNeverRunsDry()
    {
        Game.Start("Killer_0");
        ClipWeapon gun = Game.Player.gameObject.AddComponent<ClipWeapon>();
        // With a fire rate of 0.1 s, a second shot in the same frame is refused and the weapon
        // stays in cooldown; after 0.15 s it fires again.
        gun.fireRate = 0.1f;
        Assert.True(gun.ShootInput());
        Assert.False(gun.ShootInput());
        Assert.Equal(WeaponState.cooldown, gun.weaponState);
        Game.Do("wait 0.15");
        Assert.True(gun.ShootInput());
        Game.Do("wait 0.15");
        // The clip is now empty. This attempt fails and starts the reload, which already shows 2
        // rounds. The next attempt also fails, only moving the weapon to ready_to_shot, and the
        // one after that fires.
        Assert.False(gun.ShootInput());
        Assert.Equal(WeaponState.reloading, gun.weaponState);
        Assert.Equal(2, gun.clip.GetCurrentAmmoCount());
        Assert.False(gun.ShootInput());
        Assert.Equal(WeaponState.ready_to_shot, gun.weaponState);
        Assert.True(gun.ShootInput());
        // A broken weapon refuses to fire even after its cooldown has passed.
        gun.weaponState = WeaponState.broken;
        Game.Do("wait 0.15");
        Assert.False(gun.ShootInput());

        IAmmoSupplyModule infinite = Game.Find<StickmanEnemy>().enemyWeapon.ammoSupplyModule;
        // The enemy weapon's module still reports ammo after 100 shots.
        for (int i = 0; i < 100; i++) infinite.OnShoot();
        Assert.True(infinite is InfiniteAmmoSupplyModule && infinite.HasAmmo());
    }

    [Fact]
    public void U5_IndicatorsColourTheirLevelsAndInputManagerScalesCanvasToScreen()
    {
        Game.Start("Parkour_0");
        AbilityIndicator ability = (AbilityIndicator)Game.Find<CanvasManager>().abilitiesCanvas.abilityProperties[0].propertyDrawer;
        // Colours follow each level's value: 1 is white, 2 is green and 0 is gray.
        ability.ShowProgress(new[] { 1, 2, 0, 0 });
        Assert.Equal(new[] { Color.white, Color.green, Color.gray, Color.gray }, Array.ConvertAll(ability.indicators, i => i.color));

        GameObject go = Inactive("Skills", Game.Find<Canvas>().transform);
        SkillIndicator skill = go.AddComponent<SkillIndicator>();
        skill.skillIndicators = new[] { UIBuilder.Image("S0", go.transform), UIBuilder.Image("S1", go.transform), UIBuilder.Image("S2", go.transform) };
        skill.lockedSkillColor = Color.gray;
        skill.unlockedSkillColor = Color.white;
        skill.usedSkillColor = Color.green;
        // Each state takes the colour assigned just above: used is green, locked is gray and
        // unlocked is white.
        skill.ShowSkill(new SkillShowInfo { skills = new[] { SkillIndicatorState.used, SkillIndicatorState.locked, SkillIndicatorState.unlocked } });
        Assert.Equal(new[] { Color.green, Color.gray, Color.white }, Array.ConvertAll(skill.skillIndicators, i => i.color));

        // The ratio is read once, on the first conversion.
        Screen.width = 960;
        Screen.height = 540;
        InputManager input = SinglentonMonoBehaviour<InputManager>.instance;
        // At 960x540 the ratio is 0.5, so canvas (1920, 540) becomes (960, 270). Because the ratio
        // was read here, the later resize has no effect, and screen (400, 150) still maps back to
        // (800, 300).
        Vector2 screen = input.GetScreenPositionFromCanvasPosition(new Vector2(1920, 540));
        Screen.width = 1920;
        Screen.height = 1080;
        Assert.Equal(new Vector2(960, 270), screen);
        Assert.Equal(new Vector2(800, 300), input.GetCanvasPositionFromScreenPosition(new Vector2(400, 150)));
    }

    [Fact]
    public void U6_UIPositioningTest_PlacesChecksCanvasFadesGraphicsAndLogsButton()
    {
        Game.Start("UIPositioningTest");
        // On start, the scene's own test logs its canvas result and moves Object onto StartPos.
        Assert.Contains("Canvas test passed", Game.output.ToString());
        Assert.Equal(((RectTransform)Game.Named("StartPos").transform).anchoredPosition, ((RectTransform)Game.Named("Object").transform).anchoredPosition);

        CanvasRenderer[] renderers = Array.ConvertAll(Game.Find<UIPositioningTest>().graphics, g => g.canvasRenderer);
        Time.timeScale = 0.2f;
        // With timeScale at 0.2, a right tap fades the graphics to about half alpha by 0.22 s and
        // to 0 by 0.52 s; a plain tap brings them back to full.
        Game.Do("tap 10 10 right", "wait 0.22");
        Assert.All(renderers, r => Assert.InRange(r.GetAlpha(), 0.4f, 0.6f));
        Game.Do("wait 0.3");
        Assert.All(renderers, r => Assert.Equal(0, r.GetAlpha()));
        Game.Do("tap 10 10", "wait 0.5");
        Assert.All(renderers, r => Assert.Equal(1, r.GetAlpha()));

        // A click is a touch that enters, goes down, comes up and lifts over the button (its exit logs UP).
        string clicked = Game.Do("click TEMPButton");
        Assert.Equal(new[] { "ENTER", "DOWN", "UP", "UP", "clicked TEMPButton" }, clicked.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        // Output is measured from here, so only what OnPointerExit logs is compared.
        int from = Game.output.ToString().Length;
        Game.Find<TEMPCustomButton>().OnPointerExit(new PointerEventData(EventSystem.current));
        Assert.Equal("EXIT", Game.output.ToString().Substring(from).Trim());
    }
}
