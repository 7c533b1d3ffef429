using System;
using System.IO;
using System.Text.RegularExpressions;
using DataInfo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuExtrasTests : GameTest
{
    static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

    static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    // ---- M17 Logbook -----------------------------------------------------------------------------------------------

    [Fact]
    public void LogbookShowsProgressTimesAndCounts()
    {
        ToMap();
        GameData data = RobotMgr.instance.gameData;
        data.spotDatas[0].challengeOne = true;
        data.spotDatas.Add(new SpotData { id = 1, clearDifficulty = 2, challengeOne = true });
        data.spotDatas.Add(new SpotData { id = 2, clearDifficulty = 3 });
        data.spotDatas.Add(new SpotData { id = 3, clearDifficulty = 1 });
        data.arenaDatas.bestWave = 20;
        data.getRWp.Add(1);
        data.getGasTanks.Add(1);
        data.totalUpPoint = 5;
        data.totalPlayTime = new TimeSpan(25, 0, 0);
        data.totalBattleTime = new TimeSpan(1, 5, 3);
        data.battleCount = 12;
        data.battleSuccess = 9;
        data.alienKillCount = 345;
        data.bossKillCount = 2;
        data.eggBurst = 17;

        Run("call Logbook LogbookCtrl.OnClickBtn");
        string screen = Run("show");

        // 2.75 + 1.8 + 0.68 + 2.1 + 0.68 + 20 * 0.05 + (10 - 8) * 0.4 + 5 * 0.02 = 9.91
        Assert.Contains("progressValTxt: 9.9", screen);
        Assert.Contains("totalPlayTimeTxt: 026:05:03", screen);
        Assert.Contains("totalBattleTimeTxt: 001:05:03", screen);
        Assert.Contains("battleCountTxt: 12", screen);
        Assert.Contains("battleSuccessTxt: 9", screen);
        Assert.Contains("alienKillTxt: 345", screen);
        Assert.Contains("bossKillTxt: 2", screen);
        Assert.Contains("eggBurstTxt: 17", screen);
        Assert.Contains("rWpHaveTxt: 2", screen);
        Assert.Contains("rWpAllTxt: " + RobotMgr.instance.rWps.Length, screen);
        Assert.Contains("cleanerLevelTxt: Rookie", screen);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void LogbookRefreshDoesNotAddUpAndCapsAtHundredWithOneAchievement()
    {
        ToMap();
        GameData data = RobotMgr.instance.gameData;
        data.spotDatas.Add(new SpotData { id = 1, clearDifficulty = 2 });

        Run("call Logbook LogbookCtrl.OnClickBtn");
        Run("call Logbook LogbookCtrl.OnClickBtn");
        Run("call Logbook LogbookCtrl.OnClickBtn");
        Assert.Contains("progressValTxt: 1.8", Run("show"));

        data.totalUpPoint = 5000;
        Run("call Logbook LogbookCtrl.OnClickBtn");
        Run("call Logbook LogbookCtrl.OnClickBtn");
        Run("call Logbook LogbookCtrl.OnClickBtn");
        Assert.Contains("progressValTxt: 100", Run("show"));
        Assert.Equal(1, Count(Log, "game services: achievement ACHIEVEMENT_ID_GAME_MASTER"));
    }

    // ---- M18 Language ----------------------------------------------------------------------------------------------

    [Fact]
    public void LanguageChangeSetsTextsRulesAndIsSaved()
    {
        ToMap();
        Assert.Contains("tStart: START", Run("show"));

        Run("call LanguageCtrl LanguageCtrl.LanguageChange Korean");
        Assert.Contains("tStart: 시작", Run("show"));
        Assert.Equal(Color.yellow, GameObject.Find("Btn_Kor").GetComponent<Image>().color);
        Assert.Equal(Color.white, GameObject.Find("Btn_Eng").GetComponent<Image>().color);

        Run("call LanguageCtrl LanguageCtrl.LanguageChange Japanese");
        Run("call Spot_00 BtnSpotPoint.OnClickBtn");
        string screen = Run("show");
        Assert.Contains("tStart: スタート", screen);
        Assert.Contains("RuleLine1_Text: 移動、照準、射撃を学びます。", screen);

        Restart();
        Assert.Equal("Japanese", RobotMgr.instance.gameData.gameLanguage);
        Assert.Contains("tStart: スタート", Run("show"));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ALanguageTheGameDoesNotHoldFallsBackToEnglish()
    {
        ToMap();
        Run("call LanguageCtrl LanguageCtrl.LanguageChange Korean");

        Run("call LanguageCtrl LanguageCtrl.LanguageChange Russian");
        Run("call Spot_00 BtnSpotPoint.OnClickBtn");

        string screen = Run("show");
        Assert.Contains("tStart: START", screen);
        Assert.Contains("RuleLine1_Text: Learn to move, aim and shoot.", screen);
        Assert.Equal(Color.yellow, GameObject.Find("Btn_Eng").GetComponent<Image>().color);
        Assert.Equal(Color.white, GameObject.Find("Btn_Rus").GetComponent<Image>().color);
        Restart();
        Assert.Equal("English", RobotMgr.instance.gameData.gameLanguage);
    }

    // ---- M19 Sound ---------------------------------------------------------------------------------------------------

    [Fact]
    public void SoundOffStopsTheMusicAndNoNewMusicStartsUntilItIsOn()
    {
        ToMap();
        AudioSource source = MainSoundManager.instance.aSource;
        Assert.Equal("worldMapSfx", source.clip.name);
        Assert.True(source.isPlaying);
        Run("call TitleUIManager TitleUIMgr.OnClickHomeBtn");
        Run("wait 1");
        Assert.Equal("titleThemeSfx", source.clip.name);
        Assert.True(source.isPlaying);

        Run("call Btn_Sound SoundBtnCtrl.ToggleSound False");
        Assert.False(GameMgr.instance.soundOn);
        Assert.False(source.isPlaying);

        Run("call TitleUIManager TitleUIMgr.OnClickStartBtn");
        Run("wait 3");
        Assert.Equal(TitleUIMgr.TitleState.MAP, TitleUIMgr.Instance.titleState);
        Assert.False(source.isPlaying);

        Run("call Btn_Sound SoundBtnCtrl.ToggleSound False");
        Assert.True(GameMgr.instance.soundOn);
        Assert.Equal("worldMapSfx", source.clip.name);
        Assert.True(source.isPlaying);
    }

    // ---- M22 Ending --------------------------------------------------------------------------------------------------

    [Fact]
    public void EndingRunsItsTextsThenGoesBackToTheMap()
    {
        ToMap();
        AudioSource source = MainSoundManager.instance.aSource;

        Run("call TitleUIManager TitleUIMgr.EndingLoad");
        Run("wait 1");
        string screen = Run("show");
        Assert.Contains("scene: EndingScene", screen);
        Assert.Contains("Scroll13: THE END", screen);
        Assert.False(source.isPlaying);

        Run("call EndingCtrl EndingCtrl.LoadStartScene");
        Run("wait 4.1");
        Assert.Equal("Start", EngineHost.CurrentScene);
        Assert.Contains("game services: achievement ACHIEVEMENT_ID_GOING_HOME", Log);

        Run("call Splash splashCtrl.SceneLoad");
        Run("wait 1");
        Assert.Equal("Main", EngineHost.CurrentScene);
        Assert.Equal(TitleUIMgr.TitleState.MAP, TitleUIMgr.Instance.titleState);
        Assert.True(GameMgr.instance.endingSound);
        Run("wait 16");
        Assert.False(GameMgr.instance.endingSound);
        Assert.Equal("worldMapSfx", source.clip.name);
        Assert.True(source.isPlaying);
        Assert.DoesNotContain("Exception", Log);
    }

    // ---- M21 Achievements --------------------------------------------------------------------------------------------

    [Fact]
    public void AStageClearWritesItsAchievementAndScore()
    {
        ToMap();
        RobotMgr.instance.gameData.spotDatas.Add(new SpotData { id = 1 });
        Run("call TitleUIManager TitleUIMgr.OnClickGarageBtn");
        Restart();

        Run("call Spot_01 BtnSpotPoint.OnClickBtn");
        StartBattle(1);
        Run("call StageManager StageMgr.StageResult COMPLET");

        Assert.Contains("game services: achievement ACHIEVEMENT_ID_FIRST_SURVIVOR", Log);
        Assert.Contains("game services: leaderboard LEADERBOARD_ID score 80", Log);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ARankLevelUpWritesItsAchievementOnce()
    {
        ToMap();
        GameData data = RobotMgr.instance.gameData;
        data.spotDatas.Add(new SpotData { id = 1, clearDifficulty = 3 });
        data.spotDatas.Add(new SpotData { id = 2, clearDifficulty = 3 });
        Run("call TitleUIManager TitleUIMgr.OnClickGarageBtn");

        Restart();
        Assert.Equal(1, RobotMgr.instance.gameData.cleanerLevel);
        Assert.Equal(1, Count(Log, "game services: achievement ACHIEVEMENT_ID_ESCAPE_BEGINNER"));

        data = RobotMgr.instance.gameData;
        for (int id = 3; id <= 6; id++) data.spotDatas.Add(new SpotData { id = id, clearDifficulty = 3 });
        Run("call TitleUIManager TitleUIMgr.OnClickGarageBtn");
        Restart();
        Assert.Equal(2, RobotMgr.instance.gameData.cleanerLevel);
        Assert.Equal(1, Count(Log, "game services: achievement ACHIEVEMENT_ID_ESCAPE_BEGINNER"));
    }

    // ---- M23 Screenshot ----------------------------------------------------------------------------------------------

    [Fact]
    public void ScreenShotWritesAPngOfTheCamera()
    {
        ToMap();
        const string folder = "/mnt/sdcard/DCIM/";
        string made = !Directory.Exists("/mnt/sdcard") ? "/mnt/sdcard" : !Directory.Exists(folder) ? folder : null;
        Directory.CreateDirectory(folder);
        ScreenShotCtrl shot = UnityEngine.Object.FindObjectOfType<ScreenShotCtrl>();
        try
        {
            Run("call ScreenShot ScreenShotCtrl.TakeScreenShot");

            Assert.StartsWith(folder, shot.lastScreenshot);
            byte[] bytes = File.ReadAllBytes(shot.lastScreenshot);
            Assert.Equal(PngSignature, bytes[..8]);
            Assert.Null(shot.myCamera.targetTexture);
        }
        finally
        {
            if (File.Exists(shot.lastScreenshot)) File.Delete(shot.lastScreenshot);
            if (made != null) Directory.Delete(made, true);
        }
    }

    // ---- M24 New badges ----------------------------------------------------------------------------------------------

    [Fact]
    public void ANewPartShowsItsBadgesUntilLookedAt()
    {
        ToMap();
        RobotMgr.instance.gameData.coin = 1000;
        Run("call TitleUIManager TitleUIMgr.OnClickShopBtn");
        Run("wait 1");
        Run("call Btn_ShopRightWp BtnShopLeftMenu.OnClickBtn");
        Run("call Shop_RWp_1 ShopItemBtnCtrl.OnClickBtn");
        Run("call ShopUIManager ShopMgr.OnClickItemBtn");
        Run("call ShopUIManager ShopMgr.OnClickBuyBtn");
        Run("call TitleUIManager TitleUIMgr.OnClickGoToMapBtn");
        Run("wait 1");

        Restart();
        WorldMapBtnCtrl garageBtn = GameObject.Find("Btn_Garage").GetComponent<WorldMapBtnCtrl>();
        Assert.True(garageBtn.specialIcon.activeSelf);

        Run("call TitleUIManager TitleUIMgr.OnClickGarageBtn");
        Run("wait 1");
        Run("call GarageUIManager GarageUIMgr.GettingPartsCheck");
        Run("call GarageUIManager GarageUIMgr.SetDefault");
        GarageUIMgr garage = GarageUIMgr.instance;
        Assert.True(garage.wpBtn.newImg.enabled);
        Assert.False(garage.coreBtn.newImg.enabled);

        Run("call Btn_CatWeapon CategoryBtn.OnClickBtn");
        Run("call GarageUIManager GarageUIMgr.OnClickBtn weapon");
        Run("wait 1");
        Run("call Btn_RWp_1 PartsBtn.OnClickBtn");
        Run("call Btn_CatWeapon CategoryBtn.OnClickBtn");
        Assert.False(garage.wpBtn.newImg.enabled);
        Run("call TitleUIManager TitleUIMgr.OnClickGoToMapBtn");
        Run("wait 1");

        Restart();
        garageBtn = GameObject.Find("Btn_Garage").GetComponent<WorldMapBtnCtrl>();
        Assert.False(garageBtn.specialIcon.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }
}
