using System;
using DataInfo;
using UnityEngine;
using Xunit;

public class BatteryTests : GameTest
{
    [Fact]
    public void SpentBatteryRechargesOnePerTenMinutesUpToTheMaximum()
    {
        Boot();
        Assert.Equal(7, Data.battery);
        Run("call RobotManager RobotMgr.UseBattery");
        DateTime due = Data.rechargeTime;
        Assert.InRange((due - DateTime.UtcNow).TotalMinutes, 9.9, 10);
        Run("call RobotManager RobotMgr.UseBattery");
        Run("call RobotManager RobotMgr.UseBattery");
        Assert.Equal(4, Data.battery);
        Assert.Equal(due, Data.rechargeTime);

        Data.rechargeTime = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Equal(5, Data.battery);
        Assert.Equal("5", TextOf("Map_Battery"));
        Assert.InRange((Data.rechargeTime - DateTime.UtcNow).TotalMinutes, 9.9, 10);
        Run("wait 2");
        Assert.Equal(5, Data.battery);

        Data.rechargeTime = DateTime.UtcNow.AddHours(-1);
        Run("wait 5");
        Assert.Equal(7, Data.battery);
        Assert.Equal("7", TextOf("Map_Battery"));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AChargeFallingDueDuringABattleIsAddedWithoutError()
    {
        Boot();
        Data.spotDatas.Add(new SpotData { id = 1 });
        Run("call Spot_01 BtnSpotPoint.OnClickBtn");
        StartBattle(1);
        Assert.Equal(6, Data.battery);

        Data.rechargeTime = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Equal(7, Data.battery);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TimeAwayIsChargedAtLaunchAndTheRechargeGoesOn()
    {
        Boot();
        Data.battery = 2;
        Data.rechargeTime = DateTime.UtcNow.AddMinutes(-25);
        GameMgr.instance.Save();
        Restart();
        Assert.Equal(5, Data.battery);
        Assert.Equal("5", TextOf("Map_Battery"));
        Assert.InRange((Data.rechargeTime - DateTime.UtcNow).TotalMinutes, 4.9, 5);

        Data.rechargeTime = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Equal(6, Data.battery);

        Data.battery = 1;
        Data.rechargeTime = DateTime.UtcNow.AddDays(-1);
        GameMgr.instance.Save();
        Restart();
        Assert.Equal(7, Data.battery);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheOneDayPassKeepsTheBatteryFullThenExpiresToTheFreePlan()
    {
        Boot();
        Data.battery = 3;
        Data.batteryState = GameMgr.BatteryState.ONEDAY;
        Data.oneDayEndTime = DateTime.UtcNow.AddHours(1);
        Data.rechargeTime = DateTime.UtcNow.AddMinutes(5);
        GameMgr.instance.Save();
        Restart();
        Assert.Equal(7, Data.battery);
        Assert.False(TitleUIMgr.Instance.batteryVal.activeSelf);
        Assert.True(TitleUIMgr.Instance.batteryOneDay.activeSelf);

        Run("wait 5.5");
        Assert.Equal(GameMgr.BatteryState.ONEDAY, Data.batteryState);
        Data.oneDayEndTime = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 10.5");
        Assert.Equal(GameMgr.BatteryState.FREE, Data.batteryState);
        Assert.True(TitleUIMgr.Instance.batteryVal.activeSelf);
        Assert.False(TitleUIMgr.Instance.batteryOneDay.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }
}
