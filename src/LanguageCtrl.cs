/*
 * Localizes the game's UI text from per-language XML assets. On start it settles on a language
 * name, taken from the saved game data or, on first play, from the device language, and loads the
 * matching text asset from Resources. Separate setting methods later parse that asset and copy
 * attribute values into inspector-assigned Text components and public string fields. The name in
 * RobotMgr.instance.gameData.gameLanguage is the shared state every method switches on, and
 * LanguageLoad must run before any setting method because they all read uiScript. LanguageChange
 * chains reload, refill, button highlighting and saving when the language changes at runtime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class LanguageCtrl : MonoBehaviour {

    public string inBattle = "--------------------------------------------------------------------";
    public string endingCut = "--------------------------------------------------------------------";

    /// <summary>
    /// Only used as a temporary while capturing the device language in Start.
    /// </summary>
    SystemLanguage sysLanguage;

    /// <summary>
    /// Singleton reference assigned in Start rather than Awake, so other scripts see null until
    /// this component's Start has run; a second instance would overwrite it.
    /// </summary>
    public static LanguageCtrl instance = null;

    private void Start()
    {
        instance = this;

        // The flag is cleared before saving, so the device language is captured exactly once;
        // later launches keep the saved name even if the device language changes.
        if (RobotMgr.instance.gameData.firstPlay)
        {
            RobotMgr.instance.gameData.firstPlay = false;
            sysLanguage = Application.systemLanguage;
            // SystemLanguage enum names such as "English", "Korean" and "Japanese" match the case
            // labels in LanguageLoad; any other name, e.g. "French", reaches its default branch.
            RobotMgr.instance.gameData.gameLanguage = sysLanguage.ToString();
            // Save runs before LanguageLoad, so the stored value is the raw device language name;
            // the English fallback that LanguageLoad applies only reaches storage at a later save.
            GameMgr.instance.Save();
        }

        // Loads uiScript for the current name; setting methods called by other scripts depend on
        // this having happened first.
        LanguageLoad();
    }

    /// <summary>
    /// Maps the language name to a Resources text asset. The default branch also rewrites the name
    /// to "English", so everything that later switches on it (font sizes, button highlight) behaves
    /// as English too. Example: a name of "French" becomes "English" and uiScript becomes
    /// Local/UI_Eng.
    /// </summary>
    void LanguageLoad() 
    {
        switch (RobotMgr.instance.gameData.gameLanguage)
        {
            // Resources.Load with "as TextAsset" yields null when the path is missing or not a
            // text asset; that only surfaces later when a setting method reads uiScript.text.
            case "English": uiScript = Resources.Load("Local/UI_Eng") as TextAsset; break;
            case "Korean": uiScript = Resources.Load("Local/UI_Kor") as TextAsset; break;
            case "Japanese": uiScript = Resources.Load("Local/UI_Jap") as TextAsset; break;
            default: RobotMgr.instance.gameData.gameLanguage = "English";
                     uiScript = Resources.Load("Local/UI_Eng") as TextAsset; break;
        }
    }

    /// <summary>
    /// Re-parses the current asset and replaces only the two cloud-load messages with the "_1"
    /// variants, the same pair MainLanguageSetting picks when cloudLoadAble is false; no other text
    /// is touched.
    /// </summary>
    public void CloudLoadScriptChange()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(uiScript.text);
        // The XPath is evaluated from the document node, and index 0 takes the first matching
        // element; if the XML has no Root/main element, the indexer returns null and the
        // Attributes access throws.
        XmlNodeList mains = xmlDoc.SelectNodes("Root/main");
        tCdLoadMess1.text = mains[0].Attributes["cdLoadMessage1_1"].InnerText;
        tCdLoadMess2.text = mains[0].Attributes["cdLoadMessage2_1"].InnerText;
    }

    /// <summary>
    /// Fills every world-map, shop, factory, log, cloud, arena and briefing label from the
    /// Root/main element of uiScript, and caches the strings that other code reads to build
    /// messages. The XML is parsed again on each call, so this can be re-run after uiScript
    /// changes.
    /// </summary>
    public void MainLanguageSetting()
    {
        // Font sizes are adjusted before the text is filled, based on the current language name.
        WorldMapUISize();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(uiScript.text);
        XmlNodeList mains = xmlDoc.SelectNodes("Root/main");
        // Each lookup is Attributes[key].InnerText; a missing key returns null and throws, which
        // aborts all remaining assignments, so every language file must contain every key read
        // here.
        tStart.text = mains[0].Attributes["start"].InnerText;
        tCloudInfo.text = mains[0].Attributes["cloudInfo"].InnerText;
        tSaveBtnInfo.text = mains[0].Attributes["saveBtnInfo"].InnerText;
        tLoadBtnInfo.text = mains[0].Attributes["loadBtnInfo"].InnerText;
        // One key feeds two Text components, so both start-here labels always show the same text;
        // the same pattern repeats for the garage, equip, upgrade, buy, free, ads, cash, yes and
        // no labels.
        tStartHere1Mass.text = mains[0].Attributes["startHereMassage"].InnerText;
        tStartHere2Mass.text = mains[0].Attributes["startHereMassage"].InnerText;
        tUpgradeMass.text = mains[0].Attributes["upgradeMassage"].InnerText;
        tPartsMakeMass.text = mains[0].Attributes["partsMakMassage"].InnerText;
        tArenaOpenMass.text = mains[0].Attributes["arenaMassage"].InnerText;
        tBatteryChargingMass.text = mains[0].Attributes["batteryMassage"].InnerText;
        tGarageBtn.text = mains[0].Attributes["garageBtn"].InnerText;
        tGarageBtnFac.text = mains[0].Attributes["garageBtn"].InnerText;
        tFactoryBtn.text = mains[0].Attributes["factoryBtn"].InnerText;
        tShopBtn.text = mains[0].Attributes["shopBtn"].InnerText;
        tArenaBtn.text = mains[0].Attributes["arenaBtn"].InnerText;
        tCoreBtn.text = mains[0].Attributes["coreBtn"].InnerText;
        tArmBtn.text = mains[0].Attributes["armBtn"].InnerText;
        tLegBtn.text = mains[0].Attributes["legBtn"].InnerText;
        tWpnBtn.text = mains[0].Attributes["wpnBtn"].InnerText;
        tFuelBtn.text = mains[0].Attributes["fuelBtn"].InnerText;
        tOptionBtn.text = mains[0].Attributes["optionBtn"].InnerText;
        tSupplyBtn.text = mains[0].Attributes["supplyBtn"].InnerText;
        tEquipBtn1.text = mains[0].Attributes["equipBtn"].InnerText;
        tEquipBtn2.text = mains[0].Attributes["equipBtn"].InnerText;
        tEquipBtn3.text = mains[0].Attributes["equipBtn"].InnerText;
        tEquipBtn4.text = mains[0].Attributes["equipBtn"].InnerText;
        tUpgradeBtn1.text = mains[0].Attributes["upgradeBtn"].InnerText;
        tUpgradeBtn2.text = mains[0].Attributes["upgradeBtn"].InnerText;
        // These targets are plain strings, not Text components: they are only stored here for
        // other scripts to use when composing upgrade info.
        hpUpMass = mains[0].Attributes["upInfoHp"].InnerText;
        dmgUpMass = mains[0].Attributes["upInfoDmg"].InnerText;
        speedUpMass = mains[0].Attributes["upInfoSpeed"].InnerText;
        magUpMass = mains[0].Attributes["upInfoMag"].InnerText;
        powUpMass = mains[0].Attributes["upInfoPow"].InnerText;
        tempUpMass = mains[0].Attributes["upInfoTemp"].InnerText;
        rangeUpMass = mains[0].Attributes["upInfoRange"].InnerText;
        dashUpMass = mains[0].Attributes["upInfoDash"].InnerText;
        repairAblUpMass = mains[0].Attributes["upInfoRepairAbl"].InnerText;
        repairCarrMass = mains[0].Attributes["upInfoRepairCarry"].InnerText;
        refuelAblUpMass = mains[0].Attributes["upInfoRefuelAbl"].InnerText;
        refuelCarrMass = mains[0].Attributes["upInfoRefuelCarry"].InnerText;
        tFuelTankInfo.text = mains[0].Attributes["fuelTankInfo"].InnerText;
        tDroneInfo.text = mains[0].Attributes["droneInfo"].InnerText;
        tElecShockerInfo.text = mains[0].Attributes["elecShockerInfo"].InnerText;
        tRepairInfo.text = mains[0].Attributes["repairInfo"].InnerText;
        tRefuelInfo.text = mains[0].Attributes["refuelInfo"].InnerText;
        // Unlike the other lines, this writes into RobotMgr's supply objects, renaming the repair
        // and refuel kits to their localized names.
        RobotMgr.instance.supplyRepair.name = mains[0].Attributes["rePairKitName"].InnerText;
        RobotMgr.instance.supplyRefuel.name = mains[0].Attributes["refuelKitName"].InnerText;
        // Messages 1 to 3 are kept as strings, while message 4 goes straight to a Text component.
        tFactoryMass1 = mains[0].Attributes["factoryMass1"].InnerText;
        tFactoryMass2 = mains[0].Attributes["factoryMass2"].InnerText;
        tFactoryMass3 = mains[0].Attributes["factoryMass3"].InnerText;
        tFactoryMass4.text = mains[0].Attributes["factoryMass4"].InnerText;
        tSelMakeMess.text = mains[0].Attributes["tSelMakeMess"].InnerText;
        tRandMakeMess.text = mains[0].Attributes["tRandMakeMess"].InnerText;
        tFacBodyBtn.text = mains[0].Attributes["tFacBodyBtn"].InnerText;
        tFacArmBtn.text = mains[0].Attributes["tFacArmBtn"].InnerText;
        tFacLegBtn.text = mains[0].Attributes["tFacLegBtn"].InnerText;
        tFacCloseBtn.text = mains[0].Attributes["tFacCloseBtn"].InnerText;
        tWeaponTitle.text = mains[0].Attributes["shopTitleWeapon"].InnerText;
        tOptionTitle.text = mains[0].Attributes["shopTitleOption"].InnerText;
        tSupplyTitle.text = mains[0].Attributes["shopTitleSupply"].InnerText;
        tShopWeaponBtn.text = mains[0].Attributes["shopTitleWeapon"].InnerText;
        tShopOptionBtn.text = mains[0].Attributes["shopTitleOption"].InnerText;
        tShopSupplyBtn.text = mains[0].Attributes["shopTitleSupply"].InnerText;
        tShopLeftWpBtn.text = mains[0].Attributes["shopLeftWeapon"].InnerText;
        tShopRightWpBtn.text = mains[0].Attributes["shopRightWeapon"].InnerText;
        tShopFuelBtn.text = mains[0].Attributes["shopFuel"].InnerText;
        tShopDroneBtn.text = mains[0].Attributes["shopDrone"].InnerText;
        tShopElecBtn.text = mains[0].Attributes["shopEShocker"].InnerText;
        tShopUnlockTitle.text = mains[0].Attributes["shopUnlock"].InnerText;
        tShopNameTitle.text = mains[0].Attributes["shopName"].InnerText;
        tShopCostTitle.text = mains[0].Attributes["shopCost"].InnerText;
        tTypeTitle.text = mains[0].Attributes["typeTitle"].InnerText;
        tBuyBtn1.text = mains[0].Attributes["shopBuyBtn"].InnerText;
        tBuyBtn2.text = mains[0].Attributes["shopBuyBtn"].InnerText;
        shopInfoRWp = mains[0].Attributes["shopInfoRWp"].InnerText;
        shopInfoLWp = mains[0].Attributes["shopInfoLWp"].InnerText;
        shopInfoDrone = mains[0].Attributes["shopInfoDrone"].InnerText;
        shopInfoElec = mains[0].Attributes["shopInfoElec"].InnerText;
        shopInfoFuel = mains[0].Attributes["shopInfoFuelTank"].InnerText;
        shopInfoRepair = mains[0].Attributes["shopInfoRepair"].InnerText;
        shopInfoRefuel = mains[0].Attributes["shopInfoRefuel"].InnerText;
        tPlusCoinTitle.text = mains[0].Attributes["plusCoinTitle"].InnerText;
        tPlusGemTitle.text = mains[0].Attributes["plusGemTitle"].InnerText;
        tPlusBatteryTitle.text = mains[0].Attributes["plusBattery"].InnerText;
        tPlusFree1.text = mains[0].Attributes["plusFree"].InnerText;
        tPlusFree2.text = mains[0].Attributes["plusFree"].InnerText;
        tPlusFree3.text = mains[0].Attributes["plusFree"].InnerText;
        tPlusViewAds1.text = mains[0].Attributes["plusViewAds"].InnerText;
        tPlusViewAds2.text = mains[0].Attributes["plusViewAds"].InnerText;
        tPlusViewAds3.text = mains[0].Attributes["plusViewAds"].InnerText;
        tBatteryFull.text = mains[0].Attributes["plusBatteryFull"].InnerText;
        tBatteryOneDay.text = mains[0].Attributes["plusOneDay"].InnerText;
        tBatteryUnlimited.text = mains[0].Attributes["plusUnlimited"].InnerText;
        tInUse.text = mains[0].Attributes["plusInUse"].InnerText;
        tPurchComplet.text = mains[0].Attributes["plusPComplet"].InnerText;
        tCashImg1.text = mains[0].Attributes["plusCashImg"].InnerText;
        tCashImg2.text = mains[0].Attributes["plusCashImg"].InnerText;
        tCashImg3.text = mains[0].Attributes["plusCashImg"].InnerText;
        tCashVal1.text = mains[0].Attributes["plusCashVal"].InnerText;
        tCoinBuy1.text = mains[0].Attributes["tCoinBuy1"].InnerText;
        tCoinBuy2.text = mains[0].Attributes["tCoinBuy2"].InnerText;
        tBuyItem.text = mains[0].Attributes["plusBuyItem"].InnerText;
        tLackGem.text = mains[0].Attributes["plusLackGem"].InnerText;
        tLackCoin.text = mains[0].Attributes["plusLackCoin"].InnerText;
        tYes1.text = mains[0].Attributes["plusYes"].InnerText;
        tYes2.text = mains[0].Attributes["plusYes"].InnerText;
        tYes3.text = mains[0].Attributes["plusYes"].InnerText;
        tNo1.text = mains[0].Attributes["plusNo"].InnerText;
        tNo2.text = mains[0].Attributes["plusNo"].InnerText;
        tNo3.text = mains[0].Attributes["plusNo"].InnerText;
        tLogCLv.text = mains[0].Attributes["logClv"].InnerText;
        tLogProgress.text = mains[0].Attributes["logProgress"].InnerText;
        tLogPlayHours.text = mains[0].Attributes["logPlayHours"].InnerText;
        tLogBattleHours.text = mains[0].Attributes["logBattleHours"].InnerText;
        tLogBattle.text = mains[0].Attributes["logBattle"].InnerText;
        tLogSuccess.text = mains[0].Attributes["logSuccess"].InnerText;
        tLogAlienKill.text = mains[0].Attributes["logAlienKill"].InnerText;
        tLogBossKill.text = mains[0].Attributes["logBossKill"].InnerText;
        tLogEggKill.text = mains[0].Attributes["logEggKill"].InnerText;
        tLogCore.text = mains[0].Attributes["logCore"].InnerText;
        tLogArm.text = mains[0].Attributes["logArm"].InnerText;
        tLogLeg.text = mains[0].Attributes["logLeg"].InnerText;
        tLogRWp.text = mains[0].Attributes["logRWp"].InnerText;
        tLogLWp.text = mains[0].Attributes["logLWp"].InnerText;
        tLogFuel.text = mains[0].Attributes["logFuel"].InnerText;
        tLogDrone.text = mains[0].Attributes["logDrone"].InnerText;
        tLogElec.text = mains[0].Attributes["logElec"].InnerText;
        tCdSaveTitle.text = mains[0].Attributes["cdSaveTitle"].InnerText;
        tCdSaveMess1.text = mains[0].Attributes["cdSaveMessage1"].InnerText;
        tCdSaveMess2.text = mains[0].Attributes["cdSaveMessage2"].InnerText;
        tCdLoadTitle.text = mains[0].Attributes["cdLoadTitle"].InnerText;
        // Picks between two message pairs for the cloud-load dialog; CloudLoadScriptChange can
        // switch to the "_1" pair later without a full refill.
        if (RobotMgr.instance.gameData.cloudLoadAble)
        {
            tCdLoadMess1.text = mains[0].Attributes["cdLoadMessage1"].InnerText;
            tCdLoadMess2.text = mains[0].Attributes["cdLoadMessage2"].InnerText;
        }
        else
        {
            tCdLoadMess1.text = mains[0].Attributes["cdLoadMessage1_1"].InnerText;
            tCdLoadMess2.text = mains[0].Attributes["cdLoadMessage2_1"].InnerText;
        }
        tCdYes1.text = mains[0].Attributes["plusYes"].InnerText;
        tCdNo1.text = mains[0].Attributes["plusNo"].InnerText;
        // Progress, completion and error strings for cloud save and load are cached for other code
        // to display.
        cdSaveingMess = mains[0].Attributes["cdSavingMess"].InnerText;
        cdLoadingMess = mains[0].Attributes["cdLoadingMess"].InnerText;
        cdSaveCompletMess = mains[0].Attributes["cdSaveCompletMess"].InnerText;
        cdLoadCompletMess = mains[0].Attributes["cdLoadCompletMess"].InnerText;
        noData = mains[0].Attributes["noData"].InnerText;
        internetErr = mains[0].Attributes["internetErr"].InnerText;
        loginErr = mains[0].Attributes["loginErr"].InnerText;
        tArenaMess.text = mains[0].Attributes["arenaMess"].InnerText;
        tArenaWarningMess.text = mains[0].Attributes["arenaWarning"].InnerText;
        tArenaStart.text = mains[0].Attributes["arenaStart"].InnerText;
        tArenaBegin.text = mains[0].Attributes["arenaBegin"].InnerText;
        tArenaCheck1.text = mains[0].Attributes["arenaCheck1"].InnerText;
        tArenaCheck2.text = mains[0].Attributes["arenaCheck2"].InnerText;
        tArenaCheckMess.text = mains[0].Attributes["arenaCheckMess"].InnerText;
        tArenaAds.text = mains[0].Attributes["arenaAds"].InnerText;
        tBrifRewardTitle.text = mains[0].Attributes["brifRewardTitle"].InnerText;
        tBrifDiffTitle.text = mains[0].Attributes["brifDiffTitle"].InnerText;
        tBrifRuleTitle.text = mains[0].Attributes["brifRuleTitle"].InnerText;
        tBrifEasy.text = mains[0].Attributes["brifEasy"].InnerText;
        tBrifNormal.text = mains[0].Attributes["brifNormal"].InnerText;
        tBrifHard.text = mains[0].Attributes["brifHard"].InnerText;
        tBrifChllTitle.text = mains[0].Attributes["brifChllTitle"].InnerText;
        tBrifBattLack.text = mains[0].Attributes["brifBattLack"].InnerText;
        tBrifCharging.text = mains[0].Attributes["brifCharging"].InnerText;
        langMenu.text = mains[0].Attributes["langMenu"].InnerText;
        langTitle.text = mains[0].Attributes["langMenu"].InnerText;
        closeLangBtn.text = mains[0].Attributes["closeLangMenu"].InnerText;
        // Every element of spotChallUnlocks gets the same text; an empty array leaves nothing to
        // change, while an unassigned array throws here.
        for (int i = 0; i < spotChallUnlocks.Length;i++)
        {
            spotChallUnlocks[i].text = mains[0].Attributes["challUnlock"].InnerText;
        }
        adsMessage.text = mains[0].Attributes["adsMessage"].InnerText;
        // Info messages are stored as strings, numbered to match their XML keys.
        infoMess1 = mains[0].Attributes["infoMessage1"].InnerText;
        infoMess2 = mains[0].Attributes["infoMessage2"].InnerText;
        infoMess3 = mains[0].Attributes["infoMessage3"].InnerText;
        infoMess4 = mains[0].Attributes["infoMessage4"].InnerText;
        infoMess5 = mains[0].Attributes["infoMessage5"].InnerText;
        infoMess6 = mains[0].Attributes["infoMessage6"].InnerText;
        infoMess7 = mains[0].Attributes["infoMessage7"].InnerText;
        infoMess8 = mains[0].Attributes["infoMessage8"].InnerText;
        infoMess9 = mains[0].Attributes["infoMessage9"].InnerText;
        infoMess10 = mains[0].Attributes["infoMessage10"].InnerText;
        infoMess11 = mains[0].Attributes["infoMessage11"].InnerText;
        infoMess12 = mains[0].Attributes["infoMessage12"].InnerText;
        infoMess13 = mains[0].Attributes["infoMessage13"].InnerText;
        infoMess14 = mains[0].Attributes["infoMessage14"].InnerText;
        infoMess15 = mains[0].Attributes["infoMessage15"].InnerText;
        infoMess16 = mains[0].Attributes["infoMessage16"].InnerText;
        infoMess17 = mains[0].Attributes["infoMessage14"].InnerText;
        infoMess18 = mains[0].Attributes["infoMessage14"].InnerText;
    }

    /// <summary>
    /// Fills the battle-screen labels from the Root/inBattle element after applying battle font
    /// sizes. It only touches battle fields, so it is called separately from MainLanguageSetting,
    /// and it fails the same way if an element or attribute is missing.
    /// </summary>
    public void InBattleLanguageSetting()
    {
        InBattleUISize();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(uiScript.text);
        XmlNodeList inbattles = xmlDoc.SelectNodes("Root/inBattle");
        btnContinue.text = inbattles[0].Attributes["btnContinue"].InnerText;
        btnNew.text = inbattles[0].Attributes["btnNew"].InnerText;
        btnLeave.text = inbattles[0].Attributes["btnLeave"].InnerText;
        btnYes.text = inbattles[0].Attributes["btnYes"].InnerText;
        btnNo.text = inbattles[0].Attributes["btnNo"].InnerText;
        messTutoSkip.text = inbattles[0].Attributes["messTutoSkip"].InnerText;
        btnRestart.text = inbattles[0].Attributes["btnRestart"].InnerText;
        btnRTB.text = inbattles[0].Attributes["btnRTB"].InnerText;
        getGlistium.text = inbattles[0].Attributes["getGlistium"].InnerText;
        misReward.text = inbattles[0].Attributes["misReward"].InnerText;
        totResult.text = inbattles[0].Attributes["totResult"].InnerText;
        settlRate.text = inbattles[0].Attributes["settlRate"].InnerText;
        settlCoin.text = inbattles[0].Attributes["settlCoin"].InnerText;
        getGem.text = inbattles[0].Attributes["getGem"].InnerText;
        getCoin.text = inbattles[0].Attributes["getCoin"].InnerText;
        messCoinUp.text = inbattles[0].Attributes["messCoinUp"].InnerText;
        btnRateUp.text = inbattles[0].Attributes["btnRateUp"].InnerText;
        holdCoin.text = inbattles[0].Attributes["holdCoin"].InnerText;
        holdGem.text = inbattles[0].Attributes["holdGem"].InnerText;
        rewardGem.text = inbattles[0].Attributes["rewardGem"].InnerText;
        messRecover.text = inbattles[0].Attributes["messRecover"].InnerText;
        btnRecover.text = inbattles[0].Attributes["btnRecover"].InnerText;
        adsMessage1.text = inbattles[0].Attributes["adsMessage1"].InnerText;
    }

    /// <summary>
    /// Fills the thirteen ending-scroll labels from the Root/ending element; unlike the other
    /// setting methods, it applies no per-language font sizes.
    /// </summary>
    public void EndingLanguageSetting()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(uiScript.text);
        XmlNodeList ending = xmlDoc.SelectNodes("Root/ending");
        scroll1.text = ending[0].Attributes["scroll1"].InnerText;
        scroll2.text = ending[0].Attributes["scroll2"].InnerText;
        scroll3.text = ending[0].Attributes["scroll3"].InnerText;
        scroll4.text = ending[0].Attributes["scroll4"].InnerText;
        scroll5.text = ending[0].Attributes["scroll5"].InnerText;
        scroll6.text = ending[0].Attributes["scroll6"].InnerText;
        scroll7.text = ending[0].Attributes["scroll7"].InnerText;
        scroll8.text = ending[0].Attributes["scroll8"].InnerText;
        scroll9.text = ending[0].Attributes["scroll9"].InnerText;
        scroll10.text = ending[0].Attributes["scroll10"].InnerText;
        scroll11.text = ending[0].Attributes["scroll11"].InnerText;
        scroll12.text = ending[0].Attributes["scroll12"].InnerText;
        scroll13.text = ending[0].Attributes["scroll13"].InnerText;
    }

    /// <summary>
    /// Applies hand-tuned font sizes to world-map labels for the listed languages. Nothing is reset
    /// first, so any label a branch does not set keeps its inspector size or the size an earlier
    /// call gave it; for example, after a Japanese pass, switching to English leaves the start-here
    /// labels at 40.
    /// </summary>
    void WorldMapUISize()
    {
        // Korean only resizes the two start-here labels, and the default branch leaves all sizes
        // as they are.
        switch (RobotMgr.instance.gameData.gameLanguage)
        {
            case "English": 
                tBatteryChargingMass.fontSize = 40;
                tPurchComplet.fontSize = 40;
                tUpgradeMass.fontSize = 50;
                break;
            case "Korean":
                tStartHere1Mass.fontSize = 55;
                tStartHere2Mass.fontSize = 55;
                break;
            case "Japanese":
                tStartHere1Mass.fontSize = 40;
                tStartHere2Mass.fontSize = 40;
                tUpgradeMass.fontSize = 38;
                tUpgradeBtn1.fontSize = 45;
                tUpgradeBtn2.fontSize = 45;
                tPartsMakeMass.fontSize = 38;
                tArenaOpenMass.fontSize = 38;
                tBatteryChargingMass.fontSize = 50;
                break;
            case "Russian":
                tBatteryChargingMass.fontSize = 40;
                tPurchComplet.fontSize = 40;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same scheme for battle labels; the Korean branch sets nothing, so Korean keeps whatever
    /// sizes are already on the components.
    /// </summary>
    void InBattleUISize()
    {
        switch (RobotMgr.instance.gameData.gameLanguage)
        {
            case "English":
                settlRate.fontSize = 50;
                messCoinUp.fontSize = 60;
                btnRestart.fontSize = 45;
                getGem.fontSize = 50;
                rewardGem.fontSize = 50;
                getCoin.fontSize = 48;
                btnRecover.fontSize = 50;
                break;
            case "Korean":
                break;
            case "Japanese":
                getGlistium.fontSize = 50;
                btnRestart.fontSize = 46;
                misReward.fontSize = 50;
                holdCoin.fontSize = 47;
                holdGem.fontSize = 47;
                messRecover.fontSize = 53;
                break;
            case "Russian":
                settlRate.fontSize = 50;
                messCoinUp.fontSize = 60;
                btnRestart.fontSize = 45;
                getGem.fontSize = 50;
                rewardGem.fontSize = 50;
                getCoin.fontSize = 48;
                btnRecover.fontSize = 50;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runtime language switch, typically wired to a language button with the language name as its
    /// argument. Order matters: store the name, reload the asset (which may normalize the name to
    /// English), refill main texts from the new asset, highlight buttons using the normalized name,
    /// then persist. Example: "French" is stored, becomes "English" in LanguageLoad, UI_Eng fills
    /// the labels, Btn_Eng turns yellow, and "English" is saved. Battle and ending texts are not
    /// refreshed here; they change when their own setting methods run next.
    /// </summary>
    public void LanguageChange(string lang)
    {
        MainSoundManager.instance.ButtonSound(1);
        RobotMgr.instance.gameData.gameLanguage = lang;
        LanguageLoad();
        MainLanguageSetting();
        LangBtnActivation();
        GameMgr.instance.Save();
    }

    /// <summary>
    /// Highlights the button for the current language by comparing each Image's GameObject name:
    /// the match turns yellow and all others white. A language with no case, or a name with no
    /// matching button, leaves every color as it was.
    /// </summary>
    public void LangBtnActivation()
    {
        switch (RobotMgr.instance.gameData.gameLanguage)
        {
            case "English": for (int i = 0; i < langBtns.Length; i++) { if (langBtns[i].name == "Btn_Eng") { langBtns[i].color = Color.yellow; } else { langBtns[i].color = Color.white; } } break;
            case "Korean": for (int i = 0; i < langBtns.Length; i++) { if (langBtns[i].name == "Btn_Kor") { langBtns[i].color = Color.yellow; } else { langBtns[i].color = Color.white; } } break;
            case "Japanese": for (int i = 0; i < langBtns.Length; i++) { if (langBtns[i].name == "Btn_Jap") { langBtns[i].color = Color.yellow; } else { langBtns[i].color = Color.white; } } break;
            case "Russian": for (int i = 0; i < langBtns.Length; i++) { if (langBtns[i].name == "Btn_Rus") { langBtns[i].color = Color.yellow; } else { langBtns[i].color = Color.white; } } break;
        }
    }

    /// <summary>
    /// Public, so it can be set in the inspector, but LanguageLoad replaces it in Start; the
    /// inspector value only matters before that.
    /// </summary>
    public TextAsset uiScript;
    /// <summary>
    /// Highlighting works only if these GameObjects are named exactly Btn_Eng, Btn_Kor, Btn_Jap or
    /// Btn_Rus.
    /// </summary>
    public Image[] langBtns;

    /// <summary>
    /// All Text fields are serialized references set in the inspector; any that is left unassigned
    /// makes the matching setting method throw when it writes to it.
    /// </summary>
    public Text tStart, tCloudInfo, tSaveBtnInfo, tLoadBtnInfo;
    public Text tStartHere1Mass, tStartHere2Mass, tUpgradeMass, tPartsMakeMass, tArenaOpenMass,
        tBatteryChargingMass, tGarageBtn, tFactoryBtn, tShopBtn, tArenaBtn, tCoreBtn, tArmBtn, tLegBtn, tWpnBtn, tFuelBtn, tOptionBtn, tSupplyBtn, tEquipBtn1, tEquipBtn2, tEquipBtn3, tEquipBtn4, tUpgradeBtn1, tUpgradeBtn2, tGarageBtnFac;
    /// <summary>
    /// Hidden from the inspector because MainLanguageSetting overwrites them; other scripts read
    /// them after that call.
    /// </summary>
    [HideInInspector] public string hpUpMass, dmgUpMass, speedUpMass, magUpMass, powUpMass, tempUpMass, rangeUpMass, dashUpMass, repairAblUpMass, repairCarrMass, refuelAblUpMass, refuelCarrMass;
    public Text tFuelTankInfo, tDroneInfo, tElecShockerInfo, tRepairInfo, tRefuelInfo;
    [HideInInspector] public string tFactoryMass1, tFactoryMass2, tFactoryMass3;
    public Text tFactoryMass4, tSelMakeMess, tRandMakeMess, tFacBodyBtn, tFacArmBtn, tFacLegBtn, tFacCloseBtn;
    public Text tWeaponTitle, tShopWeaponBtn, tOptionTitle, tShopOptionBtn, tSupplyTitle, tShopSupplyBtn, tShopLeftWpBtn, tShopRightWpBtn,
        tShopFuelBtn, tShopDroneBtn, tShopElecBtn, tShopUnlockTitle, tShopNameTitle, tShopCostTitle, tTypeTitle ;
    public Text tBuyBtn1, tBuyBtn2;
    /// <summary>
    /// Shop item descriptions are cached as strings for the shop UI to show when an item is
    /// selected.
    /// </summary>
    [HideInInspector] public string shopInfoRWp, shopInfoLWp, shopInfoDrone, shopInfoElec, shopInfoFuel, shopInfoRepair, shopInfoRefuel;
    public Text tPlusGemTitle, tPlusCoinTitle, tPlusBatteryTitle, tPlusFree1, tPlusFree2, tPlusFree3;
    public Text tPlusViewAds1, tPlusViewAds2, tPlusViewAds3, tBatteryFull, tBatteryOneDay, tBatteryUnlimited;
    public Text tInUse, tPurchComplet, tCashImg1, tCashImg2, tCashImg3, tCashVal1;
    public Text tCoinBuy1, tCoinBuy2, tBuyItem, tLackGem, tLackCoin;
    public Text tYes1, tYes2, tYes3, tNo1, tNo2, tNo3;
    public Text adsMessage;
    public Text tLogCLv, tLogProgress, tLogPlayHours, tLogBattleHours, tLogBattle, tLogSuccess, tLogAlienKill, tLogBossKill, tLogEggKill,
        tLogCore, tLogArm, tLogLeg, tLogRWp, tLogLWp, tLogFuel, tLogDrone, tLogElec;
    public Text tCdSaveTitle, tCdSaveMess1, tCdSaveMess2, tCdLoadTitle, tCdLoadMess1, tCdLoadMess2, tCdYes1, tCdNo1;
    /// <summary>
    /// Cloud progress and completion messages are filled by MainLanguageSetting; until it runs,
    /// they hold no localized value.
    /// </summary>
    [HideInInspector] public string cdSaveingMess, cdLoadingMess, cdSaveCompletMess, cdLoadCompletMess;
    /// <summary>
    /// Visible in the inspector, but they are still overwritten from the XML on every
    /// MainLanguageSetting call.
    /// </summary>
    public string noData, internetErr, loginErr;
    public Text tArenaMess, tArenaWarningMess, tArenaStart, tArenaBegin, tArenaCheck1, tArenaCheck2, tArenaCheckMess;
    public Text tArenaAds, tBrifRewardTitle, tBrifDiffTitle, tBrifRuleTitle, tBrifChllTitle, tBrifEasy, tBrifNormal, tBrifHard, tBrifBattLack, tBrifCharging;
    public Text langMenu, langTitle, closeLangBtn;
    /// <summary>
    /// Filled from infoMessage keys by MainLanguageSetting; each refill replaces any value set in
    /// the inspector.
    /// </summary>
    public string infoMess1, infoMess2, infoMess3, infoMess4, infoMess5, infoMess6, infoMess7, infoMess8, infoMess9, infoMess10;
    public string infoMess11, infoMess12, infoMess13, infoMess14, infoMess15, infoMess16, infoMess17, infoMess18;

    /// <summary>
    /// Battle-screen labels, written only by InBattleLanguageSetting and resized by InBattleUISize.
    /// </summary>
    public Text btnContinue, btnNew, btnLeave, btnYes, btnNo, messTutoSkip, btnRestart, btnRTB, getGlistium, misReward, totResult, settlRate, settlCoin, getGem,
        getCoin, messCoinUp, btnRateUp, holdCoin, holdGem, rewardGem, messRecover, btnRecover;
    public Text adsMessage1;

    /// <summary>
    /// Ending-scroll labels, written only by EndingLanguageSetting, each from the scroll key of the
    /// same number.
    /// </summary>
    public Text scroll1, scroll2, scroll3, scroll4, scroll5, scroll6, scroll7, scroll8, scroll9, scroll10, scroll11, scroll12, scroll13;

    /// <summary>
    /// Challenge-unlock labels on map spots; they all receive the same challUnlock text.
    /// </summary>
    public Text[] spotChallUnlocks;
}
