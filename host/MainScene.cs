// The "Main" scene: title, world map, briefing room, garage, factory, shop, plus windows, arena menu, logbook, language,
// sound and cloud windows. It also holds the three persistent managers (GameMgr, RobotMgr, MainSoundManager) and the part
// prefabs every later scene builds the robot from.
//
// Objects are created in the order the scripts wake in, as their Start methods read each other: GameMgr < RobotMgr <
// MainSoundManager < LanguageCtrl/GarageUIMgr/ShopMgr < BtnArenaLevel < UIDataMgr < TitleUIMgr/FactoryUIMgr/... <
// WorldMapMgr < the rest. Each object's components are added in that same order.
// The menu managers sit under the root "Canvas_Main", so their DontDestroyOnLoad calls (UIDataMgr, GarageUIMgr) do not
// keep them: as in Unity, only root objects are kept, and every visit to Main gets a fresh menu.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MainScene
{
    public const int SpotCount = 20;

    public static void Build()
    {
        // ---- persistent managers -------------------------------------------------------------------------------
        GameObject gameMgrObj = Make.Obj("GameMgr");
        GameMgr gameMgr = gameMgrObj.AddComponent<GameMgr>();
        gameMgr.stages = Stages();
        // The scene's value: the title's intro shows once a launch (TitleUIMgr clears it while GameMgr lives on).
        gameMgr.firstStart = true;

        GameObject robotObj = Make.Obj("RobotManager");
        RobotMgr robotMgr = robotObj.AddComponent<RobotMgr>();
        robotObj.AddComponent<InBattleUpgradeMgr>();
        Parts.Fill(robotMgr);
        robotMgr.maxBattery = 7;
        robotMgr.rechargeTime = 10f;
        robotMgr.cCutoff = 4f;
        robotMgr.bCutoff = 13f;
        robotMgr.aCutoff = 28f;
        robotMgr.sCutoff = 38f;

        GameObject soundObj = Make.Obj("SoundMgr");
        soundObj.AddComponent<AudioSource>();
        MainSoundManager sound = soundObj.AddComponent<MainSoundManager>();
        sound.buttonSfxs = Clips("buttonSfx", 4);
        sound.typingSfxs = Clips("typingSfx", 3);
        sound.targetSfxs = Clips("targetSfx", 3);
        sound.rockSfxs = Clips("rockSfx", 2);
        sound.burningSfxs = Clips("burningSfx", 2);

        // ---- menu managers ---------------------------------------------------------------------------------------
        GameObject canvas = Make.Obj("Canvas_Main");

        LanguageCtrl language = Make.Add<LanguageCtrl>("LanguageCtrl", canvas);
        // The language panel: a button per language, each marked by LanguageCtrl when it is the chosen one.
        Canvas langSet = Make.Add<Canvas>("Canvas_LangSet", canvas);
        string[] langBtns = { "Btn_Eng", "Btn_Kor", "Btn_Jap", "Btn_Rus" };
        string[] langs = { "English", "Korean", "Japanese", "Russian" };
        language.langBtns = new Image[langBtns.Length];
        for (int i = 0; i < langBtns.Length; i++)
        {
            string lang = langs[i];
            language.langBtns[i] = Btn(langBtns[i], langSet.gameObject, () => language.LanguageChange(lang)).GetComponent<Image>();
        }

        GarageUIMgr garage = Make.Add<GarageUIMgr>("GarageUIManager", canvas);
        ShopMgr shop = Make.Add<ShopMgr>("ShopUIManager", canvas);

        // The arena window: its buttons start before TitleUIMgr.Start hides the window and before WorldMapMgr writes
        // the best wave into the first one.
        GameObject arenaWindow = Make.Obj("ArenaWindow", canvas);
        arenaWindow.AddComponent<Animator>();
        BtnArenaLevel arenaC = ArenaLevelBtn("Btn_ArenaC", arenaWindow, BtnArenaLevel.ArenaLevel.C);
        BtnArenaLevel arenaB = ArenaLevelBtn("Btn_ArenaB", arenaWindow, BtnArenaLevel.ArenaLevel.B);
        BtnArenaLevel arenaA = ArenaLevelBtn("Btn_ArenaA", arenaWindow, BtnArenaLevel.ArenaLevel.A);

        GameObject title = Make.Obj("TitleUIManager", canvas);
        UIDataMgr uiData = title.AddComponent<UIDataMgr>();
        TitleUIMgr titleUI = title.AddComponent<TitleUIMgr>();
        FactoryUIMgr factory = title.AddComponent<FactoryUIMgr>();
        ItemBuyMgr itemBuy = title.AddComponent<ItemBuyMgr>();
        ArenaMgr arena = title.AddComponent<ArenaMgr>();
        BriefingRoomCtrl briefing = title.AddComponent<BriefingRoomCtrl>();
        WorldMapMgr worldMap = title.AddComponent<WorldMapMgr>();

        // The screens' canvases, which TitleUIMgr turns on and off: a button is pressed only while its canvas is on.
        titleUI.mainMenuCanvas = Make.Add<Canvas>("Canvas_MainMenu", canvas);
        titleUI.worldMapCanvas = Make.Add<Canvas>("Canvas_WorldMap", canvas);
        titleUI.spotInfoCanvas = Make.Add<Canvas>("Canvas_SpotInfo", canvas);
        titleUI.garageCanvas = Make.Add<Canvas>("Canvas_Garage", canvas);
        titleUI.factoryCanvas = Make.Add<Canvas>("Canvas_Factory", canvas);
        titleUI.shopCanvas = Make.Add<Canvas>("Canvas_Shop", canvas);
        titleUI.massageCanvas = Make.Add<Canvas>("Canvas_Massage", canvas);
        titleUI.langSetCanvas = langSet;
        Make.Texts(language, langSet.gameObject, "langTitle");
        Make.Texts(language, Btn("Btn_LangClose", langSet.gameObject, () => titleUI.LanguageTunOn(false)).gameObject, "closeLangBtn");

        // The title's START, labelled by LanguageCtrl.
        Button start = Btn("Btn_Start", titleUI.mainMenuCanvas.gameObject);
        language.tStart = start.GetComponentInChildren<Text>();
        language.tStart.name = "tStart";
        start.onClick.AddListener(titleUI.OnClickStartBtn);

        // ---- title and plus windows ------------------------------------------------------------------------------
        GameObject arenaFade = Make.Obj("Image_ArenaFade", canvas);
        arenaFade.AddComponent<Image>();
        Img("Image_ArenaFade1", arenaFade);
        Img("Image_ArenaFade2", arenaFade);
        BuildPlusWindows(titleUI, itemBuy, worldMap, language, canvas);
        Img("Image_buyImg", canvas);
        // The message that no ad is ready.
        Make.Texts(language, Popup(Make.Add<Animator>("Image_adsMessage", canvas), "Window_AdsMessage", "triOpen"), "adsMessage");

        titleUI.titleParticles = new ParticleSystem[] { Make.Add<ParticleSystem>("Particle_Title", canvas) };
        titleUI.logBookCtrl = Make.Add<LogbookCtrl>("Logbook", canvas);

        itemBuy.plusCoin1 = 100;
        itemBuy.plusCoin2 = 1000;
        itemBuy.plusCoin3 = 3000;
        itemBuy.plusGem1 = 10;
        itemBuy.plusGem2 = 50;
        itemBuy.plusGem3 = 120;
        itemBuy.batteryOneDayCoin = 500;
        itemBuy.gemTwoPayCoin = 500;
        itemBuy.gemThreePayCoin = 1000;

        // ---- arena menu ------------------------------------------------------------------------------------------
        arena.btns = new BtnArenaLevel[] { arenaC, arenaB, arenaA };
        foreach (BtnArenaLevel level in arena.btns) level.GetComponent<Button>().onClick.AddListener(level.OnClickBtn);
        arena.arenaAnim = arenaWindow.GetComponent<Animator>();
        arena.startBtn = Btn("Btn_ArenaStart", arenaWindow, arena.OnClickStartBtn).gameObject;
        arena.lackBattery = Img("Arena_LackBattery", arenaWindow).gameObject;
        Btn("Btn_ArenaClose", arenaWindow, titleUI.CloseArenaBtn);
        Make.Texts(language, arenaWindow, "tArenaMess", "tArenaWarningMess");
        Make.Texts(language, arena.startBtn, "tArenaStart");
        // The start choices, which the window's start clip shows and its opening clip hides: from wave 1, or from a
        // checkpoint (each behind an ad, enabled by the best wave).
        GameObject checkPoints = Window(arena.arenaAnim, "Group_ArenaCheckPoint", "triStart", "triOut");
        Make.Texts(language, Btn("Btn_ArenaWave1", checkPoints, () => arena.OnClick(0)).gameObject, "tArenaBegin");
        arena.btnCkBtn1 = Btn("Btn_ArenaCheck1", checkPoints, () => arena.OnClick(1));
        arena.btnCkBtn2 = Btn("Btn_ArenaCheck2", checkPoints, () => arena.OnClick(2));
        Make.Texts(language, arena.btnCkBtn1.gameObject, "tArenaCheck1");
        Make.Texts(language, arena.btnCkBtn2.gameObject, "tArenaCheck2");
        Make.Texts(language, checkPoints, "tArenaCheckMess", "tArenaAds");

        // ---- briefing room ---------------------------------------------------------------------------------------
        GameObject brief = Make.Obj("BriefingRoom", titleUI.spotInfoCanvas.gameObject);
        // The difficulty buttons, locked (their images off) in challenge mode and on the tutorial's spot.
        SelectBtn diffEasy = SelectButton("Btn_DiffEasy", brief, BtnType.NULL);
        SelectBtn diffNormal = SelectButton("Btn_DiffNormal", brief, BtnType.NULL);
        SelectBtn diffHard = SelectButton("Btn_DiffHard", brief, BtnType.NULL);
        briefing.diffEasyBtn = diffEasy.GetComponent<Image>();
        briefing.diffNormalBtn = diffNormal.GetComponent<Image>();
        briefing.diffHardBtn = diffHard.GetComponent<Image>();
        Network(diffEasy, diffNormal, diffHard);
        SelectBtn[] diffs = { diffEasy, diffNormal, diffHard };
        for (int i = 0; i < diffs.Length; i++)
        {
            SelectBtn diff = diffs[i];
            int idx = i;
            diff.GetComponent<Button>().onClick.AddListener(() => diff.ChangeBtnState(true));
            diff.GetComponent<Button>().onClick.AddListener(() => briefing.OnClickDifficulty(idx));
        }
        // The difficulty labels, which the briefing also enlarges for the chosen difficulty.
        Make.Texts(language, diffEasy.gameObject, "tBrifEasy");
        Make.Texts(language, diffNormal.gameObject, "tBrifNormal");
        Make.Texts(language, diffHard.gameObject, "tBrifHard");
        briefing.diffEasy = language.tBrifEasy;
        briefing.diffNormal = language.tBrifNormal;
        briefing.diffHard = language.tBrifHard;
        Make.Texts(language, brief, "tBrifRewardTitle", "tBrifDiffTitle", "tBrifRuleTitle");
        Btn("Btn_BattleStart", brief).onClick.AddListener(titleUI.OnClickBattleStart);
        Btn("Btn_SpotClose", brief).onClick.AddListener(titleUI.OnClickSpotClose);
        briefing.defaultBtn = diffNormal;
        briefing.star1 = Switch("Brief_Star1", brief);
        briefing.star2 = Switch("Brief_Star2", brief);
        briefing.star3 = Switch("Brief_Star3", brief);
        briefing.skull = Switch("Brief_Skull", brief);
        briefing.ruleLine1 = RuleLine("RuleLine1", brief);
        briefing.ruleLine2 = RuleLine("RuleLine2", brief);
        briefing.ruleLine3 = RuleLine("RuleLine3", brief);
        // The challenge check, on (locked until the spot is cleared) and off; the tutorial's spot hides it.
        GameObject challenge = Make.Obj("Group_Challenge", brief);
        briefing.tutorialHideObjs = new GameObject[] { challenge };
        briefing.challengeBtn2 = Btn("Btn_Challenge", challenge, () => briefing.OnClickChallenge(1));
        Btn("Btn_ChallengeOff", challenge, () => briefing.OnClickChallenge(0));
        Make.Texts(language, challenge, "tBrifChllTitle");
        // The warning that the battery is empty, on every spot but the tutorial's.
        briefing.lackBattery = Make.Obj("lackBattery", brief);
        Make.Texts(language, briefing.lackBattery, "tBrifBattLack", "tBrifCharging");
        briefing.rewardDisp = Make.Txt("Brief_Reward", brief);
        briefing.rewardDisp2 = Make.Txt("Brief_RewardCleared", brief);

        // ---- factory ---------------------------------------------------------------------------------------------
        GameObject factoryRoom = Make.Obj("Factory", titleUI.factoryCanvas.gameObject);
        Camera factoryCam = Make.Add<Camera>("Camera_Factory", factoryRoom);
        Camera factoryCamResult = Make.Add<Camera>("Camera_FactoryResult", factoryRoom);
        factory.factoryCam = factoryCam;
        factory.factoryCamResult = factoryCamResult;
        titleUI.factoryCam = factoryCam;
        factory.partsMakeCost = 50;
        // The make window (a random part, or the choice of a kind) and the choice window, which the factory UI's clips
        // show and hide; back to the map, and to the garage once a part is made.
        factory.factoryUIAnim = Make.Add<Animator>("FactoryUI", factoryRoom);
        GameObject makeWindow = Make.Obj("Window_Make", factory.factoryUIAnim.gameObject);
        GameObject selWindow = Make.Obj("Window_SelMake", factory.factoryUIAnim.gameObject);
        makeWindow.SetActive(false);
        selWindow.SetActive(false);
        Slide(factory.factoryUIAnim, "triIn", makeWindow.name, true, selWindow.name);
        Slide(factory.factoryUIAnim, "triOut", makeWindow.name, false);
        Slide(factory.factoryUIAnim, "triIn2", selWindow.name, true, makeWindow.name);
        Slide(factory.factoryUIAnim, "triOut2", selWindow.name, false);
        Make.Texts(language, Btn("Btn_MakeRandom", makeWindow, () => factory.OnClickMakeBtn(true)).gameObject, "tRandMakeMess");
        Make.Texts(language, Btn("Btn_MakeSelect", makeWindow, factory.OnClickSelecMakeParts).gameObject, "tSelMakeMess");
        factory.coreMakeBtn = Btn("Btn_MakeCore", selWindow, () => factory.OnClickPartsSelMake("core"));
        factory.armMakeBtn = Btn("Btn_MakeArm", selWindow, () => factory.OnClickPartsSelMake("arm"));
        factory.legMakeBtn = Btn("Btn_MakeLeg", selWindow, () => factory.OnClickPartsSelMake("leg"));
        Make.Texts(language, factory.coreMakeBtn.gameObject, "tFacBodyBtn");
        Make.Texts(language, factory.armMakeBtn.gameObject, "tFacArmBtn");
        Make.Texts(language, factory.legMakeBtn.gameObject, "tFacLegBtn");
        Make.Texts(language, Btn("Btn_MakeBack", selWindow, factory.OnClickBack).gameObject, "tFacCloseBtn");
        factory.backBtn = Btn("Btn_FactoryBack", factoryRoom, factory.TurnOffResultRoom, titleUI.OnClickGoToMapBtn).gameObject;
        factory.garageGoBtn = Btn("Btn_FactoryGarage", factoryRoom, factory.TurnOffResultRoom, titleUI.OnClickGarageBtn,
            garage.GettingPartsCheck, garage.OnclickBody, garage.SetDefault).gameObject;
        Make.Texts(language, factory.garageGoBtn, "tGarageBtnFac");
        factory.madeParts = Make.Obj("MadeParts", factoryRoom);
        factory.costText = Make.Txt("Factory_Cost", factoryRoom);
        factory.costText2 = Make.Txt("Factory_Cost2", factoryRoom);
        factory.factoryMessage = Make.Txt("Factory_Message", factoryRoom);
        // The line that says what the factory does, shown from its opening until a make starts.
        factory.makeMessage = Make.Obj("makeMessage", factoryRoom);
        Make.Texts(language, factory.makeMessage, "tFactoryMass4");
        FactoryRobot factoryRobot = Make.Add<FactoryRobot>("FactoryRobot", factoryRoom);
        factory.factoryRobotAnim = factoryRobot.gameObject.AddComponent<Animator>();
        FactoryFadeImage factoryFade = Make.Add<FactoryFadeImage>("FactoryFadeImage", factoryRoom);
        factoryFade.factoryUIMgr = factory;
        factoryFade.factoryCamResult = factoryCamResult;
        // The make clip: the lights and the welding flashes, then the fade, whose clip shows the result room and the
        // made part (and, 2 s later, the make window again).
        factoryRobot.fadeAnim = factoryFade.gameObject.AddComponent<Animator>();
        Make.Clip(factory.factoryRobotAnim, "triMakeParts", 3f, Make.Ev(0.2f, "OnLight"),
            Make.Ev(0.6f, "OnEffectLight"), Make.Ev(0.8f, "OffEffectLight"), Make.Ev(1.4f, "OnEffectLight"), Make.Ev(1.6f, "OffEffectLight"),
            Make.Ev(2.6f, "OffLight"), Make.Ev(3f, "FadeOut"));
        Make.Clip(factoryRobot.fadeAnim, "triFadeOut", 1.5f, Make.Ev(0.5f, "FactoryCamResultOn"), Make.Ev(1.5f, "PartsAnimOn"));
        Make.Obj("COINBox_Group", factoryRoom);

        // ---- garage ----------------------------------------------------------------------------------------------
        BuildGarage(garage, uiData, titleUI, robotMgr, language);

        // ---- shop ------------------------------------------------------------------------------------------------
        BuildShop(shop, titleUI, robotMgr, language);

        // ---- world map -------------------------------------------------------------------------------------------
        GameObject map = Make.Obj("WorldMap", titleUI.worldMapCanvas.gameObject);
        worldMap.spots = new BtnSpotPoint[SpotCount];
        for (int i = 0; i < SpotCount; i++)
        {
            BtnSpotPoint spot = UIObj(string.Format("Spot_{0:00}", i), map).AddComponent<BtnSpotPoint>();
            spot.id = i;
            spot.gameObject.AddComponent<Image>();
            spot.gameObject.AddComponent<Button>().onClick.AddListener(spot.OnClickBtn);
            spot.gameObject.AddComponent<Animator>();
            worldMap.spots[i] = spot;
        }
        worldMap.levelText = Make.Txt("Map_Rank", map);
        worldMap.nextLevelPer = Make.Txt("Map_RankPercent", map);
        worldMap.countDownText = Make.Txt("Map_BatteryCountDown", map);
        BuildCloudWindow(worldMap, map);
        Make.Texts(language, worldMap.saveWindow, "tCdSaveTitle", "tCdSaveMess1", "tCdSaveMess2");
        Make.Texts(language, worldMap.loadWindow, "tCdLoadTitle", "tCdLoadMess1", "tCdLoadMess2");
        Make.Texts(language, worldMap.btnGoglYes, "tCdYes1");
        Make.Texts(language, worldMap.btnGoglNo, "tCdNo1");
        // The rank a rank-up reaches, which its clip pops up.
        worldMap.levelupAnim = Make.Add<Animator>("Group_LevelUp", map);
        Make.Texts(worldMap, Popup(worldMap.levelupAnim, "Window_LevelUp", "triLevelUp"), "levelUpText");
        // The logbook, which its open clip shows and its close clip hides: the rank, progress, times and counts.
        LogbookCtrl logbook = titleUI.logBookCtrl;
        logbook.logbookAnim = Make.Add<Animator>("Group_Logbook", map);
        GameObject logWindow = Window(logbook.logbookAnim, "Window_Logbook", "triOpen", "triClose");
        Make.Texts(logbook, logWindow, "cleanerLevelTxt", "progressValTxt", "totalPlayTimeTxt", "totalBattleTimeTxt",
            "battleCountTxt", "battleSuccessTxt", "alienKillTxt", "bossKillTxt", "eggBurstTxt", "bodyAllTxt", "bodyHaveTxt",
            "armAllTxt", "armHaveTxt", "legAllTxt", "legHaveTxt", "rWpAllTxt", "rWpHaveTxt", "lWpAllTxt", "lWpHaveTxt",
            "fuelTankAllTxt", "fuelTankHaveTxt", "droneAllTxt", "droneHaveTxt", "elecShockAllTxt", "elecShockHaveTxt");
        Make.Texts(language, logWindow, "tLogCLv", "tLogProgress", "tLogPlayHours", "tLogBattleHours", "tLogBattle",
            "tLogSuccess", "tLogAlienKill", "tLogBossKill", "tLogEggKill", "tLogCore", "tLogArm", "tLogLeg", "tLogRWp", "tLogLWp",
            "tLogFuel", "tLogDrone", "tLogElec");
        // The hint bubbles that WorldMapMgr switches: the start markers of a launch's first visit, the upgrade hint after
        // the tutorial, the factory and arena hints, and the empty battery's.
        worldMap.startHere1RGObj = Make.Obj("startHere1RGObj", map);
        worldMap.startHere2RGObj = Make.Obj("startHere2RGObj", map);
        worldMap.partsUpSpBuble = Make.Obj("partsUpSpBuble", map);
        worldMap.facMakeSpBuble = Make.Obj("facMakeSpBuble", map);
        worldMap.arenaSpBuble = Make.Obj("arenaSpBuble", map);
        worldMap.speechBubleRechargeCoin = Make.Obj("speechBubleRechargeCoin", map);
        Make.Texts(language, worldMap.startHere1RGObj, "tStartHere1Mass");
        Make.Texts(language, worldMap.startHere2RGObj, "tStartHere2Mass");
        Make.Texts(language, worldMap.partsUpSpBuble, "tUpgradeMass");
        Make.Texts(language, worldMap.facMakeSpBuble, "tPartsMakeMass");
        Make.Texts(language, worldMap.arenaSpBuble, "tArenaOpenMass");
        Make.Texts(language, worldMap.speechBubleRechargeCoin, "tBatteryChargingMass");

        // The map's buttons. Opening the garage unlocks the owned parts and resets it to the body page and the equipped
        // body; opening the factory shows its make window; opening the arena ranks its tiers.
        WorldMapBtnCtrl garageBtn = Btn("Btn_Garage", map, titleUI.OnClickGarageBtn, garage.GettingPartsCheck, garage.OnclickBody,
            garage.SetDefault).gameObject.AddComponent<WorldMapBtnCtrl>();
        garageBtn.btnType = WorldMapBtnCtrl.BtnType.GARAGE;
        garageBtn.categoryBtns = new CategoryBtn[] { garage.coreBtn, garage.armBtn, garage.legBtn, garage.wpBtn, garage.gtBtn, garage.etcBtn, garage.supplyBtn };
        WorldMapBtnCtrl factoryBtn = Btn("Btn_Factory", map, titleUI.OnClickFactoryBtn, factory.Initialize).gameObject.AddComponent<WorldMapBtnCtrl>();
        factoryBtn.btnType = WorldMapBtnCtrl.BtnType.FACTORY;
        Make.Texts(language, garageBtn.gameObject, "tGarageBtn");
        Make.Texts(language, factoryBtn.gameObject, "tFactoryBtn");
        Make.Texts(language, Btn("Btn_Shop", map, titleUI.OnClickShopBtn).gameObject, "tShopBtn");
        Make.Texts(language, Btn("Btn_Arena", map, titleUI.OnClickArenaBtn, arena.Initialize).gameObject, "tArenaBtn");
        Btn("Btn_Home", map, titleUI.OnClickHomeBtn);
        titleUI.batteryPlusBtn = Btn("Btn_BatteryPlus", map, titleUI.OnClickBatteryBuy).gameObject;
        Btn("Btn_CoinPlus", map, titleUI.OnClickCoinBuy);
        Btn("Btn_GemPlus", map, titleUI.OnClickGemBuy);
        Btn("Btn_Option", map, worldMap.OnClickOptionBtn);
        // The cloud buttons' labels and the line that explains them.
        Make.Texts(language, Btn("Btn_CloudSave", map, worldMap.OpenCloudSave).gameObject, "tSaveBtnInfo");
        Make.Texts(language, Btn("Btn_CloudLoad", map, worldMap.OpenCloudLoad).gameObject, "tLoadBtnInfo");
        Make.Texts(language, map, "tCloudInfo");
        Btn("Btn_Logbook", map, titleUI.logBookCtrl.OnClickBtn);
        Make.Texts(language, Btn("Btn_Language", map, () => titleUI.LanguageTunOn(true)).gameObject, "langMenu");

        uiData.worldMapCoinVal = Make.Txt("Map_Coin", map);
        uiData.worldMapGemVal = Make.Txt("Map_Gem", map);
        uiData.worldMapBattery = Make.Txt("Map_Battery", map);
        uiData.worldMapMaxBattery = Make.Txt("Map_MaxBattery", map);

        // ---- the rest: sound button, ads, screenshot -------------------------------------------------------------
        SoundBtnCtrl soundBtn = Btn("Btn_Sound", canvas).gameObject.AddComponent<SoundBtnCtrl>();
        soundBtn.GetComponent<Button>().onClick.AddListener(() => soundBtn.ToggleSound(false));
        Make.Add<UnityAdsHelper>("UnityAdsHelper", canvas);
        ScreenShotCtrl shot = Make.Add<ScreenShotCtrl>("ScreenShot", canvas);
        shot.myCamera = Make.Add<Camera>("Camera_ScreenShot", shot.gameObject);
        Btn("Btn_ScreenShot", map, shot.TakeScreenShot);
        PictureFolder();
    }

    /// <summary>
    /// The phone's picture folder, where ScreenShotCtrl writes: this machine stands in for the phone and provides it
    /// where it may.
    /// </summary>
    static void PictureFolder()
    {
        try { Directory.CreateDirectory("/mnt/sdcard/DCIM/"); }
        catch (UnauthorizedAccessException) { }
    }

    // =================================================================================================================
    // Plus windows and the cloud window: each window sits below the animator whose clips slide it in and out
    // =================================================================================================================
    static void BuildPlusWindows(TitleUIMgr titleUI, ItemBuyMgr itemBuy, WorldMapMgr worldMap, LanguageCtrl language, GameObject canvas)
    {
        // The battery, coin and gem windows, each with its three offers (an ad, then two bought ones) and its close.
        Animator buy = Make.Add<Animator>("Group_BuyWindow", canvas);
        GameObject battery = Make.Obj("Window_Battery", buy.gameObject);
        GameObject coin = Make.Obj("Window_Coin", buy.gameObject);
        GameObject gem = Make.Obj("Window_Gem", buy.gameObject);
        battery.SetActive(false);
        coin.SetActive(false);
        gem.SetActive(false);
        // A purchase's result pops up as its plus window closes: the clip cuts the closing short, so it hides the windows.
        GameObject complet = Popup(buy, "Window_BuyComplet", "triComplet", battery.name, coin.name, gem.name);
        Slide(buy, "triBatteryIn", battery.name, true, coin.name, gem.name, complet.name);
        Slide(buy, "triCoinIn", coin.name, true, battery.name, gem.name, complet.name);
        Slide(buy, "triGemIn", gem.name, true, battery.name, coin.name, complet.name);
        Slide(buy, "boolOut", null, false, battery.name, coin.name, gem.name);
        Make.Texts(language, complet, "tPurchComplet");
        Make.Texts(titleUI, complet, "buyCompletImgVal");
        // Each window's title, each offer's label and price; the ad offers' cooldowns show in their windows while the
        // offers are hidden.
        Make.Texts(language, battery, "tPlusBatteryTitle");
        Make.Texts(language, coin, "tPlusCoinTitle");
        Make.Texts(language, gem, "tPlusGemTitle");
        Make.Texts(worldMap, coin, "adsTimeCoinText");
        Make.Texts(worldMap, gem, "adsTimeGemText");
        titleUI.batteryFullBtn = Btn("Btn_BatteryFull", battery, () => itemBuy.OnClickBatteryBuy(0)).gameObject;
        titleUI.batteryOneDayBtn = Btn("Btn_BatteryOneDay", battery, () => itemBuy.OnClickBatteryBuy(1)).gameObject;
        titleUI.batteryUnlimitedBtn = Btn("Btn_BatteryUnlimited", battery, () => itemBuy.OnClickBatteryBuy(2)).gameObject;
        Make.Texts(language, titleUI.batteryFullBtn, "tPlusFree1", "tPlusViewAds1", "tBatteryFull");
        Make.Texts(language, titleUI.batteryOneDayBtn, "tBatteryOneDay");
        Make.Texts(itemBuy, titleUI.batteryOneDayBtn, "batteryOneDayCoinText");
        Make.Texts(language, titleUI.batteryUnlimitedBtn, "tBatteryUnlimited", "tCashImg1");
        Btn("Btn_BatteryClose", battery, titleUI.ClosePlusWindow);
        titleUI.coinFreeBtn = Btn("Btn_CoinFree", coin, () => itemBuy.OnClickCoinBuy(0)).gameObject;
        GameObject coinTwo = Btn("Btn_CoinTwo", coin, () => itemBuy.OnClickCoinBuy(1)).gameObject;
        GameObject coinThree = Btn("Btn_CoinThree", coin, () => itemBuy.OnClickCoinBuy(2)).gameObject;
        Make.Texts(language, titleUI.coinFreeBtn, "tPlusFree2", "tPlusViewAds2");
        Make.Texts(itemBuy, titleUI.coinFreeBtn, "plusCoin1Text");
        Make.Texts(itemBuy, coinTwo, "plusCoin2Text");
        Make.Texts(language, coinTwo, "tCashImg2");
        Make.Texts(itemBuy, coinThree, "plusCoin3Text");
        Make.Texts(language, coinThree, "tCashImg3");
        Btn("Btn_CoinClose", coin, titleUI.ClosePlusWindow);
        titleUI.gemFreeBtn = Btn("Btn_GemFree", gem, () => itemBuy.OnClickGemBuy(0)).gameObject;
        Make.Texts(language, titleUI.gemFreeBtn, "tPlusFree3", "tPlusViewAds3");
        Make.Texts(itemBuy, titleUI.gemFreeBtn, "plusGem1Text");
        Make.Texts(itemBuy, Btn("Btn_GemTwo", gem, () => itemBuy.OnClickGemBuy(1)).gameObject, "plusGem2Text", "gemTwoPayCoinText");
        Make.Texts(itemBuy, Btn("Btn_GemThree", gem, () => itemBuy.OnClickGemBuy(2)).gameObject, "plusGem3Text", "gemThreePayCoinText");
        Btn("Btn_GemClose", gem, titleUI.ClosePlusWindow);

        // The confirm window of a bought offer, and the window that says the coins are too few.
        itemBuy.buyQuestionAnim = Make.Add<Animator>("Group_BuyQuestion", canvas);
        GameObject question = Window(itemBuy.buyQuestionAnim, "Window_BuyQuestion", "triIn", "boolOut");
        Make.Texts(language, question, "tBuyItem");
        Make.Texts(language, Btn("Btn_BuyYes", question, itemBuy.ApplyBuyItem).gameObject, "tYes1");
        Make.Texts(language, Btn("Btn_BuyNo", question, itemBuy.CloseQuestionWindow).gameObject, "tNo1");
        itemBuy.coinLackAnim = Make.Add<Animator>("Group_CoinLack", canvas);
        GameObject lack = Window(itemBuy.coinLackAnim, "Window_CoinLack", "triIn", "boolOut");
        Make.Texts(language, lack, "tLackCoin");
        Btn("Btn_CoinLackClose", lack, itemBuy.CloseCoinLackWindow);
    }

    static void BuildCloudWindow(WorldMapMgr worldMap, GameObject map)
    {
        worldMap.googleAnim = Make.Add<Animator>("Group_Cloud", map);
        GameObject window = Window(worldMap.googleAnim, "Window_Cloud", "triOpen", "triClose");
        worldMap.saveWindow = Make.Obj("Cloud_SaveWindow", window);
        worldMap.loadWindow = Make.Obj("Cloud_LoadWindow", window);
        worldMap.massageText = Make.Txt("Cloud_Message", window);
        worldMap.btnGoglYes = Btn("Btn_CloudYes", window, worldMap.CloudSave).gameObject;
        worldMap.btnGoglNo = Btn("Btn_CloudNo", window, worldMap.CloseCloudWindow).gameObject;
        worldMap.btnGoglBack = Btn("Btn_CloudBack", window, worldMap.CloseCloudWindow).gameObject;
    }

    /// <summary>
    /// A window below the animator, hidden until the clip of one trigger shows it; the clip of the other trigger (or
    /// bool) hides it.
    /// </summary>
    static GameObject Window(Animator anim, string name, string show, string hide)
    {
        GameObject window = Make.Obj(name, anim.gameObject);
        window.SetActive(false);
        Slide(anim, show, name, true);
        Slide(anim, hide, name, false);
        return window;
    }

    /// <summary>
    /// The animator's clip of that trigger or bool: at its start it shows (or hides) the window at that path below the
    /// animator and hides the others, as the window's slide does.
    /// </summary>
    static AnimationClip Slide(Animator anim, string state, string window, bool show, params string[] hidden)
    {
        AnimationClip clip = Make.Clip(anim, state, 0f);
        if (window != null) clip.AddSwitch(0f, window, typeof(GameObject), show);
        foreach (string other in hidden) clip.AddSwitch(0f, other, typeof(GameObject), false);
        return clip;
    }

    /// <summary>
    /// A message below the animator that the clip of one trigger pops up for 3 s (hiding the others), then hides.
    /// </summary>
    static GameObject Popup(Animator anim, string name, string show, params string[] hidden)
    {
        GameObject window = Make.Obj(name, anim.gameObject);
        window.SetActive(false);
        Slide(anim, show, name, true, hidden).AddSwitch(3f, name, typeof(GameObject), false);
        return window;
    }

    // =================================================================================================================
    // Stages: one entry per map spot (id = index). Rewards grow with the spot; challenge pays more glistium.
    // =================================================================================================================
    static GameMgr.StageClear[] Stages()
    {
        // One spare entry, because TitleUIMgr.LoadLevels also knows a stage 20.
        GameMgr.StageClear[] stages = new GameMgr.StageClear[SpotCount + 1];
        for (int i = 0; i < stages.Length; i++)
        {
            stages[i] = new GameMgr.StageClear();
            stages[i].stageReward = i == 0 ? 50 : 100 + 40 * i;
            stages[i].fGlistMulti = 1f + 0.05f * i;
            stages[i].fCaculMulti = 1f;
            stages[i].fChGlustMulti = 1.5f + 0.05f * i;
            stages[i].fChCaculMulti = 1.5f;
        }
        return stages;
    }

    // =================================================================================================================
    // Garage
    // =================================================================================================================
    static void BuildGarage(GarageUIMgr garage, UIDataMgr ui, TitleUIMgr titleUI, RobotMgr robot, LanguageCtrl language)
    {
        GameObject root = Make.Obj("Garage", titleUI.garageCanvas.gameObject);
        Btn("Btn_GarageBack", root, titleUI.OnClickGoToMapBtn);

        // EQUIP (the left weapon's on its page) and UPGRADE: each press also works out the robot's totals anew, which the
        // next battle's robot gets. The "equipped" marks and the greyed upgrade button only show.
        garage.equipBtn = Btn("Btn_Equip", root, garage.OnClickEquipBtn, ui.UpdateRobotTotalData).gameObject;
        garage.equipingBtn = Img("Image_Equiping", root).gameObject;
        garage.upgradeOnBtn = Btn("Btn_Upgrade", root, garage.OnClickUpgradeBtn, ui.UpdateRobotTotalData).gameObject;
        garage.upgradeOffBtn = Img("Image_UpgradeOff", root).gameObject;
        Make.Texts(language, garage.equipBtn, "tEquipBtn1");
        Make.Texts(language, garage.equipingBtn, "tEquipBtn2");
        Make.Texts(language, garage.upgradeOnBtn, "tUpgradeBtn1");
        Make.Texts(language, garage.upgradeOffBtn, "tUpgradeBtn2");

        // Pages: all start active, so every button wakes; the category buttons switch them later.
        garage.imgBodyPage = Page("Page_Body", root, true);
        garage.imgArmPage = Page("Page_Arm", root, true);
        garage.imgLegPage = Page("Page_Leg", root, true);
        garage.imgWeaponPage = Page("Page_Weapon", root, true);
        garage.imgGasTankPage = Page("Page_GasTank", root, false);
        garage.imgEtcPage = Page("Page_Etc", root, false);
        garage.imgSupplyPage = Page("Page_Supply", root, false);
        Make.Texts(language, garage.imgGasTankPage, "tFuelTankInfo");
        Make.Texts(language, garage.imgEtcPage, "tDroneInfo", "tElecShockerInfo");
        Make.Texts(language, garage.imgSupplyPage, "tRepairInfo", "tRefuelInfo");

        // One button per part, with the id of its prefab.
        garage.bodyPartsBtn = PartsButtons(garage.imgBodyPage, "Btn_Body", PartsBtn.BtnType.CORE, Parts.Ids(robot.Bodys));
        garage.armPartsBtn = PartsButtons(garage.imgArmPage, "Btn_Arm", PartsBtn.BtnType.ARM, Parts.Ids(robot.Arms));
        garage.legPartsBtn = PartsButtons(garage.imgLegPage, "Btn_Leg", PartsBtn.BtnType.LEG, Parts.Ids(robot.Legs));
        PartsBtn[] rightWps = PartsButtons(garage.imgWeaponPage, "Btn_RWp", PartsBtn.BtnType.RWP, Parts.Ids(robot.rWps));
        PartsBtn[] leftWps = PartsButtons(garage.imgWeaponPage, "Btn_LWp", PartsBtn.BtnType.LWP, Parts.Ids(robot.lWps));
        garage.weaponPartsBtn = new PartsBtn[rightWps.Length + leftWps.Length];
        rightWps.CopyTo(garage.weaponPartsBtn, 0);
        leftWps.CopyTo(garage.weaponPartsBtn, rightWps.Length);
        garage.equipBtnLWp = Btn("Btn_EquipLWp", garage.imgWeaponPage, garage.OnClickEquipBtnLWp, ui.UpdateRobotTotalData).gameObject;
        garage.equipBtnLWp.SetActive(false);
        garage.equipingBtnLWp = Img("Image_EquipingLWp", garage.imgWeaponPage).gameObject;
        Make.Texts(language, garage.equipBtnLWp, "tEquipBtn3");
        Make.Texts(language, garage.equipingBtnLWp, "tEquipBtn4");
        garage.gasTankBtn = PartsButtons(garage.imgGasTankPage, "Btn_GasTank", PartsBtn.BtnType.GASTANK, Parts.Ids(robot.gasTanks));
        garage.droneBtn = PartsButtons(garage.imgEtcPage, "Btn_Drone", PartsBtn.BtnType.DRONE, Parts.Ids(robot.drones));
        int[] shockerIds = new int[robot.elecShockers.Length];
        for (int i = 0; i < shockerIds.Length; i++) shockerIds[i] = robot.elecShockers[i].id;
        garage.elecShockerBtn = PartsButtons(garage.imgEtcPage, "Btn_ElecShocker", PartsBtn.BtnType.ELECSHOCKER, shockerIds);
        garage.repairBtn = PartsButton(garage.imgSupplyPage, "Btn_Repair", PartsBtn.BtnType.REPAIR, 0);
        garage.refuelBtn = PartsButton(garage.imgSupplyPage, "Btn_Refuel", PartsBtn.BtnType.REFUEL, 1);

        // Stat buttons, one per upgradable stat; a page shows its group only for an unlocked part.
        garage.bodyStatasBtn = SelectButtons(StatGroup(garage.imgBodyPage), "Btn_BodyStat", BtnType.HP, BtnType.DEF, BtnType.MAGNET, BtnType.TEMP);
        garage.armStatasBtn = SelectButtons(StatGroup(garage.imgArmPage), "Btn_ArmStat", BtnType.HP, BtnType.DEF, BtnType.POWER, BtnType.RANGE);
        garage.legStatasBtn = SelectButtons(StatGroup(garage.imgLegPage), "Btn_LegStat", BtnType.HP, BtnType.DEF, BtnType.SPEED, BtnType.DASH);
        garage.repairStatasBtn = SelectButtons(garage.imgSupplyPage, "Btn_RepairStat", BtnType.RepariAblity, BtnType.RepairCarry);
        garage.refuelStatasBtn = SelectButtons(garage.imgSupplyPage, "Btn_RefuelStat", BtnType.RefuelAblity, BtnType.RefuelCarry);

        // Category buttons.
        GameObject categories = Make.Obj("Group_Category", root);
        garage.coreBtn = Category("Btn_CatCore", categories, CategoryBtn.CategoryType.CORE);
        garage.armBtn = Category("Btn_CatArm", categories, CategoryBtn.CategoryType.ARM);
        garage.legBtn = Category("Btn_CatLeg", categories, CategoryBtn.CategoryType.LEG);
        garage.wpBtn = Category("Btn_CatWeapon", categories, CategoryBtn.CategoryType.WP);
        garage.gtBtn = Category("Btn_CatGasTank", categories, CategoryBtn.CategoryType.GASTANK);
        garage.etcBtn = Category("Btn_CatEtc", categories, CategoryBtn.CategoryType.ETC);
        garage.supplyBtn = Category("Btn_CatSupply", categories, CategoryBtn.CategoryType.SUPPLY);
        CategoryBtn[] cats = { garage.coreBtn, garage.armBtn, garage.legBtn, garage.wpBtn, garage.gtBtn, garage.etcBtn, garage.supplyBtn };
        string[] windows = { "body", "arm", "leg", "weapon", "gastank", "etc", "supply" };
        string[] labels = { "tCoreBtn", "tArmBtn", "tLegBtn", "tWpnBtn", "tFuelBtn", "tOptionBtn", "tSupplyBtn" };
        for (int i = 0; i < cats.Length; i++)
        {
            // A press selects the button, clears its badge, shows its page and selects the page's equipped part.
            CategoryBtn cat = cats[i];
            string window = windows[i];
            Make.Texts(language, cat.gameObject, labels[i]);
            Button press = cat.GetComponent<Button>();
            press.onClick.AddListener(() => cat.ChangeBtnState(true));
            press.onClick.AddListener(cat.OnClickBtn);
            press.onClick.AddListener(() => garage.OnClickBtn(window));
            press.onClick.AddListener(garage.WindowChange);
            Button[] others = new Button[cats.Length - 1];
            for (int j = 0, k = 0; j < cats.Length; j++)
                if (j != i) others[k++] = cats[j].GetComponent<Button>();
            cats[i].networkBtns = others;
        }

        // Weapon, tank, drone, shocker and kit gauges.
        GarageWPGageCtrl gauges = Make.Add<GarageWPGageCtrl>("Garage_WPGage", root);
        garage.wpGageCtrl = gauges;
        gauges.infoARCurrent = Gauges("Gage_AR", gauges.gameObject, G.Pow, G.Rate, G.Range, G.Cooling);
        gauges.infoMGCurrent = Gauges("Gage_MG", gauges.gameObject, G.Pow, G.Rate, G.Range, G.Cooling);
        gauges.infoSGCurrent = Gauges("Gage_SG", gauges.gameObject, G.Pow, G.Rate, G.Range, G.Spread);
        gauges.infoFTCurrent = Gauges("Gage_FT", gauges.gameObject, G.FTPow, G.Efficiency, G.Range, G.Spread);
        gauges.infoFzTCurrent = Gauges("Gage_FzT", gauges.gameObject, G.FTPow, G.Efficiency, G.Range, G.Spread);
        gauges.infoGasTank = Gauges("Gage_GasTank", gauges.gameObject, G.GTVolume, G.GTWeight);
        gauges.infoDrone = Gauges("Gage_Drone", gauges.gameObject, G.Repair);
        gauges.infoElecShocker = Gauges("Gage_ElecShocker", gauges.gameObject, G.EPow, G.EAutoEmit);
        gauges.infoRepair = Gauges("Gage_Repair", gauges.gameObject, G.SupplyRepair);
        gauges.infoRepair.brickLine1 = Bricks("Bricks_Repair", gauges.infoRepair.gameObject);
        gauges.infoRefuel = Gauges("Gage_Refuel", gauges.gameObject, G.SupplyRefuel);
        gauges.infoRefuel.brickLine1 = Bricks("Bricks_Refuel", gauges.infoRefuel.gameObject);

        // The turntable with the garage robot on it (tagged PLAYER: RobotMgr swaps its parts on every preview). The
        // turntable's own capsule, the robot's size, is what a drag must start on; the garage camera faces the robot
        // from 4 units in front, at its middle.
        GameObject turnTable = Make.Obj("Garage_TurnTable", root);
        garage.turnTableCtrl = turnTable.AddComponent<RotateRobot>();
        CapsuleCollider robotSize = turnTable.AddComponent<CapsuleCollider>();
        robotSize.center = new Vector3(0, 1.6f, 0);
        robotSize.radius = 0.6f;
        robotSize.height = 3.2f;
        Camera garageCam = Make.Add<Camera>("Camera_Garage", root);
        garageCam.transform.position = new Vector3(0, 1.6f, 4f);
        garageCam.transform.rotation = Quaternion.Euler(0, 180f, 0);
        garageCam.enabled = false;
        garage.turnTableCtrl.cam = garageCam;
        titleUI.garageCam = garageCam;
        GameObject robotObj = Make.Obj("GarageRobot", turnTable, "PLAYER");
        robotObj.layer = LayerMask.NameToLayer("PLAYER");
        robotObj.AddComponent<Animator>();
        robotObj.AddComponent<AudioSource>();
        Player player = robotObj.AddComponent<Player>();
        player.identity = Player.Identity.LOCAL;
        robotObj.AddComponent<PlayerWPCtrl>();

        // The data displays of the garage (UIDataMgr), each one a text that shows its own value.
        GameObject info = Make.Obj("Garage_Info", root);
        ui.garageCoin = Display("Garage_Coin", info, UIDataDisplay.DataType.COIN);
        ui.factoryCoin = Display("Factory_Coin", info, UIDataDisplay.DataType.COIN);

        ui.bodyPartsName = Display("Body_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.bodyHp = Display("Body_Hp", info, UIDataDisplay.DataType.HP);
        ui.bodyDef = Display("Body_Def", info, UIDataDisplay.DataType.DEF);
        ui.bodyMagnet = Display("Body_Magnet", info, UIDataDisplay.DataType.MAGNET);
        ui.bodyTemp = Display("Body_Temp", info, UIDataDisplay.DataType.TEMP);
        ui.bodyHpBar = Bar("Body_HpBar", info, StatasList.HP);
        ui.bodyDefBar = Bar("Body_DefBar", info, StatasList.DEF);
        ui.bodyMagnetBar = Bar("Body_MagnetBar", info, StatasList.MAGNET);
        ui.bodyTempBar = Bar("Body_TempBar", info, StatasList.TEMP);
        ui.bodyHpCoinBox = Price("Body_HpCost", info, StatasList.HP);
        ui.bodyDefCoinBox = Price("Body_DefCost", info, StatasList.DEF);
        ui.bodyMagnetCoinBox = Price("Body_MagnetCost", info, StatasList.MAGNET);
        ui.bodyTempCoinBox = Price("Body_TempCost", info, StatasList.TEMP);

        ui.armPartsName = Display("Arm_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.armHp = Display("Arm_Hp", info, UIDataDisplay.DataType.HP);
        ui.armDef = Display("Arm_Def", info, UIDataDisplay.DataType.DEF);
        ui.armPower = Display("Arm_Power", info, UIDataDisplay.DataType.POWER);
        ui.armRange = Display("Arm_Range", info, UIDataDisplay.DataType.RANGE);
        ui.armHpBar = Bar("Arm_HpBar", info, StatasList.HP);
        ui.armDefBar = Bar("Arm_DefBar", info, StatasList.DEF);
        ui.armPowerBar = Bar("Arm_PowerBar", info, StatasList.POWER);
        ui.armRangeBar = Bar("Arm_RangeBar", info, StatasList.RANGE);
        ui.armHpCoinBox = Price("Arm_HpCost", info, StatasList.HP);
        ui.armDefCoinBox = Price("Arm_DefCost", info, StatasList.DEF);
        ui.armPowerCoinBox = Price("Arm_PowerCost", info, StatasList.POWER);
        ui.armRangeCoinBox = Price("Arm_RangeCost", info, StatasList.RANGE);

        ui.legPartsName = Display("Leg_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.legHp = Display("Leg_Hp", info, UIDataDisplay.DataType.HP);
        ui.legDef = Display("Leg_Def", info, UIDataDisplay.DataType.DEF);
        ui.legSpeed = Display("Leg_Speed", info, UIDataDisplay.DataType.SPEED);
        ui.legDash = Display("Leg_Dash", info, UIDataDisplay.DataType.DASH);
        ui.legHpBar = Bar("Leg_HpBar", info, StatasList.HP);
        ui.legDefBar = Bar("Leg_DefBar", info, StatasList.DEF);
        ui.legSpeedBar = Bar("Leg_SpeedBar", info, StatasList.SPEED);
        ui.legDashBar = Bar("Leg_DashBar", info, StatasList.DASH);
        ui.legHpCoinBox = Price("Leg_HpCost", info, StatasList.HP);
        ui.legDefCoinBox = Price("Leg_DefCost", info, StatasList.DEF);
        ui.legSpeedCoinBox = Price("Leg_SpeedCost", info, StatasList.SPEED);
        ui.legDashCoinBox = Price("Leg_DashCost", info, StatasList.DASH);

        ui.rWpName = Display("RWp_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.lWpName = Display("LWp_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.gasTankName = Display("GasTank_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.droneName = Display("Drone_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.elecShockerName = Display("ElecShocker_Name", info, UIDataDisplay.DataType.PARTSNAME);

        ui.repairKitName = Display("RepairKit_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.holdingRepairKit = Display("RepairKit_Held", info, UIDataDisplay.DataType.HoldingRepairKit);
        ui.repairAbilityBar = Bar("RepairKit_AbilityBar", info, StatasList.RepairAbility);
        ui.repairCarryBar = Bar("RepairKit_CarryBar", info, StatasList.RepairCarry);
        ui.repairAbilityCoinBox = Price("RepairKit_AbilityCost", info, StatasList.RepairAbility);
        ui.repairCarryCoinBox = Price("RepairKit_CarryCost", info, StatasList.RepairCarry);

        ui.refuelKitName = Display("RefuelKit_Name", info, UIDataDisplay.DataType.PARTSNAME);
        ui.holdingRefuelKit = Display("RefuelKit_Held", info, UIDataDisplay.DataType.HoldingRefuelKit);
        ui.refuelAbilityBar = Bar("RefuelKit_AbilityBar", info, StatasList.RefuelAbility);
        ui.refuelCarryBar = Bar("RefuelKit_CarryBar", info, StatasList.RefuelCarry);
        ui.refuelAbilityCoinBox = Price("RefuelKit_AbilityCost", info, StatasList.RefuelAbility);
        ui.refuelCarryCoinBox = Price("RefuelKit_CarryCost", info, StatasList.RefuelCarry);

        ui.usedData = Display("Data_Used", info, UIDataDisplay.DataType.USED);
        ui.alivedData = Display("Data_Alived", info, UIDataDisplay.DataType.ALIVED);
        ui.usedRateData = Display("Data_UsedRate", info, UIDataDisplay.DataType.USEDRATE);

        // The robot's totals and the preview differences, with their high/low arrows.
        GameObject totals = Make.Obj("Garage_Totals", root);
        ui.totalHp = Make.Txt("Total_Hp", totals);
        ui.totalDef = Make.Txt("Total_Def", totals);
        ui.totalSpeed = Make.Txt("Total_Speed", totals);
        ui.totalMagnet = Make.Txt("Total_Magnet", totals);
        ui.totalPower = Make.Txt("Total_Power", totals);
        ui.totalTemp = Make.Txt("Total_Temp", totals);
        ui.totalRange = Make.Txt("Total_Range", totals);
        ui.totalGas = Make.Txt("Total_Gas", totals);
        ui.totalDash = Make.Txt("Total_Dash", totals);
        ui.totalRepair = Make.Txt("Total_Repair", totals);
        ui.addHp = Make.Txt("Add_Hp", totals);
        ui.addDef = Make.Txt("Add_Def", totals);
        ui.addSpeed = Make.Txt("Add_Speed", totals);
        ui.addMagnet = Make.Txt("Add_Magnet", totals);
        ui.addPower = Make.Txt("Add_Power", totals);
        ui.addTemp = Make.Txt("Add_Temp", totals);
        ui.addRange = Make.Txt("Add_Range", totals);
        ui.addGas = Make.Txt("Add_Gas", totals);
        ui.addDash = Make.Txt("Add_Dash", totals);
        ui.addRepair = Make.Txt("Add_Repair", totals);
        HLArrowType[] arrowTypes =
        {
            HLArrowType.HP, HLArrowType.DEF, HLArrowType.SPD, HLArrowType.MAG, HLArrowType.POW,
            HLArrowType.TEMP, HLArrowType.RANGE, HLArrowType.GAS, HLArrowType.DASH, HLArrowType.REPAIR
        };
        ui.highLowArrows = new HighLowArrow[arrowTypes.Length];
        for (int i = 0; i < arrowTypes.Length; i++)
        {
            HighLowArrow arrow = Make.Add<HighLowArrow>("Arrow_" + arrowTypes[i], totals);
            arrow.hlArrowType = arrowTypes[i];
            arrow.lowArrow = Make.Obj("Low", arrow.gameObject);
            arrow.sameArrow = Make.Obj("Same", arrow.gameObject);
            arrow.highArrow = Make.Obj("High", arrow.gameObject);
            ui.highLowArrows[i] = arrow;
        }
    }

    // =================================================================================================================
    // Shop
    // =================================================================================================================
    static void BuildShop(ShopMgr shop, TitleUIMgr titleUI, RobotMgr robot, LanguageCtrl language)
    {
        GameObject root = Make.Obj("Shop", titleUI.shopCanvas.gameObject);
        Btn("Btn_ShopBack", root, titleUI.OnClickGoToMapBtn);
        shop.valCoin = Make.Txt("Shop_Coin", root);
        shop.infoName = Make.Txt("Shop_InfoName", root);
        shop.infoLv = Make.Txt("Shop_InfoLevel", root);
        shop.costText = Make.Txt("Shop_InfoCost", root);
        shop.typeText = Make.Txt("Shop_InfoType", root);
        shop.itemInfo = Make.Txt("Shop_ItemInfo", root);

        // The item window; ShopMgr.Awake takes its gauge controller and hides it.
        GameObject infoWindow = Make.Obj("Shop_InfoWindow", root);
        shop.infoWindow = infoWindow;
        ShopGageCtrl gage = infoWindow.AddComponent<ShopGageCtrl>();
        gage.gageRWP = Gauges("ShopGage_RWp", infoWindow, G.Pow, G.Rate, G.Range, G.Cooling, G.Spread);
        gage.gageLWP = Gauges("ShopGage_LWp", infoWindow, G.FTPow, G.Efficiency, G.Range, G.Spread);
        gage.gageGasTank = Gauges("ShopGage_GasTank", infoWindow, G.GTVolume, G.GTWeight);
        gage.gageDrone = Gauges("ShopGage_Drone", infoWindow, G.Repair);
        gage.gageElecShocker = Gauges("ShopGage_ElecShocker", infoWindow, G.EPow, G.EAutoEmit);
        shop.holdingValue = Display("Shop_Holding", infoWindow, UIDataDisplay.DataType.HoldingRepairKit);
        // BUY, shown while the coins reach the price, and its greyed twin.
        shop.buyBtn = Btn("Btn_Buy", infoWindow, shop.OnClickBuyBtn).gameObject;
        shop.buyBtnOff = Img("Image_BuyOff", infoWindow).gameObject;
        Make.Texts(language, infoWindow, "tShopUnlockTitle", "tShopNameTitle", "tShopCostTitle", "tTypeTitle");
        Make.Texts(language, shop.buyBtn, "tBuyBtn1");
        Make.Texts(language, shop.buyBtnOff, "tBuyBtn2");

        // Three pages, found by name by ShopMgr.Start before the left menu hides all but the first.
        GameObject weaponPage = Make.Obj("Page_ShopWeapon", root);
        GameObject optionPage = Make.Obj("Page_ShopOption", root);
        GameObject supplyPage = Make.Obj("Page_ShopSupply", root);
        Make.Texts(language, weaponPage, "tWeaponTitle");
        Make.Texts(language, optionPage, "tOptionTitle");
        Make.Texts(language, supplyPage, "tSupplyTitle");
        GameObject rightWps = Make.Obj("RightWPs", weaponPage);
        GameObject leftWps = Make.Obj("LeftWPs", weaponPage);
        GameObject gasTanks = Make.Obj("GasTank", optionPage);
        GameObject drones = Make.Obj("Drone", optionPage);
        GameObject shockers = Make.Obj("ElecShocker", optionPage);
        GameObject supplies = Make.Obj("Supply", supplyPage);

        ShopItems(rightWps, "Shop_RWp", ShopItemBtnCtrl.BtnType.RWP, Parts.Ids(robot.rWps));
        ShopItems(leftWps, "Shop_LWp", ShopItemBtnCtrl.BtnType.LWP, Parts.Ids(robot.lWps));
        ShopItems(gasTanks, "Shop_GasTank", ShopItemBtnCtrl.BtnType.GASTANK, Parts.Ids(robot.gasTanks));
        ShopItems(drones, "Shop_Drone", ShopItemBtnCtrl.BtnType.DRONE, Parts.Ids(robot.drones));
        int[] shockerIds = new int[robot.elecShockers.Length];
        for (int i = 0; i < shockerIds.Length; i++) shockerIds[i] = robot.elecShockers[i].id;
        ShopItems(shockers, "Shop_ElecShocker", ShopItemBtnCtrl.BtnType.ESHOCKER, shockerIds);
        ShopItem(supplies, "Shop_Repair", ShopItemBtnCtrl.BtnType.REPAIR, 0);
        ShopItem(supplies, "Shop_Refuel", ShopItemBtnCtrl.BtnType.REFUEL, 1);

        // The left menus: each button shows one page of its box.
        GameObject wpMenu = Make.Obj("Menu_ShopWeapon", root);
        GameObject opMenu = Make.Obj("Menu_ShopOption", root);
        shop.shopLeftWpBtns = new BtnShopLeftMenu[]
        {
            LeftMenu("Btn_ShopRightWp", wpMenu, BtnShopLeftMenu.BoxType.WEAPON, 0, rightWps),
            LeftMenu("Btn_ShopLeftWp", wpMenu, BtnShopLeftMenu.BoxType.WEAPON, 1, leftWps)
        };
        shop.shopLeftOptionBtns = new BtnShopLeftMenu[]
        {
            LeftMenu("Btn_ShopGasTank", opMenu, BtnShopLeftMenu.BoxType.OPTION, 0, gasTanks),
            LeftMenu("Btn_ShopDrone", opMenu, BtnShopLeftMenu.BoxType.OPTION, 1, drones),
            LeftMenu("Btn_ShopElecShocker", opMenu, BtnShopLeftMenu.BoxType.OPTION, 2, shockers)
        };
        Make.Texts(language, shop.shopLeftWpBtns[0].gameObject, "tShopRightWpBtn");
        Make.Texts(language, shop.shopLeftWpBtns[1].gameObject, "tShopLeftWpBtn");
        Make.Texts(language, shop.shopLeftOptionBtns[0].gameObject, "tShopFuelBtn");
        Make.Texts(language, shop.shopLeftOptionBtns[1].gameObject, "tShopDroneBtn");
        Make.Texts(language, shop.shopLeftOptionBtns[2].gameObject, "tShopElecBtn");

        // The three main tabs.
        ShopMainBtnCtrl main = Make.Add<ShopMainBtnCtrl>("Shop_MainBtns", root);
        main.gameObject.AddComponent<Animator>();
        main.weaponBtn = Btn("Btn_ShopWeapon", main.gameObject, () => main.OnClickBtn(0));
        main.optionBtn = Btn("Btn_ShopOption", main.gameObject, () => main.OnClickBtn(1));
        main.supplyBtn = Btn("Btn_ShopSupply", main.gameObject, () => main.OnClickBtn(2));
        Make.Texts(language, main.weaponBtn.gameObject, "tShopWeaponBtn");
        Make.Texts(language, main.optionBtn.gameObject, "tShopOptionBtn");
        Make.Texts(language, main.supplyBtn.gameObject, "tShopSupplyBtn");
        main.weaponMenuBox = wpMenu;
        main.optionMenuBox = opMenu;
        main.supplyMenuBox = Make.Obj("Menu_ShopSupply", root);
        main.weaponPage = weaponPage;
        main.optionPage = optionPage;
        main.supplyPage = supplyPage;
    }

    static void ShopItems(GameObject parent, string prefix, ShopItemBtnCtrl.BtnType type, int[] ids)
    {
        for (int i = 0; i < ids.Length; i++) ShopItem(parent, prefix + "_" + ids[i], type, ids[i]);
    }

    static ShopItemBtnCtrl ShopItem(GameObject parent, string name, ShopItemBtnCtrl.BtnType type, int id)
    {
        Button button = Btn(name, parent);
        ShopItemBtnCtrl item = button.gameObject.AddComponent<ShopItemBtnCtrl>();
        button.onClick.AddListener(item.OnClickBtn);
        item.id = id;
        item.type = type;
        Img("Image_item", button.gameObject);
        item.itemName = Make.Txt("Item_Name", button.gameObject);
        item.itemCost = Make.Txt("Item_Cost", button.gameObject);
        item.unlockText = Make.Txt("Item_Rank", button.gameObject);
        return item;
    }

    static BtnShopLeftMenu LeftMenu(string name, GameObject parent, BtnShopLeftMenu.BoxType type, int index, GameObject page)
    {
        BtnShopLeftMenu btn = Btn(name, parent).gameObject.AddComponent<BtnShopLeftMenu>();
        btn.GetComponent<Button>().onClick.AddListener(btn.OnClickBtn);
        btn.type = type;
        btn.btnIndex = index;
        btn.page = page;
        return btn;
    }

    // =================================================================================================================
    // Small builders
    // =================================================================================================================
    /// <summary>
    /// A UI object whose transform is a RectTransform, as Unity's `new GameObject(name, typeof(RectTransform))` makes it
    /// (WorldMapMgr places its start marker from the spot's RectTransform).
    /// </summary>
    static GameObject UIObj(string name, GameObject parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static Image Img(string name, GameObject parent)
    {
        return Make.Add<Image>(name, parent);
    }

    /// <summary>
    /// A button with its image and a label, whose On Click list runs the handlers in order.
    /// </summary>
    static Button Btn(string name, GameObject parent, params UnityAction[] handlers)
    {
        GameObject go = Make.Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        Make.Add<Text>("Label", go);
        foreach (UnityAction handler in handlers) button.onClick.AddListener(handler);
        return button;
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = name + i };
        return clips;
    }

    static GameObject Page(string name, GameObject parent, bool infoPage)
    {
        GameObject page = Make.Obj(name, parent);
        page.AddComponent<Image>();
        if (infoPage) page.AddComponent<PartsInfPageCtrl>();
        return page;
    }

    /// <summary>
    /// The group of a page's stat buttons, which the page shows only for an unlocked part.
    /// </summary>
    static GameObject StatGroup(GameObject page)
    {
        PartsInfPageCtrl info = page.GetComponent<PartsInfPageCtrl>();
        info.upgradeSelBtnGroup = Make.Obj("Group_UpgradeSel", page);
        return info.upgradeSelBtnGroup;
    }

    static PartsBtn[] PartsButtons(GameObject page, string prefix, PartsBtn.BtnType type, int[] ids)
    {
        PartsBtn[] btns = new PartsBtn[ids.Length];
        for (int i = 0; i < ids.Length; i++) btns[i] = PartsButton(page, prefix + "_" + ids[i], type, ids[i]);
        return btns;
    }

    /// <summary>
    /// A garage part button with the children PartsBtn finds by name.
    /// </summary>
    static PartsBtn PartsButton(GameObject page, string name, PartsBtn.BtnType type, int id)
    {
        Button button = Btn(name, page);
        GameObject go = button.gameObject;
        Make.Add<Text>("EquipMark", go);
        Img("Image_Lock", go);
        Img("Image_New", go);
        Img("Image_portrait", go);
        PartsBtn btn = go.AddComponent<PartsBtn>();
        btn.id = id;
        btn.btnType = type;
        // The press as the garage's own PartsBtnDefault makes it, selected then clicked; then the totals and the preview's
        // differences and arrows are worked out.
        button.onClick.AddListener(() => btn.ChangeBtnState(true));
        button.onClick.AddListener(btn.OnClickBtn);
        button.onClick.AddListener(() => UIDataMgr.instance.UpdateRobotTotalData());
        btn.levelTitle = Make.Txt("Level_Title", go);
        btn.levelVal = Make.Txt("Level_Val", go);
        return btn;
    }

    static SelectBtn[] SelectButtons(GameObject page, string prefix, params BtnType[] types)
    {
        SelectBtn[] btns = new SelectBtn[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            // A stat press selects the stat for the upgrade and shows what it raises.
            SelectBtn btn = btns[i] = SelectButton(prefix + "_" + types[i], page, types[i]);
            btn.GetComponent<Button>().onClick.AddListener(() => btn.ChangeBtnState(true));
            btn.GetComponent<Button>().onClick.AddListener(btn.BtnInfoDisplay);
        }
        Network(btns);
        return btns;
    }

    static SelectBtn SelectButton(string name, GameObject parent, BtnType type)
    {
        SelectBtn btn = Btn(name, parent).gameObject.AddComponent<SelectBtn>();
        btn.btnType = type;
        return btn;
    }

    /// <summary>
    /// Each select button of a group deselects the others.
    /// </summary>
    static void Network(params SelectBtn[] btns)
    {
        for (int i = 0; i < btns.Length; i++)
        {
            Button[] others = new Button[btns.Length - 1];
            for (int j = 0, k = 0; j < btns.Length; j++)
                if (j != i) others[k++] = btns[j].GetComponent<Button>();
            btns[i].networkBtns = others;
        }
    }

    static CategoryBtn Category(string name, GameObject parent, CategoryBtn.CategoryType type)
    {
        Button button = Btn(name, parent);
        Img("Image_New", button.gameObject);
        CategoryBtn btn = button.gameObject.AddComponent<CategoryBtn>();
        btn.type = type;
        return btn;
    }

    static UIDataDisplay Display(string name, GameObject parent, UIDataDisplay.DataType type)
    {
        Text text = Make.Txt(name, parent);
        UIDataDisplay display = text.gameObject.AddComponent<UIDataDisplay>();
        display.textData = text;
        display._dataType = type;
        return display;
    }

    /// <summary>
    /// An upgrade bar without an image: its level is all the jobs read (an image would need a sprite per level).
    /// </summary>
    static UpgradeBar Bar(string name, GameObject parent, StatasList stat)
    {
        UpgradeBar bar = Make.Add<UpgradeBar>(name, parent);
        bar.statas = stat;
        return bar;
    }

    static CoinBox Price(string name, GameObject parent, StatasList stat)
    {
        Text text = Make.Txt(name, parent);
        CoinBox box = text.gameObject.AddComponent<CoinBox>();
        box.statas = stat;
        box.coinDisp = text;
        return box;
    }

    static ImageSwitchCtrl Switch(string name, GameObject parent)
    {
        Image img = Img(name, parent);
        ImageSwitchCtrl sw = img.gameObject.AddComponent<ImageSwitchCtrl>();
        sw.targetImg = img;
        return sw;
    }

    static GameObject RuleLine(string name, GameObject parent)
    {
        GameObject line = Make.Obj(name, parent);
        Make.Txt(name + "_Text", line);
        return line;
    }

    static BtnArenaLevel ArenaLevelBtn(string name, GameObject parent, BtnArenaLevel.ArenaLevel level)
    {
        Button button = Btn(name, parent);
        GameObject best = Make.Obj("Group_Best", button.gameObject);
        Make.Txt("Val_bestRank", best);
        GameObject chall = Make.Obj("Group_Challenge", button.gameObject);
        Make.Txt("Val_Challenge", chall);
        BtnArenaLevel btn = button.gameObject.AddComponent<BtnArenaLevel>();
        btn.level = level;
        btn.textCLv = Make.Txt("Text_CLv", button.gameObject);
        return btn;
    }

    // Gauge types, shortened.
    sealed class G
    {
        public const AbilityGageCtrl.GageType Pow = AbilityGageCtrl.GageType.Pow, Rate = AbilityGageCtrl.GageType.Rate,
            Range = AbilityGageCtrl.GageType.Range, Cooling = AbilityGageCtrl.GageType.Cooling, Spread = AbilityGageCtrl.GageType.Spread,
            Efficiency = AbilityGageCtrl.GageType.Efficiency, FTPow = AbilityGageCtrl.GageType.FTPow,
            GTVolume = AbilityGageCtrl.GageType.GTVolume, GTWeight = AbilityGageCtrl.GageType.GTWeight,
            Repair = AbilityGageCtrl.GageType.Repair, EPow = AbilityGageCtrl.GageType.EPow, EAutoEmit = AbilityGageCtrl.GageType.EAutoEmit,
            SupplyRepair = AbilityGageCtrl.GageType.SupplyRepair, SupplyRefuel = AbilityGageCtrl.GageType.SupplyRefuel;
    }

    /// <summary>
    /// A gauge group with one line per type, in order (line1, line2, ...).
    /// </summary>
    static WPUpgradeGageGroup Gauges(string name, GameObject parent, params AbilityGageCtrl.GageType[] types)
    {
        WPUpgradeGageGroup group = Make.Add<WPUpgradeGageGroup>(name, parent);
        AbilityGageCtrl[] lines = new AbilityGageCtrl[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            lines[i] = Make.Add<AbilityGageCtrl>("Line" + (i + 1) + "_" + types[i], group.gameObject);
            lines[i].type = types[i];
            lines[i].upGage = Img("UpGage", lines[i].gameObject);
            lines[i].downGage = Img("DownGage", lines[i].gameObject);
        }
        if (lines.Length > 0) group.line1 = lines[0];
        if (lines.Length > 1) group.line2 = lines[1];
        if (lines.Length > 2) group.line3 = lines[2];
        if (lines.Length > 3) group.line4 = lines[3];
        if (lines.Length > 4) group.line5 = lines[4];
        return group;
    }

    /// <summary>
    /// Brick gauge for carried kits: enough bricks for the base amount plus three upgrades.
    /// </summary>
    static AbilityGageBricCtrl Bricks(string name, GameObject parent)
    {
        AbilityGageBricCtrl bricks = Make.Add<AbilityGageBricCtrl>(name, parent);
        bricks.brics = new Image[8];
        for (int i = 0; i < bricks.brics.Length; i++) bricks.brics[i] = Img("Brick" + (i + 1), bricks.gameObject);
        return bricks;
    }
}

/// <summary>
/// The part prefabs RobotMgr holds: bodies, arms, legs, right guns, left throwers, gas tanks, drones, shockers and the two
/// supply kits. Ids equal array indices (the garage indexes saved data by id), except left weapons, whose ids start at 10.
/// Unlock levels 0..4 are the ranks R, C, B, A, S. Each prefab has the children the scripts find on it: a mesh renderer for
/// PartsBody, accessory holders on bodies, weapon holders on arms, "PosFire" on weapons, a laser on drones.
/// </summary>
public static class Parts
{
    public static void Fill(RobotMgr robot)
    {
        //                 id  name                 unlock  hp def spd mag tmp pow rng dash
        robot.Bodys = new GameObject[]
        {
            Body(0, "Core Standard",   0, 60, 30, 0, 30, 80),
            Body(1, "Core Guard",      0, 70, 40, 0, 25, 75),
            Body(2, "Core Magnet",     1, 65, 35, 0, 50, 85),
            Body(3, "Core Heavy",      2, 90, 50, 0, 35, 90),
            Body(4, "Core Frost",      3, 85, 55, 0, 45, 110),
            Body(5, "Core Titan",      4, 110, 65, 0, 55, 120),
        };
        robot.Arms = new GameObject[]
        {
            Arm(0, "Arm Standard",     0, 20, 10, 5, 10),
            Arm(1, "Arm Light",        0, 15, 8, 6, 14),
            Arm(2, "Arm Striker",      1, 25, 12, 8, 12),
            Arm(3, "Arm Sniper",       2, 25, 14, 8, 22),
            Arm(4, "Arm Crusher",      3, 35, 20, 12, 16),
            Arm(5, "Arm Titan",        4, 45, 25, 14, 20),
        };
        robot.Legs = new GameObject[]
        {
            Leg(0, "Leg Standard",     0, 20, 10, 50, 3),
            Leg(1, "Leg Runner",       0, 15, 8, 60, 3),
            Leg(2, "Leg Walker",       1, 30, 15, 55, 4),
            Leg(3, "Leg Sprinter",     2, 25, 12, 70, 5),
            Leg(4, "Leg Tank",         3, 45, 25, 50, 4),
            Leg(5, "Leg Titan",        4, 50, 30, 65, 5),
        };
        // Ranges are in weapon units (x0.2 = world units, plus the arm's range for guns).
        //                  id  name               type       unlock cost  power rpm  range cool spread recoil
        robot.rWps = new GameObject[]
        {
            Gun(0, "Assault Rifle",    WpType.AR, 0, 0,    3f, 400f, 30f, 100f, 4f, 0.2f),
            Gun(1, "Machine Gun",      WpType.MG, 0, 300,  2f, 700f, 25f, 80f, 8f, 0.3f),
            Gun(2, "Shotgun",          WpType.SG, 1, 600,  6f, 120f, 15f, 120f, 30f, 0.6f),
            Gun(3, "Heavy Rifle",      WpType.AR, 2, 1200, 5f, 450f, 40f, 130f, 3f, 0.3f),
            Gun(4, "Heavy Machine Gun",WpType.MG, 3, 2000, 4f, 800f, 35f, 110f, 6f, 0.4f),
        };
        //                  id  name               type        unlock cost  power eff  range spread conduction
        robot.lWps = new GameObject[]
        {
            Thrower(10, "Flame Thrower",  WpType.FT,  0, 0,    2f, 100f, 25f, 20f, 30f),
            Thrower(11, "Freeze Thrower", WpType.FzT, 0, 400,  1.5f, 110f, 25f, 20f, 30f),
            Thrower(12, "Inferno",        WpType.FT,  2, 1500, 4f, 140f, 32f, 25f, 50f),
        };
        //                      id  name               unlock cost  volume weight
        robot.gasTanks = new GameObject[]
        {
            GasTank(0, "Tank Standard",  0, 0,    80, 10, GasTankCtrl.TankType.SINGLE),
            GasTank(1, "Tank Light",     0, 250,  60, 6, GasTankCtrl.TankType.SINGLE),
            GasTank(2, "Tank Double",    1, 700,  140, 16, GasTankCtrl.TankType.DOUBLE),
            GasTank(3, "Tank Large",     3, 1500, 180, 14, GasTankCtrl.TankType.SINGLE),
        };
        robot.drones = new GameObject[]
        {
            Drone(0, "Drone Standard", 0, 0,    2),
            Drone(1, "Drone Medic",    1, 400,  4),
            Drone(2, "Drone Surgeon",  3, 1200, 7),
        };
        robot.elecShockers = new ElecShockerCtrl[]
        {
            Shocker(0, "Shocker Standard", 0, 0,    10, 50),
            Shocker(1, "Shocker Strong",   1, 350,  16, 70),
            Shocker(2, "Shocker Storm",    3, 1100, 24, 100),
        };
        robot.supplyRepair = Kit("Repair Kit", 100, 30, 1);
        robot.supplyRefuel = Kit("Refuel Kit", 100, 30, 1);
    }

    public static int[] Ids(GameObject[] prefabs)
    {
        int[] ids = new int[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
        {
            ItemPartsInfo part = prefabs[i].GetComponent<ItemPartsInfo>();
            WPSystem wp = prefabs[i].GetComponent<WPSystem>();
            GasTankCtrl tank = prefabs[i].GetComponent<GasTankCtrl>();
            DroneCtrl drone = prefabs[i].GetComponent<DroneCtrl>();
            ids[i] = part != null ? part.id : wp != null ? wp.id : tank != null ? tank.id : drone.id;
        }
        return ids;
    }

    /// <summary>
    /// A part root with an Animator (the robot's part animators), PartsBody and a mesh to colour.
    /// </summary>
    static GameObject Shell(string name)
    {
        GameObject root = EngineHost.Prefab(name);
        BattleParts.RobotClips(root.AddComponent<Animator>());
        GameObject mesh = Make.Obj("Mesh", root);
        mesh.AddComponent<MeshRenderer>();
        PartsBody parts = root.AddComponent<PartsBody>();
        parts.skin = mesh;
        return root;
    }

    static ItemPartsInfo Info(GameObject root, int id, string name, int unlock, ItemPartsInfo.PartsType type)
    {
        ItemPartsInfo info = root.AddComponent<ItemPartsInfo>();
        info.id = id;
        info.name = name;
        info.unlockLevel = unlock;
        info.getting = id == 0;
        info.partsType = type;
        return info;
    }

    static GameObject Body(int id, string name, int unlock, int hp, int def, int spd, int mag, int temp)
    {
        GameObject root = Shell("Body_" + id);
        ItemPartsInfo info = Info(root, id, name, unlock, ItemPartsInfo.PartsType.BODY);
        info.beginHp = hp;
        info.beginDef = def;
        info.beginMagnet = mag;
        info.beginTemp = temp;
        GameObject spine = Make.Obj("b_Spine1", root);
        Make.Obj("GasTankHolder1", spine);
        Make.Obj("GasTankHolder2", spine);
        Make.Obj("DroneHolder1", root);
        Make.Obj("DroneHolder2", root);
        return root;
    }

    static GameObject Arm(int id, string name, int unlock, int hp, int def, int pow, int range)
    {
        GameObject root = Shell("Arm_" + id);
        ItemPartsInfo info = Info(root, id, name, unlock, ItemPartsInfo.PartsType.ARM);
        info.beginHp = hp;
        info.beginDef = def;
        info.beginPower = pow;
        info.beginRange = range;
        // The weapons sit at the arm's height: shots fly level through the tutorial's targets (0.4 to 1.6 up) and the
        // smallest aliens' bodies (up to 0.6).
        Make.Obj("RHolder", root).transform.localPosition = new Vector3(0, 0.5f, 0);
        Make.Obj("LHolder", root).transform.localPosition = new Vector3(0, 0.5f, 0);
        return root;
    }

    static GameObject Leg(int id, string name, int unlock, int hp, int def, int speed, int dash)
    {
        GameObject root = Shell("Leg_" + id);
        ItemPartsInfo info = Info(root, id, name, unlock, ItemPartsInfo.PartsType.LEG);
        info.beginHp = hp;
        info.beginDef = def;
        info.beginSpeed = speed;
        info.beginDash = dash;
        return root;
    }

    static void Weapon(WPSystem wp, int id, string name, WpType type, WpPos pos, int unlock, int cost, float power, float range, float spread)
    {
        wp.id = id;
        wp.name = name;
        wp.gunType = type;
        wp.wpPos = pos;
        wp.unlockLevel = unlock;
        wp.getting = cost == 0;
        wp.shopCost = cost;
        wp.power = power;
        wp.shootingRange = range;
        wp.spread = spread;
        Make.Obj("PosFire", wp.gameObject);
    }

    /// <summary>
    /// A right gun: muzzle "PosFire", shell port "PosShell" and a trail effect.
    /// </summary>
    static GameObject Gun(int id, string name, WpType type, int unlock, int cost, float power, float rpm, float range, float cooling, float spread, float recoil)
    {
        GameObject root = Shell("RWp_" + id);
        root.AddComponent<AudioSource>();
        WPTypeGun gun = root.AddComponent<WPTypeGun>();
        Weapon(gun, id, name, type, WpPos.RIGHT, unlock, cost, power, range, spread);
        gun.rpm = rpm;
        gun.cooling = cooling;
        gun.recoil = recoil;
        Make.Obj("PosShell", root);
        Make.Add<ParticleSystem>("TrailEffect", root.transform.Find("PosFire").gameObject);
        return root;
    }

    /// <summary>
    /// A left thrower: nozzle "PosFire" with its flame (or frost) effect, and its own sound.
    /// </summary>
    static GameObject Thrower(int id, string name, WpType type, int unlock, int cost, float power, float efficiency, float range, float spread, float conduction)
    {
        GameObject root = Shell("LWp_" + id);
        root.AddComponent<AudioSource>();
        WPTypeThrower thrower = root.AddComponent<WPTypeThrower>();
        Weapon(thrower, id, name, type, WpPos.LEFT, unlock, cost, power, range, spread);
        thrower.efficiency = efficiency;
        thrower.conduction = conduction;
        Make.Add<ParticleSystem>("ThrowEffect", root.transform.Find("PosFire").gameObject);
        return root;
    }

    static GameObject GasTank(int id, string name, int unlock, int cost, int volume, int weight, GasTankCtrl.TankType type)
    {
        GameObject root = Shell("GasTank_" + id);
        GasTankCtrl tank = root.AddComponent<GasTankCtrl>();
        tank.id = id;
        tank.name = name;
        tank.unlockLevel = unlock;
        tank.getting = id == 0;
        tank.shopCost = cost;
        tank.volume = volume;
        tank.weight = weight;
        tank.type = type;
        tank.root2 = Make.Obj("Root2", root).transform;
        return root;
    }

    /// <summary>
    /// A drone, named after itself (the scripts show the object's name). Its laser sits five levels below the robot:
    /// robot / body / DroneHolder1 / drone / Drone_Body / DroneLaser.
    /// </summary>
    static GameObject Drone(int id, string name, int unlock, int cost, int repair)
    {
        GameObject root = Shell(name);
        DroneCtrl drone = root.AddComponent<DroneCtrl>();
        drone.id = id;
        drone.unlockLevel = unlock;
        drone.getting = id == 0;
        drone.shopCost = cost;
        drone.repairAbility = repair;
        GameObject bodyObj = Make.Obj("Drone_Body", root);
        GameObject laser = Make.Obj("DroneLaser", bodyObj);
        laser.AddComponent<LineRenderer>();
        laser.AddComponent<DroneLaser>();
        // Once in place over the robot, the drone turns its repair laser on.
        Make.Clip(root.GetComponent<Animator>(), "triRepairBegin", 1f, Make.Ev(1f, "LaserControll", 1));
        return root;
    }

    /// <summary>
    /// A shocker, named after itself, with the effect the robot copies onto its spine.
    /// </summary>
    static ElecShockerCtrl Shocker(int id, string name, int unlock, int cost, int power, int autoEmit)
    {
        GameObject root = EngineHost.Prefab(name);
        ElecShockerCtrl shocker = root.AddComponent<ElecShockerCtrl>();
        shocker.id = id;
        shocker.unlockLevel = unlock;
        shocker.getting = id == 0;
        shocker.shopCost = cost;
        shocker.power = power;
        shocker.autoEmit = autoEmit;
        shocker.elecEffect = Make.Add<ParticleSystem>("ElecEffect", root);
        return shocker;
    }

    static RepairCtrl Kit(string name, int cost, int ability, int carry)
    {
        RepairCtrl kit = EngineHost.Prefab(name).AddComponent<RepairCtrl>();
        kit.name = name;
        kit.shopCost = cost;
        kit.repairAbility = ability;
        kit.carryAmount = carry;
        return kit;
    }
}
