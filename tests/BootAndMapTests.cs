/*
 * Tests that drive the game's title, map, briefing, arena and factory menus through the same text
 * commands a player's inputs map to: presses, keys and waits go through Run or Commands.Execute,
 * and each test asserts on the GameMgr, RobotMgr and TitleUIMgr singletons, the shared Data save
 * fields and on-screen texts. MenuTest adds restart and refusal helpers on top of GameTest. Each
 * test first calls Boot or ToMap. Later steps rely on the waits, because menu changes, intro
 * timing and scene loads only finish once enough simulated time has passed. Reload saves and
 * reboots within one process, so tests can edit Data and check how the menus rebuild from it.
 */
using System;
using System.IO;
using System.Linq;
using DataInfo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus' tests: what a user does twice over, through the presses.
/// </summary>
public abstract class MenuTest : GameTest
{
    /// <summary>
    /// Quits, launches again on the same save, waits out the intro and goes from the title to the map.
    /// </summary>
    protected void RestartToMap()
    {
        // The 11.5-second wait matches the intro length the boot test waits out before the title
        // reaches MENU; the final 3-second wait lets the map transition finish.
        Restart();
        Run("wait 11.5");
        Run("press Btn_Start");
        Run("wait 3");
    }

    /// <summary>
    /// Opens the garage from the map and waits for its screen.
    /// </summary>
    protected void OpenGarage()
    {
        Run("press Btn_Garage");
        Run("wait 1");
    }

    /// <summary>
    /// Runs a press that must be refused: the button is hidden or disabled and nothing ran.
    /// </summary>
    protected static void Refused(string button)
    {
        // Only the command's returned text is checked, so a refused press must report "refused:"
        // rather than throw.
        Assert.Contains("refused:", Commands.Execute("press " + button));
    }
}

public class BootAndMapTests : MenuTest
{
    /// <summary>
    /// Expression-bodied, so each access reads the current singleton; after Restart these return
    /// the new instances rather than ones captured earlier.
    /// </summary>
    static RobotMgr Robot => RobotMgr.instance;
    static TitleUIMgr Title => TitleUIMgr.Instance;

    /// <summary>
    /// Saves, then goes back to "Start" and through the loader to "Main", as the game does after a battle.
    /// </summary>
    void Reload()
    {
        // Saving first writes the test's edits to Data into the save before the scenes reload.
        GameMgr.instance.Save();
        Boot();
    }

    /// <summary>
    /// Builds a save entry whose three clear flags mirror clearDifficulty: Spot(1, 2) sets only
    /// clearNormal, and a clearDifficulty of 0 sets none of them; challenge sets challengeOne.
    /// </summary>
    static SpotData Spot(int id, int clearDifficulty = 0, bool challenge = false)
    {
        return new SpotData
        {
            id = id, clearDifficulty = clearDifficulty, challengeOne = challenge,
            clearEasy = clearDifficulty == 1, clearNormal = clearDifficulty == 2, clearHard = clearDifficulty == 3
        };
    }

    [Fact]
    public void BootShowsTheIntroThenTheTitleAndARestartKeepsProgress()
    {
        Boot();
        Assert.Equal("Main", EngineHost.CurrentScene);
        Assert.True(File.Exists(Path.Combine(dataPath, "acData.dat")));
        // A fresh boot stays in MASSAGE until the 11.5-second intro ends, then shows the main
        // menu.
        Assert.Equal(TitleUIMgr.TitleState.MASSAGE, Title.titleState);
        Run("wait 11.5");
        Assert.Equal(TitleUIMgr.TitleState.MENU, Title.titleState);
        Assert.True(Title.mainMenuCanvas.enabled);

        GameMgr gameMgr = GameMgr.instance;
        RobotMgr robotMgr = Robot;
        Data.coin = 777;
        // Reload goes through Start and the loader but must keep the same manager objects and
        // exactly one of each; the title then opens straight on the map instead of replaying the
        // intro.
        Reload();
        Assert.Same(gameMgr, GameMgr.instance);
        Assert.Same(robotMgr, Robot);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameMgr>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RobotMgr>());
        Assert.Equal(777, Data.coin);
        Assert.Equal(TitleUIMgr.TitleState.MAP, Title.titleState);

        // A full restart builds a new GameMgr, yet the coin value still comes back as 777 from the
        // save, and the intro plays again.
        Restart();
        Assert.Equal("Main", EngineHost.CurrentScene);
        Assert.NotSame(gameMgr, GameMgr.instance);
        Assert.Equal(777, Data.coin);
        Assert.Equal(TitleUIMgr.TitleState.MASSAGE, Title.titleState);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheLoaderShowsItsLoadingPageOnlyAfterTheFirstLaunch()
    {
        // Loading Start before any boot counts as the first launch, so the splash camera shows and
        // the loading camera does not; after Boot the same scene shows the loading page instead
        // and reaches Main within 3 seconds.
        EngineHost.LoadScene("Start");
        EngineHost.Frame();
        MainSceneLoadMgr loader = UnityEngine.Object.FindObjectOfType<MainSceneLoadMgr>();
        Assert.True(loader.camSplash.enabled);
        Assert.False(loader.camLoading.enabled);

        Boot();
        EngineHost.LoadScene("Start");
        EngineHost.Frame();
        loader = UnityEngine.Object.FindObjectOfType<MainSceneLoadMgr>();
        Assert.False(loader.camSplash.enabled);
        Assert.True(loader.camLoading.enabled);
        Run("wait 3");
        Assert.Equal("Main", EngineHost.CurrentScene);
    }

    [Fact]
    public void PlayTimeCountsGapsUnderThreeMinutesButNotAnAbsenceOfWholeDays()
    {
        Boot();
        Run("wait 11.5");
        Data.totalPlayTime = TimeSpan.Zero;
        // A start time 2.5 minutes back is a 150-second gap, which is added to the play time; the
        // 160 upper bound leaves room for time that passes during the test.
        Data.startTime = DateTime.UtcNow.AddMinutes(-2.5);
        Run("press Btn_Start");
        Assert.InRange(Data.totalPlayTime.TotalSeconds, 150, 160);

        Run("wait 3");
        Data.totalPlayTime = TimeSpan.Zero;
        // A gap of two days and one minute is not added, so the total stays zero, and startTime is
        // reset to roughly now (within 5 seconds).
        Data.startTime = DateTime.UtcNow.AddDays(-2).AddMinutes(-1);
        Run("press Btn_Shop");
        Assert.Equal(TimeSpan.Zero, Data.totalPlayTime);
        Assert.InRange((DateTime.UtcNow - Data.startTime).TotalSeconds, 0, 5);
    }

    [Fact]
    public void StartButtonGoesToTheMapWithTheRobotTotals()
    {
        Boot();
        Run("wait 11.5");
        Robot.gasTankIdx = 2;
        Data.legParts[Robot.legIdx].speed = 8;
        Data.bodyParts[Robot.bodyIdx].hp = 3;

        Run("press Btn_Start");
        Run("wait 1.5");

        Assert.Equal(TitleUIMgr.TitleState.MAP, Title.titleState);
        Assert.True(Title.worldMapCanvas.enabled);
        Assert.False(Title.mainMenuCanvas.enabled);
        // leg 50 + 8 upgraded, tank weight 16: 58 - (16 - 10)
        Assert.Equal(52, Robot.speed);
        Assert.Equal("52", TextOf("Total_Speed"));
        // The 3 matches the upgraded body hp set above, just as the 8 on the leg feeds the speed
        // total.
        Assert.Equal(60 + 3 + 20 + 20, Robot.hp);
        Assert.Equal(30 + 10 + 10, Robot.def);
        Assert.Equal(140, Robot.gas);
        Assert.Equal(2, Robot.repair);
        Assert.Equal(5, Robot.power);
        Assert.Equal(10, Robot.range);
        Assert.Equal(3, Robot.dash);

        // Totals are recomputed on each Start press: the lighter tank at index 1 leaves speed 4
        // above the 58 leg total instead of 6 below it.
        Robot.gasTankIdx = 1;
        Run("press Btn_Home");
        Run("wait 1");
        Run("press Btn_Start");
        Assert.Equal(58 + 4, Robot.speed);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BackKeyAndButtonsStepBackOneScreen()
    {
        ToMap();
        // The garage is closed by its own back button here; every other screen below is closed
        // with the C key.
        Run("press Btn_Garage");
        Run("wait 0.5");
        Assert.True(Title.garageCanvas.enabled);
        Run("press Btn_GarageBack");
        Run("wait 0.5");
        Assert.Equal(TitleUIMgr.TitleState.MAP, Title.titleState);
        Assert.False(Title.garageCanvas.enabled);
        Assert.True(Title.worldMapCanvas.enabled);

        string[] opens = { "Btn_Garage", "Btn_Factory", "Btn_Shop", "Btn_Arena", "Btn_CoinPlus", "Spot_00", "Btn_CloudSave" };
        foreach (string open in opens)
        {
            Run("press " + open);
            Run("wait 0.5");
            Assert.NotEqual(TitleUIMgr.TitleState.MAP, Title.titleState);
            // Key C is the back key; after each screen it must land on MAP with the map canvas
            // shown, and the screen's name is the failure message.
            Run("key C");
            Run("wait 0.5");
            Assert.Equal(TitleUIMgr.TitleState.MAP, Title.titleState);
            Assert.True(Title.worldMapCanvas.enabled, open);
        }
        // GameObject.Find only returns active objects, so this checks that the arena window no
        // longer shows after it was closed by key.
        Assert.Null(GameObject.Find("ArenaWindow"));
        Assert.False(Title.spotInfoCanvas.enabled);

        Run("key C");
        Run("wait 1");
        Assert.Equal(TitleUIMgr.TitleState.MENU, Title.titleState);
        Assert.True(Title.mainMenuCanvas.enabled);
        Assert.False(Title.worldMapCanvas.enabled);

        // Back on the main menu, key C changes nothing: the state stays MENU and the scene stays
        // Main.
        Run("key C");
        Run("wait 1");
        Assert.Equal(TitleUIMgr.TitleState.MENU, Title.titleState);
        Assert.Equal("Main", EngineHost.CurrentScene);

        Run("press Btn_Start");
        Run("wait 1.5");
        Assert.Equal(TitleUIMgr.TitleState.MAP, Title.titleState);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AClearUnlocksTheNextSpotAndMovesTheRankBar()
    {
        Boot();
        // A fresh save holds only spot 0, so only its button is enabled and the rank bar reads 0.
        Assert.Equal(new[] { 0 }, Data.spotDatas.Select(s => s.id));
        Assert.True(GameObject.Find("Spot_00").GetComponent<Button>().enabled);
        Assert.False(GameObject.Find("Spot_01").GetComponent<Button>().enabled);
        Assert.Equal("0", TextOf("Map_RankPercent"));

        // Setting the spot and difficulty and then calling WorldMapHandle stands for finishing a
        // battle; the reload shows the map as it would look after that battle.
        GameMgr.instance.currentSpotId = 0;
        GameMgr.instance.difficulty = GameMgr.Difficulty.CHALLENGE;
        GameMgr.instance.WorldMapHandle();
        Reload();
        Run("wait 1.5");

        Assert.Equal(new[] { 0, 1 }, Data.spotDatas.Select(s => s.id));
        // A challenge clear of spot 0 unlocks spot 1 and moves the last spot to 1, but leaves
        // spotClear false.
        Assert.False(Data.spotDatas[0].spotClear);
        Assert.True(GameObject.Find("Spot_01").GetComponent<Button>().enabled);
        Assert.Equal(1, GameMgr.instance.lastSpotId);
        Assert.Equal("15", TextOf("Map_RankPercent"));

        // A normal clear of spot 1 records clearDifficulty 2, unlocks spot 2 and raises the rank
        // bar from 15 to 65.
        GameMgr.instance.currentSpotId = 1;
        GameMgr.instance.difficulty = GameMgr.Difficulty.NORMAL;
        GameMgr.instance.WorldMapHandle();
        Reload();
        Run("wait 1.5");
        Assert.Equal(new[] { 0, 1, 2 }, Data.spotDatas.Select(s => s.id));
        Assert.Equal(2, Data.spotDatas[1].clearDifficulty);
        Assert.True(GameObject.Find("Spot_02").GetComponent<Button>().enabled);
        Assert.Equal("65", TextOf("Map_RankPercent"));

        Restart();
        Run("wait 1.5");
        Assert.Equal(new[] { 0, 1, 2 }, Data.spotDatas.Select(s => s.id));
        // The unlocks persist across a restart, and no further spot opens.
        Assert.False(GameObject.Find("Spot_03").GetComponent<Button>().enabled);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BriefingShowsTheRulesAndPricesTheRewardByDifficulty()
    {
        ToMap(1);
        BriefingRoomCtrl brief = GameObject.Find("TitleUIManager").GetComponent<BriefingRoomCtrl>();

        Run("press Spot_01");
        Assert.Equal(TitleUIMgr.TitleState.BRIFROOM, Title.titleState);
        Assert.Equal(1, Title.levelIdx);
        Assert.Equal("Clear 2 short waves.", TextOf("RuleLine1_Text"));
        Assert.Equal("Move with the left stick, fire with the right.", TextOf("RuleLine3_Text"));
        // Spot 1 pays 140 on normal; easy pays half (70), hard 1.3 times (182), and the chosen
        // reward is copied to currentStageReward.
        Assert.Equal("140", TextOf("Brief_Reward"));
        Assert.True(brief.btnLockImg.enabled);
        // Challenge stays locked until the spot has been cleared, as the lock image shows.
        Refused("Btn_Challenge");

        Run("press Btn_DiffEasy");
        Assert.Equal("70", TextOf("Brief_Reward"));
        Run("press Btn_DiffHard");
        Assert.Equal("182", TextOf("Brief_Reward"));
        Assert.Equal(182, GameMgr.instance.currentStageReward);
        Run("wait 0.6");
        Run("press Btn_SpotClose");
        Run("wait 0.6");

        // The entry is replaced while the map is open; the briefing reads it when the spot is next
        // pressed, so no reload is needed.
        Data.spotDatas[1] = Spot(1, clearDifficulty: 2);
        Run("press Spot_01");
        Assert.False(brief.btnLockImg.enabled);
        // Clear difficulty 2 lights the second star but not the third.
        Assert.Equal(brief.star2.imgOn, brief.star2.targetImg.sprite);
        Assert.Equal(brief.star3.imgOff, brief.star3.targetImg.sprite);
        Assert.Equal("140", TextOf("Brief_Reward"));
        // Once cleared, a repeat clear pays 42, which is 0.3 times the 140 base, and that lower
        // figure becomes the stage reward.
        Assert.Equal("42", TextOf("Brief_RewardCleared"));
        Assert.Equal(42, GameMgr.instance.currentStageReward);

        Run("press Btn_Challenge");
        Assert.True(GameMgr.instance.challengeMode);
        Assert.Equal("Challenge: more aliens, faster spawns.", TextOf("RuleLine3_Text"));
        // Challenge pays 1.5 times the base (210) and locks the difficulty buttons; turning it off
        // returns to NORMAL and the 42 repeat reward.
        Assert.Equal("210", TextOf("Brief_Reward"));
        Assert.Equal(210, GameMgr.instance.currentStageReward);
        Refused("Btn_DiffEasy");
        Assert.Equal(TitleUIMgr.DifficultyBtn.CHALLENGE, Title.difficultyBtn);

        Run("press Btn_ChallengeOff");
        Assert.False(GameMgr.instance.challengeMode);
        Assert.Equal(TitleUIMgr.DifficultyBtn.NORMAL, Title.difficultyBtn);
        Assert.Equal(42, GameMgr.instance.currentStageReward);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void EachBriefingShowsAgainWhatTheTutorialOrTheLastSpotHid()
    {
        ToMap(19);
        BriefingRoomCtrl brief = GameObject.Find("TitleUIManager").GetComponent<BriefingRoomCtrl>();
        // A fresh object replaces the briefing's list so the test can watch its active flag as
        // spots 19 and 18 are opened.
        GameObject lastHidden = new GameObject("LastStageHidden");
        brief.lastStageHideObjs = new[] { lastHidden };

        // The tutorial spot is opened and closed first, so the later checks also cover a briefing
        // that follows the tutorial.
        Run("press Spot_00");
        Run("wait 0.6");
        Run("press Btn_SpotClose");
        Run("wait 0.6");
        Run("press Spot_19");
        Assert.False(lastHidden.activeSelf);
        Run("press Btn_DiffEasy");
        Run("press Btn_ChallengeOff");
        Run("wait 0.6");
        Run("press Btn_SpotClose");
        Run("wait 0.6");
        Run("press Spot_18");
        // Opening spot 18 after spot 19 must show again what spot 19 hid.
        Assert.True(lastHidden.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BattleStartSpendsABatteryAndLoadsTheStage()
    {
        ToMap(1);
        // A ToMap(1) save starts with 7 batteries, and pressing start spends one of them at once.
        Assert.Equal(7, Data.battery);
        Run("press Spot_01");
        Run("press Btn_DiffHard");
        Run("press Btn_BattleStart");
        Assert.Equal(6, Data.battery);
        Assert.NotEqual("", TextOf("infoText"));
        // The scene is still Main after 2 seconds and the stage after 3, so the load is delayed
        // rather than immediate.
        Run("wait 2");
        Assert.Equal("Main", EngineHost.CurrentScene);
        Run("wait 1");
        Assert.Equal("StageFix_01", EngineHost.CurrentScene);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<StageMgr>());
        Assert.DoesNotContain("is not built", Log);
        Assert.Equal(GameMgr.Difficulty.HARD, GameMgr.instance.difficulty);
        Assert.Equal(1, GameMgr.instance.currentSpotId);
        // Hard on spot 1 carries over the same 182 reward that the briefing test computes.
        Assert.Equal(182, GameMgr.instance.currentStageReward);
        Assert.Equal(GameMgr.instance.stages[1].fGlistMulti, GameMgr.instance.currentGlistMulti);
    }

    [Fact]
    public void BatteryGateRefusesAnEmptyFreePlanButNotThePassOrTheTutorial()
    {
        ToMap(1);
        Data.battery = 0;
        Run("press Spot_01");
        Assert.True(GameObject.Find("TitleUIManager").GetComponent<BriefingRoomCtrl>().lackBattery.activeSelf);
        Assert.Contains("tBrifBattLack: Not enough battery.", Run("show"));
        // With no battery, start does nothing: after 3 seconds the scene is still Main and nothing
        // was spent.
        Run("press Btn_BattleStart");
        Run("wait 3");
        Assert.Equal("Main", EngineHost.CurrentScene);
        Assert.Equal(0, Data.battery);

        Run("wait 0.6");
        Run("press Btn_SpotClose");
        Run("wait 0.6");
        // The tutorial spot refuses the difficulty buttons, runs on CHALLENGE and starts even with
        // no battery, without spending one.
        Run("press Spot_00");
        Refused("Btn_DiffEasy");
        Refused("Btn_ChallengeOff");
        Run("press Btn_BattleStart");
        Run("wait 3");
        Assert.Equal("StageFix_Tutorial", EngineHost.CurrentScene);
        Assert.Equal(0, Data.battery);
        Assert.Equal(GameMgr.Difficulty.CHALLENGE, GameMgr.instance.difficulty);

        // A one-day pass ending an hour from now turns the lack-of-battery notice off, and the
        // battle leaves the count of 7 untouched.
        Data.batteryState = GameMgr.BatteryState.ONEDAY;
        Data.oneDayEndTime = DateTime.UtcNow.AddHours(1);
        Reload();
        Assert.Equal(7, Data.battery);
        Run("press Spot_01");
        Assert.DoesNotContain("tBrifBattLack", Run("show"));
        StartBattle(1);
        Assert.Equal(7, Data.battery);
    }

    [Fact]
    public void ArenaMenuOpensTiersAndCheckpointsByRankAndBestWave()
    {
        ToMap();
        ArenaMgr arena = GameObject.Find("TitleUIManager").GetComponent<ArenaMgr>();
        Run("press Btn_Arena");
        Assert.True(GameObject.Find("ArenaWindow").activeSelf);
        Assert.False(arena.startBtn.activeSelf);
        Refused("Btn_ArenaWave1");
        Assert.Equal(BtnArenaLevel.BtnState.LOCK, arena.btns[1].state);
        Assert.Equal(BtnArenaLevel.BtnState.LOCK, arena.btns[2].state);

        // These spots are a challenge clear of 0, a normal clear of 1, an easy clear of 2 and spot
        // 3 uncleared; with best wave 20 they open arena tier 0 at level C but not tiers 1 and 2.
        Data.spotDatas = new System.Collections.Generic.List<SpotData> { Spot(0, 0, true), Spot(1, 2), Spot(2, 1), Spot(3) };
        Data.arenaDatas.bestWave = 20;
        Reload();
        Run("press Btn_Arena");
        Assert.Equal("20", TextOf("Val_bestRank"));
        // Reload rebuilt the scene, so the ArenaMgr found before it is stale and must be looked up
        // again.
        arena = GameObject.Find("TitleUIManager").GetComponent<ArenaMgr>();
        Assert.True(arena.startBtn.activeSelf);
        Assert.Equal(BtnArenaLevel.BtnState.ON, arena.btns[0].state);
        Assert.Equal(BtnArenaLevel.BtnState.LOCK, arena.btns[1].state);
        Assert.Equal(BtnArenaLevel.BtnState.LOCK, arena.btns[2].state);
        Assert.Equal(ArenaMgr.StartLevel.C, arena.level);
        // Checkpoint 1 is refused until Btn_ArenaStart is pressed, and even then checkpoint 2
        // stays refused.
        Refused("Btn_ArenaCheck1");

        Run("press Btn_ArenaStart");
        Assert.True(arena.btnCkBtn1.enabled);
        Refused("Btn_ArenaCheck2");

        Run("press Btn_ArenaWave1");
        Run("wait 0.2");
        Assert.Equal("StageFix_ArenaC", EngineHost.CurrentScene);
        // Entering the arena spends one battery, from 7 to 6, counts one attempt and starts at
        // checkpoint 0.
        Assert.Equal(6, Data.battery);
        Assert.Equal(1, Data.arenaDatas.chllangeVal);
        Assert.Equal(0, GameMgr.instance.arenaCheckPoint);
    }

    [Fact]
    public void ClearsRaiseTheRankAndALevelUpRefillsTheFactoryBoxesOnce()
    {
        Boot();
        FactoryUIMgr factory = GameObject.Find("TitleUIManager").GetComponent<FactoryUIMgr>();
        // A fresh save is rank R with only body part 1 in the factory box.
        Assert.Equal("R", TextOf("Map_Rank"));
        Assert.Equal(new[] { 1 }, factory.bodyBox.Select(p => p.id));

        Data.spotDatas = new System.Collections.Generic.List<SpotData> { Spot(0, 0, true), Spot(1, 2), Spot(2, 1), Spot(3) };
        // The same four spots as in the arena test raise the cleaner level to 1 and the rank to C,
        // add part 2 to all three boxes and unlock the beginner achievement.
        Reload();

        factory = GameObject.Find("TitleUIManager").GetComponent<FactoryUIMgr>();
        Assert.Equal(1, Robot.cleanerLevel);
        Assert.Equal(1, Data.cleanerLevel);
        Assert.Equal("C", TextOf("Map_Rank"));
        Assert.Equal("2", TextOf("Map_RankPercent"));
        Assert.Equal(new[] { 1, 2 }, factory.bodyBox.Select(p => p.id).OrderBy(i => i));
        Assert.Equal(new[] { 1, 2 }, factory.armBox.Select(p => p.id).OrderBy(i => i));
        Assert.Equal(new[] { 1, 2 }, factory.legBox.Select(p => p.id).OrderBy(i => i));
        Assert.True(Data.escapeBeginner);
        Assert.Contains("ACHIEVEMENT_ID_ESCAPE_BEGINNER", Log);

        // Hard clears of spots 3 to 6, with spot 7 added uncleared, lift the rank to B, and the
        // factory adds part 3 to the body box on this second level-up.
        Data.spotDatas[3] = Spot(3, 3);
        Data.spotDatas.Add(Spot(4, 3));
        Data.spotDatas.Add(Spot(5, 3));
        Data.spotDatas.Add(Spot(6, 3));
        Data.spotDatas.Add(Spot(7));
        Reload();
        factory = GameObject.Find("TitleUIManager").GetComponent<FactoryUIMgr>();
        Assert.Equal("B", TextOf("Map_Rank"));
        Assert.Equal(new[] { 1, 2, 3 }, factory.bodyBox.Select(p => p.id).OrderBy(i => i));
        Assert.DoesNotContain("Exception", Log);
    }
}
