/*
 * Drives the map menu through a local save, restarts, a cloud save and a cloud load, and checks
 * that coins and gems come back each time. The test relies on pressing Btn_Shop after setting
 * values to get them written before each restart.
 */
using UnityEngine;
using Xunit;

public class SaveTests : MenuTest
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
        Run("press Btn_Shop");

        RestartToMap();
        Assert.Equal(1500, RobotMgr.instance.gameData.coin);
        Assert.Equal(40, RobotMgr.instance.gameData.gem);
        Assert.Contains("Map_Coin: 1500", Run("show"));

        // A cloud save ends with its completion message and the loading image hidden, and after
        // Btn_CloudBack the confirm button is refused.
        Run("press Btn_CloudSave");
        Run("press Btn_CloudYes");
        Assert.Equal(LanguageCtrl.instance.cdSaveCompletMess, WorldMap.massageText.text);
        Assert.False(WorldMap.loadingImg.activeSelf);
        Run("press Btn_CloudBack");
        Refused("Btn_CloudYes");

        // Coin drops to 3 and is saved locally, so only the cloud load below can bring back the
        // 1500.
        RobotMgr.instance.gameData.coin = 3;
        Run("press Btn_Shop");
        RestartToMap();
        Assert.Equal(3, RobotMgr.instance.gameData.coin);

        Run("press Btn_CloudLoad");
        Run("press Btn_CloudYes");
        Assert.Equal(1500, RobotMgr.instance.gameData.coin);
        Assert.Equal(LanguageCtrl.instance.cdLoadCompletMess, WorldMap.massageText.text);
        Assert.True(WorldMap.btnGoglBack.activeSelf);
        Assert.Contains("Map_Coin: 1500", Run("show"));

        Restart();
        Assert.Equal(1500, RobotMgr.instance.gameData.coin);
        Assert.DoesNotContain("Exception", Log);
    }
}
