/*
 * Checks the battery that battles spend: a battle start puts the next recharge ten minutes ahead,
 * time spent away is charged when the game restarts, and the one-day pass fills the battery, then
 * falls back to the free plan. Each test writes the saved fields in Data, saves and restarts, then
 * reads Data and the title screen.
 */
using System;
using Xunit;

public class BatteryTests : GameTest
{
    [Fact]
    public void ABattleStartSchedulesARechargeTenMinutesOnThatComesDuringTheBattle()
    {
        ToMap(1);
        Run("press Spot_01");
        StartBattle(1);
        int spent = Data.battery;
        Assert.InRange((Data.rechargeTime - DateTime.UtcNow).TotalMinutes, 9.9, 10);

        // Moving the due time a second into the past lets the recharge land within the short wait
        // instead of after ten minutes.
        Data.rechargeTime = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Equal(spent + 1, Data.battery);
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
        // Worked: due 25 minutes ago at ten minutes a charge gives charges at -25, -15 and -5, so
        // 2 + 3 = 5, and the next one is 5 minutes off.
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
        // A whole day away is worth far more than six charges, yet the count stops at 7, the full
        // value the one-day pass also shows.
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
