/*
 * Exercises the garage and factory screens from the world map. It covers part buttons with their
 * lock and new marks, the stat comparison text and arrows, the weapon gauges, the turntable angle,
 * equipping and saving it, upgrades with their prices, and making parts for gems. Each test
 * reaches the map through ToMap and edits the save data in memory before a screen opens, so the
 * screen shows those edits. It then drives presses and reads both the "show" dump and component
 * fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests : MenuTest
{
    /// <summary>
    /// Shortcuts to the two singletons and to the robot model shown in the garage, which is looked
    /// up by object name on each use.
    /// </summary>
    static RobotMgr Robot => RobotMgr.instance;
    static GarageUIMgr Garage => GarageUIMgr.instance;
    static Player GarageRobot => GameObject.Find("GarageRobot").GetComponent<Player>();

    /// <summary>
    /// Turns a stat's comparison arrow into a number: 0 when the low arrow is active, 1 when the
    /// same arrow is active, otherwise 2. First throws if no arrow has that type.
    /// </summary>
    static int ArrowState(HLArrowType type)
    {
        HighLowArrow arrow = UIDataMgr.instance.highLowArrows.First(a => a.hlArrowType == type);
        return arrow.lowArrow.activeSelf ? 0 : arrow.sameArrow.activeSelf ? 1 : 2;
    }

    [Fact]
    public void APartIsComparedWithTheEquippedOneAndLosesItsNewMark()
    {
        ToMap();
        // Body 1 is owned and flagged newGet before the garage opens, so its button and the Core
        // category both show new marks, while body 2 stays locked.
        Data.getBodys.Add(1);
        Data.bodyParts[1].newGet = true;
        OpenGarage();

        PartsBtn guard = Get<PartsBtn>("Btn_Body_1");
        Assert.False(guard.locking);
        Assert.True(Get<PartsBtn>("Btn_Body_2").locking);
        Assert.True(guard.newImg.enabled);
        Assert.True(Get<CategoryBtn>("Btn_CatCore").newImg.enabled);

        // Selecting an owned body that isn't equipped previews it. The total HP shows 100 now and
        // 110 with it, HP and DEF read 2, MAG and TEMP read 0, SPD reads 1, and the equip button
        // shows.
        Run("press Btn_Body_1");
        string screen = Run("show");
        Assert.Contains("Body_Name: Core Guard", screen);
        Assert.Contains("Body_Hp: 70", screen);
        Assert.Contains("Total_Hp: 100", screen);
        Assert.Contains("Add_Hp: 110", screen);
        Assert.Equal(2, ArrowState(HLArrowType.HP));
        Assert.Equal(2, ArrowState(HLArrowType.DEF));
        Assert.Equal(0, ArrowState(HLArrowType.MAG));
        Assert.Equal(0, ArrowState(HLArrowType.TEMP));
        Assert.Equal(1, ArrowState(HLArrowType.SPD));
        Assert.True(Garage.equipBtn.activeSelf);
        // Viewing the part clears its newGet flag and its button mark. The category's mark clears
        // only on the next Core press.
        Assert.False(Data.bodyParts[1].newGet);
        Assert.False(guard.newImg.enabled);
        Run("press Btn_CatCore");
        Assert.False(Get<CategoryBtn>("Btn_CatCore").newImg.enabled);

        // With locked body 2 picked, neither equip button is active and its HP stat button can't
        // be pressed.
        Run("press Btn_Body_2");
        Assert.False(Garage.equipBtn.activeSelf);
        Assert.False(Garage.equipingBtn.activeSelf);
        Refused("Btn_BodyStat_HP");

        Run("press Btn_CatLeg");
        Run("press Btn_Leg_1");
        Assert.Contains("Leg_Name: Leg Runner", Run("show"));

        Run("press Btn_CatEtc");
        Run("press Btn_Drone_1");
        WPUpgradeGageGroup drone = Garage.wpGageCtrl.infoDrone;
        Assert.True(drone.gameObject.activeSelf);
        Assert.False(Garage.wpGageCtrl.infoElecShocker.gameObject.activeSelf);
        // Gauge fills are values over the line's maximum: the drone's first line expects 2 on the
        // up gauge and 4 on the down gauge, drawn in this blue.
        Assert.Equal(2f / drone.line1.maxGageValue, drone.line1.upGage.fillAmount, 3);
        Assert.Equal(4f / drone.line1.maxGageValue, drone.line1.downGage.fillAmount, 3);
        Assert.Equal(new Color(0.1f, 0.4f, 1.0f), drone.line1.downGage.color);

        // The turntable turns to the picked category. The gas tank view ends near 140 degrees, and
        // the core view returns to within 6 degrees of 0 on either side of the wrap.
        Transform table = Garage.turnTableCtrl.transform;
        Run("press Btn_CatGasTank");
        Run("wait 3");
        Assert.InRange(table.eulerAngles.y, 134f, 146f);
        Run("press Btn_CatCore");
        Run("wait 3");
        Assert.True(table.eulerAngles.y < 6f || table.eulerAngles.y > 354f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void APreviewedWeaponFillsTheComparisonGauges()
    {
        ToMap();
        OpenGarage();
        Run("press Btn_CatWeapon");
        Run("press Btn_RWp_1");
        WPUpgradeGageGroup mg = Garage.wpGageCtrl.infoMGCurrent;
        Assert.True(mg.gameObject.activeSelf);
        // Right weapon 1 against the equipped weapon fills the first line's gauges to 0.15 and
        // 0.10, to two places.
        Assert.Equal(0.15f, mg.line1.upGage.fillAmount, 2);
        Assert.Equal(0.10f, mg.line1.downGage.fillAmount, 2);
    }

    [Fact]
    public void ADragOverTheRobotSpinsItOnAWhileAndOneBesideItOrOutsideTheGarageDoesNot()
    {
        ToMap();
        OpenGarage();
        Transform table = Garage.turnTableCtrl.transform;
        // A drag at x 400, beside the robot, leaves the table at 0. A drag at x 960 turns it to
        // between 320 and 340 degrees, and over the next second it keeps turning by 5 to 20
        // degrees more in the same direction.
        Run("drag 400 540 30");
        Assert.Equal(0f, table.eulerAngles.y);
        Run("drag 960 540 30");
        float dragged = table.eulerAngles.y;
        Assert.InRange(dragged, 320f, 340f);
        Run("wait 1");
        Assert.InRange(table.eulerAngles.y, dragged - 20f, dragged - 5f);
        // Once the garage is left, the same drag moves nothing.
        Run("press Btn_GarageBack");
        Run("wait 1");
        float left = table.eulerAngles.y;
        Run("drag 960 540 30");
        Assert.Equal(left, table.eulerAngles.y);
    }

    [Fact]
    public void TheBodyLendsTheRobotBothDroneHoldersAndAnotherTankTakesTheDoubleTanksSecondHalfAway()
    {
        ToMap();
        OpenGarage();
        Player robot = GarageRobot;
        // The robot's second drone holder is the child named DroneHolder2 under its current body.
        Assert.Same(robot.currentBody.transform.Find("DroneHolder2"), robot.droneHolder2);

        Run("press Btn_CatGasTank");
        // Gas tank 2 puts one child under the second tank holder. Switching to tank 0 empties it
        // after a short wait.
        Run("press Btn_GasTank_2");
        Assert.Equal(1, robot.gasTankHolder2.GetChildCount());
        Run("press Btn_GasTank_0");
        Run("wait 0.1");
        Assert.Equal(0, robot.gasTankHolder2.GetChildCount());
    }

    [Fact]
    public void AnEquipIsSavedAndTheNextBattlesRobotGetsItsTotals()
    {
        ToMap();
        Data.getBodys.Add(1);
        OpenGarage();

        Run("press Btn_Body_1");
        // Equipping writes index 1 to both RobotMgr and the save data and raises the total HP to
        // 110. The next battle's damage controller uses that total as its maximum.
        Run("press Btn_Equip");
        Assert.Equal(1, Robot.bodyIdx);
        Assert.Equal(1, Data.bodyIdx);
        Assert.Equal(110, Robot.hp);
        Assert.Contains("Total_Hp: 110", Run("show"));
        Assert.Equal(1, GarageRobot.currentBody.GetComponent<ItemPartsInfo>().id);
        Assert.False(Garage.equipBtn.activeSelf);
        Assert.True(Get<PartsBtn>("Btn_Body_1").equipMark.enabled);

        Run("press Btn_GarageBack");
        Run("wait 1");
        Run("press Spot_00");
        StartBattle(0);
        Run("wait 1");
        Assert.Equal(110, Object.FindObjectOfType<PlayerDmgCtrl>().maxHp);

        // Restart drops whatever was not saved, so index 1 after it shows that the equip was
        // saved.
        Restart();
        Assert.Equal(1, Data.bodyIdx);
        Assert.Equal(1, Robot.bodyIdx);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void APreviewedLeftWeaponIsTakenOffWhenTheWindowChanges()
    {
        ToMap();
        OpenGarage();
        Run("press Btn_CatWeapon");
        Run("wait 0.5");
        // Left weapon 11 is only previewed. Changing category puts weapon 10 back on the model and
        // leaves both the selected and saved indexes at 0.
        Run("press Btn_LWp_11");
        Assert.Equal(11, GarageRobot.currentLWp.GetComponent<WPSystem>().id);

        Run("press Btn_CatCore");
        Run("wait 0.5");
        Assert.Equal(10, GarageRobot.currentLWp.GetComponent<WPSystem>().id);
        Assert.Equal(0, Robot.selectLWpIdx);
        Assert.Equal(0, Data.lWpIdx);
    }

    [Fact]
    public void AnUpgradeTakesThePriceAndRaisesTheStatStepByStepUpToLevelThree()
    {
        ToMap();
        // The coin covers exactly three levels costing 25, 49 and 90, so the coin left runs 139,
        // 90, 0. The part's HP bonus runs 3, 5, 7, shown over a base of 60 and added to a robot
        // total of 100.
        Data.coin = 25 + 49 + 90;
        OpenGarage();
        Run("press Btn_BodyStat_HP");
        Assert.True(Garage.upgradeOnBtn.activeSelf);
        Assert.Contains("Body_HpCost: 25", Run("show"));

        int[] coinsLeft = { 139, 90, 0 };
        int[] bonus = { 3, 5, 7 };
        for (int level = 1; level <= 3; level++)
        {
            Run("press Btn_Upgrade");
            Assert.Equal(coinsLeft[level - 1], Data.coin);
            Assert.Equal(level, Data.bodyParts[0].hpLevel);
            Assert.Equal(bonus[level - 1], Data.bodyParts[0].hp);
            Assert.Contains("Body_Hp: " + (60 + bonus[level - 1]), Run("show"));
            Assert.Equal(100 + bonus[level - 1], Robot.hp);
        }
        // At level 3 the upgrade button hides, the cost line goes and the upgrade point is
        // counted. Even with 5000 coin, HP stays closed while DEF opens.
        Assert.False(Garage.upgradeOnBtn.activeSelf);
        Refused("Btn_Upgrade");
        Assert.DoesNotContain("Body_HpCost", Run("show"));
        Assert.Equal(3, Data.totalUpPoint);
        Assert.True(Data.beginnerMechanic);

        Data.coin = 5000;
        Run("press Btn_BodyStat_HP");
        Assert.False(Garage.upgradeOnBtn.activeSelf);
        Run("press Btn_BodyStat_DEF");
        Assert.True(Garage.upgradeOnBtn.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheUpgradeButtonNeedsThePriceOfTheLevelAndTheUnlockRateOfThePart()
    {
        ToMap();
        Data.getBodys.Add(3);
        // Body 3 at HP level 1 asks 102 for its next level, so 101 coin leaves the upgrade button
        // off and 102 turns it on.
        Data.bodyParts[3].hpLevel = 1;
        Data.coin = 101;
        OpenGarage();
        Run("press Btn_Body_3");
        Run("press Btn_BodyStat_HP");
        Assert.Contains("Body_HpCost: 102", Run("show"));
        Assert.False(Garage.upgradeOnBtn.activeSelf);

        Data.coin = 102;
        Run("press Btn_BodyStat_HP");
        Assert.True(Garage.upgradeOnBtn.activeSelf);

        Run("press Btn_CatSupply");
        Run("wait 0.5");
        Run("press Btn_Repair");
        // The repair upgrade needs 110: 109 leaves the button off, and buying with exactly 110
        // leaves 0 coin, level 1 and 6 added repair ability.
        Data.coin = 109;
        Run("press Btn_RepairStat_RepariAblity");
        Assert.False(Garage.upgradeOnBtn.activeSelf);
        Data.coin = 110;
        Run("press Btn_RepairStat_RepariAblity");
        Assert.True(Garage.upgradeOnBtn.activeSelf);
        Run("press Btn_Upgrade");
        Assert.Equal(0, Data.coin);
        Assert.Equal(1, Data.repairData.repairAbilityLevel);
        Assert.Equal(6, Data.repairData.addRepairAbility);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheFactoryMakesAChosenThenARandomPartForGemsFromTheRanksBoxes()
    {
        ToMap();
        Data.gem = 150;
        Run("press Btn_Factory");
        Run("wait 1");
        FactoryUIMgr factory = Get<FactoryUIMgr>("TitleUIManager");
        Assert.False(factory.factoryMessage.enabled);
        Assert.Equal(new[] { 1 }, factory.legBox.Select(p => p.id));

        // With ads not ready, the chosen leg make spends no gems and adds no leg. With ads ready,
        // it costs 50 gems and adds leg 1, marked new, which empties the leg box.
        EngineHost.AdsReady = false;
        Run("press Btn_MakeSelect");
        Run("press Btn_MakeLeg");
        Run("wait 1");
        Assert.Equal(150, Data.gem);
        Assert.Equal(new[] { 0 }, Data.getLegs);

        EngineHost.AdsReady = true;
        Run("press Btn_FactoryBack");
        Run("wait 1");
        Run("press Btn_Factory");
        Run("wait 1");
        Run("press Btn_MakeSelect");
        Run("press Btn_MakeLeg");
        Run("wait 1");
        Assert.Equal(100, Data.gem);
        Assert.Equal(new[] { 0, 1 }, Data.getLegs);
        Assert.True(Data.legParts[1].newGet);
        Assert.Empty(factory.legBox);
        Refused("Btn_MakeRandom");

        // The make clip, its fade and the result room; then the make window opens again by itself.
        Run("wait 6");
        Assert.True(factory.factoryCamResult.enabled);
        Run("press Btn_MakeSelect");
        Refused("Btn_MakeLeg");
        Assert.True(factory.armMakeBtn.enabled);

        Run("press Btn_MakeBack");
        // A random make costs another 50 gems and adds one part from the body or arm box. The test
        // accepts either outcome, then checks that the part made is marked new and that one part
        // is left across the two boxes.
        Run("press Btn_MakeRandom");
        Assert.Equal(50, Data.gem);
        Assert.Equal(5, Data.getBodys.Count + Data.getArms.Count + Data.getLegs.Count);
        bool body = Data.getBodys.Contains(1);
        Assert.True(body ? Data.bodyParts[1].newGet : Data.armParts[1].newGet);
        Assert.Equal(1, factory.bodyBox.Count + factory.armBox.Count);

        // Below 50 gems, once the make window reopens, the factory shows its third message text
        // and refuses a random make.
        Data.gem = 49;
        Run("wait 6");
        Assert.True(factory.factoryMessage.enabled);
        Assert.Equal(LanguageCtrl.instance.tFactoryMass3, factory.factoryMessage.text);
        Refused("Btn_MakeRandom");

        // After the restart the two legs and the three body and arm parts remain, so both makes
        // were saved.
        Restart();
        Assert.Equal(new[] { 0, 1 }, Data.getLegs);
        Assert.Equal(3, Data.getBodys.Count + Data.getArms.Count);
        Assert.DoesNotContain("Exception", Log);
    }
}
