/*
 * Plays the game end to end through the host's text commands: Run sends presses, waits, stick and
 * key input, and its "show" reply is a screen dump that Line and Buttons read as "name: value"
 * lines with the buttons on the last line. StartStage goes from the map through a spot's briefing
 * into its stage, KillAll gives each started live alien a killing OnDamage, and Gather walks the
 * robot until its magnet takes a drop. The tests cover rewards and banking, waves, drops, HUD
 * buttons, the shop, protect targets, pause, restart, quit and tutorial skip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleFlowTests : GameTest
{
    // ------------------------------------------------------------------ helpers

    /// <summary>
    /// From the world map (spots up to `spot` open, the earlier ones cleared on NORMAL) through the spot's briefing into
    /// its stage, the first wave under way; difficulty is the briefing's button (Btn_DiffEasy, Btn_DiffNormal,
    /// Btn_DiffHard) or null to leave it.
    /// </summary>
    void StartStage(int spot, string difficulty = null)
    {
        ToMap(spot);
        // Spot names have two digits: spot 1 is pressed as "Spot_01".
        Run("press Spot_" + spot.ToString("00"));
        if (difficulty != null) Run("press " + difficulty);
        StartBattle(spot);
        Run("wait 5");
    }

    /// <summary>
    /// Both look their object up on every access, so after a scene load they reach the new scene's
    /// pool and robot.
    /// </summary>
    static ObjectPool Pool => GameObject.Find("ObjectPool").GetComponent<ObjectPool>();
    static Transform Robot => GameObject.FindGameObjectWithTag("PLAYER").transform;

    static List<AlienCtrl> LiveAliens()
    {
        // FindObjectsOfType returns only active objects, so aliens switched off in a pool are not
        // listed; dead ones still active are dropped by the isDie filter.
        return UnityEngine.Object.FindObjectsOfType<AlienCtrl>().Where(a => !a.isDie).ToList();
    }

    /// <summary>
    /// Kills every live alien that has started (one frame after it is spawned), as a gun's killing hit does.
    /// </summary>
    static int KillAll(Func<AlienCtrl, bool> which = null)
    {
        // The list is taken before the frame, so aliens spawned during that frame are left for a
        // later call.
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
    /// Dropping the height makes the reach test and the walking direction work on the ground plane
    /// only.
    /// </summary>
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

    /// <summary>
    /// Walks the robot with the left stick until the drop is within its magnet's reach but not touching it, lets go,
    /// and waits, standing still, until the magnet has brought it in.
    /// </summary>
    void Gather(ItemGlistium item)
    {
        float reach = Robot.GetComponent<Player>().magnetPower;   // a squared distance
        // Both sides are squared, so 0.6 of reach puts the drop within about 0.77 of the magnet's
        // radius; the walk also stops once the drop is gone or after 600 stick steps.
        for (int i = 0; i < 600 && item.gameObject.activeSelf && Flat(item.transform.position - Robot.position).sqrMagnitude > reach * 0.6f; i++)
        {
            Vector3 d = Flat(item.transform.position - Robot.position).normalized;
            // Invariant culture keeps the decimal point a dot on any locale, so a direction of
            // (0.6, 0.8) is sent as "stick left 0.600 0.800".
            Run(string.Format(CultureInfo.InvariantCulture, "stick left {0:0.000} {1:0.000}", d.x, d.z));
        }
        Run("stick left 0 0");
        WaitFor(() => !item.gameObject.activeSelf, 10, "the magnet brings the drop in");
    }

    void GatherAll(ItemGlistium.GlistiumType type)
    {
        // Items is searched again after each gather because a collected drop goes inactive and
        // leaves the search; the loop ends when no drop of the type is active.
        for (ItemGlistium item = Items(type).FirstOrDefault(); item != null; item = Items(type).FirstOrDefault()) Gather(item);
    }

    /// <summary>
    /// Waits until every alien of the wave has come out, then kills them all.
    /// </summary>
    void KillWave(WaveMaker.Wave wave)
    {
        // Killing before the wave is fully out would leave its later spawns alive.
        WaitFor(() => wave.enemies.All(e => e.remainingToSpawn == 0), 30, "the wave is out");
        KillAll();
    }

    /// <summary>
    /// Kills the waves until the result screen is up.
    /// </summary>
    void FightToResult(int maxSeconds = 60)
    {
        // One kill pass per one-second wait, so maxSeconds bounds the rounds; the assert fails the
        // test if the result screen never came.
        for (int i = 0; i < maxSeconds && BattleUIMgr.instance.state != BattleUIMgr.STATE.RESULT; i++)
        {
            KillAll();
            Run("wait 1");
        }
        Assert.Equal(BattleUIMgr.STATE.RESULT, BattleUIMgr.instance.state);
    }

    /// <summary>
    /// Back in "Start" (the loader): its splash clip loads "Main".
    /// </summary>
    void SplashToMain()
    {
        Assert.Equal("Start", EngineHost.CurrentScene);
        WaitFor(() => EngineHost.CurrentScene == "Main", 5, "the splash loads Main");
    }

    /// <summary>
    /// Regex.Escape makes the text match literally; matches are counted without overlap.
    /// </summary>
    int Count(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;

    static string Line(string screen, string name)
    {
        // The colon after the name keeps "Text_Gem" from matching a "Text_GemX" line; with no
        // match null comes back and the Assert.Equal using it fails.
        return screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + ":"));
    }

    static string Buttons(string screen) => screen.Split('\n').Last();

    /// <summary>
    /// A press that the host refuses: nothing runs.
    /// </summary>
    static void Refused(string button)
    {
        // Commands.Execute returns the host's reply, which must start with "refused:".
        Assert.StartsWith("refused:", Commands.Execute("press " + button));
    }

    // ------------------------------------------------------------------ stage result and reward

    [Fact]
    public void StageOneClearedFromTheMapBanksTheCoinsAndGemsOnReturn()
    {
        StartStage(1);
        int coinsBefore = Data.coin, gemsBefore = Data.gem;
        int reward = GameMgr.instance.stages[1].stageReward;
        string screen = Run("show");
        // Before any kill neither the return button nor the coin line is on screen; they appear
        // only with the result panel.
        Assert.DoesNotContain("Btn_RTB", Buttons(screen));
        Assert.DoesNotContain("Text_plusCoinVal", screen);
        KillAll();
        // Gathering both kinds gives the result nonzero glistium and gems, which the assert after
        // FightToResult needs.
        GatherAll(ItemGlistium.GlistiumType.GEM);
        GatherAll(ItemGlistium.GlistiumType.GLISTIUM);

        FightToResult();
        int glistium = RobotMgr.instance.glistium, gem = RobotMgr.instance.gem;
        Assert.True(glistium > 0 && gem > 0);
        // Worked: 30 glistium at a multiplier of 1 gives 30 × 0.22 = 6.6, rounded up to 7, and the
        // stage reward is added on top.
        int coins = (int)Math.Ceiling(glistium * 0.22f * GameMgr.instance.currentCaculMulti) + reward;
        screen = Run("show");
        Assert.Contains("MISSION COMPLETE", screen);
        Assert.Equal("Text_GlistiumVal: " + glistium, Line(screen, "Text_GlistiumVal"));
        Assert.Equal("Text_RewardVal: " + reward, Line(screen, "Text_RewardVal"));
        // The coin and gem labels read " + N" after the colon, hence the two spaces.
        Assert.Equal("Text_plusCoinVal:  + " + coins, Line(screen, "Text_plusCoinVal"));
        Assert.Equal("Text_plusGemVal:  + " + gem, Line(screen, "Text_plusGemVal"));
        Assert.Contains("Btn_RatioUp", Buttons(screen));
        Assert.DoesNotContain("Btn_Recovery", Buttons(screen));
        Assert.Equal(1, Data.battleSuccess);
        // The result screen shows the coins, but Data.coin stays unchanged until the return to
        // base.
        Assert.Equal(coinsBefore, Data.coin);

        Run("press Btn_RTB");
        SplashToMain();
        Assert.Equal(0, RobotMgr.instance.glistium);
        Assert.True(Data.spotDatas.Single(s => s.id == 1).clearNormal);
        Assert.Equal(1, Count("leaderboard"));
        Run("wait 3");
        screen = Run("show");
        Assert.Equal("Map_Coin: " + (coinsBefore + coins), Line(screen, "Map_Coin"));
        Assert.Equal("Map_Gem: " + (gemsBefore + gem), Line(screen, "Map_Gem"));
        Assert.Contains(Data.spotDatas, s => s.id == 2);

        Restart();
        // After the restart and title wait, the same map totals show the banked coins and gems
        // were saved.
        Run("wait 11.5");
        Run("press Btn_Start");
        Run("wait 3");
        screen = Run("show");
        Assert.Equal("Map_Coin: " + (coinsBefore + coins), Line(screen, "Map_Coin"));
        Assert.Equal("Map_Gem: " + (gemsBefore + gem), Line(screen, "Map_Gem"));
        Assert.DoesNotContain("Exception", Log);
    }

    /// <summary>
    /// Enters the arena from the map, with the rank that opens its start: arena, start, from wave 1.
    /// </summary>
    void ToArena()
    {
        ToMap(3);
        Run("press Btn_Arena");
        Run("press Btn_ArenaStart");
        Run("press Btn_ArenaWave1");
        Run("wait 8");
        Assert.Equal("StageFix_ArenaC", EngineHost.CurrentScene);
    }

    [Fact]
    public void RatioUpAdOnAnArenaResultKeepsThePrizeGems()
    {
        ToArena();
        StageMgr stage = UnityEngine.Object.FindObjectOfType<StageMgr>();
        // With waves 1 to 9 skipped, killing wave 0 alone carries the count to 11, one past the
        // tenth wave, and prizeGem then reads 5.
        for (int i = 1; i < 10; i++) Waves.waves[i].skip = true;
        KillWave(Waves.waves[0]);
        Assert.Equal(11, Waves.currentWaveNumber);
        Assert.Equal(5, stage.prizeGem);
        int gemsBefore = Data.gem;

        Robot.GetComponent<PlayerDmgCtrl>().OnDamage(100000f);
        WaitFor(() => BattleUIMgr.instance.state == BattleUIMgr.STATE.RESULT, 15);
        Assert.Contains("ARENA END", Run("show"));
        int gem = RobotMgr.instance.gem;
        // acquireGem is the gems picked up plus the 5 prize gems.
        Assert.Equal(gem + 5, stage.acquireGem);

        Run("press Btn_RatioUp");
        Run("wait 1");
        string screen = Run("show");
        // The ad raises the shown ratio to 0.41 but leaves the gem total at collected plus 5, and
        // the return banks exactly that.
        Assert.Equal("Text_caculRatio: 0.41", Line(screen, "Text_caculRatio"));
        Assert.Equal("Text_plusGemVal:  + " + (gem + 5), Line(screen, "Text_plusGemVal"));
        Run("press Btn_RTB");
        Assert.Equal(gemsBefore + gem + 5, Data.gem);
    }

    // ------------------------------------------------------------------ waves

    [Fact]
    public void WavesSpawnFromTheStageXmlAndTheNextComesWhenAllDie()
    {
        StartStage(1);
        WaveMaker waves = Waves;
        // GetComponentsInChildren lists the parent's own Transform first, so index 0 is
        // SpawnPoints itself and indices 1 to 4 are points below it.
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
        // enemiesRemainingAlive already counts the whole second wave, four aliens, before any is
        // out.
        Assert.Equal(4, waves.enemiesRemainingAlive);

        Run("wait 1.2");
        Assert.False(BattleUIMgr.instance.nextWave.enabled);
        List<AlienCtrl> spawned = LiveAliens();
        Assert.Single(spawned);
        Vector3 at = spawned[0].transform.position;
        // The first alien of wave 2 must stand nearest point 3 or 4, by squared distance among
        // points 1 to 4.
        Assert.Contains(Enumerable.Range(1, 4).OrderBy(i => (points[i] - at).sqrMagnitude).First(), new[] { 3, 4 });
        Run("wait 3");
        Assert.Equal(2, LiveAliens().Count(a => a is AlienSpider));
        Assert.Equal(2, LiveAliens().Count(a => a is AlienHound));

        KillAll();
        Assert.Equal(0, waves.enemiesRemainingAlive);
        // The last kill slows the game to 0.3 of normal speed; the result screen follows within 8
        // seconds.
        Assert.Equal(0.3f, Time.timeScale, 3);
        Run("wait 8");
        Assert.Equal(BattleUIMgr.STATE.RESULT, BattleUIMgr.instance.state);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ASkippedLastWaveClearsTheStageWithoutShowingAWavePastTheLast()
    {
        StartStage(1);
        Waves.waves[1].skip = true;
        KillAll();
        string screen = Run("show");
        // With wave 2 skipped the counter stays at 1 of 2 rather than moving to a wave that never
        // runs.
        Assert.Equal("Text_CurrentWave: 1", Line(screen, "Text_CurrentWave"));
        Assert.Equal("Text_TotalWave: 2", Line(screen, "Text_TotalWave"));
        Run("wait 8");
        Assert.Empty(LiveAliens());
        Assert.Contains("MISSION COMPLETE", Run("show"));
    }

    [Fact]
    public void TheBossOfTheLastWaveDyingLastClearsTheStageOnce()
    {
        StartStage(5);
        Waves.waves[1].skip = true;
        Waves.waves[2].skip = true;
        KillWave(Waves.waves[0]);
        // Skipping waves 2 and 3 makes the first kill move the counter straight to 4, the last
        // wave, at index 3.
        Assert.Equal(4, Waves.currentWaveNumber);
        WaveMaker.Wave last = Waves.waves[3];
        // Kills all but the boss once a second until the last wave has spawned everything, for at
        // most 30 rounds.
        for (int i = 0; i < 30 && last.enemies.Any(e => e.remainingToSpawn > 0); i++)
        {
            KillAll(a => a.type != AlienCtrl.AlienType.BOSS);
            Run("wait 1");
        }
        AlienCtrl boss = LiveAliens().Single(a => a.type == AlienCtrl.AlienType.BOSS);
        Assert.True(boss is AlienApe);
        KillAll(a => a != boss);
        Assert.Equal(1, Waves.enemiesRemainingAlive);
        // With only the boss alive the battle goes on; its death then clears the stage, counted
        // once in battleSuccess and in the leaderboard log.
        Assert.Equal(BattleUIMgr.STATE.BATTLE, BattleUIMgr.instance.state);
        KillAll();
        Assert.Equal(0, Waves.enemiesRemainingAlive);
        Run("wait 8");
        Assert.Contains("MISSION COMPLETE", Run("show"));
        Assert.Equal(1, Data.battleSuccess);
        Assert.Equal(1, Count("leaderboard"));
    }

    // ------------------------------------------------------------------ glistium and gems

    [Fact]
    public void TheMagnetBringsInTheDropsAndAPickedUpGemLosesNoLaterDrop()
    {
        StartStage(1);
        PlayerDmgCtrl dmg = Robot.GetComponent<PlayerDmgCtrl>();
        dmg.maxHp = dmg.currentHp = 100000f;   // the next waves' blows don't end the walks
        ObjectPool pool = Pool;
        // Drops per alien are truncated: a maxGlistium of 5 at a multiplier of 1.5 gives 7.5, so 7
        // drops, each later worth one glistium.
        int perSpider = (int)(pool.spiderPrefab.GetComponent<AlienCtrl>().maxGlistium * GameMgr.instance.currentGlistMulti);
        int perHound = (int)(pool.houndPrefab.GetComponent<AlienCtrl>().maxGlistium * GameMgr.instance.currentGlistMulti);
        int gemCarriers = LiveAliens().Count(a => a.haveGem);
        Assert.True(gemCarriers > 0);

        KillAll();
        Assert.Equal(3 * perSpider, Items(ItemGlistium.GlistiumType.GLISTIUM).Count);
        Assert.Equal(gemCarriers, Items(ItemGlistium.GlistiumType.GEM).Count);

        GatherAll(ItemGlistium.GlistiumType.GEM);
        Assert.Equal(gemCarriers, RobotMgr.instance.gem);
        Assert.Equal("Text_Gem: " + gemCarriers, Line(Run("show"), "Text_Gem"));
        GatherAll(ItemGlistium.GlistiumType.GLISTIUM);
        Assert.Equal(3 * perSpider, RobotMgr.instance.glistium);

        Run("wait 5");
        // Counted before the second kill, so gems picked up earlier must not stop this wave's
        // carriers from dropping theirs.
        int gemsNow = LiveAliens().Count(a => a.haveGem);
        KillAll();
        Assert.Equal(2 * perSpider + 2 * perHound, Items(ItemGlistium.GlistiumType.GLISTIUM).Count);
        Assert.Equal(gemsNow, Items(ItemGlistium.GlistiumType.GEM).Count);

        GatherAll(ItemGlistium.GlistiumType.GEM);
        GatherAll(ItemGlistium.GlistiumType.GLISTIUM);
        // Five spiders over both waves plus two hounds, all gathered.
        Assert.Equal(5 * perSpider + 2 * perHound, RobotMgr.instance.glistium);
        Assert.Equal("Text_Glistium: " + RobotMgr.instance.glistium, Line(Run("show"), "Text_Glistium"));
        // Once everything is collected, every pooled glistium and gem item is usable again.
        Assert.Equal(pool.itemGristiumPool.Count, pool.usableGristium);
        Assert.Equal(pool.itemGemPool.Count, pool.usableGem);
    }

    // ------------------------------------------------------------------ the HUD's buttons

    [Fact]
    public void TheHudButtonsRunTheRobotsActionsAndAKitOnlyOnceHurt()
    {
        StartStage(1);
        PlayerWPCtrl wp = Robot.GetComponent<PlayerWPCtrl>();
        Run("press Btn_ChangeWP");
        Assert.Equal(1f, wp.fireId);
        Run("press Btn_Dash");
        int pips = Robot.GetComponent<PlayerMovCtrl>().maxDashCount;
        // A dash empties the last pip, index maxDashCount − 1, whose fill image turns off.
        Assert.False(BattleUIMgr.instance.DashCount[pips - 1].transform.Find("Fill").GetComponent<Image>().enabled);
        Run("press Btn_Electric");
        Assert.True(BattleUIMgr.instance.elecCount.fillAmount > 0f);
        AutoBtn auto = Get<AutoBtn>("Btn_Auto");
        Run("press Btn_Auto");
        Assert.NotNull(auto.onBtnImg);
        Assert.Same(auto.onBtnImg, auto.GetComponent<Image>().sprite);

        PlayerDmgCtrl dmg = Robot.GetComponent<PlayerDmgCtrl>();
        Refused("Btn_Repair");
        KillAll();
        dmg.OnDamage(30f);
        float hurt = dmg.currentHp;
        Run("wait 2");
        Run("press Btn_Repair");
        Assert.Equal(0, Data.getRepairCount);
        Run("wait 3");
        // Three seconds after the press the robot has gained exactly repairAbility; the refusal
        // after it shows the kit works once.
        Assert.Equal(hurt + RobotMgr.instance.supplyRepair.repairAbility, dmg.currentHp, 3);
        Refused("Btn_Repair");
        Assert.DoesNotContain("Exception", Log);
    }

    // ------------------------------------------------------------------ in-battle shop

    [Fact]
    public void TheShopSpendsGlistiumOnWeaponUpgradesUpToTheCapAndOnRefills()
    {
        StartStage(1);
        PlayerWPCtrl wp = Robot.GetComponent<PlayerWPCtrl>();
        WPTypeGun gun = wp.currentRWeapon;
        WPTypeThrower thrower = wp.currentLWeapon;
        Player player = Robot.GetComponent<Player>();
        float power = gun.power, rpm = gun.rpm, range = gun.shootingRange;
        // 520 glistium buys three gun levels at 100, 150 and 200, leaving 70.
        RobotMgr.instance.glistium = 520;
        Refused("btn_Upgrade");

        Run("press Btn_WPUpgrade");
        Run("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        // The item tab's panels check the robot's gas and health as the tab first opens, before they have started.
        Run("press btn_Item");
        // With ample glistium the health refill is refused while the robot is unhurt.
        Refused("Item_Hp/btn_Buy");
        Run("press btn_Weapon");
        string screen = Run("show");
        Assert.Equal("Text_UpCost: 100", Line(screen, "Text_UpCost"));
        Assert.Equal("Text_CurrentLv: 1", Line(screen, "Text_CurrentLv"));

        Run("press btn_Upgrade");
        Assert.Equal(420, RobotMgr.instance.glistium);
        Assert.Equal(power + 1f, gun.power, 3);
        // Worked: a gun at 600 rpm fires every 60 / 680 ≈ 0.088 s after its first level, and its
        // total range is a fifth of range + 5 + armRange.
        Assert.Equal(60f / (rpm + 80f), gun.secondsBetweenShots, 4);
        Assert.Equal((range + 5f + player.armRange) * 0.2f, gun.totalRange, 3);
        screen = Run("show");
        Assert.Equal("Text_UpCost: 150", Line(screen, "Text_UpCost"));
        Assert.Equal("Text_CurrentLv: 2", Line(screen, "Text_CurrentLv"));

        Run("press btn_Upgrade");
        Run("press btn_Upgrade");
        Assert.Equal(70, RobotMgr.instance.glistium);
        Assert.Equal(4, RobotMgr.instance.GetComponent<InBattleUpgradeMgr>().rWPLevel);
        // At level 4 with 70 glistium left the next gun upgrade is refused.
        Refused("btn_Upgrade");

        float lPower = thrower.power, lRpm = thrower.rpm;
        Run("press btn_LeftHand");
        Assert.Equal("Text_UpCost: 70", Line(Run("show"), "Text_UpCost"));
        Run("press btn_Upgrade");
        Assert.Equal(0, RobotMgr.instance.glistium);
        // The thrower gains 1.2 power per level and keeps its rate of fire; its first level costs
        // 70, the next 110.
        Assert.Equal(lPower + 1.2f, thrower.power, 3);
        Assert.Equal(60f / lRpm, thrower.secondsBetweenShots, 4);
        Assert.Equal("Text_UpCost: 110", Line(Run("show"), "Text_UpCost"));
        Refused("btn_Upgrade");
        Assert.Equal(0, RobotMgr.instance.glistium);
        Assert.Equal(lPower + 1.2f, thrower.power, 3);

        PlayerDmgCtrl dmg = Robot.GetComponent<PlayerDmgCtrl>();
        dmg.currentHp = dmg.maxHp - 40;
        RobotMgr.instance.glistium = 49;
        Run("press btn_Item");
        // 49 is one short of the 50 the health refill costs, as 60 − 50 = 10 below shows.
        Refused("Item_Hp/btn_Buy");
        Assert.Equal(dmg.maxHp - 40, dmg.currentHp);
        RobotMgr.instance.glistium = 60;
        Run("press btn_Item");
        // The gas refill is refused here even with 60 glistium.
        Refused("Item_LifeGas/btn_Buy");
        Run("press Item_Hp/btn_Buy");
        Assert.Equal(dmg.maxHp, dmg.currentHp);
        Assert.Equal(10, RobotMgr.instance.glistium);
        Refused("Item_Hp/btn_Buy");

        Run("press btn_Close");
        Assert.Equal(1f, Time.timeScale);
        // With the shop closed its tab buttons are refused and time runs normally again.
        Refused("btn_Weapon");
        Assert.DoesNotContain("Exception", Log);
    }

    // ------------------------------------------------------------------ protect targets

    [Fact]
    public void OnHardTheTargetsHaveMoreHpAndLosingEveryTargetStartsTheEmergency()
    {
        StartStage(4, "Btn_DiffHard");
        Assert.Equal(GameMgr.Difficulty.HARD, GameMgr.instance.difficulty);
        AlienTarget generator = GameObject.Find("Target_Generator").GetComponent<AlienTarget>();
        AlienTarget tank = GameObject.Find("Target_Tank").GetComponent<AlienTarget>();
        AlienTarget turret = GameObject.Find("Turret_1").GetComponent<AlienTarget>();
        Assert.Equal(4, UnityEngine.Object.FindObjectOfType<StageMgr>().alienTargets.Length);
        Assert.Equal(130f, generator.maxHp, 3);
        Assert.Equal(130f, generator.hp, 3);

        generator.OnDamage(100);
        Assert.Equal(30f, generator.hp, 3);
        // The gauge fill is hp over maxHp: 30 / 130 ≈ 0.231.
        Assert.Equal(30f / 130f, generator.hpgage.fillAmount, 3);
        generator.OnDamage(100);
        generator.OnDamage(1);
        // A short wait lets the destruction take effect before isDestroy and the broken model are
        // checked.
        Run("wait 0.1");
        Assert.True(generator.isDestroy);
        Assert.True(generator.breakModel.activeSelf);
        tank.OnDamage(1000);
        tank.OnDamage(1);
        Run("wait 0.1");
        Assert.True(tank.isDestroy);
        Assert.False(Player.isEmergency);

        turret.OnDamage(40);
        Assert.True(GameObject.Find("Turret_1").GetComponent<ItemTurret>().hpGage.gameObject.activeSelf);
        turret.OnDamage(1000);
        turret.OnDamage(1);
        Run("wait 0.1");
        Assert.True(turret.isDestroy);
        // The turret's fall, after the generator and tank, starts the emergency with the
        // protect-fail text and the robot's escape arrow.
        Assert.True(Player.isEmergency);
        Assert.True(BattleUIMgr.instance.protectFailTxt.activeSelf);
        Assert.True(Robot.GetComponent<PlayerDmgCtrl>().escapeArrow.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    // ------------------------------------------------------------------ pause, quit, restart, skip, back key

    [Fact]
    public void PauseAndResumeByButtonAndByTheBackKeyAndTheSoundSwitch()
    {
        StartStage(1);
        // Resume is refused, and its CONTINUE label absent, while the battle runs.
        Refused("Btn_Resume");
        Assert.DoesNotContain("btnContinue", Run("show"));
        Run("press Btn_Pause");
        Assert.Equal(BattleUIMgr.STATE.PAUSE, BattleUIMgr.instance.state);
        Assert.Contains("btnContinue: CONTINUE", Run("show"));
        // Time scale reaches 0 after half a second, and Time.time then stands still through two
        // more seconds.
        Run("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Refused("Btn_WPUpgrade");
        float waveTime = Time.time;
        Run("wait 2");
        Assert.Equal(waveTime, Time.time);

        AudioSource music = MainSoundManager.instance.aSource;
        // Music is stopped while paused; turning sound off and on again starts the robot idle
        // clip.
        Assert.False(music.isPlaying);
        Run("press Btn_Sound");
        Assert.False(GameMgr.instance.soundOn);
        Run("press Btn_Sound");
        Assert.True(GameMgr.instance.soundOn);
        Assert.Same(MainSoundManager.instance.robotIdleSfx, music.clip);
        Assert.True(music.isPlaying);

        Run("press Btn_Resume");
        Assert.Equal(BattleUIMgr.STATE.BATTLE, BattleUIMgr.instance.state);
        Assert.Equal(1f, Time.timeScale);
        Refused("Btn_Resume");
        Assert.DoesNotContain("btnContinue", Run("show"));

        // The C key toggles pause like the buttons, without leaving the stage.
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
        int battery = Data.battery;
        Assert.True(battery > 0);
        KillAll();
        Run("press Btn_Pause");
        Run("wait 0.5");
        Run("press Btn_Restart");
        // A restart costs one battery, restores normal time and reloads the stage at wave 1.
        Assert.Equal(battery - 1, Data.battery);
        Assert.Equal(1f, Time.timeScale);
        Run("wait 3");
        Assert.Equal("StageFix_01", EngineHost.CurrentScene);
        Assert.Equal(1, Waves.currentWaveNumber);

        Data.battery = 0;
        Run("press Btn_Pause");
        Run("wait 0.5");
        Run("press Btn_Restart");
        // With no battery the restart shows the shortage message, stays in the stage and charges
        // nothing.
        Assert.True(BattleUIMgr.instance.batteryLackMassage.activeSelf);
        Run("wait 1");
        Assert.Equal("StageFix_01", EngineHost.CurrentScene);
        Assert.Equal(0, Data.battery);

        // Quit restores normal time and returns through the loader to the map.
        Run("press Btn_Quit");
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

        Run("press Btn_Skip");
        Run("wait 0.5");
        // The skip dialog pauses time; Cancel resumes it, and the confirm button is then refused.
        Assert.Equal(0f, Time.timeScale);
        Run("press Btn_Cancel");
        Assert.Equal(1f, Time.timeScale);
        Refused("Btn_TutoSkip");

        Run("press Btn_Skip");
        Run("wait 0.5");
        Run("press Btn_TutoSkip");
        Assert.Equal(1f, Time.timeScale);
        // Confirming marks spot 0 as challenged and sets the last spot to 1; back on the map, spot
        // 1 is among the saved spots.
        Assert.True(Data.spotDatas.Single(s => s.id == 0).challengeOne);
        Assert.Equal(1, GameMgr.instance.lastSpotId);
        SplashToMain();
        Run("wait 3");
        Assert.Contains(Data.spotDatas, s => s.id == 1);
        Assert.DoesNotContain("Exception", Log);
    }
}
