using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void SaveThenLoadBringsBackTheGameData()
    {
        Boot();
        RobotMgr.instance.gameData.coin = 1234;
        GameMgr.instance.Save();
        RobotMgr.instance.gameData.coin = 0;
        GameMgr.instance.Load();
        Assert.Equal(1234, RobotMgr.instance.gameData.coin);
    }
}
