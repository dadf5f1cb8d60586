/*
 * Builds each scene's objects in code. BuildMainMenu, BuildLevel and BuildUIPositioningTest each
 * start a fresh roots list, add objects through Root and CanvasRoot, and end with ActivateRoots.
 * The panel helpers take the CanvasManager and the game controller and wire button listeners
 * straight into them. Several helpers read what earlier ones built: StuntShop reads the in-game
 * stunt buttons, the rate button reads cm.voteDialog and LevelButtons reads
 * SerializedGameData.instance, so their call order matters. The stunt names and the level button
 * prefab live in static fields shared across builds.
 */
using System.Collections.Generic;
using BraneNor.CrossPromo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using static UIBuilder;

// Builds the scenes: roots are built inactive with their fields set, then activated in the order made.
public static class SceneBuilder
{
    /// <summary>
    /// The icons, the in-game stunt buttons, the shop buttons and the shop cells are all made in
    /// this order, so index i in each refers to the same stunt.
    /// </summary>
    static readonly string[] stunts = { "backflip", "frontflip", "spin" };
    /// <summary>
    /// Holds the roots of the scene being built; ActivateRoots sets it to null, so calling Root or
    /// CanvasRoot after that throws.
    /// </summary>
    static List<GameObject> roots;
    /// <summary>
    /// Cached across builds so the level button prefab is made once.
    /// </summary>
    static Transform levelButtonPrefab;

    static GameObject Root(string name, Vector3 position = default(Vector3))
    {
        // A parentless object at position, queued for ActivateRoots; roots must already be set by
        // Basics or BuildUIPositioningTest.
        GameObject go = StickmanBuilder.Child(name, null, position);
        roots.Add(go);
        return go;
    }

    static GameObject CanvasRoot(string name)
    {
        // A 1920 by 1080 node at (960, 540). It is deactivated before its Canvas and CanvasScaler
        // are added, so their Awake waits for ActivateRoots. The scaler's reference resolution
        // matches the node size.
        GameObject go = Node(name, null, 960, 540, 1920, 1080);
        go.SetActive(false);
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        roots.Add(go);
        return go;
    }

    static void ActivateRoots()
    {
        // List order decides wake order: objects added earlier activate first.
        foreach (GameObject go in roots) go.SetActive(true);
        roots = null;
    }

    // The point at that distance from the player's start (the origin) along a jump of that angle.
    static Vector3 OnJumpLine(float angle, float distance)
    {
        // Rotates (distance, 0, 0) about z by angle degrees. Angle 80 at distance 20 gives about
        // (3.47, 19.70, 0); angle 45 at distance 12 gives about (8.49, 8.49, 0).
        return Quaternion.Euler(0, 0, angle) * Vector3.right * distance;
    }

    static void Basics()
    {
        // Every scene but the UI test starts here, so this reset must come before any other helper
        // that calls Root.
        roots = new List<GameObject>();
        // Ten units back along z, so the camera looks toward the player who starts at the origin.
        GameObject cameraGo = Root("Main Camera", new Vector3(0, 0, -10));
        cameraGo.tag = "MainCamera";
        CameraFollow follow = cameraGo.AddComponent<CameraFollow>();
        follow.cam = cameraGo.AddComponent<Camera>();
        follow.followOffset = new Vector3(3, 1, 0);
        follow.tempFollowCurve = AnimationCurve.Linear(0, 0, 1, 1);
        follow.paralaxLayers = new ParalaxLayer[0];
        // One default temporary follow: camera size 7, shifted 4 units right, with in, follow and
        // out times of 1 each.
        follow.defaultTempFollows = new List<TempFollowSettings>
        {
            new TempFollowSettings { targetCamSize = 7, offset = new Vector3(4, 0, 0), inTransitionTime = 1, followTime = 1, outTransitionTime = 1 }
        };
        Root("EventSystem").AddComponent<EventSystem>();
        Root("InputManager").AddComponent<InputManager>();
    }

    static void Enemy(StickmanEnemyWeaponType type, Vector3 position, Vector3 aimAt = default(Vector3))
    {
        // Enemies join roots when called, so those made before Game activate before the controller
        // and the player.
        roots.Add(StickmanBuilder.Enemy(position, type, aimAt).gameObject);
    }

    static T Game<T>(StickmanMotionStartType start, bool run, out CanvasManager cm) where T : GameControllerBase
    {
        // The controller root is added before the player's, so it activates earlier.
        T gc = Root("GameController").AddComponent<T>();
        gc.maxPlayerLifesCount = 3;
        GameControllerBase.instance = gc; // the enemies wake first and ask it for the player
        gc.stickmanPlayer = StickmanBuilder.Player(Vector3.zero, start);
        roots.Add(gc.stickmanPlayer.gameObject);
        // GameCanvas needs gc to wire the restart, menu and result buttons, so it runs once the
        // controller exists.
        cm = GameCanvas(gc, run);
        return gc;
    }

    public static void BuildMainMenu()
    {
        Basics();
        // Two enemies stand 12 and 15 units right of the player's start.
        Enemy(StickmanEnemyWeaponType.Pistol, new Vector3(12, 0, 0));
        Enemy(StickmanEnemyWeaponType.Shotgun, new Vector3(15, 0, 0));
        MainMenuGC gc = Game<MainMenuGC>(StickmanMotionStartType.jump_from_position, false, out CanvasManager cm);
        gc.playerFollowTarget = Root("PlayerFollowTarget").transform;
        // Each spawnable is an inactive object with only a SpriteRenderer, turned into a prefab;
        // the array length must match props.
        gc.randomSpawnables = new Transform[3];
        string[] props = { "Crate", "Ball", "Barrel" };
        for (int i = 0; i < props.Length; i++)
        {
            GameObject prop = new GameObject(props[i]);
            prop.SetActive(false);
            prop.AddComponent<SpriteRenderer>();
            gc.randomSpawnables[i] = Resources.MakePrefab(prop).transform;
        }
        // The menu's finish lies at about (3.47, 19.70, 0) with radius 5, the same as Parkour_0's.
        Finish(gc, OnJumpLine(80, 20), 5);
        // Menu needs the cm returned by Game, and it fills cm.voteDialog.
        gc.menuCanvas = Menu(cm);
        CrossPromo();
        ActivateRoots();
    }

    // Killer enemies stand on the full-charge (80 degree) jump line out of their 10-unit sight; Parkour_2's guard aims across it.
    public static void BuildLevel(int levelType, int levelID)
    {
        Basics();
        // run holds only for Parkour_1, the one level that starts the player running and builds
        // the run zone and direction controls.
        bool parkour = levelType == SerializedGameData.parkourLevelType, run = parkour && levelID == 1;
        // Parkour_2's rifle guard stands at (-6, 6) and aims at about (2.08, 11.82, 0).
        if (parkour && levelID == 2) Enemy(StickmanEnemyWeaponType.Rifle, new Vector3(-6, 6, 0), OnJumpLine(80, 12));
        // Four types cover the most enemies any level asks for: Killer_2 makes 2 + 2 = 4, since
        // levelID runs only to LevelsCount - 1.
        StickmanEnemyWeaponType[] types = { StickmanEnemyWeaponType.Pistol, StickmanEnemyWeaponType.Shotgun, StickmanEnemyWeaponType.Rifle, StickmanEnemyWeaponType.Pistol };
        // Killer_0 gets enemies at distances 11 and 12.2; Killer_2 adds 13.4 and 14.6. The loop
        // never runs on parkour levels.
        for (int i = 0; !parkour && i < 2 + levelID; i++) Enemy(types[i], OnJumpLine(80, 11 + 1.2f * i));

        // The CanvasManager is discarded, as level scenes build no menu from it.
        LevelGC gc = Game<LevelGC>(run ? StickmanMotionStartType.run : StickmanMotionStartType.jump_from_position, run, out _);
        gc.levelType = levelType;
        gc.levelID = levelID;
        if (run)
        {
            // The zone root sits at the origin, so its start and end markers lie 4 and 10 units
            // right of the player's start.
            GameObject zone = Root("RunZone");
            RunZoneTrigger trigger = gc.runZoneTrigger = zone.AddComponent<RunZoneTrigger>();
            trigger.zoneStart = StickmanBuilder.Child("ZoneStart", zone.transform, new Vector3(4, 0, 0)).transform;
            trigger.zoneEnd = StickmanBuilder.Child("ZoneEnd", zone.transform, new Vector3(10, 0, 0)).transform;
            // The arrow starts hidden, with its sprite one unit out along its local x.
            GameObject arrow = StickmanBuilder.Child("RunJumpArrow", zone.transform, Vector3.zero);
            StickmanBuilder.Child("ArrowSprite", arrow.transform, Vector3.right).AddComponent<SpriteRenderer>();
            arrow.SetActive(false);
            trigger.runJumpDirectionArrow = arrow.AddComponent<RunJumpDirectionArrow>();
        }
        // Parkour_1 gets a finish at (24, 9, 0) with radius 6. Parkour_0 gets one on the 80-degree
        // line at distance 20 with radius 5. Parkour_2 gets one on the 45-degree line at distance
        // 12, about (8.49, 8.49, 0), with radius 3. Killer levels get no finish.
        if (parkour) Finish(gc, run ? new Vector3(24, 9, 0) : OnJumpLine(levelID == 0 ? 80 : 45, levelID == 0 ? 20 : 12), run ? 6 : levelID == 0 ? 5 : 3);
        ActivateRoots();
    }

    static void Finish(GameControllerBase gc, Vector3 position, float radius)
    {
        // A sphere collider of the given radius whose sender calls gc.ReachFinish; the mask holds
        // only the player's layer bit.
        GameObject finish = Root("Finish", position);
        finish.layer = 11;
        finish.AddComponent<SphereCollider>().radius = radius;
        ColliderEventSender sender = finish.AddComponent<ColliderEventSender>();
        sender.eventType = ColliderEventSender.ColliderEventType.single;
        sender.collisionMask = 1 << StickmanBuilder.PlayerLayer;
        // The event is created here because AddListener needs an instance.
        sender.collisionEvent = new UnityEvent();
        sender.collisionEvent.AddListener(gc.ReachFinish);
    }

    static CanvasManager GameCanvas(GameControllerBase gc, bool run)
    {
        GameObject canvas = CanvasRoot("Canvas");
        CanvasManager cm = canvas.AddComponent<CanvasManager>();
        Transform t = canvas.transform;
        // One StuntIcon per stunt, its sprite named after the stunt plus -icon, e.g.
        // backflip-icon.
        cm.stuntIcons = System.Array.ConvertAll(stunts, s => new StuntIcon { stuntName = s, stuntSprite = Sprite(s + "-icon") });
        // InGame must run before StuntShop, which finds the in-game stunt buttons through
        // cm.inGameCanvasController.
        cm.inGameCanvasController = InGame(cm, gc, t, run);
        cm.stuntShopManager = StuntShop(cm, t);
        // The skins panel gets only its manager and a close button here.
        GameObject skins = Panel("Skins", t, true);
        cm.skinCanvasManager = skins.AddComponent<SkinCanvasManager>();
        Button("CloseSkinsButton", skins.transform, () => cm.ActivateSkinCanvasManager(false));
        cm.outfitCanvasManager = Outfits(cm, t);
        cm.abilitiesCanvas = Abilities(cm, t);
        cm.gameResultCanvas = Result(gc, t);
        return cm;
    }

    static InGameCanvasController InGame(CanvasManager cm, GameControllerBase gc, Transform parent, bool run)
    {
        Transform t = Panel("InGameCanvas", parent).transform;
        InGameCanvasController ig = t.gameObject.AddComponent<InGameCanvasController>();
        // Info bar 1920 wide and 160 tall at (960, 1000), holding the level, money and enemy-count
        // texts and the panel buttons.
        ig.infoBarGroup = Node("InfoBar", t, 960, 1000, 1920, 160);
        Transform bar = ig.infoBarGroup.transform;
        ig.gameInfoBar = ig.infoBarGroup.AddComponent<GameInfoBar>();
        ig.gameInfoBar.animator = ig.infoBarGroup.AddComponent<Animator>();
        ig.gameInfoBar.levelInfoText = Text("LevelInfo", bar);
        ig.moneyText = Text("Money", bar);
        ig.enemiesCountGroup = Node("EnemiesCount", bar);
        ig.enemiesCountGroup.SetActive(false);
        ig.enemiesCountText = Text("EnemiesCountText", ig.enemiesCountGroup.transform);
        Button("ShopButton", bar, () => cm.ActivateStuntShopManager(true));
        Button("OutfitsButton", bar, () => cm.ActivateOutfitCanvasManager(true));
        Button("AbilitiesButton", bar, () => cm.ActivateAbilitiesCanvas(true));
        Button("SkinsButton", bar, () => cm.ActivateSkinCanvasManager(true));
        Button("CoinsButton", bar, () => ig.FadeCoinsRandomAlpha(true));
        Button("RestartButton", bar, gc.RestartLevel);

        // The jump and run buttons share the spot (1700, 200), and both fill images start empty at
        // fillAmount 0.
        ig.jumpStartButton = Custom<JumpStartButton>("JumpButton", t, 1700, 200);
        ig.jumpStartButton.progressImage = Image("JumpFill", ig.jumpStartButton.transform);
        ig.jumpStartButton.progressImage.fillAmount = 0;
        ig.runStartButton = Custom<RunStartButton>("RunButton", t, 1700, 200);
        ig.runStartButton.fillImage = Image("RunFill", ig.runStartButton.transform);
        ig.runStartButton.fillImage.fillAmount = 0;
        // The direction and rotation buttons exist only in the run level; rotate left and right
        // differ only in direction -1 and 1.
        if (run)
        {
            RunJumpDirectionButton direction = Custom<RunJumpDirectionButton>("DirectionButton", t, 1500, 200);
            direction.fillImage = Image("DirectionFill", direction.transform);
            direction.angleChangeCurve = AnimationCurve.Linear(0, 0, 1, 1);
            Custom<InGameRotationButton>("RotateLeft", t, 200, 200).direction = -1;
            Custom<InGameRotationButton>("RotateRight", t, 400, 200).direction = 1;
        }
        // Stunt buttons sit at x 700, 900 and 1100 in stunts order and start hidden.
        // canvasRenderers is gathered after the icon is added, with inactive children included, so
        // the icon's renderer is part of it.
        for (int i = 0; i < stunts.Length; i++)
        {
            InGameStuntButton stunt = Custom<InGameStuntButton>("Stunt" + i, t, 700 + 200 * i, 200);
            stunt.stuntIconImage = Image("Icon", stunt.transform);
            stunt.stuntIconImageRect = stunt.stuntIconImage.rectTransform;
            stunt.canvasRenderers = stunt.GetComponentsInChildren<CanvasRenderer>(true);
            stunt.gameObject.SetActive(false);
        }

        // Three coin slots showing 0, hidden at first. The roll clip is 4410 samples at 44100 Hz
        // (0.1 s) and the win clip 22050 samples (0.5 s).
        GameObject coins = Node("RandomCoins", t, 960, 600);
        coins.SetActive(false);
        RandomCoins rc = ig.randomCoins = coins.AddComponent<RandomCoins>();
        rc.randomSlots = new Text[3];
        for (int i = 0; i < 3; i++) rc.randomSlots[i] = Text("Slot" + i, coins.transform, "0");
        rc.totalRewardText = Text("CoinsReward", coins.transform);
        rc.notSetColor = Color.gray;
        rc.setColor = Color.yellow;
        rc.audioSource = coins.AddComponent<AudioSource>();
        rc.coinRollSound = AudioClip.Create("coin-roll", 4410, 1, 44100, false);
        rc.coinWinSound = AudioClip.Create("coin-win", 22050, 1, 44100, false);
        return ig;
    }

    // A drag released at screen point (x, y) drops on the cell at (x, y): cells at y 300, list at y 700, x 500/800/1100.
    static StuntShopManager StuntShop(CanvasManager cm, Transform parent)
    {
        Transform t = Panel("StuntShop", parent, true).transform;
        StuntShopManager shop = t.gameObject.AddComponent<StuntShopManager>();
        // Only backflip and frontflip start purchased; spin does not.
        shop.defaultPurchasedStunts = new[] { "backflip", "frontflip" };
        shop.stuntInfoText = Text("StuntInfo", t);
        shop.stuntButtons = new List<ShopStuntButton>();
        shop.stuntCells = new List<StuntShopManager.StuntCell>();
        // includeInactive is needed because InGame hid these buttons. inGame[i] lines up with
        // stunts[i] because both sets are made in stunts order.
        InGameStuntButton[] inGame = cm.inGameCanvasController.GetComponentsInChildren<InGameStuntButton>(true);
        for (int i = 0; i < stunts.Length; i++)
        {
            ShopStuntButton button = Custom<ShopStuntButton>("Shop_" + stunts[i], t, 500 + 300 * i, 700);
            button.manager = shop;
            button.stuntName = stunts[i];
            // Each button is dragged by its own RectTransform.
            button.buttonDragRoot = (RectTransform)button.transform;
            button.stuntImage = Image("Icon", button.transform);
            button.lockImage = Image("Lock", button.transform);
            button.notificationImage = Image("Notification", button.transform);
            button.notificationImage.gameObject.SetActive(false);
            button.returnToPositionMotionCurve = AnimationCurve.Linear(0, 0, 1, 1);
            button.returnToPositionSpeed = 2000;
            button.statesColor = new StuntButtonStatesColors { lockedColor = Color.gray, unlockedColor = Color.white, equipedColor = Color.green };
            shop.stuntButtons.Add(button);
            // Each cell links a drop area to the in-game button of the same stunt.
            shop.stuntCells.Add(new StuntShopManager.StuntCell { cellRect = Image("Cell" + i, t, 500 + 300 * i, 300).rectTransform, inGameStuntButton = inGame[i] });
        }
        Button("CloseShopButton", t, () => cm.ActivateStuntShopManager(false));
        return shop;
    }

    static OutfitItemData Outfit(int id, string name, int price, float armor, string limb)
    {
        // An inactive sprite object becomes the item's prefab: a ChestItem when limb is spine0,
        // otherwise a HelmetItem.
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.AddComponent<SpriteRenderer>();
        bool chest = limb == "spine0";
        OutfitItem item = chest ? root.AddComponent<ChestItem>() : (OutfitItem)root.AddComponent<HelmetItem>();
        item.limbName = limb;
        // Helmets sit 0.15 above the head limb's origin; chest items sit on their limb.
        item.localPositionOffset = chest ? Vector3.zero : new Vector3(0, 0.15f, 0);
        // The chest carries two child OutfitItems, bound to spine1 and spine2.
        if (chest)
        {
            ChestItem c = (ChestItem)item;
            (c.spine1Item = StickmanBuilder.Child("Spine1", root.transform, Vector3.zero).AddComponent<OutfitItem>()).limbName = "spine1";
            (c.spine2Item = StickmanBuilder.Child("Spine2", root.transform, Vector3.zero).AddComponent<OutfitItem>()).limbName = "spine2";
        }
        // Weight is three times armor: Cap 0.2 gives 0.6, Helmet 0.6 gives 1.8, Vest 0.4 gives
        // 1.2.
        return new OutfitItemData
        {
            outfitItemName = name, outfitItemID = id, price = price, outfitPrefab = Resources.MakePrefab(root).transform,
            properties = new List<OutfitSerializableFloatProperty> { new OutfitSerializableFloatProperty("armor", armor), new OutfitSerializableFloatProperty("weight", armor * 3) }
        };
    }

    static OutfitCanvasManager Outfits(CanvasManager cm, Transform parent)
    {
        Transform t = Panel("Outfits", parent, true).transform;
        OutfitCanvasManager outfits = t.gameObject.AddComponent<OutfitCanvasManager>();
        // Item ids 0, 1 and 2 run across both types in the same order as names below, so button
        // i's itemID matches the item of that name.
        outfits.outfitTypes = new List<OutfitItemTypeData>
        {
            new OutfitItemTypeData { typeName = "helmet", typeID = 0, itemsData = new[] { Outfit(0, "Cap", 100, 0.2f, "head"), Outfit(1, "Helmet", 500, 0.6f, "head") } },
            new OutfitItemTypeData { typeName = "chest", typeID = 1, itemsData = new[] { Outfit(2, "Vest", 300, 0.4f, "spine0") } }
        };
        string[] names = { "Cap", "Helmet", "Vest" };
        for (int i = 0; i < names.Length; i++)
        {
            // Made with a null action; HandleClick is added once the OutfitItemButton exists.
            Button b = Button("Outfit" + names[i], t, null);
            OutfitItemButton ob = b.gameObject.AddComponent<OutfitItemButton>();
            ob.manager = outfits;
            ob.itemID = i;
            ob.backgroundImage = b.GetComponent<Image>();
            ob.itemImage = Image("Item", b.transform);
            ob.lockImage = Image("Lock", b.transform);
            ob.equipedImage = Image("Equiped", b.transform);
            ob.notificationImage = Image("Notification", b.transform);
            ob.notificationImage.gameObject.SetActive(false);
            ob.itemPriceText = Text("Price", b.transform);
            ob.statesColor = new OutfitItemButton.OutfitItemButtonStateColor { backgroundLockedColor = Color.gray, backgroundUnlockedColor = Color.white, backgroundEquipedColor = Color.green };
            b.onClick.AddListener(ob.HandleClick);
        }
        OutfitBarPropertyDisplayer armor = Node("ArmorBar", t).AddComponent<OutfitBarPropertyDisplayer>();
        armor.propertyName = "armor";
        armor.propertyValueRect = Image("ArmorValue", armor.transform).rectTransform;
        OutfitTextPropertyDisplayer weight = Node("WeightText", t).AddComponent<OutfitTextPropertyDisplayer>();
        weight.propertyName = "weight";
        weight.propertyValueText = Text("WeightValue", weight.transform);
        weight.propertyIcon = Image("WeightIcon", weight.transform);
        // The displayers' property names match the armor and weight properties set in Outfit.
        outfits.propertyDisplayers = new List<OutfitPropertyDisplayer> { armor, weight };
        Button("CloseOutfitsButton", t, () => cm.ActivateOutfitCanvasManager(false));
        return outfits;
    }

    static AbilitiesCanvas Abilities(CanvasManager cm, Transform parent)
    {
        Transform t = Panel("Abilities", parent, true).transform;
        AbilitiesCanvas abilities = t.gameObject.AddComponent<AbilitiesCanvas>();
        abilities.abilityProperties = new List<AbilityProperty>();
        // JumpForce and Health each get an indicator with four level images, matching the four
        // entries of progress, prices and values.
        foreach (string name in new[] { "JumpForce", "Health" })
        {
            AbilityIndicator drawer = Node(name + "Indicator", t).AddComponent<AbilityIndicator>();
            drawer.abilitiesCanvas = abilities;
            drawer.propertyName = name;
            drawer.priceText = Text(name + "Price", drawer.transform);
            drawer.indicators = new Image[4];
            for (int k = 0; k < 4; k++) drawer.indicators[k] = Image(name + "Level" + k, drawer.transform);
            drawer.lockedColor = Color.gray;
            drawer.unlockedColor = Color.white;
            drawer.usedColor = Color.green;
            // drawer is declared inside the loop, so each lambda calls its own indicator with step
            // 1 or -1.
            Button(name + "Up", drawer.transform, () => drawer.HandleClick(1));
            Button(name + "Down", drawer.transform, () => drawer.HandleClick(-1));
            abilities.abilityProperties.Add(new AbilityProperty
            {
                name = name, progress = new[] { 2, 0, 0, 0 }, prices = new[] { 0, 200, 400, 800 },
                values = new[] { 1f, 1.1f, 1.2f, 1.3f }, propertyDrawer = drawer, currentUsedValue = 1f
            });
        }
        Button("CloseAbilitiesButton", t, () => cm.ActivateAbilitiesCanvas(false));
        return abilities;
    }

    static GameResultCanvas Result(GameControllerBase gc, Transform parent)
    {
        Transform t = Panel("GameResult", parent).transform;
        GameResultCanvas result = t.gameObject.AddComponent<GameResultCanvas>();
        LevelGC level = gc as LevelGC;
        // Indices: 0 ParkourWin, 1 ParkourLose, 2 KillerWin, 3 KillerLose. Only the lose groups,
        // at odd indices, get a retry button.
        GameObject[] groups = new GameObject[4];
        string[] names = { "ParkourWin", "ParkourLose", "KillerWin", "KillerLose" };
        for (int i = 0; i < 4; i++)
        {
            groups[i] = Node(names[i], t, 960, 540);
            groups[i].SetActive(false);
            Transform g = groups[i].transform;
            if (i % 2 == 1) Button("RetryButton", g, gc.RestartLevel);
            // The cast gives the conditional a delegate type, as method groups have none. When gc
            // is not a LevelGC, as in the main menu, the button calls RestartLevelHard.
            Button("MenuButton", g, level != null ? level.LoadMenu : (UnityAction)gc.RestartLevelHard);
        }
        result.parkourWinGroup = groups[0];
        result.parkourLoseGroup = groups[1];
        result.killerWinGroup = groups[2];
        result.killerLoseGroup = groups[3];
        // Only the win groups get reward text and a next-level button.
        result.parkourWinRewardText = Text("Reward", groups[0].transform);
        result.killerWinRewardText = Text("Reward", groups[2].transform);
        result.parkourNextLevelButton = Button("NextLevelButton", groups[0].transform, level != null ? level.LoadNextLevel : (UnityAction)gc.RestartLevelHard).gameObject;
        result.killerNextLevelButton = Button("NextLevelButton", groups[2].transform, level != null ? level.LoadNextLevel : (UnityAction)gc.RestartLevelHard).gameObject;
        return result;
    }

    static MenuCanvas Menu(CanvasManager cm)
    {
        // The menu is a canvas root of its own, apart from the game canvas.
        Transform t = CanvasRoot("MenuCanvas").transform;
        MenuCanvas menu = t.gameObject.AddComponent<MenuCanvas>();
        menu.mainGroup = Panel("MainGroup", t);
        Transform main = menu.mainGroup.transform;
        Button("ParkourButton", main, () => menu.ActivateParkourLevelsGroup(true));
        Button("KillerButton", main, () => menu.ActivateKillerLevelsGroup(true));
        Button("MoreGamesButton", main, menu.OpenMoreGames);
        // Each levels panel's back button hides that panel again.
        menu.parkourButtonsGroup = LevelButtons(menu, t, SerializedGameData.parkourLevelType, "Parkour", () => menu.ActivateParkourLevelsGroup(false));
        menu.killerButtonsGroup = LevelButtons(menu, t, SerializedGameData.killerLevelType, "Killer", () => menu.ActivateKillerLevelsGroup(false));
        menu.spawnClickGroup = Node("SpawnHint", t);
        menu.spawnClickGroup.SetActive(false);
        Text("SpawnHintText", menu.spawnClickGroup.transform, "Tap anywhere to drop a prop");
        // Must be set before the rate button below, whose listener is bound to this dialog when
        // the method group is read.
        cm.voteDialog = Vote(t);
        Button("RateButton", main, cm.voteDialog.ShowVoteDialog);
        return menu;
    }

    // CreateButtons makes the level buttons, as the editor did; they are then named and wired.
    static MenuLevelButtonsGroup LevelButtons(MenuCanvas menu, Transform parent, int levelType, string mode, UnityAction back)
    {
        Transform t = Panel(mode + "Levels", parent, true).transform;
        MenuLevelButtonsGroup group = t.gameObject.AddComponent<MenuLevelButtonsGroup>();
        group.menuCanvas = menu;
        group.levelType = levelType;
        // Layout values for CreateButtons: rawLength 4, buttons 200 by 150 with gaps of 40,
        // offsets 200 from the top and 300 from the right.
        group.group = new MenuButtonSortingGroup { rawLength = 4, topOffset = 200, rightOffset = 300, buttonWidth = 200, buttonHeight = 150, gapWidth = 40, gapHeight = 40 };
        // The content root sits at the canvas's top-left corner, (0, 1080), with zero size.
        group.contentRoot = Node("Content", t, 0, 1080, 0, 0).transform;
        group.buttonPrefab = LevelButtonPrefab();
        SerializedGameData data = SerializedGameData.instance;
        // The count of that type's level data, three with GameStart's LevelsCount.
        group.buttonsCount = (levelType == SerializedGameData.parkourLevelType ? data.parkourLevelsData : data.killerLevelsData).Count;
        group.CreateButtons();
        for (int i = 0; i < group.group.buttons.Count; i++)
        {
            RectTransform b = group.group.buttons[i];
            // Names are one-based: ParkourLevel1, ParkourLevel2 and so on.
            b.name = mode + "Level" + (i + 1);
            b.GetComponent<Button>().onClick.AddListener(b.GetComponent<MenuLevelButton>().HandleClick);
        }
        Button("BackButton", t, back);
        return group;
    }

    static Transform LevelButtonPrefab()
    {
        // Unity's overloaded bool test also rebuilds the prefab if the cached object was
        // destroyed.
        if (levelButtonPrefab) return levelButtonPrefab;
        GameObject root = Node("LevelButton", null, 0, 0, 200, 150);
        root.SetActive(false);
        root.AddComponent<Image>();
        root.AddComponent<Button>();
        MenuLevelButton button = root.AddComponent<MenuLevelButton>();
        button.levelIDText = Text("Number", root.transform);
        button.completedGroup = new[] { Image("Completed", root.transform).gameObject };
        button.lockedGroup = Image("Locked", root.transform).gameObject;
        return levelButtonPrefab = Resources.MakePrefab(root).transform;
    }

    static VoteDialog Vote(Transform parent)
    {
        Transform t = Panel("VoteDialog", parent).transform;
        VoteDialog vote = t.gameObject.AddComponent<VoteDialog>();
        vote.background = Panel("VoteBackground", t, true);
        vote.background.AddComponent<Image>();
        vote.dialogGraphics = Panel("StarsDialog", t, true);
        for (int i = 1; i <= 5; i++)
        {
            // A per-iteration copy; without it every lambda would share the loop's i and see 6.
            int stars = i;
            Button("Star" + i, vote.dialogGraphics.transform, () => vote.HandleStarClick(stars));
        }
        Button("VoteCloseButton", vote.dialogGraphics.transform, vote.CloseAllDialogs);
        vote.askToVoteDialog = Panel("AskToVoteDialog", t, true);
        Button("VoteYes", vote.askToVoteDialog.transform, vote.VoteGPYes);
        Button("VoteNo", vote.askToVoteDialog.transform, vote.VoteGPNo);
        vote.thanksDialogGraphics = Panel("ThanksDialog", t, true);
        Text("ThanksText", vote.thanksDialogGraphics.transform, "Thank you!");
        Button("ThanksButton", vote.thanksDialogGraphics.transform, vote.CloseAllDialogs);
        return vote;
    }

    static void CrossPromo()
    {
        GameObject root = CanvasRoot("CrossPromo");
        CrossPromoManager manager = root.AddComponent<CrossPromoManager>();
        CrossPromoCanvas canvas = manager.crossPromoCanvas = root.AddComponent<CrossPromoCanvas>();
        canvas.manager = manager;
        canvas.muteExceptions = new AudioSource[0];
        // One layout serves both orientations.
        foreach (bool video in new[] { true, false })
        {
            // Built twice, once as the video target with a VideoPlayer and once as the
            // interstitial target with an image; the icon, texts and buttons are made the same way
            // in each.
            GameObject promo = Panel(video ? "VideoPromo" : "InterstitialPromo", root.transform, true);
            Transform t = promo.transform;
            Image icon = Image("PromoIcon", t);
            Text app = Text("PromoAppName", t), developer = Text("PromoDeveloper", t);
            Button open = Button("PromoOpen", t, null), close = Button("PromoClose", t, null);
            // Open gets no listener here; close calls canvas.CloseNotification through a
            // persistent listener.
            close.onClick.AddPersistentListener(canvas.CloseNotification);
            if (video)
                canvas.horizontalVideoTarget = canvas.verticalVideoTarget = new CrossPromoVideoTarget { videoPlayer = promo.AddComponent<VideoPlayer>(), appIconImage = icon, appNameText = app, developerNameText = developer, closeButton = close, openButton = open, notificationRootGameObject = promo, videoRenderer = Node("PromoVideo", t).GetComponent<RectTransform>() };
            else
                canvas.horizontalInterstitialTarget = canvas.verticalInterstitialTarget = new CrossPromoInterstitialTarget { interstitialImage = Image("PromoInterstitial", t), appIconImage = icon, appNameText = app, developerNameText = developer, closeButton = close, openButton = open, notificationRootGameObject = promo };
        }
    }

    public static void BuildUIPositioningTest()
    {
        // Sets up roots itself rather than calling Basics, so this scene has no camera, game
        // controller or player.
        roots = new List<GameObject>();
        Root("EventSystem").AddComponent<EventSystem>();
        Root("InputManager").AddComponent<InputManager>();
        Transform t = CanvasRoot("Canvas").transform;
        Image start = Image("StartPos", t, 300, 300), target = Image("TargetPos", t, 1500, 700), moved = Image("Object", t, 960, 540);
        Custom<TEMPCustomButton>("TEMPButton", t, 960, 200);
        GameObject tester = Node("PositioningTest", t);
        UIPositioningTest test = tester.AddComponent<UIPositioningTest>();
        test.objectRect = moved.rectTransform;
        test.startPosRect = start.rectTransform;
        test.targetPosRect = target.rectTransform;
        // The target's starting anchored position is taken now, before any root activates.
        test.targetPosRectStartPosition = target.rectTransform.anchoredPosition;
        test.graphics = new Graphic[] { moved, start, target };
        // The tester is reached through an InterfaceEntity whose holder is the test object and
        // whose component is the CanvasTester beside it.
        test.canvasTester = tester.AddComponent<InterfaceEntity<ICanvasTester>>();
        test.canvasTester.holder = tester;
        test.canvasTester.interfaceComponent = tester.AddComponent<CanvasTester>();
        ActivateRoots();
    }
}
