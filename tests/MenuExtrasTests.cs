/*
 * Covers the world map's side screens: the logbook's progress value and counters, language
 * switching with its fallback and save, the sound toggle, the ending and its music hand-off, rank
 * achievements, screenshots, and new-part badges. After ToMap, tests set save data directly on
 * RobotMgr's gameData and press screen buttons. They read results back through the "show" dump,
 * component fields, the log's game-services lines, or a restart that reloads the save folder.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using DataInfo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuExtrasTests : MenuTest
{
    /// <summary>
    /// Counts the non-overlapping literal matches of part. Regex.Escape keeps its characters from
    /// acting as pattern syntax, and the count shows that an achievement line was logged only once.
    /// </summary>
    static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    // ---- Logbook ---------------------------------------------------------------------------------------------------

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

        Run("press Btn_Logbook");
        string screen = Run("show");

        // 2.75 + 1.8 + 0.68 + 2.1 + 0.68 + 20 * 0.05 + (10 - 8) * 0.4 + 5 * 0.02 = 9.91
        Assert.Contains("progressValTxt: 9.9", screen);
        // The shown play time is the saved 25 hours plus the 1:05:03 of battle time, with hours
        // padded to three digits: 026:05:03.
        Assert.Contains("totalPlayTimeTxt: 026:05:03", screen);
        Assert.Contains("totalBattleTimeTxt: 001:05:03", screen);
        Assert.Contains("battleCountTxt: 12", screen);
        Assert.Contains("battleSuccessTxt: 9", screen);
        Assert.Contains("alienKillTxt: 345", screen);
        Assert.Contains("bossKillTxt: 2", screen);
        Assert.Contains("eggBurstTxt: 17", screen);
        // One added right weapon gives a count of 2, so this save already held one.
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

        // Three presses must give the same 1.8 as one press, so refreshing does not add the value
        // up again.
        Run("press Btn_Logbook");
        Run("press Btn_Logbook");
        Run("press Btn_Logbook");
        Assert.Contains("progressValTxt: 1.8", Run("show"));

        // A huge upgrade count pushes the value past 100. It is shown as 100, and over four
        // refreshes the master achievement is logged once.
        data.totalUpPoint = 5000;
        Run("press Btn_Logbook");
        Run("press Btn_Logbook");
        Run("press Btn_Logbook");
        Run("press Btn_Logbook");
        Assert.Contains("progressValTxt: 100", Run("show"));
        Assert.Equal(1, Count(Log, "game services: achievement ACHIEVEMENT_ID_GAME_MASTER"));
    }

    // ---- Language --------------------------------------------------------------------------------------------------

    [Fact]
    public void LanguageChangeSetsTextsRulesAndIsSaved()
    {
        ToMap();
        Assert.Contains("tGarageBtn: GARAGE", Run("show"));
        // Before the language window opens, its language buttons can't be pressed.
        Refused("Btn_Kor");

        Run("press Btn_Language");
        Run("press Btn_Kor");
        Assert.Contains("tGarageBtn: 차고", Run("show"));
        // The chosen language's button turns yellow and the other buttons white.
        Assert.Equal(Color.yellow, GameObject.Find("Btn_Kor").GetComponent<Image>().color);
        Assert.Equal(Color.white, GameObject.Find("Btn_Eng").GetComponent<Image>().color);

        Run("press Btn_Jap");
        Run("press Btn_LangClose");
        Refused("Btn_Eng");
        Assert.Contains("tGarageBtn: ガレージ", Run("show"));
        Run("press Spot_00");
        // The briefing's rule text follows the chosen language too.
        Assert.Contains("RuleLine1_Text: 移動、照準、射撃を学びます。", Run("show"));

        // The language is saved by name and survives the restart.
        RestartToMap();
        Assert.Equal("Japanese", RobotMgr.instance.gameData.gameLanguage);
        Assert.Contains("tGarageBtn: ガレージ", Run("show"));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ALanguageTheGameDoesNotHoldFallsBackToEnglish()
    {
        ToMap();
        Run("press Btn_Language");
        Run("press Btn_Kor");
        // Russian is pressed last, yet English texts show, the English button is highlighted, and
        // English is what is saved.
        Run("press Btn_Rus");
        Run("press Btn_LangClose");
        Assert.Contains("tGarageBtn: GARAGE", Run("show"));
        Run("press Spot_00");
        Assert.Contains("RuleLine1_Text: Learn to move, aim and shoot.", Run("show"));
        Assert.Equal(Color.yellow, GameObject.Find("Btn_Eng").GetComponent<Image>().color);
        Assert.Equal(Color.white, GameObject.Find("Btn_Rus").GetComponent<Image>().color);
        Restart();
        Assert.Equal("English", RobotMgr.instance.gameData.gameLanguage);
    }

    // ---- Sound -----------------------------------------------------------------------------------------------------

    [Fact]
    public void SoundOffStopsTheMusicAndNoNewMusicStartsUntilItIsOn()
    {
        ToMap();
        AudioSource source = MainSoundManager.instance.aSource;
        Assert.Equal("worldMapSfx", source.clip.name);
        Assert.True(source.isPlaying);
        // Home goes back to the title, which swaps in the title theme.
        Run("press Btn_Home");
        Run("wait 1");
        Assert.Equal("titleThemeSfx", source.clip.name);
        Assert.True(source.isPlaying);

        Run("press Btn_Sound");
        Assert.False(GameMgr.instance.soundOn);
        Assert.False(source.isPlaying);

        // With sound off, reaching the map starts no music. Turning sound on afterwards starts the
        // map tune.
        Run("press Btn_Start");
        Run("wait 3");
        Assert.Equal(TitleUIMgr.TitleState.MAP, TitleUIMgr.Instance.titleState);
        Assert.False(source.isPlaying);

        Run("press Btn_Sound");
        Assert.True(GameMgr.instance.soundOn);
        Assert.Equal("worldMapSfx", source.clip.name);
        Assert.True(source.isPlaying);
    }

    // ---- Ending ----------------------------------------------------------------------------------------------------

    [Fact]
    public void EndingRunsItsCreditsThenGoesBackToTheMapWhereTheMapMusicStartsOnce()
    {
        ToMap();
        AudioSource source = MainSoundManager.instance.aSource;

        // The stage 19 clear's RETURN loads the ending.
        EngineHost.LoadScene("EndingScene");
        Run("wait 1");
        string screen = Run("show");
        Assert.Contains("scene: EndingScene", screen);
        Assert.Contains("Scroll13: THE END", screen);

        // The ending returns to Start by itself within 30 seconds and logs the going-home
        // achievement. The loader then brings up Main, and the title goes straight to the map.
        WaitFor(() => EngineHost.CurrentScene == "Start", 30, "the ending's end");
        Assert.Contains("game services: achievement ACHIEVEMENT_ID_GOING_HOME", Log);
        WaitFor(() => EngineHost.CurrentScene == "Main", 5, "the loader");
        Run("wait 0.1");
        Assert.Equal(TitleUIMgr.TitleState.MAP, TitleUIMgr.Instance.titleState);

        // The ending tune fades from +5 s by 0.1 a second; the map music starts once, at +15 s.
        Run("wait 14");
        // endingSound is still set 14 s after the map appears and is cleared by 16 s, when the map
        // tune is loaded. Eight seconds later the tune plays at full volume.
        Assert.True(GameMgr.instance.endingSound);
        Run("wait 2");
        Assert.False(GameMgr.instance.endingSound);
        Assert.Equal("worldMapSfx", source.clip.name);
        Run("wait 8");
        Assert.True(source.isPlaying);
        Assert.Equal(1f, source.volume);
        Assert.DoesNotContain("Exception", Log);
    }

    // ---- Achievements ----------------------------------------------------------------------------------------------

    [Fact]
    public void ARankLevelUpWritesItsAchievementOnce()
    {
        ToMap();
        GameData data = RobotMgr.instance.gameData;
        data.spotDatas.Add(new SpotData { id = 1, clearDifficulty = 3 });
        data.spotDatas.Add(new SpotData { id = 2, clearDifficulty = 3 });
        GameMgr.instance.Save();

        Restart();
        // Spots 1 and 2 cleared on difficulty 3 give rank 1 at the next boot, and four more give
        // rank 2. Log keeps every boot's text in this test, so a count of 1 after the second
        // restart shows the beginner achievement was not written again.
        Assert.Equal(1, RobotMgr.instance.gameData.cleanerLevel);
        Assert.Equal(1, Count(Log, "game services: achievement ACHIEVEMENT_ID_ESCAPE_BEGINNER"));

        // Restart reloads gameData, so the reference is fetched again before new spots are added.
        data = RobotMgr.instance.gameData;
        for (int id = 3; id <= 6; id++) data.spotDatas.Add(new SpotData { id = id, clearDifficulty = 3 });
        GameMgr.instance.Save();
        Restart();
        Assert.Equal(2, RobotMgr.instance.gameData.cleanerLevel);
        Assert.Equal(1, Count(Log, "game services: achievement ACHIEVEMENT_ID_ESCAPE_BEGINNER"));
    }

    // ---- Screenshot ------------------------------------------------------------------------------------------------

    [Fact]
    public void AScreenshotOfTheCameraGoesToThePhonesPictureFolder()
    {
        ToMap();
        ScreenShotCtrl shot = UnityEngine.Object.FindObjectOfType<ScreenShotCtrl>();
        try
        {
            Run("press Btn_ScreenShot");
            Assert.StartsWith("/mnt/sdcard/DCIM/", shot.lastScreenshot);
            // The shot must exist on disk and the camera's target texture must be cleared after
            // it. The finally block deletes the file even when an assertion fails.
            Assert.True(File.Exists(shot.lastScreenshot));
            Assert.Null(shot.myCamera.targetTexture);
        }
        finally
        {
            if (File.Exists(shot.lastScreenshot)) File.Delete(shot.lastScreenshot);
        }
    }

    // ---- New badges ------------------------------------------------------------------------------------------------

    [Fact]
    public void ANewPartShowsItsBadgesUntilLookedAt()
    {
        ToMap();
        RobotMgr.instance.gameData.coin = 1000;
        Run("press Btn_Shop");
        Run("wait 1");
        // Buying right weapon 1 in the shop marks it new. After a restart, the map's garage button
        // shows its special icon.
        Run("press Btn_ShopRightWp");
        Run("press Shop_RWp_1");
        Run("press Btn_Buy");
        Run("press Btn_ShopBack");
        Run("wait 1");

        RestartToMap();
        WorldMapBtnCtrl garageBtn = GameObject.Find("Btn_Garage").GetComponent<WorldMapBtnCtrl>();
        Assert.True(garageBtn.specialIcon.activeSelf);

        OpenGarage();
        GarageUIMgr garage = GarageUIMgr.instance;
        Assert.True(garage.wpBtn.newImg.enabled);
        // Only the weapon category carries the new mark.
        Assert.False(garage.coreBtn.newImg.enabled);

        Run("press Btn_CatWeapon");
        Run("wait 1");
        Run("press Btn_RWp_1");
        // Viewing the weapon and pressing its category again clears the mark. The cleared state is
        // saved, since the icon stays off after the restart.
        Run("press Btn_CatWeapon");
        Assert.False(garage.wpBtn.newImg.enabled);
        Run("press Btn_GarageBack");
        Run("wait 1");

        Restart();
        garageBtn = GameObject.Find("Btn_Garage").GetComponent<WorldMapBtnCtrl>();
        Assert.False(garageBtn.specialIcon.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }
}
