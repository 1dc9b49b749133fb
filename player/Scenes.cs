// Scene stand-ins: the engine scenes are not part of this source, so each builder makes what the
// unwritten scene would hold: the objects that carry the project's scripts, under the names and
// places the scripts find each other by, list rows one per config row, and the inspector values
// the jobs need. Prefabs are blank placeholders, but for the project scripts (and their inspector
// values) that the code reads from their instances. Every other object comes from the engine
// stand-in's placeholder rule.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These names are the keys that Application.LoadLevel is called with. Program.Start loads
    /// "Logo" by its name here.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Logo", Logo);
        Engine.RegisterScene("UIMain", UIMain);
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Game", Game);
    }

    /// <summary>The object at path below parent (made as needed), with a component of type T.</summary>
    static T Add<T>(Transform parent, string path) where T : Component { return parent.Find(path).gameObject.AddComponent<T>(); }
    /// <summary>
    /// The objects are numbered from 1: Blank&lt;Sprite&gt;(3, "ShopBg") gives ShopBg1, ShopBg2 and
    /// ShopBg3. T needs a parameterless constructor.
    /// </summary>
    static T[] Blank<T>(int count, string name) where T : UnityEngine.Object, new() { return Enumerable.Range(1, count).Select(i => new T { name = name + i }).ToArray(); }
    /// <summary>
    /// A bare GameObject of that name, handed to Engine.Asset as a builder rather than placed in
    /// the scene.
    /// </summary>
    static GameObject Prefab(string name) { return Engine.Asset(() => new GameObject(name)); }
    /// <summary>A row's portrait slots, each with its picture, name and amount children.</summary>
    static void Portraits(Transform row, int count)
    {
        // Find creates each path here; the result is not kept. With count 3, this makes
        // Portraits/0 through Portraits/2, each holding Portrait, Name and Amount.
        for (int i = 0; i < count; i++)
            foreach (string part in new[] { "Portrait", "Name", "Amount" }) row.Find("Portraits/" + i + "/" + part);
    }
    /// <summary>
    /// Sets the tag, world position and box size in one place, so every drag target in UIMain is
    /// made the same way.
    /// </summary>
    static void Collider2D(Transform t, string tag, Vector3 position, Vector2 size)
    {
        t.gameObject.tag = tag;
        t.position = position;
        t.gameObject.AddComponent<BoxCollider2D>().size = size;
    }
    /// <summary>
    /// Creates the path, then deactivates only its last object; the parents stay active.
    /// </summary>
    static GameObject Off(Transform parent, string path) { GameObject go = parent.Find(path).gameObject; go.SetActive(false); return go; }

    static void Logo()
    {
        // The Logo scene holds only this object. The GlobalData instance and its inspector values
        // exist only inside the prefab given to globalDataPref.
        LogoController logo = new GameObject("Logo").AddComponent<LogoController>();
        logo.globalDataPref = Engine.Asset(() =>
        {
            GlobalData data = new GameObject("GlobalData").AddComponent<GlobalData>();
            data.snsAdress = new[] { "https://www.facebook.com/", "https://twitter.com/", "https://www.instagram.com/" };
            data.presentGem = 50;
            data.presentVersion = 1;
            data.revivePriceInGem = 10;
            data.reviveTimeByGem = 1;
            data.reviveTimeByVideo = 1;
            data.inputSensitivity = 200f;
            data.walkSpeed = 3f;
            data.monsterWalkSpeedMod = 0.8f;
            data.pursuitSpeed = 5f;
            data.critterGap = 1.2f;
            data.stayMonsterTurnInterval = 2f;
            data.startGameTime = 60f;
            data.gameTimePerStage = 30f;
            data.coinLootWeight = 60;
            data.greenLootWeight = 20;
            data.blueLootWeight = 10;
            data.redLootWeight = 5;
            data.diamondLootWeight = 5;
            data.freePackCD = 4;
            data.attackAccelRatio = 2f;
            data.slowDownRatio = 0.5f;
            data.CollectableWait = 1;
            data.NormalStageCap = 10;
            data.EndlessStageUnlockStage = 3;
            data.loadingPeriodLength = new[] { 1f, 1f };
            data.cashMark = "$";
            // The {0:00} format zero-pads, giving Hero01 through Hero10. Each is built on the Hero
            // layer inside this one asset builder, with no Engine.Asset call of its own as
            // Critters makes.
            data.idleHeroes = Enumerable.Range(1, 10).Select(i => Critter(string.Format("Hero{0:00}", i), GlobalEnum.CritterType.Hero)).ToArray();
            return data.gameObject;
        });
    }

    static void Loading()
    {
        // The Loading scene is just its controller.
        new GameObject("Loading").AddComponent<LoadingController>();
    }

    /// <summary>A prefab whose instances the code reads a script of the project from: that script on its root.</summary>
    static T Prefab<T>(string name) where T : Component { return Engine.Asset(() => new GameObject(name).AddComponent<T>().gameObject).GetComponent<T>(); }
    /// <summary>
    /// Names run from 1 upward: Prefabs(2, "HeroFx") gives HeroFx1 and HeroFx2.
    /// </summary>
    static GameObject[] Prefabs(int count, string name) { return Enumerable.Range(1, count).Select(i => Prefab(name + i)).ToArray(); }
    /// <summary>A hero, monster or boss as its prefab holds it, on its layer: the model (its skill anim, the mesh's red flash) first, then its skills.</summary>
    static GameObject Critter(string name, GlobalEnum.CritterType layer)
    {
        // The layer is the enum's number, the same number Global.LAYER_HERO and
        // Global.LAYER_CRITTER hold.
        GameObject critter = new GameObject(name) { layer = (int)layer };
        critter.transform.Find("Model/Mesh").gameObject.AddComponent<RedFlashController>();
        critter.transform.Find("Model").gameObject.AddComponent<SkillAnim>();
        // Skill and SkillEx are each created under the critter's root, and each gets its own
        // SkillController.
        foreach (string skill in new[] { "Skill", "SkillEx" }) Add<SkillController>(critter.transform, skill);
        return critter;
    }
    /// <summary>
    /// Each critter is its own asset and always sits on the Monster layer. The boss prefabs built
    /// through this method sit on that layer as well.
    /// </summary>
    static GameObject[] Critters(int count, string name) { return Enumerable.Range(1, count).Select(i => Engine.Asset(() => Critter(name + i, GlobalEnum.CritterType.Monster))).ToArray(); }
    /// <summary>
    /// A stage block prefab: its gate (a sub-gate for each next-gate type), a terrain piece that
    /// points back at it, the exit where the next block goes, a key spot and one monster spot.
    /// </summary>
    static GameObject Block(string name, GlobalEnum.StageType type, GlobalEnum.NextGateType nextGate)
    {
        return Engine.Asset(() =>
        {
            StageBlockController block = new GameObject(name).AddComponent<StageBlockController>();
            block.stageType = type;
            block.nextGateType = nextGate;
            // Add returns the GateController on Entrance/Gates. Its child Gate gets the Gate
            // component, then the Door, Normal and Key sub-gates.
            Transform gate = Add<GateController>(block.transform, "Entrance/Gates").transform.Find("Gate");
            gate.gameObject.AddComponent<Gate>();
            foreach (string sub in new[] { "Door", "Normal", "Key" }) gate.Find(sub);
            // The floor points back at its own block, so the floor's controller can reach the
            // StageBlockController without searching.
            Add<TerrainBlockController>(block.transform, "Terrain/Floor").stageBlockController = block;
            // The exit is 20 units along local z. The key spot at 10 and the monster waypoint at
            // 12 both lie short of it.
            block.transform.Find("ExitDummy").localPosition = new Vector3(0, 0, 20);
            block.keyRefs = new[] { block.transform.Find("KeyRef") };
            block.keyRefs[0].localPosition = new Vector3(0, 0, 10);
            // One monster, of the Stay AI type, whose single waypoint is the block's Waypoint
            // child. The next line moves it through the array it was stored in.
            block.monsterInfo = new[] { new DataStructs.MonsterInfoStruct { aiType = GlobalEnum.MonsterAIType.Stay, waypointRefList = new[] { block.transform.Find("Waypoint") } } };
            block.monsterInfo[0].waypointRefList[0].localPosition = new Vector3(0, 0, 12);
            return block.gameObject;
        });
    }

    static void Game()
    {
        new GameObject("GameController").AddComponent<GameController>();
        // The gate sound is a bare named clip with no data.
        new GameObject("StageController").AddComponent<StageController>().gateSfx = new AudioClip { name = "Gate" };
        Transform blocks = new GameObject("StageBlockManager").transform;
        blocks.gameObject.AddComponent<StageBlockManager>();
        // Find creates each of these children under the StageBlockManager. Four of them are handed
        // to StageLoader as pool roots further down.
        foreach (string part in new[] { "Current", "Next", "Last", "Pool", "Boss", "Treasure", "Start", "BackObstacle" }) blocks.Find(part);

        // The heroes' roots: the leader beside the pool, the team and the waiting heroes.
        Transform heroes = new GameObject("Heroes").transform;
        foreach (string part in new[] { "Pool", "Team", "Wait" }) heroes.Find(part);
        // The leader is made under Heroes/Leader, beside the Pool, Team and Wait roots, and gets
        // its four children next.
        HeroLeaderController leader = Add<HeroLeaderController>(heroes, "Leader");
        foreach (string part in new[] { "Magnet", "Effects/Shield", "Arrow", "LeaderSkillRoot" }) leader.transform.Find(part);
        Transform monsters = new GameObject("Monsters").transform;
        foreach (string part in new[] { "Active", "Pool" }) monsters.Find(part);
        Transform bosses = new GameObject("Bosses").transform;

        Transform ui = new GameObject("GameUI").transform;
        GameUIController gameUI = ui.gameObject.AddComponent<GameUIController>();
        // The UI camera sits under GameUI. The game camera is a root of its own, and InputListener
        // is given the same camera below.
        gameUI.uiCamera = Add<Camera>(ui, "UICamera");
        gameUI.gameCamera = new GameObject("GameCamera").AddComponent<Camera>();
        // One UIHero prefab per hero that ConfigLoader reports, so the list length follows the
        // config.
        gameUI.uiHeroPrefs = Prefabs(ConfigLoader.GetHeroAmount(), "UIHero");
        gameUI.hpBarOffset = new Vector3(0, 2, 0);
        gameUI.hpBarDuaration = 2f;
        gameUI.hpBarFadeDuaration = 0.5f;
        foreach (string part in new[] { "HpBarRoot", "HeroLabelRoot", "BG", "Loading", "Game", "Pause/SFX/On", "Pause/SFX/Off", "Pause/Music/On", "Pause/Music/Off", "Pause/QuitWarning", "ReviveConfirm", "GameEnd" }) ui.Find(part);
        // The loading bar's two ends, between which its anim moves.
        ui.Find("Loading/EdgeL").localPosition = new Vector3(-4, 0);
        ui.Find("Loading/EdgeR").localPosition = new Vector3(4, 0);
        // Pause is hidden first, then its QuitWarning is hidden as well. When Pause is later
        // shown, the warning therefore stays hidden until it is turned on itself.
        Off(ui, "Pause");
        Off(ui, "Pause/QuitWarning");
        Off(ui, "ReviveConfirm");
        Off(ui, "GameEnd");

        Transform collectables = new GameObject("CollectableController").transform;
        collectables.gameObject.AddComponent<CollectableController>();
        foreach (string part in new[] { "Item", "Coin", "Key" }) collectables.Find(part);

        StageLoader loader = new GameObject("StageLoader").AddComponent<StageLoader>();
        loader.sceneRoot = new GameObject("Scene").transform;
        loader.heroRoot = heroes;
        loader.monsterRoot = monsters;
        loader.bossRoot = bosses;
        // The four stage pools are the StageBlockManager children made above, so the loader and
        // the manager share the same objects.
        loader.stagePoolRoot = blocks.Find("Pool");
        loader.bossStagePoolRoot = blocks.Find("Boss");
        loader.treasureStagePoolRoot = blocks.Find("Treasure");
        loader.startStagePoolRoot = blocks.Find("Start");
        loader.mainLight = new GameObject("MainLight");
        loader.stagePrefs = new StageLoader.StageScene[0];
        // There are three normal blocks, and only the third has a key next gate. There is one
        // block each for boss, treasure and start.
        loader.stageBlocks = new[] { Block("StageBlock1", GlobalEnum.StageType.Normal, GlobalEnum.NextGateType.Normal), Block("StageBlock2", GlobalEnum.StageType.Normal, GlobalEnum.NextGateType.Normal), Block("StageBlock3", GlobalEnum.StageType.Normal, GlobalEnum.NextGateType.Key) };
        loader.bossBlocks = new[] { Block("BossBlock1", GlobalEnum.StageType.Boss, GlobalEnum.NextGateType.Normal) };
        loader.treasureBlocks = new[] { Block("TreasureBlock1", GlobalEnum.StageType.Treasure, GlobalEnum.NextGateType.Normal) };
        loader.startBlocks = new[] { Block("StartBlock1", GlobalEnum.StageType.Normal, GlobalEnum.NextGateType.Normal) };
        // The tag goes on the start block's prefab after Engine.Asset returns it, not inside the
        // builder.
        loader.startBlocks[0].tag = "StartStage";
        loader.heroCommonFx = Prefabs(2, "HeroFx");
        loader.redFlashController = new RuntimeAnimatorController { name = "RedFlash" };
        loader.monsterPrefs = Critters(3, "Monster");
        // The monster team base holds an empty Leader and Team and no script.
        loader.monsterTeamBase = Engine.Asset(() => { GameObject team = new GameObject("MonsterTeam"); team.transform.Find("Leader"); team.transform.Find("Team"); return team; });
        loader.monsterCommonFx = Prefabs(2, "MonsterFx");
        loader.bossPrefs = Critters(4, "Boss");
        loader.elitePrefs = new GameObject[0];
        loader.uiRoot = ui;
        // The item, coin and key roots are the CollectableController's own children, made just
        // above.
        loader.collectableItemRoot = collectables.Find("Item");
        // One collectable prefab per item that ConfigLoader reports.
        loader.collectableItemPrefs = Prefabs(ConfigLoader.GetCollectableItemAmount(), "Collectable");
        loader.coinRoot = collectables.Find("Coin");
        loader.coinPref = Prefab<Coin>("Coin").gameObject;
        loader.keyRoot = collectables.Find("Key");
        loader.keyPref = Prefab("Key");
        loader.hpBarPref = Prefab<HpBarController>("HpBar").gameObject;
        loader.heroLabelPref = Prefab<HeroLabelController>("HeroLabel").gameObject;
        loader.leaderSkillPrefs = new[] { Prefab<LeaderSkillController>("LeaderSkill").gameObject };
        loader.chestPref = Prefab("Chest");
        loader.portalPref = Prefab("Portal");

        InputListener input = new GameObject("InputListener").AddComponent<InputListener>();
        input._camera = gameUI.gameCamera;
        // This creates Trail0, Trail1 and Trail2 under the listener.
        for (int i = 0; i < 3; i++) input.transform.Find("Trail" + i);
        // The tutorial sits under GameUI, with BasicMove/Step1 and Step2 below it.
        Transform tutorial = Add<GameTutorialController>(ui, "Tutorial").transform;
        for (int i = 1; i <= 2; i++) tutorial.Find("BasicMove/Step" + i);
        Add<GameUIFXController>(ui, "FX");
        Transform icons = new GameObject("StateIcons").transform;
        icons.gameObject.AddComponent<StateIconController>();
        icons.Find("Active");
        // Each state icon waits inactive in Pool; Active starts empty.
        foreach (string icon in new[] { "AttackAccel", "Magnet", "Shield" }) Off(icons, "Pool/" + icon);
        GameSoundController sound = new GameObject("GameSoundController").AddComponent<GameSoundController>();
        sound.gameBgms = new[] { Prefab("GameBgm") };
        // There are as many blank clips as GlobalEnum.GameCommonSfx has values, and likewise for
        // GlobalEnum.SkillSfx on the next line.
        sound.commonSfx = Blank<AudioClip>(Enum.GetValues(typeof(GlobalEnum.GameCommonSfx)).Length, "CommonSfx");
        sound.skillSfx = Blank<AudioClip>(Enum.GetValues(typeof(GlobalEnum.SkillSfx)).Length, "SkillSfx");
    }

    static void UIMain()
    {
        Transform root = new GameObject("UIMain").transform;
        UIController ui = root.gameObject.AddComponent<UIController>();
        ui.uiSoundControllerPref = Engine.Asset(() =>
        {
            UISoundController sound = new GameObject("UISoundController").AddComponent<UISoundController>();
            sound.uiBgm = new GameObject("UIBgm");
            sound.uiBgmNoise = new[] { new GameObject("UIBgmCampFire"), new GameObject("UIBgmNoise") };
            // This makes one clip fewer than GlobalEnum.UISFX has values.
            sound.uiSfxs = Blank<AudioClip>(Enum.GetValues(typeof(GlobalEnum.UISFX)).Length - 1, "UISfx");
            return sound.gameObject;
        });
        // The notice, achievement, icon, number, ad and analytics components all share the UIMain
        // root.
        root.gameObject.AddComponent<NoticeCenter>();
        root.gameObject.AddComponent<AchievementCenter>();
        IconCenter icons = root.gameObject.AddComponent<IconCenter>();
        icons.heroPortraits = Blank<Sprite>(10, "Portrait");
        icons.heroEmpty = new Sprite { name = "PortraitEmpty" };
        icons.emblemIcons = Blank<Sprite>(10, "Emblem");
        icons.emblemFrames = Blank<Sprite>(6, "EmblemFrame");
        icons.emblemFrameSpecial = new Sprite { name = "EmblemFrameSpecial" };
        icons.skillIcons = Blank<Sprite>(10, "Skill");
        icons.skillExIcons = Blank<Sprite>(10, "SkillEx");
        icons.leaderSkillIcons = Blank<Sprite>(10, "LeaderSkill");
        icons.achievementIcons = Blank<Sprite>(20, "Achievement");
        icons.shopIcons = Blank<Sprite>(6, "Shop");
        icons.stagePreviews = Blank<Sprite>(3, "StagePreview");
        icons.rewardCoin = new Sprite { name = "RewardCoin" };
        icons.rewardDiamond = new Sprite { name = "RewardDiamond" };
        icons.rewardHeroes = Blank<Sprite>(10, "RewardHero");
        icons.classIcons = Blank<Sprite>(5, "Class");
        icons.qualityTexts = Blank<Sprite>(5, "Quality");
        root.gameObject.AddComponent<NumberCenter>().numbers = Blank<Sprite>(10, "Number");
        root.gameObject.AddComponent<AdManager>();
        root.gameObject.AddComponent<AnalyticManager>();
        new GameObject("AndroidMessager").AddComponent<AndroidMessager>();

        // Background layer: camera first, then the shop's backdrop list, a row per shop row.
        Transform bg = new GameObject("UIBgRoot").transform;
        // UIMain's children are made in a fixed order: background, then foreground, then model,
        // then FX.
        bg.SetParent(root);
        bg.gameObject.AddComponent<UIBgController>();
        Add<Camera>(bg, "Camera");
        Add<UIControllerShopBg>(bg, "Shop").bgs = Blank<Sprite>(3, "ShopBg");
        // One shop model dummy per shop row, each under Shop/List/Content/ at its row index.
        for (int i = 0; i < ConfigLoader.GetShopCount(); i++) Add<UIShopModelDummy>(bg, "Shop/List/Content/" + i);
        // The shop backdrop is built before it is hidden, so its rows exist while inactive.
        Off(bg, "Shop");

        // Foreground layer: camera first, then one panel per screen.
        Transform fg = new GameObject("UIFgRoot").transform;
        fg.SetParent(root);
        fg.gameObject.AddComponent<UIFgController>();
        Add<Camera>(fg, "Camera");
        Add<UIControllerMain>(fg, "Main");
        // The option drawer's buttons: child 0 the sound-on icon, child 1 the muted one.
        foreach (string button in new[] { "Music", "SFX" })
            foreach (string icon in new[] { "On", "Off" }) fg.Find("Main/OptionPanel/Mask/Panel/Buttons/" + button + "/" + icon);
        Add<UIControllerMenuTab>(fg, "MenuTab");
        Add<UIControllerHero>(fg, "Hero");
        // The drag listener shares the Hero panel's object with UIControllerHero.
        Add<UIHeroSelectDragListener>(fg, "Hero");
        Off(fg, "Hero/NoLeaderWarning");
        // The roster: a row per hero, the five start slots, and the list's backdrop, each with the
        // 2D collider and tag that the drag listener looks for.
        Collider2D(fg.Find("Hero/Available"), "AvailableHeroBg", new Vector3(0, -3), new Vector2(12, 2));
        for (int i = 0; i < ConfigLoader.GetHeroAmount(); i++)
        {
            Transform row = fg.Find(string.Format("Hero/Available/List/Hero({0})", i + 1));
            row.gameObject.AddComponent<Button>();
            row.gameObject.AddComponent<UIHeroHeroDummy>();
            // The rows sit one unit apart at x = -4.5 + i. With ten heroes, this runs from -4.5 to
            // 4.5, and the 0.9-wide boxes stay inside the 12-wide backdrop.
            Collider2D(row, "AvailableHero", new Vector3(-4.5f + i, -3), new Vector2(0.9f, 0.9f));
        }
        for (int i = 0; i < 5; i++)
        {
            Transform slot = fg.Find(string.Format("Hero/Start/Start({0})", i + 1));
            slot.Find("Info");
            slot.Find("Button").gameObject.AddComponent<Button>();
            Collider2D(slot, "StartHero", Vector3.zero, new Vector2(1.2f, 1.2f));
        }
        UIControllerHeroInfo heroInfo = Add<UIControllerHeroInfo>(fg, "HeroInfo");
        // The LevelUp button's click calls OnUpgradeButtonClick, so a plain "tap" of this path,
        // with no method, upgrades through it.
        Add<Button>(fg, "HeroInfo/LevelUp").onClick.AddListener(heroInfo.OnUpgradeButtonClick);
        Add<UIControllerHeroBonus>(fg, "HeroBonus");
        for (int i = 0; i < ConfigLoader.GetHeroBonusCount(); i++)
            Portraits(Add<UIControllerHeroBonusListElement>(fg, "HeroBonus/List/Content/" + i).transform, 3);
        Add<UIControllerEmblem>(fg, "Emblem");
        for (int i = 0; i < ConfigLoader.GetEmblemAmount(); i++) fg.Find("Emblem/ScrollView/Content/" + i);
        Off(fg, "Emblem/UpgradeConfirm");
        Add<UIControllerShop>(fg, "Shop");
        for (int i = 0; i < 2; i++) fg.Find("Shop/Info/" + i);
        Add<UIControllerVideo>(fg, "Video");
        Add<UIVideoModelDummy>(fg, "Video/FreeGem");
        Add<UIVideoModelDummy>(fg, "Video/FreePack");
        Add<VideoButtonChecker>(fg, "Video/FreeGem/Video");
        Add<VideoButtonChecker>(fg, "Video/FreePack/Video");
        Add<UIControllerMilestone>(fg, "Milestone");
        for (int i = 0; i < ConfigLoader.GetMilestoneCount(); i++)
            Portraits(Add<UIControllerMilestoneListElement>(fg, "Milestone/List/Content/" + i).transform, 2);
        Add<UIControllerSettings>(fg, "Settings");
        Add<UIControllerCredits>(fg, "Credits");
        Add<LogGetter>(fg, "Credits/Log/Text");
        Add<UIControllerStageSelect>(fg, "StageSelect");
        Add<UIScrollLimiter>(fg, "StageSelect/Map");
        // The flags are named by stage number: 1 to 10, then 501 to 504.
        foreach (int stage in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 501, 502, 503, 504 })
            Add<UIFlagController>(fg, "StageSelect/Map/Content/Flags/" + stage);
        Add<UIStartHeroDragListener>(fg, "StageSelect/StageInfo");
        // The stage's start line-up: slots, a row per hero (named by hero id) and the rows' backdrop.
        Collider2D(fg.Find("StageSelect/StageInfo/AvailableHeros"), "AvailableHeroBg", new Vector3(0, -2), new Vector2(12, 2));
        for (int i = 0; i < ConfigLoader.GetHeroAmount(); i++)
            Collider2D(fg.Find(string.Format("StageSelect/StageInfo/AvailableHeros/List/Hero({0})/Portrait", i + 1)).parent, "AvailableHero", new Vector3(-4.5f + i, -2), new Vector2(0.9f, 0.9f));
        for (int i = 0; i < 5; i++)
            Collider2D(fg.Find(string.Format("StageSelect/StageInfo/StartHeros/List/Start({0})/Portrait", i + 1)).parent, "StartHero", new Vector3(-3f + 1.5f * i, 2), new Vector2(1.2f, 1.2f));
        Off(fg, "StageSelect/StageInfo/DraggingPortrait");
        Off(fg, "StageSelect/StageInfo");
        Add<UIControllerInfo>(fg, "Info");
        UIInfoControllerLottery lottery = Add<UIInfoControllerLottery>(fg, "Info/Lottery");
        // The five cards are kept in the order 0 to 4.
        lottery.lotteryCards = Enumerable.Range(0, 5).Select(i => fg.Find("Info/Lottery/Cards/" + i)).ToArray();
        Add<UIControllerNewHero>(fg, "NewHero");
        Add<UIControllerTutorial>(fg, "Tutorial");
        // The menu tutorials, two steps each.
        foreach (string tutorial in new[] { "FirstGame", "LevelUpHero", "EndlessGuide", "UpgradeEmblem", "BossGuide" })
            for (int i = 1; i <= 2; i++) fg.Find("Tutorial/" + tutorial + "/Step" + i);
        Add<UIControllerLoading>(fg, "Loading");
        // Only after every panel is built are all foreground panels but the camera turned off. The
        // inner Off calls above stay in force when a panel is shown again.
        foreach (Transform panel in fg)
            if (panel.name != "Camera") panel.gameObject.SetActive(false);

        // Model layer: the 3D scenes behind the panels; the hero pool is filled from GlobalData.
        Transform model = new GameObject("UIModelRoot").transform;
        model.SetParent(root);
        model.gameObject.AddComponent<UIModelController>();
        // The five hero stands sit at x -3 to 3, 1.5 apart, at world height 1.
        for (int i = 0; i < 5; i++) Add<UIMainHeroDummy>(model, "Main/UIScene/Hero/" + i).transform.position = new Vector3(-3f + 1.5f * i, 1f);
        model.Find("Pool");
        // One terrain per shop row, then three shop item spots.
        for (int i = 0; i < ConfigLoader.GetShopCount(); i++) model.Find("Terrain/" + i);
        for (int i = 0; i < 3; i++) model.Find("ShopItem/" + i);
        // These model panels start hidden; Main and Pool stay active.
        foreach (string panel in new[] { "Hero", "Shop", "Video", "HeroInfo", "NewHero" }) Off(model, panel);

        Transform fx = new GameObject("UIFXRoot").transform;
        fx.SetParent(root);
        // The FX root comes last and carries only its controller.
        fx.gameObject.AddComponent<UIFXController>();
    }
}
