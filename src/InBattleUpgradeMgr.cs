/*
 * Tracks in-battle upgrade levels for the player's right-hand gun and left-hand thrower, and
 * applies stat bonuses to them. Initialize finds the upgrade UI and the weapons held by the object
 * tagged PLAYER. It copies their starting stats into rWpData and lWpData and loads the level-1
 * bonuses. Each WpUpgrade call adds the loaded bonuses to one weapon, raises that hand's level and
 * reloads the bonus tables, so the add* fields hold the step to the next level. ResetDefault
 * writes the copied stats back and returns the levels to 1, and Initialize has to run before the
 * other methods use the stored weapons and UI.
 */
using UnityEngine;

public class InBattleUpgradeMgr : MonoBehaviour {

    /// <summary>
    /// Both weapons are filled in by Initialize from the player's PlayerWPCtrl, and upgrades change
    /// their stat fields in place.
    /// </summary>
    public WPTypeGun rWp;
    public WPTypeThrower lWp;

    /// <summary>
    /// Found in Initialize; WpUpgrade calls it, so Initialize has to run before any upgrade.
    /// </summary>
    private WPUpgradeUI wpUpgradeUI;

    /// <summary>
    /// Levels start at 1 and go up by one per upgrade of that hand. The bonus tables cover levels 1
    /// to 4.
    /// </summary>
    public int rWPLevel = 1;
    public int lWPLevel = 1;

    /// <summary>
    /// Holds the right weapon's starting stats from WpOriginData together with its bonus for the
    /// current level.
    /// </summary>
    public WPData rWpData = new WPData();

    public WPData lWpData = new WPData();

    /// <summary>
    /// Each level method writes only the add* fields for its own weapon type plus cost, and the
    /// other add* fields keep their earlier values. A level outside 1 to 4 matches no branch and
    /// changes nothing.
    /// </summary>
    public class WPData
    {
        public WpType type;
        //을 쏘는 무기
        public float power;
        public float rpm;
        public float range;
        public float recoil;
        public float maxCooling;
        public float spread;
        //던지는 무기
        public float efficiency;
        public float conduction;

        /// <summary>
        /// The amounts WpUpgrade adds to the matching weapon stats on the next upgrade of that
        /// hand.
        /// </summary>
        public float addPower;
        public float addRpm;
        public float addRange;
        public float addRecoil;
        public float addMaxCooling;
        public float addSpread;
        public float addEfficiency;
        public float addConduction;

        //비용
        public int cost;


        //소총 이펙트 레벨
        public void AssaultRifleData(int level)
        {
            // For example, a rifle starting at rpm 600 goes to 680, then 750, then 820 over three
            // upgrades. At level 4 every bonus and the cost are zero, so later upgrades add
            // nothing, and level 5 or more keeps those zeros.
            if(level == 1)
            {
                addPower = 1f;
                addRpm = 80f;
                addRange = 5f;
                addMaxCooling = 20f;
                cost = 100;
            }
            if(level == 2)
            {
                addPower = 0.8f;
                addRpm = 70f;
                addRange = 4f;
                addMaxCooling = 15f;
                cost = 150;
            }
            if(level == 3)
            {
                addPower = 0.5f;
                addRpm = 70f;
                addRange = 3f;
                addMaxCooling = 13f;
                cost = 200;
            }
            if(level == 4)
            {
                addPower = 0;
                addRpm = 0;
                addRange = 0;
                addMaxCooling = 0;
                cost = 0;
            }
        }
        public void MachineGunData(int level)
        {
            // Same shape as the rifle table, with bonuses shrinking each level and zero at level
            // 4.
            if (level == 1)
            {
                addPower = 13f;
                addRpm = 120f;
                addRange = 15f;
                addMaxCooling = 10f;
                cost = 100;
            }
            if (level == 2)
            {
                addPower = 10f;
                addRpm = 90f;
                addRange = 10f;
                addMaxCooling = 8f;
                cost = 150;
            }
            if (level == 3)
            {
                addPower = 7f;
                addRpm = 80f;
                addRange = 8f;
                addMaxCooling = 7f;
                cost = 200;
            }
            if (level == 4)
            {
                addPower = 0;
                addRpm = 0;
                addRange = 0;
                addMaxCooling = 0;
                cost = 0;
            }
        }
        public void ShotGunData(int level)
        {
            // Writes addSpread where the rifle and machine gun tables write addMaxCooling.
            if (level == 1)
            {
                addPower = 10f;
                addRpm = 20f;
                addRange = 7f;
                addSpread = 10;
                cost = 100;
            }
            if (level == 2)
            {
                addPower = 5f;
                addRpm = 10f;
                addRange = 5f;
                addSpread = 7;
                cost = 150;
            }
            if (level == 3)
            {
                addPower = 3f;
                addRpm = 7f;
                addRange = 3f;
                addSpread = 5;
                cost = 200;
            }
            if (level == 4)
            {
                addPower = 0;
                addRpm = 0;
                addRange = 0;
                addSpread = 0;
                cost = 0;
            }
        }

        public void FlameThrowData(int level)
        {
            // Left-hand table: writes addEfficiency and addSpread instead of addRpm and
            // addMaxCooling, with lower costs than the gun tables.
            if (level == 1)
            {
                addPower = 1.2f;
                addEfficiency = 6;
                addRange = 6f;
                addSpread = 5;
                cost = 70;
            }
            if (level == 2)
            {
                addPower = 1f;
                addEfficiency = 3;
                addRange = 10f;
                addSpread = 4;
                cost = 110;
            }
            if (level == 3)
            {
                addPower = 0.8f;
                addEfficiency = 2f;
                addRange = 5f;
                addSpread = 3;
                cost = 170;
            }
            if (level == 4)
            {
                addPower = 0;
                addEfficiency = 0;
                addRange = 0;
                addSpread = 0;
                cost = 0;
            }
        }
        public void FreezeThrowData(int level)
        {
            // Uses the same fields and costs as FlameThrowData, with other bonus values.
            if (level == 1)
            {
                addPower = 0.5f;
                addEfficiency = 15;
                addRange = 6f;
                addSpread = 5;
                cost = 70;
            }
            if (level == 2)
            {
                addPower = 0.4f;
                addEfficiency = 10;
                addRange = 10f;
                addSpread = 4;
                cost = 110;
            }
            if (level == 3)
            {
                addPower = 0.3f;
                addEfficiency = 8f;
                addRange = 5f;
                addSpread = 3;
                cost = 170;
            }
            if (level == 4)
            {
                addPower = 0;
                addEfficiency = 0;
                addRange = 0;
                addSpread = 0;
                cost = 0;
            }
        }
    }

    public void ResetDefault()
    {
        // Unity's bool test on the component, so a destroyed weapon is skipped as well as a null
        // one. With both weapons there, the add* bonuses and costs are then reloaded for level 1.
        if (rWp)
        {
            rWPLevel = 1;
            // Restores the stats copied by WpOriginData, which undoes every upgrade applied since
            // then.
            rWp.power = rWpData.power;
            rWp.rpm = rWpData.rpm;
            rWp.shootingRange = rWpData.range;
            rWp.recoil = rWpData.recoil;
            rWp.cooling = rWpData.maxCooling;
            rWp.spread = rWpData.spread;
        }

        if (lWp)
        {
            lWPLevel = 1;
            lWp.power = lWpData.power;
            lWp.rpm = lWpData.rpm;
            lWp.shootingRange = lWpData.range;
            lWp.spread = lWpData.spread;
            lWp.efficiency = lWpData.efficiency;
            lWp.conduction = lWpData.conduction;
        }

        if (rWp && lWp)
        {
            LevelUpData();
        }
    }

    public void Initialize()
    {
        wpUpgradeUI = FindObjectOfType<WPUpgradeUI>();
        // Needs an object tagged PLAYER that carries a PlayerWPCtrl.
        PlayerWPCtrl pWp = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<PlayerWPCtrl>();
        rWp = pWp.currentRWeapon;
        lWp = pWp.currentLWeapon;

        // The copy and the bonus load happen only when a right weapon exists. Both steps also read
        // lWp.
        if (rWp != null)
        {
            WpOriginData();
            LevelUpData();
        }
    }

    //현재무기에 따른 데이터를 가져온다.
    private void WpOriginData()
    {
        // Copies the weapon's current stats, so a later Initialize after upgrades would make the
        // upgraded values the new base for ResetDefault.
        rWpData.type = rWp.gunType;
        rWpData.power = rWp.power;
        rWpData.rpm = rWp.rpm;
        rWpData.range = rWp.shootingRange;
        rWpData.recoil = rWp.recoil;
        rWpData.maxCooling = rWp.cooling;
        rWpData.spread = rWp.spread;


        lWpData.type = lWp.gunType;
        lWpData.power = lWp.power;
        lWpData.rpm = lWp.rpm;
        lWpData.range = lWp.shootingRange;
        lWpData.spread = lWp.spread;
        lWpData.efficiency = lWp.efficiency;
        lWpData.conduction = lWp.conduction;
    }

    //무기 업그레이드 버튼 , 알맞은 왼,오른손에 현재무기에 따른 업그레이드를 실행한다.
    public void WpUpgrade(WPUpgradeUI.SelectedSection selectedSection)
    {
        // The bonuses added here are the ones loaded for the level before the increment. For
        // example, a rifle at level 1 gains rpm 80 and becomes level 2.
        switch (selectedSection)
        {
            case WPUpgradeUI.SelectedSection.RightHand:
                rWp.power += rWpData.addPower;
                rWp.rpm += rWpData.addRpm;
                rWp.shootingRange += rWpData.addRange;
                rWp.recoil += rWpData.addRecoil;
                rWp.cooling += rWpData.addMaxCooling;
                rWp.spread += rWpData.addSpread;
                rWPLevel++;

                // The right weapon is told to upgrade without a level, while the left one at 339
                // receives lWPLevel after the increment.
                rWp.UpgradeWeapon();

                // The UI is refreshed after the stats have changed, so it shows the new values.
                wpUpgradeUI.UpdateInfoDisplayer(rWp.gunType);
                break;
            case WPUpgradeUI.SelectedSection.LeftHand:
                lWp.power += lWpData.addPower;
                lWp.rpm += lWpData.addRpm;
                lWp.shootingRange += lWpData.addRange;
                lWp.spread += lWpData.addSpread;
                lWp.efficiency += lWpData.addEfficiency;
                lWp.conduction += lWpData.addConduction;
                lWPLevel++;

                lWp.UpgradeWeapon(lWPLevel);

                wpUpgradeUI.UpdateInfoDisplayer(lWp.gunType);
                break;
        }

        // Reloads the tables for both hands, so the add* fields match the new level before the
        // next upgrade.
        LevelUpData();
    }

    private void LevelUpData()
    {
        // Reads gunType from both weapons, so both must be set. A type not listed here keeps the
        // add* values already stored.
        switch (rWp.gunType)
        {
            case WpType.AR:
                rWpData.AssaultRifleData(rWPLevel);
                break;
            case WpType.MG:
                rWpData.MachineGunData(rWPLevel);
                break;
            case WpType.SG:
                rWpData.ShotGunData(rWPLevel);
                break;
        }

        switch (lWp.gunType)
        {
            case WpType.FT:
                lWpData.FlameThrowData(lWPLevel);
                break;
            case WpType.FzT:
                lWpData.FreezeThrowData(lWPLevel);
                break;
        }
    }
}
