/*
 * Walks through the menu screens: stunt shop drag and drop with its saved cells, buying outfits
 * and equipping them on both skeletons, ability levels and prices, skin fades, and Escape closing
 * screens. Facts share state only through the loaded scene, GameData money and PlayerPrefs.
 * StartPlaying begins play and then sets money to 1000, so each purchase can be checked against a
 * known balance. Game.Load reloads the scene, which checks that what was bought or placed comes
 * back from PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Read fresh on every use, so they always point at the instances of the scene loaded last.
    /// </summary>
    static CanvasManager Cm => CanvasManager.instance;
    static StuntShopManager Shop => CanvasManager.instance.stuntShopManager;
    static GameData Data => SinglentonMonoBehaviour<GameData>.instance;

    // A short jump starts gameplay without reaching the finish.
    static void StartPlaying(params string[] commands)
    {
        Game.Start("Parkour_0");
        Game.Do("press JumpButton", "release JumpButton");
        // Set after the jump, so any money the scene starts with is replaced by a known balance.
        Data.money = 1000;
        Game.Do(commands);
    }

    /// <summary>
    /// A cell with no stunt button gives an empty string, so the array lists every cell in index
    /// order.
    /// </summary>
    static string[] Cells() => Shop.stuntCells.ConvertAll(c => c.stuntButton ? c.stuntButton.stuntName : "").ToArray();

    static Transform Limb(IStickmanSkeletonHolder skeleton, string name) => StickmanSkeletonUtils.GetSkeletonLimb(skeleton.GetSkeletonLimbs(), name).GetLimbTransform();

    [Fact]
    public void S1_StuntShop_OpensDragsStuntIntoCellAndCloses()
    {
        Game.Start("Parkour_0");
        // A drop at (800, 300) puts backflip in cell 1, snaps its drag root to that cell, saves
        // the choice as stunt_cell_1 and shows it on the Stunt1 in-game button.
        Game.Do("click ShopButton", "wait 0.5", "press Shop_backflip", "tap 800 300", "wait 1");

        Assert.Equal("backflip", Shop.stuntInfoText.text);
        Assert.Equal(new[] { "", "backflip", "" }, Cells());
        Assert.Equal(new Vector2(800, 300), Shop.stuntButtons[0].buttonDragRoot.anchoredPosition);
        Assert.Equal("backflip", PlayerPrefs.GetString("stunt_cell_1"));
        InGameStuntButton stunt = Game.Named("Stunt1").GetComponent<InGameStuntButton>();
        Assert.Equal("backflip", stunt.currentStunt);
        Assert.Equal("backflip-icon", stunt.stuntIconImage.sprite.name);
        Game.Do("click CloseShopButton", "wait 0.5");
        Assert.False(Shop.gameObject.activeSelf);
    }

    [Fact]
    public void S1_StuntShop_LockedStaysOffCellsMovesBetweenCellsAndReloads()
    {
        Game.Start("Parkour_0");
        // spin is locked: pressing it starts no drag and shows the locked text.
        Game.Do("click ShopButton", "press Shop_spin", "tap 800 300", "wait 1");
        Assert.Equal(StuntDragState.none, Shop.stuntButtons[2].dragState);
        Assert.Equal("spin (locked)", Shop.stuntInfoText.text);

        // A drop away from every cell, at (960, 900), sends the button back to its home at (500,
        // 700) and fills no cell.
        Game.Do("press Shop_backflip", "tap 960 900", "wait 1");
        Assert.Equal(new Vector2(500, 700), Shop.stuntButtons[0].buttonDragRoot.anchoredPosition);
        Assert.Equal(new[] { "", "", "" }, Cells());

        // backflip into cell 0, then on to the empty cell 2; frontflip into cell 1, then onto cell 2 (swap).
        Game.Do("press Shop_backflip", "tap 500 300", "wait 1", "press Shop_backflip", "tap 1100 300", "wait 1",
            "press Shop_frontflip", "tap 800 300", "wait 1", "press Shop_frontflip", "tap 1100 300", "wait 1");
        // Cell 0 is empty again after backflip moved out, so its in-game button is hidden.
        Assert.Equal(new[] { "", "backflip", "frontflip" }, Cells());
        Assert.Equal(new Vector2(800, 300), Shop.stuntButtons[0].buttonDragRoot.anchoredPosition);
        Assert.False(Shop.stuntCells[0].inGameStuntButton.gameObject.activeSelf);
        Assert.Equal("frontflip", Shop.stuntCells[2].inGameStuntButton.currentStunt);

        // Dragging frontflip off the cells clears cell 2, so after the reload only the saved
        // backflip in cell 1 returns.
        Game.Do("press Shop_frontflip", "tap 960 900", "wait 1");
        Game.Load("Parkour_0");
        Assert.Equal(new[] { "", "backflip", "" }, Cells());
        Assert.False(Shop.stuntCells[2].inGameStuntButton.gameObject.activeSelf);
        Assert.Equal("backflip", Shop.stuntCells[1].inGameStuntButton.currentStunt);
    }

    [Fact]
    public void S2_Outfits_OpenInPlayBuyAndDressBothSkeletons()
    {
        Game.Start("Parkour_0");
        Game.Do("click OutfitsButton", "wait 0.5");
        // Before play starts, the outfit screen does not open.
        Assert.False(Cm.outfitCanvasManager.gameObject.activeSelf);

        StartPlaying("click OutfitsButton", "wait 0.5", "click OutfitVest");
        // The vest costs 300 of the 1000; the second click equips it.
        Assert.Equal(700, Data.money);
        Game.Do("click OutfitVest");
        StickmanPhysicsAnimation player = Game.Player.physicsAnimationController;
        // Equipping parents the spine1 and spine2 pieces to the matching limbs on both the
        // animation skeleton and the physics skeleton.
        foreach (IStickmanSkeletonHolder skeleton in new IStickmanSkeletonHolder[] { player.animationController, player.physicsController })
        {
            ChestItem vest = Limb(skeleton, "spine0").GetComponentInChildren<ChestItem>();
            Assert.Same(Limb(skeleton, "spine1"), vest.spine1Item.transform.parent);
            Assert.Same(Limb(skeleton, "spine2"), vest.spine2Item.transform.parent);
        }
        Assert.Equal((int)OutfitItemPurchaseState.equiped, PlayerPrefs.GetInt("outfit_item_2"));
        // The armor bar is 40 wide and the weight is shown with two decimals.
        Assert.Equal(40f, Game.Named("ArmorValue").GetComponent<RectTransform>().sizeDelta.x, 3);
        Assert.Equal("1.20", Game.Named("WeightValue").GetComponent<Text>().text);
    }

    [Fact]
    public void S2_Outfits_ShortMoneyKeepsLockedAndEquipReplacesItemOfType()
    {
        StartPlaying("click OutfitsButton");
        Data.money = 150;
        Game.Do("click OutfitHelmet");
        OutfitItemButton helmetButton = Game.Named("OutfitHelmet").GetComponent<OutfitItemButton>();
        // At 150 the 500$ helmet stays locked and no money is taken.
        Assert.Equal(150, Data.money);
        Assert.Equal(OutfitItemButton.OutfitItemButtonState.locked, helmetButton.buttonState);
        Assert.Equal("500$", helmetButton.itemPriceText.text);

        Data.money = 600;
        // 600 pays for the cap (100) and the helmet (500). Each item is bought and then equipped,
        // and equipping the helmet sends the cap back to unlocked, leaving one HelmetItem on the
        // head.
        Game.Do("click OutfitCap", "click OutfitCap", "click OutfitHelmet", "click OutfitHelmet");
        Assert.Equal(0, Data.money);
        Assert.Equal(OutfitItemButton.OutfitItemButtonState.unlocked, Game.Named("OutfitCap").GetComponent<OutfitItemButton>().buttonState);
        HelmetItem[] worn = Limb(Game.Player.physicsAnimationController.animationController, "head").GetComponentsInChildren<HelmetItem>();
        Assert.StartsWith("Helmet", Assert.Single(worn).name);

        Game.Load("Parkour_0");
        // After the reload the helmet is found on the physics skeleton as well.
        worn = Limb(Game.Player.physicsAnimationController.physicsController, "head").GetComponentsInChildren<HelmetItem>();
        Assert.StartsWith("Helmet", Assert.Single(worn).name);
    }

    [Fact]
    public void S2_BarPropertyDisplayer_IntegerModeStepsAndClamps()
    {
        Game.Start("Parkour_0");
        OutfitBarPropertyDisplayer bar = Cm.outfitCanvasManager.GetComponentInChildren<OutfitBarPropertyDisplayer>(true);
        bar.mode = OutfitBarPropertyDisplayer.FloatPropertyDrawerMode.integer;
        bar.separationsAmount = 5;
        // Integer mode with 5 separations rounds to the nearest fifth: 0.47 gives 2.35, rounded to
        // 2, so 40; 0.55 gives 2.75, rounded to 3, so 60. Values outside 0..1 are clamped, so 2
        // gives 100 and -1 gives 0.
        foreach (var (value, width) in new[] { (0.47f, 40f), (0.55f, 60f), (2f, 100f), (-1f, 0f) })
        {
            bar.SetPropertyValue(value);
            Assert.Equal(width, bar.propertyValueRect.sizeDelta.x, 3);
            Assert.Equal(100f, bar.propertyValueRect.sizeDelta.y, 3);
        }
    }

    [Fact]
    public void S3_Abilities_StepUpBuysLevelAndStepDownGivesItBack()
    {
        StartPlaying("click AbilitiesButton", "click JumpForceUp");
        AbilityProperty jump = Cm.abilitiesCanvas.GetAbilityProperty("JumpForce");
        AbilityIndicator drawer = (AbilityIndicator)jump.propertyDrawer;
        // The second level costs 200 (1000 to 800) and raises the value to 1.1; the next level is
        // priced at 400.
        Assert.Equal(800, Data.money);
        Assert.Equal(new[] { 2, 2, 0, 0 }, jump.progress);
        Assert.Equal(1.1f, jump.currentUsedValue);
        Assert.Equal("400$", drawer.priceText.text);
        Assert.Equal(new[] { Color.green, Color.green, Color.gray, Color.gray }, Array.ConvertAll(drawer.indicators, i => i.color));

        Game.Do("click JumpForceDown");
        // Stepping down sets level 2 back to 1 (unlocked but unused), returns the value to 1,
        // turns the indicator white and saves 1 under ability_JumpForce_1.
        Assert.Equal(new[] { 2, 1, 0, 0 }, jump.progress);
        Assert.Equal(1f, jump.currentUsedValue);
        Assert.Equal(Color.white, drawer.indicators[1].color);
        Assert.Equal(1, PlayerPrefs.GetInt("ability_JumpForce_1"));
    }

    [Fact]
    public void S3_Abilities_LimitsShortMoneyFreeUnlockedLevelAndSavedValue()
    {
        StartPlaying("click AbilitiesButton");
        Data.money = 500;
        AbilityProperty health = Cm.abilitiesCanvas.GetAbilityProperty("Health");
        AbilityIndicator drawer = (AbilityIndicator)health.propertyDrawer;
        Game.Do("click HealthDown", "click HealthUp", "click HealthUp");
        Assert.Equal(new[] { 2, 2, 0, 0 }, health.progress);
        // Down at the lowest level does nothing. The first Up buys a level for 200, and the second
        // is refused with 300 left.
        Assert.Equal(300, Data.money);

        Data.money = 5000;
        Game.Do("click HealthUp", "click HealthUp", "click HealthUp");
        Assert.Equal(new[] { 2, 2, 2, 2 }, health.progress);
        // With 5000, three more Ups fill every level and the price shows MAX; stepping down blanks
        // the price.
        Assert.Equal("MAX", drawer.priceText.text);
        Game.Do("click HealthDown");
        Assert.Equal("", drawer.priceText.text);
        Game.Do("click HealthUp");
        // Stepping up again reuses a level already paid for, so only the three paid levels were
        // charged: 5000 - 3800 = 1200.
        Assert.Equal(3800, Data.money);

        Game.Load("Parkour_0");
        // After the reload, full Health levels give the player 130 health.
        Assert.Equal(130f, Game.Player.health, 3);
    }

    [Fact]
    public void S4_Skins_FadesInAndOut()
    {
        StartPlaying("click SkinsButton");
        GameObject skins = Cm.skinCanvasManager.gameObject;
        CanvasRenderer close = Game.Named("CloseSkinsButton").GetComponent<CanvasRenderer>();
        // The close button fades from near 0 to 1 within 0.5 s. Closing keeps the canvas active
        // while it fades out, then deactivates it.
        Assert.InRange(close.GetAlpha(), 0f, 0.2f);
        Game.Do("wait 0.5");
        Assert.Equal(1f, close.GetAlpha());

        Game.Do("click CloseSkinsButton", "wait 0.1");
        Assert.True(skins.activeSelf);
        Assert.InRange(close.GetAlpha(), 0.2f, 0.9f);
        Game.Do("wait 0.5");
        Assert.False(skins.activeSelf);
    }

    [Fact]
    public void S5_Escape_ClosesTheOpenScreen()
    {
        StartPlaying();
        // Each screen, once opened, becomes the Escape target and closes after one press.
        foreach (var (button, screen) in new (string, MonoBehaviour)[] { ("ShopButton", Shop), ("OutfitsButton", Cm.outfitCanvasManager), ("AbilitiesButton", Cm.abilitiesCanvas) })
        {
            Game.Do("click " + button, "wait 0.5");
            Assert.True(screen.gameObject.activeSelf);
            Game.Do("key escape", "wait 0.5");
            Assert.False(screen.gameObject.activeSelf);
        }
    }

    [Fact]
    public void S5_Escape_ClosingAnotherScreenKeepsTheHandlerTillOneEscape()
    {
        StartPlaying("click ShopButton", "click AbilitiesButton", "wait 0.5", "click CloseShopButton", "wait 0.5");
        // After the shop is closed with its own button, abilities stays the close handler; one
        // Escape closes it and sets the handler to null.
        Assert.Same(Cm.abilitiesCanvas, KeyEventHandler.instance.currentCloseHandler);
        Game.Do("key escape", "wait 0.5");
        Assert.False(Cm.abilitiesCanvas.gameObject.activeSelf);
        Assert.Null(KeyEventHandler.instance.currentCloseHandler);
    }
}
