using System.Collections.Generic;
using BraneNor.CrossPromo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using static UIBuilder;

/// <summary>
/// Builds the scenes as the editor had laid them out. Every root is built inactive with its fields
/// set, then the roots are activated in order, so Awake sees a wired scene.
/// </summary>
public static class SceneBuilder
{
    public const int FinishLayer = 11;
    static readonly string[] stunts = { "backflip", "frontflip", "spin" };
    static readonly Vector3 playerStart = Vector3.zero;
    static List<GameObject> roots;
    static Transform levelButtonPrefab;

    static GameObject Root(string name, Vector3 position = default(Vector3))
    {
        GameObject go = StickmanBuilder.Child(name, null, position);
        roots.Add(go);
        return go;
    }

    static GameObject UIRoot(string name)
    {
        GameObject go = Node(name, null, 960, 540, 1920, 1080);
        go.SetActive(false);
        go.AddComponent<Canvas>();
        roots.Add(go);
        return go;
    }

    static GameObject Panel(string name, Transform parent, bool hidden)
    {
        GameObject go = Node(name, parent, 960, 540, 1920, 1080);
        go.SetActive(!hidden);
        return go;
    }

    static void ActivateRoots()
    {
        foreach (GameObject go in roots) go.SetActive(true);
        roots = null;
    }

    /// <summary>
    /// A point on the line from the player's start at the given angle, where a jump of that angle passes.
    /// </summary>
    static Vector3 OnJumpLine(float angle, float distance)
    {
        return playerStart + Quaternion.Euler(0, 0, angle) * Vector3.right * distance;
    }

    /// <summary>
    /// Camera, event system and input manager: the first roots to wake.
    /// </summary>
    static void Basics()
    {
        roots = new List<GameObject>();
        GameObject cameraGo = Root("Main Camera", new Vector3(0, 0, -10));
        cameraGo.tag = "MainCamera";
        CameraFollow follow = cameraGo.AddComponent<CameraFollow>();
        follow.cam = cameraGo.AddComponent<Camera>();
        follow.followOffset = new Vector3(3, 1, 0);
        follow.tempFollowCurve = AnimationCurve.Linear(0, 0, 1, 1);
        follow.paralaxLayers = new ParalaxLayer[0];
        follow.defaultTempFollows = new List<TempFollowSettings>
        {
            new TempFollowSettings { targetCamSize = 7, offset = new Vector3(4, 0, 0), inTransitionTime = 1, followTime = 1, outTransitionTime = 1 }
        };
        Root("EventSystem").AddComponent<EventSystem>();
        Root("InputManager").AddComponent<InputManager>();
    }

    static T Controller<T>() where T : GameControllerBase
    {
        T gc = Root("GameController").AddComponent<T>();
        gc.maxPlayerLifesCount = 3;
        // The enemies wake before the controller and already ask it for the player.
        GameControllerBase.instance = gc;
        return gc;
    }

    static StickmanPlayer Player(GameControllerBase gc, StickmanMotionStartType start)
    {
        StickmanPlayer player = StickmanBuilder.Player(playerStart, start);
        roots.Add(player.gameObject);
        gc.stickmanPlayer = player;
        return player;
    }

    static void Enemy(StickmanEnemyWeaponType type, Vector3 position)
    {
        roots.Add(StickmanBuilder.Enemy(position, type, playerStart).gameObject);
    }

    public static void BuildMainMenu()
    {
        Basics();
        Enemy(StickmanEnemyWeaponType.Pistol, new Vector3(12, 0, 0));
        Enemy(StickmanEnemyWeaponType.Shotgun, new Vector3(15, 0, 0));
        MainMenuGC gc = Controller<MainMenuGC>();
        gc.playerFollowTarget = Root("PlayerFollowTarget", playerStart).transform;
        gc.randomSpawnables = new Transform[3];
        string[] props = { "Crate", "Ball", "Barrel" };
        for (int i = 0; i < props.Length; i++)
        {
            GameObject prop = new GameObject(props[i]);
            prop.SetActive(false);
            prop.AddComponent<SpriteRenderer>();
            gc.randomSpawnables[i] = Resources.MakePrefab(prop).transform;
        }
        Player(gc, StickmanMotionStartType.jump_from_position);
        CanvasManager canvasManager = GameCanvas(gc, false);
        gc.menuCanvas = Menu(canvasManager);
        CrossPromo();
        ActivateRoots();
    }

    /// <summary>
    /// Parkour_1 starts with a run; the others with a jump. Parkour is won at the finish, killer
    /// levels when the enemies on the full-charge jump line are dead.
    /// </summary>
    public static void BuildLevel(int levelType, int levelID)
    {
        Basics();
        bool parkour = levelType == SerializedGameData.parkourLevelType;
        bool run = parkour && levelID == 1;
        if (!parkour)
        {
            StickmanEnemyWeaponType[] types = { StickmanEnemyWeaponType.Pistol, StickmanEnemyWeaponType.Shotgun, StickmanEnemyWeaponType.Rifle, StickmanEnemyWeaponType.Pistol };
            for (int i = 0; i < 2 + levelID; i++)
                Enemy(types[i], OnJumpLine(80, 11 + 1.2f * i));
        }
        LevelGC gc = Controller<LevelGC>();
        gc.levelType = levelType;
        gc.levelID = levelID;
        Player(gc, run ? StickmanMotionStartType.run : StickmanMotionStartType.jump_from_position);
        GameCanvas(gc, run);
        if (run) RunZone(gc);
        if (parkour)
        {
            GameObject finish = Root("Finish", run ? new Vector3(24, 9, 0) : levelID == 0 ? OnJumpLine(80, 20) : OnJumpLine(45, 12));
            finish.layer = FinishLayer;
            finish.AddComponent<SphereCollider>().radius = run ? 6 : levelID == 0 ? 5 : 3;
            ColliderEventSender sender = finish.AddComponent<ColliderEventSender>();
            sender.eventType = ColliderEventSender.ColliderEventType.single;
            sender.collisionMask = 1 << StickmanBuilder.PlayerLayer;
            sender.collisionEvent = new UnityEvent();
            sender.collisionEvent.AddListener(gc.ReachFinish);
        }
        ActivateRoots();
    }

    static void RunZone(GameControllerBase gc)
    {
        GameObject zone = Root("RunZone");
        RunZoneTrigger trigger = zone.AddComponent<RunZoneTrigger>();
        trigger.zoneStart = StickmanBuilder.Child("ZoneStart", zone.transform, new Vector3(4, 0, 0)).transform;
        trigger.zoneEnd = StickmanBuilder.Child("ZoneEnd", zone.transform, new Vector3(10, 0, 0)).transform;
        GameObject arrow = StickmanBuilder.Child("RunJumpArrow", zone.transform, Vector3.zero);
        StickmanBuilder.Child("ArrowSprite", arrow.transform, new Vector3(1, 0, 0)).AddComponent<SpriteRenderer>();
        arrow.SetActive(false);
        trigger.runJumpDirectionArrow = arrow.AddComponent<RunJumpDirectionArrow>();
        gc.runZoneTrigger = trigger;
    }

    /// <summary>
    /// The canvas every game scene has: the in-game screen, the shop, skins, outfits, abilities and the result.
    /// </summary>
    static CanvasManager GameCanvas(GameControllerBase gc, bool run)
    {
        GameObject canvas = UIRoot("Canvas");
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        CanvasManager cm = canvas.AddComponent<CanvasManager>();
        Transform t = canvas.transform;
        cm.stuntIcons = new StuntIcon[stunts.Length];
        for (int i = 0; i < stunts.Length; i++)
            cm.stuntIcons[i] = new StuntIcon { stuntName = stunts[i], stuntSprite = Sprite(stunts[i] + "-icon") };
        cm.inGameCanvasController = InGame(cm, gc, t, run);
        cm.stuntShopManager = StuntShop(cm, t);

        GameObject skins = Panel("Skins", t, true);
        cm.skinCanvasManager = skins.AddComponent<SkinCanvasManager>();
        cm.skinCanvasManager.fadeExceptions = new CanvasRenderer[0];
        Text("SkinsTitle", skins.transform, "Skins", 960, 900);
        Button("CloseSkinsButton", skins.transform, "Close", () => cm.ActivateSkinCanvasManager(false), 1700, 950);

        cm.outfitCanvasManager = Outfits(cm, t);
        cm.abilitiesCanvas = Abilities(cm, t);
        cm.gameResultCanvas = Result(gc, t);
        return cm;
    }

    static InGameCanvasController InGame(CanvasManager cm, GameControllerBase gc, Transform parent, bool run)
    {
        GameObject root = Panel("InGameCanvas", parent, false);
        Transform t = root.transform;
        InGameCanvasController ig = root.AddComponent<InGameCanvasController>();
        ig.fadeExceptions = new CanvasRenderer[0];

        ig.infoBarGroup = Node("InfoBar", t, 960, 1000, 1920, 160);
        Transform bar = ig.infoBarGroup.transform;
        ig.gameInfoBar = ig.infoBarGroup.AddComponent<GameInfoBar>();
        ig.gameInfoBar.animator = ig.infoBarGroup.AddComponent<Animator>();
        ig.gameInfoBar.levelInfoText = Text("LevelInfo", bar, "", 150, 80);
        ig.moneyText = Text("Money", bar, "", 450, 80);
        ig.enemiesCountGroup = Hidden("EnemiesCount", bar, 700, 80);
        ig.enemiesCountText = Text("EnemiesCountText", ig.enemiesCountGroup.transform, "");
        Button("ShopButton", bar, "Shop", () => cm.ActivateStuntShopManager(true), 900, 80);
        Button("OutfitsButton", bar, "Outfits", () => cm.ActivateOutfitCanvasManager(true), 1100, 80);
        Button("AbilitiesButton", bar, "Abilities", () => cm.ActivateAbilitiesCanvas(true), 1300, 80);
        Button("SkinsButton", bar, "Skins", () => cm.ActivateSkinCanvasManager(true), 1500, 80);
        Button("CoinsButton", bar, "Coins", () => ig.FadeCoinsRandomAlpha(true), 1650, 80);
        Button("RestartButton", bar, "Restart", gc.RestartLevel, 1800, 80);

        ig.jumpStartButton = Custom<JumpStartButton>("JumpButton", t, 1700, 200);
        ig.jumpStartButton.progressImage = Image("JumpFill", ig.jumpStartButton.transform);
        ig.jumpStartButton.progressImage.fillAmount = 0;
        ig.runStartButton = Custom<RunStartButton>("RunButton", t, 1700, 200);
        ig.runStartButton.fillImage = Image("RunFill", ig.runStartButton.transform);
        ig.runStartButton.fillImage.fillAmount = 0;
        if (run)
        {
            RunJumpDirectionButton direction = Custom<RunJumpDirectionButton>("DirectionButton", t, 1500, 200);
            direction.fillImage = Image("DirectionFill", direction.transform);
            direction.angleChangeCurve = AnimationCurve.Linear(0, 0, 1, 1);
            Custom<InGameRotationButton>("RotateLeft", t, 200, 200).direction = -1;
            Custom<InGameRotationButton>("RotateRight", t, 400, 200).direction = 1;
        }

        for (int i = 0; i < stunts.Length; i++)
        {
            InGameStuntButton stunt = Custom<InGameStuntButton>("Stunt" + i, t, 700 + 200 * i, 200);
            stunt.stuntIconImage = Image("Icon", stunt.transform);
            stunt.stuntIconImageRect = stunt.stuntIconImage.rectTransform;
            stunt.canvasRenderers = stunt.GetComponentsInChildren<CanvasRenderer>(true);
            stunt.gameObject.SetActive(false);
        }

        GameObject coins = Hidden("RandomCoins", t, 960, 600);
        RandomCoins rc = ig.randomCoins = coins.AddComponent<RandomCoins>();
        rc.randomSlots = new Text[3];
        for (int i = 0; i < 3; i++) rc.randomSlots[i] = Text("Slot" + i, coins.transform, "0", 100 * i, 0);
        rc.totalRewardText = Text("CoinsReward", coins.transform, "", 100, -100);
        rc.notSetColor = Color.gray;
        rc.setColor = Color.yellow;
        rc.audioSource = coins.AddComponent<AudioSource>();
        rc.coinRollSound = AudioClip.Create("coin-roll", 4410, 1, 44100, false);
        rc.coinWinSound = AudioClip.Create("coin-win", 22050, 1, 44100, false);
        return ig;
    }

    /// <summary>
    /// Shop buttons and cells share the shop panel, whose lower left corner is the canvas's, so a
    /// drop at screen point (x, y) lands on the cell at (x, y).
    /// </summary>
    static StuntShopManager StuntShop(CanvasManager cm, Transform parent)
    {
        GameObject root = Panel("StuntShop", parent, true);
        Transform t = root.transform;
        StuntShopManager shop = root.AddComponent<StuntShopManager>();
        shop.fadeExceptions = new CanvasRenderer[0];
        shop.defaultPurchasedStunts = new[] { "backflip", "frontflip" };
        shop.stuntInfoText = Text("StuntInfo", t, "", 960, 950);
        shop.stuntButtons = new List<ShopStuntButton>();
        shop.stuntCells = new List<StuntShopManager.StuntCell>();
        InGameStuntButton[] inGame = cm.inGameCanvasController.GetComponentsInChildren<InGameStuntButton>(true);
        for (int i = 0; i < stunts.Length; i++)
        {
            ShopStuntButton button = Custom<ShopStuntButton>("Shop_" + stunts[i], t, 500 + 300 * i, 700);
            button.manager = shop;
            button.stuntName = stunts[i];
            button.buttonDragRoot = (RectTransform)button.transform;
            button.stuntImage = Image("Icon", button.transform);
            button.lockImage = Image("Lock", button.transform);
            button.notificationImage = Image("Notification", button.transform);
            button.notificationImage.gameObject.SetActive(false);
            button.returnToPositionMotionCurve = AnimationCurve.Linear(0, 0, 1, 1);
            button.statesColor = new StuntButtonStatesColors { lockedColor = Color.gray, unlockedColor = Color.white, equipedColor = Color.green };
            shop.stuntButtons.Add(button);

            shop.stuntCells.Add(new StuntShopManager.StuntCell { cellRect = Image("Cell" + i, t, 500 + 300 * i, 300).rectTransform, inGameStuntButton = inGame[i] });
        }
        Button("CloseShopButton", t, "Close", () => cm.ActivateStuntShopManager(false), 1700, 950);
        return shop;
    }

    static Transform OutfitPrefab(string name, string limb, bool chest)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.AddComponent<SpriteRenderer>();
        OutfitItem item = chest ? root.AddComponent<ChestItem>() : (OutfitItem)root.AddComponent<HelmetItem>();
        item.limbName = limb;
        item.localPositionOffset = chest ? Vector3.zero : new Vector3(0, 0.15f, 0);
        if (chest)
        {
            ChestItem chestItem = (ChestItem)item;
            chestItem.spine1Item = StickmanBuilder.Child("Spine1", root.transform, Vector3.zero).AddComponent<OutfitItem>();
            chestItem.spine1Item.limbName = "spine1";
            chestItem.spine2Item = StickmanBuilder.Child("Spine2", root.transform, Vector3.zero).AddComponent<OutfitItem>();
            chestItem.spine2Item.limbName = "spine2";
        }
        return Resources.MakePrefab(root).transform;
    }

    static OutfitItemData OutfitData(string name, int id, int price, float armor, float weight, Transform prefab)
    {
        return new OutfitItemData
        {
            outfitItemName = name, outfitItemID = id, price = price, outfitPrefab = prefab,
            properties = new List<OutfitSerializableFloatProperty> { new OutfitSerializableFloatProperty("armor", armor), new OutfitSerializableFloatProperty("weight", weight) }
        };
    }

    static OutfitCanvasManager Outfits(CanvasManager cm, Transform parent)
    {
        GameObject root = Panel("Outfits", parent, true);
        Transform t = root.transform;
        OutfitCanvasManager outfits = root.AddComponent<OutfitCanvasManager>();
        outfits.fadeExceptions = new CanvasRenderer[0];
        outfits.outfitTypes = new List<OutfitItemTypeData>
        {
            new OutfitItemTypeData { typeName = "helmet", typeID = 0, equipedItemID = -1, selectedItemID = -1, itemsData = new[]
            {
                OutfitData("Cap", 0, 100, 0.2f, 0.5f, OutfitPrefab("Cap", "head", false)),
                OutfitData("Helmet", 1, 500, 0.6f, 1.5f, OutfitPrefab("Helmet", "head", false))
            } },
            new OutfitItemTypeData { typeName = "chest", typeID = 1, equipedItemID = -1, selectedItemID = -1, itemsData = new[]
            {
                OutfitData("Vest", 2, 300, 0.4f, 2f, OutfitPrefab("Vest", "spine0", true))
            } }
        };
        string[] names = { "Cap", "Helmet", "Vest" };
        for (int i = 0; i < names.Length; i++)
        {
            Button b = Button("Outfit" + names[i], t, null, null, 500 + 300 * i, 600);
            OutfitItemButton ob = b.gameObject.AddComponent<OutfitItemButton>();
            ob.manager = outfits;
            ob.itemID = i;
            ob.backgroundImage = b.GetComponent<Image>();
            ob.itemImage = Image("Item", b.transform);
            ob.lockImage = Image("Lock", b.transform);
            ob.equipedImage = Image("Equiped", b.transform);
            ob.notificationImage = Image("Notification", b.transform);
            ob.notificationImage.gameObject.SetActive(false);
            ob.itemPriceText = Text("Price", b.transform, "");
            ob.statesColor = new OutfitItemButton.OutfitItemButtonStateColor { backgroundLockedColor = Color.gray, backgroundUnlockedColor = Color.white, backgroundEquipedColor = Color.green };
            b.onClick.AddListener(ob.HandleClick);
        }
        OutfitBarPropertyDisplayer armor = Node("ArmorBar", t, 700, 300).AddComponent<OutfitBarPropertyDisplayer>();
        armor.propertyName = "armor";
        armor.propertyValueRect = Image("ArmorValue", armor.transform, 0, 0, 400, 40).rectTransform;
        OutfitTextPropertyDisplayer weight = Node("WeightText", t, 1200, 300).AddComponent<OutfitTextPropertyDisplayer>();
        weight.propertyName = "weight";
        weight.propertyValueText = Text("WeightValue", weight.transform, "");
        weight.propertyIcon = Image("WeightIcon", weight.transform);
        outfits.propertyDisplayers = new List<OutfitPropertyDisplayer> { armor, weight };
        Button("CloseOutfitsButton", t, "Close", () => cm.ActivateOutfitCanvasManager(false), 1700, 950);
        return outfits;
    }

    static AbilitiesCanvas Abilities(CanvasManager cm, Transform parent)
    {
        GameObject root = Panel("Abilities", parent, true);
        Transform t = root.transform;
        AbilitiesCanvas abilities = root.AddComponent<AbilitiesCanvas>();
        abilities.fadeExceptions = new CanvasRenderer[0];
        abilities.abilityProperties = new List<AbilityProperty>();
        string[] names = { "JumpForce", "Health" };
        for (int i = 0; i < names.Length; i++)
        {
            AbilityIndicator drawer = Node(names[i] + "Indicator", t, 960, 700 - 250 * i, 800, 200).AddComponent<AbilityIndicator>();
            drawer.abilitiesCanvas = abilities;
            drawer.propertyName = names[i];
            drawer.priceText = Text(names[i] + "Price", drawer.transform, "", 700, 100);
            drawer.indicators = new Image[4];
            for (int k = 0; k < 4; k++) drawer.indicators[k] = Image(names[i] + "Level" + k, drawer.transform, 100 + 120 * k, 100, 100, 40);
            drawer.lockedColor = Color.gray;
            drawer.unlockedColor = Color.white;
            drawer.usedColor = Color.green;
            Button(names[i] + "Up", drawer.transform, "+", () => drawer.HandleClick(1), 750, 150);
            Button(names[i] + "Down", drawer.transform, "-", () => drawer.HandleClick(-1), 750, 50);
            abilities.abilityProperties.Add(new AbilityProperty
            {
                name = names[i], progress = new[] { 2, 0, 0, 0 }, prices = new[] { 0, 200, 400, 800 },
                values = new[] { 1f, 1.1f, 1.2f, 1.3f }, propertyDrawer = drawer, currentUsedValue = 1f
            });
        }
        Button("CloseAbilitiesButton", t, "Close", () => cm.ActivateAbilitiesCanvas(false), 1700, 950);
        return abilities;
    }

    /// <summary>
    /// Win and lose groups for both modes. In a level the buttons load the next level or the menu;
    /// in the menu its own menu button reloads the menu.
    /// </summary>
    static GameResultCanvas Result(GameControllerBase gc, Transform parent)
    {
        GameObject root = Panel("GameResult", parent, false);
        GameResultCanvas result = root.AddComponent<GameResultCanvas>();
        result.fadeExceptions = new CanvasRenderer[0];
        LevelGC level = gc as LevelGC;
        UnityAction next = level != null ? level.LoadNextLevel : (UnityAction)null;
        UnityAction menu = level != null ? level.LoadMenu : (UnityAction)gc.RestartLevelHard;
        GameObject[] groups = new GameObject[4], nextButtons = new GameObject[4];
        string[] names = { "ParkourWin", "ParkourLose", "KillerWin", "KillerLose" };
        for (int i = 0; i < 4; i++)
        {
            groups[i] = Hidden(names[i], root.transform, 960, 540);
            Transform g = groups[i].transform;
            Text("Title", g, i % 2 == 0 ? "Level complete!" : "You died", 0, 200);
            if (i % 2 == 0) nextButtons[i] = Button("NextLevelButton", g, "Next", next, 200, -200).gameObject;
            else Button("RetryButton", g, "Retry", gc.RestartLevel, 200, -200);
            Button("MenuButton", g, "Menu", menu, -200, -200);
        }
        result.parkourWinGroup = groups[0];
        result.parkourLoseGroup = groups[1];
        result.killerWinGroup = groups[2];
        result.killerLoseGroup = groups[3];
        result.parkourWinRewardText = Text("Reward", groups[0].transform, "", 0, 0);
        result.killerWinRewardText = Text("Reward", groups[2].transform, "", 0, 0);
        result.parkourNextLevelButton = nextButtons[0];
        result.killerNextLevelButton = nextButtons[2];
        return result;
    }

    static MenuCanvas Menu(CanvasManager cm)
    {
        GameObject root = UIRoot("MenuCanvas");
        Transform t = root.transform;
        MenuCanvas menu = root.AddComponent<MenuCanvas>();
        menu.fadeExceptions = new CanvasRenderer[0];
        menu.mainGroup = Panel("MainGroup", t, false);
        Transform main = menu.mainGroup.transform;
        Button("ParkourButton", main, "Parkour", () => menu.ActivateParkourLevelsGroup(true), 960, 700);
        Button("KillerButton", main, "Killer", () => menu.ActivateKillerLevelsGroup(true), 960, 550);
        Button("MoreGamesButton", main, "More games", menu.OpenMoreGames, 760, 400);
        menu.parkourButtonsGroup = LevelButtons(menu, t, SerializedGameData.parkourLevelType, "Parkour");
        menu.killerButtonsGroup = LevelButtons(menu, t, SerializedGameData.killerLevelType, "Killer");
        menu.spawnClickGroup = Hidden("SpawnHint", t, 960, 100);
        Text("SpawnHintText", menu.spawnClickGroup.transform, "Tap anywhere to drop a prop");
        cm.voteDialog = Vote(t);
        Button("RateButton", main, "Rate", cm.voteDialog.ShowVoteDialog, 1160, 400);
        return menu;
    }

    /// <summary>
    /// The level list of one mode: its buttons are made by CreateButtons, as the editor did, then
    /// named ParkourLevel1.. or KillerLevel1.. and wired to their HandleClick.
    /// </summary>
    static MenuLevelButtonsGroup LevelButtons(MenuCanvas menu, Transform parent, int levelType, string mode)
    {
        GameObject root = Panel(mode + "Levels", parent, true);
        MenuLevelButtonsGroup group = root.AddComponent<MenuLevelButtonsGroup>();
        group.menuCanvas = menu;
        group.levelType = levelType;
        group.group = new MenuButtonSortingGroup { rawLength = 4, topOffset = 200, rightOffset = 300, buttonWidth = 200, buttonHeight = 150, gapWidth = 40, gapHeight = 40 };
        group.contentRoot = Node("Content", root.transform, 0, 1080, 0, 0).transform;
        group.buttonPrefab = LevelButtonPrefab();
        group.buttonsCount = levelType == SerializedGameData.parkourLevelType ? SerializedGameData.instance.parkourLevelsData.Count : SerializedGameData.instance.killerLevelsData.Count;
        group.CreateButtons();
        for (int i = 0; i < group.group.buttons.Count; i++)
        {
            RectTransform b = group.group.buttons[i];
            b.name = mode + "Level" + (i + 1);
            b.GetComponent<Button>().onClick.AddListener(b.GetComponent<MenuLevelButton>().HandleClick);
        }
        Button("BackButton", root.transform, "Back", levelType == SerializedGameData.parkourLevelType
            ? () => menu.ActivateParkourLevelsGroup(false) : (UnityAction)(() => menu.ActivateKillerLevelsGroup(false)), 200, 950);
        return group;
    }

    static Transform LevelButtonPrefab()
    {
        if (levelButtonPrefab) return levelButtonPrefab;
        GameObject root = Node("LevelButton", null, 0, 0, 200, 150);
        root.SetActive(false);
        root.AddComponent<Image>();
        root.AddComponent<Button>();
        MenuLevelButton button = root.AddComponent<MenuLevelButton>();
        button.levelIDText = Text("Number", root.transform, "");
        button.completedGroup = new[] { Image("Completed", root.transform).gameObject };
        button.lockedGroup = Image("Locked", root.transform).gameObject;
        return levelButtonPrefab = Resources.MakePrefab(root).transform;
    }

    static VoteDialog Vote(Transform parent)
    {
        GameObject root = Node("VoteDialog", parent, 960, 540, 1920, 1080);
        Transform t = root.transform;
        VoteDialog vote = root.AddComponent<VoteDialog>();
        vote.fadeExceptions = new CanvasRenderer[0];
        vote.background = Image("VoteBackground", t, 960, 540, 1920, 1080).gameObject;
        vote.background.SetActive(false);
        vote.dialogGraphics = Panel("StarsDialog", t, true);
        for (int i = 1; i <= 5; i++)
        {
            int stars = i;
            Button("Star" + i, vote.dialogGraphics.transform, null, () => vote.HandleStarClick(stars), 560 + 150 * i, 540);
        }
        Button("VoteCloseButton", vote.dialogGraphics.transform, "Close", vote.CloseAllDialogs, 1400, 750);
        vote.askToVoteDialog = Panel("AskToVoteDialog", t, true);
        Text("AskText", vote.askToVoteDialog.transform, "Rate us on the store?", 960, 650);
        Button("VoteYes", vote.askToVoteDialog.transform, "Yes", vote.VoteGPYes, 800, 450);
        Button("VoteNo", vote.askToVoteDialog.transform, "No", vote.VoteGPNo, 1120, 450);
        vote.thanksDialogGraphics = Panel("ThanksDialog", t, true);
        Text("ThanksText", vote.thanksDialogGraphics.transform, "Thank you!", 960, 600);
        Button("ThanksButton", vote.thanksDialogGraphics.transform, "OK", vote.CloseAllDialogs, 960, 450);
        return vote;
    }

    static GameObject Promo(CrossPromoCanvas canvas, string name, bool video, bool horizontal)
    {
        GameObject root = Panel(name, canvas.transform, true);
        Transform t = root.transform;
        Image icon = Image("PromoIcon", t, 300, 800);
        Text app = Text("PromoAppName", t, "", 700, 800);
        Text developer = Text("PromoDeveloper", t, "", 700, 720);
        Button open = Button("PromoOpen", t, "Open", null, 1300, 150);
        Button close = Button("PromoClose", t, "Close", null, 1700, 950);
        if (video)
        {
            GameObject player = Node("PromoVideo", t, 960, 450, 1280, 720);
            CrossPromoVideoTarget target = new CrossPromoVideoTarget { videoPlayer = player.AddComponent<VideoPlayer>(), appIconImage = icon, appNameText = app, developerNameText = developer, closeButton = close, openButton = open, notificationRootGameObject = root, videoRenderer = (RectTransform)player.transform };
            if (horizontal) canvas.horizontalVideoTarget = target; else canvas.verticalVideoTarget = target;
        }
        else
        {
            CrossPromoInterstitialTarget target = new CrossPromoInterstitialTarget { interstitialImage = Image("PromoInterstitial", t, 960, 450, 1280, 720), appIconImage = icon, appNameText = app, developerNameText = developer, closeButton = close, openButton = open, notificationRootGameObject = root };
            if (horizontal) canvas.horizontalInterstitialTarget = target; else canvas.verticalInterstitialTarget = target;
        }
        return root;
    }

    static void CrossPromo()
    {
        GameObject root = UIRoot("CrossPromo");
        CrossPromoManager manager = root.AddComponent<CrossPromoManager>();
        CrossPromoCanvas canvas = root.AddComponent<CrossPromoCanvas>();
        manager.crossPromoCanvas = canvas;
        canvas.manager = manager;
        canvas.muteExceptions = new AudioSource[0];
        Promo(canvas, "HorizontalVideoPromo", true, true);
        Promo(canvas, "VerticalVideoPromo", true, false);
        Promo(canvas, "HorizontalInterstitialPromo", false, true);
        Promo(canvas, "VerticalInterstitialPromo", false, false);
    }

    /// <summary>
    /// The UI test scene: a canvas check, graphics that left and right clicks fade, and a logging button.
    /// </summary>
    public static void BuildUIPositioningTest()
    {
        roots = new List<GameObject>();
        Root("EventSystem").AddComponent<EventSystem>();
        Root("InputManager").AddComponent<InputManager>();
        GameObject canvas = UIRoot("Canvas");
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        Transform t = canvas.transform;
        Image target = Image("TargetPos", t, 1500, 700);
        Image start = Image("StartPos", t, 300, 300);
        Image moved = Image("Object", t, 960, 540);
        Custom<TEMPCustomButton>("TEMPButton", t, 960, 200);
        GameObject tester = Node("PositioningTest", t);
        UIPositioningTest test = tester.AddComponent<UIPositioningTest>();
        test.objectRect = moved.rectTransform;
        test.startPosRect = start.rectTransform;
        test.targetPosRect = target.rectTransform;
        test.targetPosRectStartPosition = target.rectTransform.anchoredPosition;
        test.graphics = new Graphic[] { moved, start, target };
        test.canvasTester = tester.AddComponent<InterfaceEntity<ICanvasTester>>();
        test.canvasTester.holder = tester;
        test.canvasTester.interfaceComponent = tester.AddComponent<CanvasTester>();
        ActivateRoots();
    }
}
