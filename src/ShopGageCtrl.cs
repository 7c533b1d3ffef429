/*
 * Shows the stat gauges for the shop item currently selected in ShopMgr, compared with the item
 * the robot has equipped. The chosen category's gauge group is activated and the other four are
 * hidden. Each gauge line in that group gets a scale maximum set by its own gauge type, then
 * receives the equipped stat and the difference the shop item would make. The equipped items are
 * read from RobotMgr's lists at their current indices. REPAIR and REFUEL hide every group.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopGageCtrl : MonoBehaviour
{
    /// <summary>
    /// Each group exposes gauge lines line1 to line5. Only the lines used by that category are
    /// touched.
    /// </summary>
    public WPUpgradeGageGroup gageRWP;
    public WPUpgradeGageGroup gageLWP;
    public WPUpgradeGageGroup gageGasTank;
    public WPUpgradeGageGroup gageDrone;
    public WPUpgradeGageGroup gageElecShocker;

    public void UpdateInfoDisplayer(ShopItemBtnCtrl.BtnType type)
    {
        // currentBtn is dereferenced without a check, so it must be set before this is called.
        ShopItemBtnCtrl ctrl = ShopMgr.instance.currentBtn;

        List<AbilityGageCtrl> abilitys = new List<AbilityGageCtrl>();

        // The candidate systems can be null. In that case the gauge maxima are still set, but no
        // UpdateNextDisplay call is made, so the lines keep whatever they last showed.
        WPSystem rwpSys = ctrl.rwpSys;
        WPSystem lwpSys = ctrl.lwpSys;
        GasTankCtrl gasTankSys = ctrl.gasTankSys;
        // These lookups run for every type, including REPAIR and REFUEL, so each RobotMgr index
        // must be in range for its list whichever category is shown.
        WPTypeGun equipRWP = RobotMgr.instance.rWps[RobotMgr.instance.rWpIdx].GetComponent<WPTypeGun>();
        WPTypeThrower equipLWP = RobotMgr.instance.lWps[RobotMgr.instance.lWpIdx].GetComponent<WPTypeThrower>();
        GasTankCtrl equipGasTank = RobotMgr.instance.gasTanks[RobotMgr.instance.gasTankIdx].GetComponent<GasTankCtrl>();
        DroneCtrl droneSys = ctrl.droneSys;
        DroneCtrl equipDrone = RobotMgr.instance.drones[RobotMgr.instance.droneIdx].GetComponent<DroneCtrl>();
        ElecShockerCtrl elecShockerSys = ctrl.elecShockerSys;
        // elecShockers already holds ElecShockerCtrl references, so no GetComponent call is
        // needed.
        ElecShockerCtrl equipElecShocker = RobotMgr.instance.elecShockers[RobotMgr.instance.elecShockerIdx];

        // Each case calls SetActive on all five groups, so at most one stays visible. A type with
        // no case leaves visibility unchanged.
        switch (type)
        {
            case ShopItemBtnCtrl.BtnType.RWP:
                gageRWP.gameObject.SetActive(true);
                gageLWP.gameObject.SetActive(false);
                gageGasTank.gameObject.SetActive(false);
                gageDrone.gameObject.SetActive(false);
                gageElecShocker.gameObject.SetActive(false);

                abilitys.Add(gageRWP.line1);
                abilitys.Add(gageRWP.line2);
                abilitys.Add(gageRWP.line3);
                abilitys.Add(gageRWP.line4);
                // line5 is optional in the RWP and LWP groups. When it is absent it is neither
                // added to the list nor updated.
                if (gageRWP.line5 != null)
                {
                    abilitys.Add(gageRWP.line5);
                }
                // The maxima are set before any UpdateNextDisplay call, so each line already has
                // its maximum when it receives values.
                MaxGageValueSetting(abilitys);
                if (rwpSys != null)
                {
                    // The second argument is a delta. Example: equipped power 8 and candidate
                    // power 12 give UpdateNextDisplay(8, 4); a weaker candidate gives a negative
                    // delta.
                    gageRWP.line1.UpdateNextDisplay(equipRWP.power, rwpSys.power - equipRWP.power);
                    gageRWP.line2.UpdateNextDisplay(equipRWP.rpm, rwpSys.rpm - equipRWP.rpm);
                    gageRWP.line3.UpdateNextDisplay(equipRWP.shootingRange, rwpSys.shootingRange - equipRWP.shootingRange);
                    gageRWP.line4.UpdateNextDisplay(equipRWP.cooling, rwpSys.cooling - equipRWP.cooling);
                    if (gageRWP.line5 != null)
                    {
                        gageRWP.line5.UpdateNextDisplay(equipRWP.spread, rwpSys.spread - equipRWP.spread);
                    }
                }
                break;
            case ShopItemBtnCtrl.BtnType.LWP:
                gageRWP.gameObject.SetActive(false);
                gageLWP.gameObject.SetActive(true);
                gageGasTank.gameObject.SetActive(false);
                gageDrone.gameObject.SetActive(false);
                gageElecShocker.gameObject.SetActive(false);

                abilitys.Add(gageLWP.line1);
                abilitys.Add(gageLWP.line2);
                abilitys.Add(gageLWP.line3);
                abilitys.Add(gageLWP.line4);
                if (gageLWP.line5 != null)
                {
                    abilitys.Add(gageLWP.line5);
                }
                MaxGageValueSetting(abilitys);
                if (lwpSys != null)
                {
                    gageLWP.line1.UpdateNextDisplay(equipLWP.power, lwpSys.power - equipLWP.power);
                    // The left weapon uses efficiency on line2 and spread on line4. If line5 is
                    // present it gets a maximum but is not updated in this case.
                    gageLWP.line2.UpdateNextDisplay(equipLWP.efficiency, lwpSys.efficiency - equipLWP.efficiency);
                    gageLWP.line3.UpdateNextDisplay(equipLWP.shootingRange, lwpSys.shootingRange - equipLWP.shootingRange);
                    gageLWP.line4.UpdateNextDisplay(equipLWP.spread, lwpSys.spread - equipLWP.spread);
                }
                break;
            case ShopItemBtnCtrl.BtnType.GASTANK:
                gageRWP.gameObject.SetActive(false);
                gageLWP.gameObject.SetActive(false);
                gageGasTank.gameObject.SetActive(true);
                gageDrone.gameObject.SetActive(false);
                gageElecShocker.gameObject.SetActive(false);

                abilitys.Add(gageGasTank.line1);
                abilitys.Add(gageGasTank.line2);
                MaxGageValueSetting(abilitys);
                if (gasTankSys != null)
                {
                    // The gas tank compares two stats, volume on line1 and weight on line2.
                    gageGasTank.line1.UpdateNextDisplay(equipGasTank.volume, gasTankSys.volume - equipGasTank.volume);
                    gageGasTank.line2.UpdateNextDisplay(equipGasTank.weight, gasTankSys.weight - equipGasTank.weight);
                }
                break;
            case ShopItemBtnCtrl.BtnType.DRONE:
                gageRWP.gameObject.SetActive(false);
                gageLWP.gameObject.SetActive(false);
                gageGasTank.gameObject.SetActive(false);
                gageDrone.gameObject.SetActive(true);
                gageElecShocker.gameObject.SetActive(false);

                abilitys.Add(gageDrone.line1);
                MaxGageValueSetting(abilitys);
                if (droneSys != null)
                {
                    // The drone group has one line, which compares repairAbility.
                    gageDrone.line1.UpdateNextDisplay(equipDrone.repairAbility, droneSys.repairAbility - equipDrone.repairAbility);
                }
                break;
            case ShopItemBtnCtrl.BtnType.ESHOCKER:
                gageRWP.gameObject.SetActive(false);
                gageLWP.gameObject.SetActive(false);
                gageGasTank.gameObject.SetActive(false);
                gageDrone.gameObject.SetActive(false);
                gageElecShocker.gameObject.SetActive(true);

                abilitys.Add(gageElecShocker.line1);
                abilitys.Add(gageElecShocker.line2);
                MaxGageValueSetting(abilitys);
                if (elecShockerSys != null)
                {
                    // The electric shocker compares power on line1 and autoEmit on line2.
                    gageElecShocker.line1.UpdateNextDisplay(equipElecShocker.power, elecShockerSys.power - equipElecShocker.power);
                    gageElecShocker.line2.UpdateNextDisplay(equipElecShocker.autoEmit, elecShockerSys.autoEmit - equipElecShocker.autoEmit);
                }
                break;

            // REPAIR and REFUEL show no gauges, so all five groups are hidden.
            case ShopItemBtnCtrl.BtnType.REPAIR:
                gageRWP.gameObject.SetActive(false);
                gageLWP.gameObject.SetActive(false);
                gageGasTank.gameObject.SetActive(false);
                gageDrone.gameObject.SetActive(false);
                gageElecShocker.gameObject.SetActive(false);
                break;
            case ShopItemBtnCtrl.BtnType.REFUEL:
                gageRWP.gameObject.SetActive(false);
                gageLWP.gameObject.SetActive(false);
                gageGasTank.gameObject.SetActive(false);
                gageDrone.gameObject.SetActive(false);
                gageElecShocker.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Sets each line's scale cap from its own GageType, not from its position in the group. Null
    /// entries are skipped, and a type with no case keeps its existing maximum.
    /// </summary>
    void MaxGageValueSetting(List<AbilityGageCtrl> abilitys)
    {
        for (int i = 0; i < abilitys.Count; i++)
        {
            if (abilitys[i] != null)
            {
                // Example: a Rate line is capped at 1000 and a Pow line at 20, whichever of line1
                // to line5 it occupies.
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
                }
            }
        }
    }
}
