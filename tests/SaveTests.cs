using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    static WorldMapMgr WorldMap
    {
        get { return Object.FindObjectOfType<WorldMapMgr>(); }
    }

    [Fact]
    public void ProgressSurvivesARestartAndCloudLoadBringsItBack()
    {
        ToMap();
        RobotMgr.instance.gameData.coin = 1500;
        RobotMgr.instance.gameData.gem = 40;
        Run("call TitleUIManager TitleUIMgr.OnClickGarageBtn");

        Restart();
        Assert.Equal(TitleUIMgr.TitleState.MAP, TitleUIMgr.Instance.titleState);
        Assert.Equal(1500, RobotMgr.instance.gameData.coin);
        Assert.Equal(40, RobotMgr.instance.gameData.gem);
        Assert.Contains("Map_Coin: 1500", Run("show"));

        Run("call TitleUIManager WorldMapMgr.OpenCloudSave");
        Run("call TitleUIManager WorldMapMgr.CloudSave");
        Assert.Equal(LanguageCtrl.instance.cdSaveCompletMess, WorldMap.massageText.text);
        Assert.False(WorldMap.loadingImg.activeSelf);
        Run("call TitleUIManager WorldMapMgr.CloseCloudWindow");

        RobotMgr.instance.gameData.coin = 3;
        Run("call TitleUIManager TitleUIMgr.OnClickShopBtn");
        Restart();
        Assert.Equal(3, RobotMgr.instance.gameData.coin);

        Run("call TitleUIManager WorldMapMgr.OpenCloudLoad");
        Run("call TitleUIManager WorldMapMgr.CloudSave");
        Assert.Equal(1500, RobotMgr.instance.gameData.coin);
        Assert.Equal(LanguageCtrl.instance.cdLoadCompletMess, WorldMap.massageText.text);
        Assert.True(WorldMap.btnGoglBack.activeSelf);
        Assert.Contains("Map_Coin: 1500", Run("show"));

        Restart();
        Assert.Equal(1500, RobotMgr.instance.gameData.coin);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ACloudLoadWithoutCloudDataSaysSoAndKeepsTheProgress()
    {
        ToMap();
        RobotMgr.instance.gameData.coin = 250;

        Run("call TitleUIManager WorldMapMgr.OpenCloudLoad");
        Run("call TitleUIManager WorldMapMgr.CloudSave");

        Assert.Contains("Cloud_Message: No saved data.", Run("show"));
        Assert.True(WorldMap.btnGoglBack.activeSelf);
        Assert.Equal(250, RobotMgr.instance.gameData.coin);
    }
}
