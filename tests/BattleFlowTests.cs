using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleFlowTests : GameTest
{
    // ------------------------------------------------------------------ helpers

    /// <summary>
    /// Goes to the world map with spots up to `spot` on it (the earlier ones cleared on NORMAL), then through the spot's
    /// briefing into its stage, the first wave under way; difficulty is a briefing button index (0 easy, 1 normal,
    /// 2 hard) or -1 to leave it.
    /// </summary>
    void StartStage(int spot, int difficulty = -1)
    {
        ToMap();
        List<DataInfo.SpotData> spots = RobotMgr.instance.gameData.spotDatas;
        spots[0].clearDifficulty = 2;
        for (int id = 1; id <= spot; id++)
            spots.Add(new DataInfo.SpotData { id = id, clearDifficulty = id < spot ? 2 : 0 });
        Run("call Spot_" + spot.ToString("00") + " BtnSpotPoint.OnClickBtn");
        if (difficulty >= 0) Run("call TitleUIManager BriefingRoomCtrl.OnClickDifficulty " + difficulty);
        StartBattle(spot);
        Run("wait 5");
    }

    static ObjectPool Pool => GameObject.Find("ObjectPool").GetComponent<ObjectPool>();
    static Transform Robot => GameObject.FindGameObjectWithTag("PLAYER").transform;

    static List<AlienCtrl> LiveAliens()
    {
        return UnityEngine.Object.FindObjectsOfType<AlienCtrl>().Where(a => !a.isDie).ToList();
    }

    /// <summary>
    /// Kills every live alien that has started (one frame after it is spawned), as a gun's killing hit does.
    /// </summary>
    static int KillAll(Func<AlienCtrl, bool> which = null)
    {
        List<AlienCtrl> live = LiveAliens().Where(a => which == null || which(a)).ToList();
        EngineHost.Frame();
        foreach (AlienCtrl a in live)
            if (!a.isDie) a.OnDamage(new object[] { a.transform.position, 100000f, Vector3.forward });
        return live.Count;
    }

    static List<ItemGlistium> Items(ItemGlistium.GlistiumType type)
    {
        return UnityEngine.Object.FindObjectsOfType<ItemGlistium>().Where(i => i.type == type).ToList();
    }

    /// <summary>
    /// The magnet's pull, which the stand-in's physics does not move: the items are brought to the robot's body,
    /// where touching it collects them.
    /// </summary>
    static void Collect(IEnumerable<ItemGlistium> items)
    {
        foreach (ItemGlistium item in items.ToList()) item.transform.position = Robot.position + Vector3.up;
        EngineHost.Frame();
    }

    /// <summary>
    /// Kills and collects until the result screen is up.
    /// </summary>
    void FightToResult(int maxSeconds = 60)
    {
        for (int i = 0; i < maxSeconds && BattleUIMgr.instance.state != BattleUIMgr.STATE.RESULT; i++)
        {
            KillAll();
            Run("wait 0.5");
            Collect(UnityEngine.Object.FindObjectsOfType<ItemGlistium>());
            Run("wait 0.5");
        }
        Assert.Equal(BattleUIMgr.STATE.RESULT, BattleUIMgr.instance.state);
    }

    /// <summary>
    /// From "Start" (the loader) on: the splash clip's SceneLoad event, then "Main".
    /// </summary>
    void SplashToMain()
    {
        Assert.Equal("Start", EngineHost.CurrentScene);
        Run("wait 0.1");
        Run("call Splash splashCtrl.SceneLoad");
        Run("wait 3");
        Assert.Equal("Main", EngineHost.CurrentScene);
    }

    int Count(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;

    static string Line(string screen, string name)
    {
        return screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + ":"));
    }

    // ------------------------------------------------------------------ B17 stage result and reward

    [Fact]
    public void StageOneClearedFromTheMapBanksTheCoinsAndUnlocksSpotTwo()
    {
        StartStage(1);
        int coinsBefore = RobotMgr.instance.gameData.coin;
        int reward = GameMgr.instance.stages[1].stageReward;

        FightToResult();
        int glistium = RobotMgr.instance.glistium, gem = RobotMgr.instance.gem;
        Assert.True(glistium > 0);
        int coins = (int)Math.Ceiling(glistium * 0.22f * GameMgr.instance.currentCaculMulti) + reward;
        string screen = Run("show");
        Assert.Contains("MISSION COMPLETE", screen);
        Assert.Equal("Text_GlistiumVal: " + glistium, Line(screen, "Text_GlistiumVal"));
        Assert.Equal("Text_RewardVal: " + reward, Line(screen, "Text_RewardVal"));
        Assert.Equal("Text_plusCoinVal:  + " + coins, Line(screen, "Text_plusCoinVal"));
        Assert.Equal(1, RobotMgr.instance.gameData.battleSuccess);
        Assert.Equal(coinsBefore, RobotMgr.instance.gameData.coin);

        Run("key C");
        SplashToMain();
        Assert.Equal(coinsBefore + coins, RobotMgr.instance.gameData.coin);
        Assert.Equal(gem, RobotMgr.instance.gameData.gem);
        Assert.Equal(0, RobotMgr.instance.glistium);
        Assert.True(RobotMgr.instance.gameData.spotDatas.Single(s => s.id == 1).clearNormal);
        Assert.Contains(RobotMgr.instance.gameData.spotDatas, s => s.id == 2);
        Assert.Equal(1, Count("leaderboard"));
        Assert.DoesNotContain("Exception", Log);
    }

    // issue 13 #7
    [Fact]
    public void RatioUpAdOnAnArenaResultKeepsThePrizeGems()
    {
        ToMap();
        Run("call TitleUIManager ArenaMgr.OnClick 0");
        Run("wait 8");
        Assert.Equal("StageFix_ArenaC", EngineHost.CurrentScene);
        StageMgr stage = UnityEngine.Object.FindObjectOfType<StageMgr>();
        stage.prizeGem = 5;
        RobotMgr.instance.gem = 2;
        int gemsBefore = RobotMgr.instance.gameData.gem;

        Robot.GetComponent<PlayerDmgCtrl>().OnDamage(100000f);
        WaitFor(() => BattleUIMgr.instance.state == BattleUIMgr.STATE.RESULT, 15);
        Assert.Contains("ARENA END", Run("show"));
        Assert.Equal(7, stage.acquireGem);

        Run("call UICanvas BattleUIMgr.CalculationRatioUp");
        Run("wait 1");
        string screen = Run("show");
        Assert.Equal("Text_caculRatio: 0.41", Line(screen, "Text_caculRatio"));
        Assert.Equal("Text_plusGemVal:  + 7", Line(screen, "Text_plusGemVal"));
        Run("key C");
        Assert.Equal(gemsBefore + 7, RobotMgr.instance.gameData.gem);
    }

    // ------------------------------------------------------------------ B15 waves

    [Fact]
    public void WavesSpawnFromTheStageXmlAndTheNextComesWhenAllDie()
    {
        StartStage(1);
        WaveMaker waves = Waves;
        Vector3[] points = GameObject.Find("SpawnPoints").GetComponentsInChildren<Transform>().Select(t => t.position).ToArray();
        string screen = Run("show");
        Assert.Equal("Text_CurrentWave: 1", Line(screen, "Text_CurrentWave"));
        Assert.Equal("Text_TotalWave: 2", Line(screen, "Text_TotalWave"));
        Assert.Equal(3, waves.enemiesRemainingAlive);
        Assert.Equal(3, Pool.spiderPool.Count);
        Assert.Empty(Pool.houndPool);

        KillAll();
        Assert.Equal(2, waves.currentWaveNumber);
        Assert.Equal("Text_CurrentWave: 2", Line(Run("show"), "Text_CurrentWave"));
        Assert.True(BattleUIMgr.instance.nextWave.enabled);
        Assert.Equal(4, waves.enemiesRemainingAlive);

        Run("wait 1.2");
        Assert.False(BattleUIMgr.instance.nextWave.enabled);
        List<AlienCtrl> spawned = LiveAliens();
        Assert.Single(spawned);
        Vector3 at = spawned[0].transform.position;
        Assert.Contains(Enumerable.Range(1, 4).OrderBy(i => (points[i] - at).sqrMagnitude).First(), new[] { 3, 4 });
        Run("wait 3");
        Assert.Equal(2, LiveAliens().Count(a => a is AlienSpider));
        Assert.Equal(2, LiveAliens().Count(a => a is AlienHound));

        KillAll();
        Assert.Equal(0, waves.enemiesRemainingAlive);
        Assert.Equal(0.3f, Time.timeScale, 3);
        Run("wait 8");
        Assert.Equal(BattleUIMgr.STATE.RESULT, BattleUIMgr.instance.state);
        Assert.DoesNotContain("Exception", Log);
    }

    // issue 13 #3
    [Fact]
    public void ASkippedLastWaveClearsTheStageWithoutShowingAWavePastTheLast()
    {
        StartStage(1);
        Waves.waves[1].skip = true;
        KillAll();
        string screen = Run("show");
        Assert.Equal("Text_CurrentWave: 1", Line(screen, "Text_CurrentWave"));
        Assert.Equal("Text_TotalWave: 2", Line(screen, "Text_TotalWave"));
        Run("wait 8");
        Assert.Empty(LiveAliens());
        Assert.Contains("MISSION COMPLETE", Run("show"));
    }

    // issue 13 #2
    [Fact]
    public void TheLastBossDyingLastClearsTheStageOnce()
    {
        StartStage(5);
        WaitFor(() => LiveAliens().Count == 4, 12);
        AlienCtrl last = LiveAliens()[3];
        KillAll(a => a != last);
        last.type = AlienCtrl.AlienType.BOSS;
        KillAll();
        Assert.Equal(0, Waves.enemiesRemainingAlive);
        Run("wait 8");
        Assert.Contains("MISSION COMPLETE", Run("show"));
        Assert.Equal(1, RobotMgr.instance.gameData.battleSuccess);
        Assert.Equal(1, Count("leaderboard"));
    }

    // ------------------------------------------------------------------ B13 glistium and gems (issue 13 #6)

    [Fact]
    public void DropsAreCollectedAndAPickedUpGemLosesNoLaterDrop()
    {
        StartStage(1);
        ObjectPool pool = Pool;
        int perSpider = (int)(pool.spiderPrefab.GetComponent<AlienCtrl>().maxGlistium * GameMgr.instance.currentGlistMulti);
        int perHound = (int)(pool.houndPrefab.GetComponent<AlienCtrl>().maxGlistium * GameMgr.instance.currentGlistMulti);
        int gemCarriers = LiveAliens().Count(a => a.haveGem);
        Assert.True(gemCarriers > 0);

        KillAll();
        Assert.Equal(3 * perSpider, Items(ItemGlistium.GlistiumType.GLISTIUM).Count);
        Assert.Equal(gemCarriers, Items(ItemGlistium.GlistiumType.GEM).Count);

        Collect(Items(ItemGlistium.GlistiumType.GEM));
        Assert.Equal(gemCarriers, RobotMgr.instance.gem);
        Assert.Equal("Text_Gem: " + gemCarriers, Line(Run("show"), "Text_Gem"));
        Assert.Empty(Items(ItemGlistium.GlistiumType.GEM));
        Collect(Items(ItemGlistium.GlistiumType.GLISTIUM).Take(2));
        Assert.Equal(2, RobotMgr.instance.glistium);

        Run("wait 5");
        int gemsNow = LiveAliens().Count(a => a.haveGem);
        KillAll();
        Assert.Equal(3 * perSpider - 2 + 2 * perSpider + 2 * perHound, Items(ItemGlistium.GlistiumType.GLISTIUM).Count);
        Assert.Equal(Items(ItemGlistium.GlistiumType.GLISTIUM).Count, pool.itemGristiumPool.Count);
        Assert.Equal(gemsNow, Items(ItemGlistium.GlistiumType.GEM).Count);

        Collect(UnityEngine.Object.FindObjectsOfType<ItemGlistium>());
        Assert.Equal(5 * perSpider + 2 * perHound, RobotMgr.instance.glistium);
        Assert.Equal("Text_Glistium: " + RobotMgr.instance.glistium, Line(Run("show"), "Text_Glistium"));
        Assert.Equal(pool.itemGristiumPool.Count, pool.usableGristium);
        Assert.Equal(Math.Max(gemCarriers, gemsNow), pool.itemGemPool.Count);
        Assert.Equal(pool.itemGemPool.Count, pool.usableGem);
    }

    // ------------------------------------------------------------------ B14 in-battle shop

    [Fact]
    public void TheShopSpendsGlistiumOnWeaponUpgradesUpToTheCapAndOnRefills()
    {
        StartStage(1);
        PlayerWPCtrl wp = Robot.GetComponent<PlayerWPCtrl>();
        WPTypeGun gun = wp.currentRWeapon;
        WPTypeThrower thrower = wp.currentLWeapon;
        Player player = Robot.GetComponent<Player>();
        float power = gun.power, rpm = gun.rpm, range = gun.shootingRange;
        RobotMgr.instance.glistium = 520;

        Run("call UICanvas BattleUIMgr.OnClickWPUpgrade True");
        Run("call WPUpgradeUI WPUpgradeUI.Initialize");
        Run("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        WPUpgradeUI ui = WPUpgradeUI.instance;
        string screen = Run("show");
        Assert.Equal("Text_UpCost: 100", Line(screen, "Text_UpCost"));
        Assert.Equal("Text_CurrentLv: 1", Line(screen, "Text_CurrentLv"));
        Assert.True(ui.btnUpgrade.enabled);

        Run("call WPUpgradeUI WPUpgradeUI.OnClickUpGradeBtn");
        Assert.Equal(420, RobotMgr.instance.glistium);
        Assert.Equal(power + 1f, gun.power, 3);
        Assert.Equal(60f / (rpm + 80f), gun.secondsBetweenShots, 4);
        Assert.Equal((range + 5f + player.armRange) * 0.2f, gun.totalRange, 3);
        screen = Run("show");
        Assert.Equal("Text_UpCost: 150", Line(screen, "Text_UpCost"));
        Assert.Equal("Text_CurrentLv: 2", Line(screen, "Text_CurrentLv"));

        Run("call WPUpgradeUI WPUpgradeUI.OnClickUpGradeBtn");
        Run("call WPUpgradeUI WPUpgradeUI.OnClickUpGradeBtn");
        Assert.Equal(70, RobotMgr.instance.glistium);
        Assert.Equal(4, RobotMgr.instance.GetComponent<InBattleUpgradeMgr>().rWPLevel);
        Assert.False(ui.btnUpgrade.gameObject.activeSelf);

        float lPower = thrower.power, lRpm = thrower.rpm;
        Run("call WPUpgradeUI WPUpgradeUI.OnClickLeftHandBtn");
        Assert.Equal("Text_UpCost: 70", Line(Run("show"), "Text_UpCost"));
        Assert.True(ui.btnUpgrade.enabled);
        Run("call WPUpgradeUI WPUpgradeUI.OnClickUpGradeBtn");
        Assert.Equal(0, RobotMgr.instance.glistium);
        Assert.Equal(lPower + 1.2f, thrower.power, 3);
        Assert.Equal(60f / lRpm, thrower.secondsBetweenShots, 4);
        Assert.Equal("Text_UpCost: 110", Line(Run("show"), "Text_UpCost"));
        Assert.False(ui.btnUpgrade.enabled);

        PlayerDmgCtrl dmg = Robot.GetComponent<PlayerDmgCtrl>();
        dmg.currentHp = dmg.maxHp - 40;
        RobotMgr.instance.glistium = 49;
        Run("call WPUpgradeUI WPUpgradeUI.OnClickItemBtn");
        Button hpBuy = GameObject.Find("Item_Hp").transform.Find("btn_Buy").GetComponent<Button>();
        Assert.False(hpBuy.enabled);
        RobotMgr.instance.glistium = 60;
        Run("call WPUpgradeUI WPUpgradeUI.OnClickItemBtn");
        Assert.True(hpBuy.enabled);
        Run("call Item_Hp ItemPannelCtrl.OnClickItemBuyBtn");
        Assert.Equal(dmg.maxHp, dmg.currentHp);
        Assert.Equal(10, RobotMgr.instance.glistium);
        Assert.False(hpBuy.enabled);

        Run("call UICanvas BattleUIMgr.OnClickWPUpgrade False");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Exception", Log);
    }

    // ------------------------------------------------------------------ B16 protect targets (issue 13 #8)

    [Fact]
    public void OnHardTheTargetsHaveMoreHpAndLosingEveryTargetStartsTheEmergency()
    {
        StartStage(4, 2);
        Assert.Equal(GameMgr.Difficulty.HARD, GameMgr.instance.difficulty);
        AlienTarget generator = GameObject.Find("Target_Generator").GetComponent<AlienTarget>();
        AlienTarget tank = GameObject.Find("Target_Tank").GetComponent<AlienTarget>();
        AlienTarget turret = GameObject.Find("Turret_1").GetComponent<AlienTarget>();
        Assert.Equal(4, UnityEngine.Object.FindObjectOfType<StageMgr>().alienTargets.Length);
        Assert.Equal(130f, generator.maxHp, 3);
        Assert.Equal(130f, generator.hp, 3);

        Run("call Target_Generator AlienTarget.OnDamage 100");
        Assert.Equal(30f, generator.hp, 3);
        Assert.Equal(30f / 130f, generator.hpgage.fillAmount, 3);
        Run("call Target_Generator AlienTarget.OnDamage 100");
        Run("call Target_Generator AlienTarget.OnDamage 1");
        Assert.True(generator.isDestroy);
        Assert.True(generator.breakModel.activeSelf);
        Run("call Target_Tank AlienTarget.OnDamage 1000");
        Run("call Target_Tank AlienTarget.OnDamage 1");
        Assert.True(tank.isDestroy);
        Assert.False(Player.isEmergency);

        Run("call Turret_1 AlienTarget.OnDamage 40");
        Assert.True(GameObject.Find("Turret_1").GetComponent<ItemTurret>().hpGage.gameObject.activeSelf);
        Run("call Turret_1 AlienTarget.OnDamage 1000");
        Run("call Turret_1 AlienTarget.OnDamage 1");
        Assert.True(turret.isDestroy);
        Assert.True(Player.isEmergency);
        Run("wait 0.1");
        Assert.True(BattleUIMgr.instance.protectFailTxt.activeSelf);
        Assert.True(Robot.GetComponent<PlayerDmgCtrl>().escapeArrow.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    // ------------------------------------------------------------------ B18 pause, quit, restart, skip, back key

    [Fact]
    public void PauseAndResumeByButtonAndByTheBackKey()
    {
        StartStage(1);
        Run("call UICanvas BattleUIMgr.OnClickPause");
        Assert.Equal(BattleUIMgr.STATE.PAUSE, BattleUIMgr.instance.state);
        Run("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        float waveTime = Time.time;
        Run("wait 2");
        Assert.Equal(waveTime, Time.time);
        Run("call UICanvas BattleUIMgr.OnClickCancleBtn");
        Assert.Equal(BattleUIMgr.STATE.BATTLE, BattleUIMgr.instance.state);
        Assert.Equal(1f, Time.timeScale);

        Run("key C");
        Assert.Equal(BattleUIMgr.STATE.PAUSE, BattleUIMgr.instance.state);
        Run("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Run("key C");
        Assert.Equal(BattleUIMgr.STATE.BATTLE, BattleUIMgr.instance.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("StageFix_01", EngineHost.CurrentScene);
    }

    [Fact]
    public void RestartCostsABatteryOrIsRefusedWithoutOneAndQuitLeavesForTheMap()
    {
        StartStage(1);
        int battery = RobotMgr.instance.gameData.battery;
        Assert.True(battery > 0);
        KillAll();
        Run("call UICanvas BattleUIMgr.OnClickPause");
        Run("wait 0.5");
        Run("call UICanvas BattleUIMgr.OnClickRestart 1");
        Assert.Equal(battery - 1, RobotMgr.instance.gameData.battery);
        Assert.Equal(1f, Time.timeScale);
        Run("wait 3");
        Assert.Equal("StageFix_01", EngineHost.CurrentScene);
        Assert.Equal(1, Waves.currentWaveNumber);

        RobotMgr.instance.gameData.battery = 0;
        Run("call UICanvas BattleUIMgr.OnClickRestart 1");
        Assert.True(BattleUIMgr.instance.batteryLackMassage.activeSelf);
        Run("wait 1");
        Assert.Equal(1, Waves.currentWaveNumber);

        Run("call UICanvas BattleUIMgr.OnClickRestart 0");
        Assert.Equal(0, RobotMgr.instance.gameData.battery);
        Run("wait 1");
        Assert.Equal("StageFix_01", EngineHost.CurrentScene);

        Run("call UICanvas BattleUIMgr.OnClickPause");
        Run("wait 0.5");
        Run("call UICanvas BattleUIMgr.OnClickQuit");
        Assert.Equal(1f, Time.timeScale);
        SplashToMain();
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void SkippingTheTutorialMarksSpotZeroClearedAndLeavesForTheMap()
    {
        Battle(0);
        Run("wait 5");
        Assert.True(BattleUIMgr.instance.skipBtn.activeSelf);
        Assert.False(BattleUIMgr.instance.phauseBtn.activeSelf);

        Run("call UICanvas BattleUIMgr.OnClickSkip");
        Run("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Run("call UICanvas BattleUIMgr.OnClickTutoSkip");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RobotMgr.instance.gameData.spotDatas.Single(s => s.id == 0).challengeOne);
        Assert.Equal(1, GameMgr.instance.lastSpotId);
        SplashToMain();
        Assert.Contains(RobotMgr.instance.gameData.spotDatas, s => s.id == 1);
        Assert.DoesNotContain("Exception", Log);
    }
}
