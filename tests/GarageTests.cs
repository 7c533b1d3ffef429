using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
    static RobotMgr Robot => RobotMgr.instance;
    static GarageUIMgr Garage => GarageUIMgr.instance;
    static Player GarageRobot => GameObject.Find("GarageRobot").GetComponent<Player>();

    static int ArrowState(HLArrowType type)
    {
        HighLowArrow arrow = UIDataMgr.instance.highLowArrows.First(a => a.hlArrowType == type);
        return arrow.lowArrow.activeSelf ? 0 : arrow.sameArrow.activeSelf ? 1 : 2;
    }

    /// <summary>
    /// Title, map, then the garage with the two hooks its scene calls when it opens.
    /// </summary>
    void OpenGarage()
    {
        Run("call TitleUIManager TitleUIMgr.OnClickStartBtn");
        Run("wait 3");
        Run("call TitleUIManager TitleUIMgr.OnClickGarageBtn");
        Run("wait 1");
        Run("call GarageUIManager GarageUIMgr.GettingPartsCheck");
        Run("call GarageUIManager GarageUIMgr.SetDefault");
    }

    /// <summary>
    /// A part button press, as PartsBtnDefault makes it: the button is selected, then clicked.
    /// </summary>
    void ClickPart(string name)
    {
        Run("call " + name + " PartsBtn.ChangeBtnState true");
        Run("call " + name + " PartsBtn.OnClickBtn");
    }

    void OpenFactory()
    {
        Run("call TitleUIManager TitleUIMgr.OnClickStartBtn");
        Run("wait 3");
        Run("call TitleUIManager TitleUIMgr.OnClickFactoryBtn");
        Run("wait 1");
        Run("call FactoryFadeImage FactoryFadeImage.FactoryCamResultOn");
        Run("wait 2.5");
    }

    [Fact]
    public void APartIsComparedWithTheEquippedOneAndLosesItsNewMark()
    {
        Boot();
        Data.getBodys.Add(1);
        Data.bodyParts[1].newGet = true;
        OpenGarage();

        PartsBtn guard = Get<PartsBtn>("Btn_Body_1");
        Assert.False(guard.locking);
        Assert.True(Get<PartsBtn>("Btn_Body_2").locking);
        Assert.True(guard.newImg.enabled);
        Assert.True(Get<CategoryBtn>("Btn_CatCore").newImg.enabled);

        ClickPart("Btn_Body_1");
        Run("call TitleUIManager UIDataMgr.UpdateRobotTotalData");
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
        Assert.False(Data.bodyParts[1].newGet);
        Assert.False(guard.newImg.enabled);
        Run("call Btn_CatCore CategoryBtn.OnClickBtn");
        Assert.False(Get<CategoryBtn>("Btn_CatCore").newImg.enabled);

        ClickPart("Btn_Body_2");
        Assert.False(Garage.equipBtn.activeSelf);
        Assert.False(Garage.equipingBtn.activeSelf);

        Run("call GarageUIManager GarageUIMgr.OnClickBtn etc");
        ClickPart("Btn_Drone_1");
        WPUpgradeGageGroup drone = Garage.wpGageCtrl.infoDrone;
        Assert.True(drone.gameObject.activeSelf);
        Assert.False(Garage.wpGageCtrl.infoElecShocker.gameObject.activeSelf);
        Assert.Equal(2f / drone.line1.maxGageValue, drone.line1.upGage.fillAmount, 3);
        Assert.Equal(4f / drone.line1.maxGageValue, drone.line1.downGage.fillAmount, 3);
        Assert.Equal(new Color(0.1f, 0.4f, 1.0f), drone.line1.downGage.color);

        Transform table = Garage.turnTableCtrl.transform;
        Run("call GarageUIManager GarageUIMgr.OnClickBtn gastank");
        Run("wait 3");
        Assert.InRange(table.eulerAngles.y, 134f, 146f);
        Run("call GarageUIManager GarageUIMgr.OnClickBtn body");
        Run("wait 3");
        Assert.True(table.eulerAngles.y < 6f || table.eulerAngles.y > 354f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void EquippingAPartIsSavedAndMovesTheTotals()
    {
        Boot();
        Data.getBodys.Add(1);
        OpenGarage();

        ClickPart("Btn_Body_1");
        Run("call GarageUIManager GarageUIMgr.OnClickEquipBtn");
        Run("call TitleUIManager UIDataMgr.UpdateRobotTotalData");
        Assert.Equal(1, Robot.bodyIdx);
        Assert.Equal(1, Data.bodyIdx);
        Assert.Equal(110, Robot.hp);
        Assert.Equal(60, Robot.def);
        Assert.Equal(25, Robot.magnet);
        Assert.Contains("Total_Hp: 110", Run("show"));
        Assert.Equal(1, GarageRobot.currentBody.GetComponent<ItemPartsInfo>().id);
        Assert.False(Garage.equipBtn.activeSelf);
        Assert.True(Get<PartsBtn>("Btn_Body_1").equipMark.enabled);

        Restart();
        Assert.Equal(1, Data.bodyIdx);
        Assert.Equal(1, Robot.bodyIdx);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void APreviewedLeftWeaponIsTakenOffWhenTheWindowChanges()
    {
        Boot();
        OpenGarage();
        Run("call GarageUIManager GarageUIMgr.OnClickBtn weapon");
        Run("wait 0.5");
        ClickPart("Btn_LWp_11");
        Assert.Equal(11, GarageRobot.currentLWp.GetComponent<WPSystem>().id);

        Run("call GarageUIManager GarageUIMgr.OnClickBtn body");
        Run("wait 0.5");
        Assert.Equal(10, GarageRobot.currentLWp.GetComponent<WPSystem>().id);
        Assert.Equal(0, Robot.selectLWpIdx);
        Assert.Equal(0, Data.lWpIdx);
    }

    [Fact]
    public void AnUpgradeTakesThePriceAndRaisesTheStatStepByStepUpToLevelThree()
    {
        Boot();
        Data.coin = 25 + 49 + 90;
        OpenGarage();
        Run("call Btn_BodyStat_HP SelectBtn.ChangeBtnState true");
        Assert.True(Garage.upgradeOnBtn.activeSelf);
        Assert.Contains("Body_HpCost: 25", Run("show"));

        int[] coinsLeft = { 139, 90, 0 };
        int[] bonus = { 3, 5, 7 };
        for (int level = 1; level <= 3; level++)
        {
            Run("call GarageUIManager GarageUIMgr.OnClickUpgradeBtn");
            Assert.Equal(coinsLeft[level - 1], Data.coin);
            Assert.Equal(level, Data.bodyParts[0].hpLevel);
            Assert.Equal(bonus[level - 1], Data.bodyParts[0].hp);
            Assert.Contains("Body_Hp: " + (60 + bonus[level - 1]), Run("show"));
        }
        Assert.False(Garage.upgradeOnBtn.activeSelf);
        Assert.DoesNotContain("Body_HpCost", Run("show"));
        Assert.Equal(3, Data.totalUpPoint);
        Assert.True(Data.beginnerMechanic);

        Data.coin = 5000;
        Run("call Btn_BodyStat_HP SelectBtn.ChangeBtnState true");
        Assert.False(Garage.upgradeOnBtn.activeSelf);
        Run("call Btn_BodyStat_DEF SelectBtn.ChangeBtnState true");
        Assert.True(Garage.upgradeOnBtn.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheUpgradeButtonNeedsThePriceOfTheLevelAndTheUnlockRateOfThePart()
    {
        Boot();
        Data.getBodys.Add(3);
        Data.bodyParts[3].hpLevel = 1;
        Data.coin = 101;
        OpenGarage();
        ClickPart("Btn_Body_3");
        Run("call Btn_BodyStat_HP SelectBtn.ChangeBtnState true");
        Assert.Contains("Body_HpCost: 102", Run("show"));
        Assert.False(Garage.upgradeOnBtn.activeSelf);

        Data.coin = 102;
        Run("call Btn_BodyStat_HP SelectBtn.ChangeBtnState true");
        Assert.True(Garage.upgradeOnBtn.activeSelf);

        Run("call GarageUIManager GarageUIMgr.OnClickBtn supply");
        Run("wait 0.5");
        ClickPart("Btn_Repair");
        Data.coin = 109;
        Run("call Btn_RepairStat_RepariAblity SelectBtn.ChangeBtnState true");
        Assert.False(Garage.upgradeOnBtn.activeSelf);
        Data.coin = 110;
        Run("call Btn_RepairStat_RepariAblity SelectBtn.ChangeBtnState true");
        Assert.True(Garage.upgradeOnBtn.activeSelf);
        Run("call GarageUIManager GarageUIMgr.OnClickUpgradeBtn");
        Assert.Equal(0, Data.coin);
        Assert.Equal(1, Data.repairData.repairAbilityLevel);
        Assert.Equal(6, Data.repairData.addRepairAbility);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheFactoryMakesAChosenThenARandomPartForGemsFromTheRanksBoxes()
    {
        Boot();
        Data.gem = 150;
        OpenFactory();
        FactoryUIMgr factory = Get<FactoryUIMgr>("TitleUIManager");
        Assert.False(factory.factoryMessage.enabled);
        Assert.Equal(new[] { 1 }, factory.legBox.Select(p => p.id));

        EngineHost.AdsReady = false;
        Run("call TitleUIManager FactoryUIMgr.OnClickSelecMakeParts");
        Run("call TitleUIManager FactoryUIMgr.OnClickPartsSelMake leg");
        Run("wait 1");
        Assert.Equal(150, Data.gem);
        Assert.Equal(new[] { 0 }, Data.getLegs);

        EngineHost.AdsReady = true;
        Run("call TitleUIManager FactoryUIMgr.OnClickSelecMakeParts");
        Run("call TitleUIManager FactoryUIMgr.OnClickPartsSelMake leg");
        Run("wait 1");
        Assert.Equal(100, Data.gem);
        Assert.Equal(new[] { 0, 1 }, Data.getLegs);
        Assert.True(Data.legParts[1].newGet);
        Assert.Empty(factory.legBox);

        Run("call TitleUIManager FactoryUIMgr.OnClickSelecMakeParts");
        Assert.False(factory.legMakeBtn.enabled);
        Assert.True(factory.armMakeBtn.enabled);

        Run("call TitleUIManager FactoryUIMgr.OnClickMakeBtn true");
        Assert.Equal(50, Data.gem);
        Assert.Equal(5, Data.getBodys.Count + Data.getArms.Count + Data.getLegs.Count);
        bool body = Data.getBodys.Contains(1);
        Assert.True(body ? Data.bodyParts[1].newGet : Data.armParts[1].newGet);
        Assert.Equal(1, factory.bodyBox.Count + factory.armBox.Count);

        Data.gem = 49;
        Run("call FactoryFadeImage FactoryFadeImage.FactoryCamResultOn");
        Run("wait 2.5");
        Assert.True(factory.factoryMessage.enabled);
        Assert.Equal(LanguageCtrl.instance.tFactoryMass3, factory.factoryMessage.text);

        Data.gem = 50;
        Run("call TitleUIManager FactoryUIMgr.OnClickMakeBtn true");
        Assert.Equal(0, Data.gem);
        Data.gem = 500;
        Run("call FactoryFadeImage FactoryFadeImage.FactoryCamResultOn");
        Run("wait 2.5");
        Assert.False(factory.CheckBtn());
        Assert.Equal(LanguageCtrl.instance.tFactoryMass1, factory.factoryMessage.text);

        Restart();
        Assert.Equal(new[] { 0, 1 }, Data.getBodys);
        Assert.Equal(new[] { 0, 1 }, Data.getArms);
        Assert.Equal(new[] { 0, 1 }, Data.getLegs);
        Assert.DoesNotContain("Exception", Log);
    }
}
