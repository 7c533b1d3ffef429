/*
 * Fills the garage upgrade panels that compare the equipped part with the part selected in the
 * garage. Each comparison method reads two indices from RobotMgr.instance, the equipped one (such
 * as rWpIdx) and the selected one (such as selectRWpIdx). It then turns on the matching
 * WPUpgradeGageGroup, sets the gage caps through MaxGageValueSetting, and passes each stat to
 * UpdateNextDisplay as the current value plus the difference to the selected part. The repair and
 * refuel panels instead show one base-plus-bonus value with a zero difference. Drone and electric
 * shocker panels switch each other off, as do repair and refuel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageWPGageCtrl : MonoBehaviour 
{
    /// <summary>
    /// One panel group per part kind. The weapon groups use line1 to line4, the gas tank and
    /// electric shocker groups use two lines, and drone, repair and refuel use line1 only. Repair
    /// and refuel also use brickLine1.
    /// </summary>
    public WPUpgradeGageGroup infoARCurrent;
    public WPUpgradeGageGroup infoMGCurrent;
    public WPUpgradeGageGroup infoSGCurrent;
    public WPUpgradeGageGroup infoFTCurrent;
    public WPUpgradeGageGroup infoFzTCurrent;
    public WPUpgradeGageGroup infoGasTank;
    public WPUpgradeGageGroup infoDrone;
	public WPUpgradeGageGroup infoElecShocker;
    public WPUpgradeGageGroup infoRepair;
    public WPUpgradeGageGroup infoRefuel;

    /// <summary>
    /// Builds the weapon comparison for the given type. The AR, MG and SG cases read the right-hand
    /// weapon's WPTypeGun stats, and the FT and FzT cases read the left-hand weapon's WPTypeThrower
    /// stats.
    /// </summary>
    public void UpdateInfoDisplayer(WpType type)
    {
        List<AbilityGageCtrl> abilitys = new List<AbilityGageCtrl>();
        // All six lookups run before the switch, so every listed array and index must resolve for
        // any type, even a type the switch ignores.
        WPTypeGun nextWP = RobotMgr.instance.rWps[RobotMgr.instance.selectRWpIdx].GetComponent<WPTypeGun>();
        WPTypeThrower nextTank = RobotMgr.instance.lWps[RobotMgr.instance.selectLWpIdx].GetComponent<WPTypeThrower>();
        GasTankCtrl nextGas = RobotMgr.instance.gasTanks[RobotMgr.instance.selectGasTankIdx].GetComponent<GasTankCtrl>();
        WPTypeGun currWP = RobotMgr.instance.rWps[RobotMgr.instance.rWpIdx].GetComponent<WPTypeGun>();
        WPTypeThrower currTank = RobotMgr.instance.lWps[RobotMgr.instance.lWpIdx].GetComponent<WPTypeThrower>();
        GasTankCtrl currGas = RobotMgr.instance.gasTanks[RobotMgr.instance.gasTankIdx].GetComponent<GasTankCtrl>();
        // A type outside these five cases changes no panel. This method only turns the chosen
        // group on and never hides the other weapon groups.
        switch (type)
        {
            case WpType.AR:
                infoARCurrent.gameObject.SetActive(true);
                abilitys.Add(infoARCurrent.line1);
                abilitys.Add(infoARCurrent.line2);
                abilitys.Add(infoARCurrent.line3);
                abilitys.Add(infoARCurrent.line4);
                // The caps are set before any UpdateNextDisplay call in this method.
                MaxGageValueSetting(abilitys);
                // The second argument is the selected part minus the equipped one. For example, a
                // current power of 10 and a selected power of 12 pass (10, 2). A weaker selection,
                // such as 12 to 9, passes a negative -3.
                infoARCurrent.line1.UpdateNextDisplay(currWP.power, nextWP.power - currWP.power);
                infoARCurrent.line2.UpdateNextDisplay(currWP.rpm, nextWP.rpm - currWP.rpm);
                infoARCurrent.line3.UpdateNextDisplay(currWP.shootingRange, nextWP.shootingRange - currWP.shootingRange);
                infoARCurrent.line4.UpdateNextDisplay(currWP.cooling, nextWP.cooling - currWP.cooling);
                break;
            case WpType.MG:
                infoMGCurrent.gameObject.SetActive(true);
                abilitys.Add(infoMGCurrent.line1);
                abilitys.Add(infoMGCurrent.line2);
                abilitys.Add(infoMGCurrent.line3);
                abilitys.Add(infoMGCurrent.line4);
                MaxGageValueSetting(abilitys);
                infoMGCurrent.line1.UpdateNextDisplay(currWP.power, nextWP.power - currWP.power);
                infoMGCurrent.line2.UpdateNextDisplay(currWP.rpm, nextWP.rpm - currWP.rpm);
                infoMGCurrent.line3.UpdateNextDisplay(currWP.shootingRange, nextWP.shootingRange - currWP.shootingRange);
                infoMGCurrent.line4.UpdateNextDisplay(currWP.cooling, nextWP.cooling - currWP.cooling);
                break;
            case WpType.SG:
                infoSGCurrent.gameObject.SetActive(true);
                abilitys.Add(infoSGCurrent.line1);
                abilitys.Add(infoSGCurrent.line2);
                abilitys.Add(infoSGCurrent.line3);
                abilitys.Add(infoSGCurrent.line4);
                MaxGageValueSetting(abilitys);
                infoSGCurrent.line1.UpdateNextDisplay(currWP.power, nextWP.power - currWP.power);
                infoSGCurrent.line2.UpdateNextDisplay(currWP.rpm, nextWP.rpm - currWP.rpm);
                infoSGCurrent.line3.UpdateNextDisplay(currWP.shootingRange, nextWP.shootingRange - currWP.shootingRange);
                // The shotgun's fourth line shows spread where the AR and MG groups show cooling.
                infoSGCurrent.line4.UpdateNextDisplay(currWP.spread, nextWP.spread - currWP.spread);
                break;
            case WpType.FT:
                infoFTCurrent.gameObject.SetActive(true);
                abilitys.Add(infoFTCurrent.line1);
                abilitys.Add(infoFTCurrent.line2);
                abilitys.Add(infoFTCurrent.line3);
                abilitys.Add(infoFTCurrent.line4);
                MaxGageValueSetting(abilitys);
                // The thrower groups show efficiency on line2 where the gun groups show rpm.
                infoFTCurrent.line1.UpdateNextDisplay(currTank.power, nextTank.power - currTank.power);
                infoFTCurrent.line2.UpdateNextDisplay(currTank.efficiency, nextTank.efficiency - currTank.efficiency);
                infoFTCurrent.line3.UpdateNextDisplay(currTank.shootingRange, nextTank.shootingRange - currTank.shootingRange);
                infoFTCurrent.line4.UpdateNextDisplay(currTank.spread, nextTank.spread - currTank.spread);
                break;
            case WpType.FzT:
                infoFzTCurrent.gameObject.SetActive(true);
                abilitys.Add(infoFzTCurrent.line1);
                abilitys.Add(infoFzTCurrent.line2);
                abilitys.Add(infoFzTCurrent.line3);
                abilitys.Add(infoFzTCurrent.line4);
                MaxGageValueSetting(abilitys);
                infoFzTCurrent.line1.UpdateNextDisplay(currTank.power, nextTank.power - currTank.power);
                infoFzTCurrent.line2.UpdateNextDisplay(currTank.efficiency, nextTank.efficiency - currTank.efficiency);
                infoFzTCurrent.line3.UpdateNextDisplay(currTank.shootingRange, nextTank.shootingRange - currTank.shootingRange);
                infoFzTCurrent.line4.UpdateNextDisplay(currTank.spread, nextTank.spread - currTank.spread);
                break;
        }
    }

    /// <summary>
    /// Compares the equipped gas tank (gasTankIdx) with the selected one (selectGasTankIdx) on
    /// volume and weight. The values come from RobotMgr.instance, not from the argument.
    /// </summary>
    public void UpdateInfoDisplayer(GasTankCtrl gasTankSys)
    {
        List<AbilityGageCtrl> abilitys = new List<AbilityGageCtrl>();
        GasTankCtrl nextGas = RobotMgr.instance.gasTanks[RobotMgr.instance.selectGasTankIdx].GetComponent<GasTankCtrl>();
        GasTankCtrl currGas = RobotMgr.instance.gasTanks[RobotMgr.instance.gasTankIdx].GetComponent<GasTankCtrl>();
        infoGasTank.gameObject.SetActive(true);
        abilitys.Add(infoGasTank.line1);
        abilitys.Add(infoGasTank.line2);
        MaxGageValueSetting(abilitys);
        infoGasTank.line1.UpdateNextDisplay(currGas.volume, nextGas.volume - currGas.volume);
        infoGasTank.line2.UpdateNextDisplay(currGas.weight, nextGas.weight - currGas.weight);
    }

    /// <summary>
    /// Compares repairAbility between the equipped drone (droneIdx) and the selected one
    /// (selectDroneIdx).
    /// </summary>
    public void UpdateInfoDisplayer(DroneCtrl droneSys)
    {
        List<AbilityGageCtrl> abilitys = new List<AbilityGageCtrl>();
        DroneCtrl nextDrone = RobotMgr.instance.drones[RobotMgr.instance.selectDroneIdx].GetComponent<DroneCtrl>();
        DroneCtrl currDrone = RobotMgr.instance.drones[RobotMgr.instance.droneIdx].GetComponent<DroneCtrl>();
        infoDrone.gameObject.SetActive(true);
        // The drone and electric shocker panels share a slot, so showing one hides the other.
        infoElecShocker.gameObject.SetActive(false);
        abilitys.Add(infoDrone.line1);
        MaxGageValueSetting(abilitys);
        infoDrone.line1.UpdateNextDisplay(currDrone.repairAbility, nextDrone.repairAbility - currDrone.repairAbility);
    }

    /// <summary>
    /// Compares power and autoEmit between the equipped and selected electric shockers.
    /// </summary>
    public void UpdateInfoDisplayer(ElecShockerCtrl eShockerSys)
    {
        List<AbilityGageCtrl> abilitys = new List<AbilityGageCtrl>();
        // The elecShockers entries are used as ElecShockerCtrl directly, with no GetComponent
        // call.
        ElecShockerCtrl nextEShocker = RobotMgr.instance.elecShockers[RobotMgr.instance.selectElecShockerIdx];
        ElecShockerCtrl currEShocker = RobotMgr.instance.elecShockers[RobotMgr.instance.elecShockerIdx];
        infoDrone.gameObject.SetActive(false);
        infoElecShocker.gameObject.SetActive(true);
        abilitys.Add(infoElecShocker.line1);
        abilitys.Add(infoElecShocker.line2);
        MaxGageValueSetting(abilitys);
        infoElecShocker.line1.UpdateNextDisplay(currEShocker.power, nextEShocker.power - currEShocker.power);
        infoElecShocker.line2.UpdateNextDisplay(currEShocker.autoEmit, nextEShocker.autoEmit - currEShocker.autoEmit);
    }

    /// <summary>
    /// Shows the supply repair unit's ability and carry amount, each including its upgrade bonus
    /// from gameData.repairData.
    /// </summary>
    public void UpdateRepairInfoDisplayer()
    {
        List<AbilityGageCtrl> abilitys = new List<AbilityGageCtrl>();
        RepairCtrl current = RobotMgr.instance.supplyRepair;
        infoRepair.gameObject.SetActive(true);
        infoRefuel.gameObject.SetActive(false);
        abilitys.Add(infoRepair.line1);
        MaxGageValueSetting(abilitys);
        // The value shown is base plus bonus, with a difference of 0. For example, repairAbility
        // 30 with addRepairAbility 5 passes (35, 0).
        infoRepair.line1.UpdateNextDisplay(current.repairAbility + RobotMgr.instance.gameData.repairData.addRepairAbility, 0);
        infoRepair.brickLine1.UpdateDisplay(current.carryAmount + RobotMgr.instance.gameData.repairData.addCarryAmount);
    }

    /// <summary>
    /// Same layout as the repair panel, but for supplyRefuel with bonuses from gameData.refuelData.
    /// </summary>
    public void UpdateRefuleInfoDisplayer()
    {
        List<AbilityGageCtrl> abilitys = new List<AbilityGageCtrl>();
        RepairCtrl current = RobotMgr.instance.supplyRefuel;
        infoRepair.gameObject.SetActive(false);
        infoRefuel.gameObject.SetActive(true);
        abilitys.Add(infoRefuel.line1);
        MaxGageValueSetting(abilitys);
        // The refuel unit is also a RepairCtrl, so its base ability is read from repairAbility and
        // the refuel bonus is added to it.
        infoRefuel.line1.UpdateNextDisplay(current.repairAbility + RobotMgr.instance.gameData.refuelData.addRefuelAbility, 0);
        infoRefuel.brickLine1.UpdateDisplay(current.carryAmount + RobotMgr.instance.gameData.refuelData.addCarryAmount);
    }

    /// <summary>
    /// Sets each gage's maxGageValue from that gage's own type, not from its line position.
    /// </summary>
    void MaxGageValueSetting(List<AbilityGageCtrl> abilitys)
    {
        for (int i = 0; i < abilitys.Count; i++)
        {
            // For example, a gage of type Range gets 70 and one of type FTPow gets 15. A type not
            // listed here keeps its current maxGageValue.
            switch (abilitys[i].type)
            {
                case AbilityGageCtrl.GageType.Pow:
                    abilitys[i].maxGageValue = 20;
                    break;
                case AbilityGageCtrl.GageType.Rate:
                    abilitys[i].maxGageValue = 1000;
                    break;
                case AbilityGageCtrl.GageType.Range:
                    abilitys[i].maxGageValue = 70;
                    break;
                case AbilityGageCtrl.GageType.Cooling:
                    abilitys[i].maxGageValue = 200;
                    break;
                case AbilityGageCtrl.GageType.Spread:
                    abilitys[i].maxGageValue = 90;
                    break;
                case AbilityGageCtrl.GageType.Efficiency:
                    abilitys[i].maxGageValue = 200;
                    break;
                case AbilityGageCtrl.GageType.Conduction:
                    abilitys[i].maxGageValue = 100;
                    break;
                case AbilityGageCtrl.GageType.FTPow:
                    abilitys[i].maxGageValue = 15;
                    break;
                case AbilityGageCtrl.GageType.GTVolume:
                    abilitys[i].maxGageValue = 200;
                    break;
                case AbilityGageCtrl.GageType.GTWeight:
                    abilitys[i].maxGageValue = 50;
                    break;
                case AbilityGageCtrl.GageType.Repair:
                    abilitys[i].maxGageValue = 70;
                    break;
                case AbilityGageCtrl.GageType.EPow:
                    abilitys[i].maxGageValue = 30;
                    break;
                case AbilityGageCtrl.GageType.EAutoEmit:
                    abilitys[i].maxGageValue = 150;
                    break;
                case AbilityGageCtrl.GageType.SupplyRepair:
                    abilitys[i].maxGageValue = 100;
                    break;
                case AbilityGageCtrl.GageType.SupplyRefuel:
                    abilitys[i].maxGageValue = 100;
                    break;
            }
        }
    }
}
