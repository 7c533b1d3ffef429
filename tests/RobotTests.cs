/*
 * Plays stages with the robot and checks its battle systems against the loadout numbers. It covers
 * gun rate, range and overheat, the built robot's parts and totals, walking, the thrower's gas,
 * weapon swap, auto mode, dash charges, the shocker, the out-of-HP escape, drone repair and supply
 * kits. Time moves only through host commands and WaitFor, at 30 frames per game second. Helpers
 * find the robot by its PLAYER tag and aim the sticks at live aliens. Expected values are often
 * built from the same fields the game reads, such as power plus arm power or range times 0.2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RobotTests : GameTest
{
    /// <summary>
    /// One frame of game time, matching WaitFor's 30 steps per second.
    /// </summary>
    const float Frame = 1f / 30f;

    void Frames(int n)
    {
        // Invariant formatting keeps the decimal point a dot in the command text whatever the
        // current culture.
        for (int i = 0; i < n; i++) Run(FormattableString.Invariant($"wait {Frame}"));
    }

    /// <summary>
    /// Waits up to 30 s for a live, non-hanging alien nearer than dist to the robot. The lambda
    /// stores the match in a so it can be returned after WaitFor.
    /// </summary>
    AlienCtrl WaitForAlienWithin(float dist)
    {
        Transform robot = Robot<Transform>();
        AlienCtrl a = null;
        WaitFor(() => (a = Aliens().Where(x => x.alienState != AlienCtrl.AlienState.HANGING)
            .FirstOrDefault(x => Vector3.Distance(x.transform.position, robot.position) < dist)) != null,
            30, "an alien comes within " + dist);
        return a;
    }

    static T Robot<T>() where T : Component
    {
        return GameObject.FindWithTag("PLAYER").GetComponent<T>();
    }

    static IEnumerable<AlienCtrl> Aliens()
    {
        return UnityEngine.Object.FindObjectsOfType<AlienCtrl>().Where(a => !a.isDie);
    }

    AlienCtrl WaitForAlien()
    {
        AlienCtrl a = null;
        WaitFor(() => (a = Aliens().FirstOrDefault()) != null, 10, "an alien comes");
        return a;
    }

    /// <summary>
    /// Flattens the direction onto the ground plane and normalizes it, then sends x and z as the
    /// stick's two axes. A zero vector stays zero, which releases the stick.
    /// </summary>
    void Stick(string side, Vector3 dir)
    {
        dir.y = 0;
        dir = dir.normalized;
        Run(FormattableString.Invariant($"stick {side} {dir.x} {dir.z}"));
    }

    void AimAt(string side, Component target)
    {
        Stick(side, target.transform.position - Robot<Transform>().position);
    }

    [Fact]
    public void TheGunKillsAnAlienInRangeAtItsRateThenOverheatsAndFiresAgainOnceCooled()
    {
        Battle(1);
        Player pc = Robot<Player>();
        WPTypeGun gun = pc.pcWpCtrl.currentRWeapon;
        // Each gun hit should take off the gun's power plus the arm's power.
        float damage = gun.power + pc.armPower;

        AlienCtrl first = WaitForAlien();
        AimAt("right", first);
        var hits = new List<KeyValuePair<float, float>>();
        float hp = first.hp, tempAtFirstHit = 0, distAtFirstHit = 0;
        // Steps one frame at a time for up to 10 s, recording each HP drop with its game time. The
        // first hit also records the gun's heat and the alien's distance from the muzzle.
        for (int i = 0; i < 300 && !first.isDie; i++)
        {
            Run(FormattableString.Invariant($"wait {Frame}"));
            if (first.hp != hp)
            {
                if (hits.Count == 0)
                {
                    tempAtFirstHit = gun.currentTemp;
                    distAtFirstHit = Vector3.Distance(first.transform.position, gun.firePos.position);
                }
                hits.Add(new KeyValuePair<float, float>(Time.time, hp - first.hp));
                hp = first.hp;
            }
        }
        Assert.True(first.isDie);
        Assert.Equal(2, hits.Count);
        Assert.Equal(damage, hits[0].Value);
        // A shot's spread may miss it, so the two hits come a whole number of shot intervals apart.
        float gap = hits[1].Key - hits[0].Key, shots = (float)Math.Floor(gap / gun.secondsBetweenShots);
        Assert.True(shots >= 1);
        // For example, with 0.2 s between shots and a 0.45 s gap, shots is 2 and the gap must lie
        // between 0.4 and about 0.467. That allows each shot up to one frame of lateness, plus a
        // small tolerance.
        Assert.InRange(gap, shots * gun.secondsBetweenShots, shots * (gun.secondsBetweenShots + Frame) + 0.001f);
        // Heat above 1 at the first hit means earlier shots had already been fired. A distance
        // within half a unit of totalRange puts the first hit at the edge of the range.
        Assert.True(tempAtFirstHit > 1, "the gun fired before the alien came within range");
        Assert.InRange(distAtFirstHit, gun.totalRange - 0.5f, gun.totalRange + 0.5f);

        // Aims away and fires for up to 20 s until the heat reaches the arm's max temp, when the
        // weapon message must read OVERHEAT.
        Run("stick right 0 -1");
        for (int i = 0; i < 30 * 20 && gun.currentTemp < pc.rWpMaxTemp; i++)
            Run(FormattableString.Invariant($"wait {Frame}"));
        Assert.Equal(pc.rWpMaxTemp, gun.currentTemp);
        Assert.Equal("OVERHEAT", pc.pcWpCtrl.massageText.text);

        AlienCtrl second = WaitForAlien();
        hp = second.hp;
        // Thirty aim commands at a new alien while overheated leave its HP and the heat unchanged.
        for (int i = 0; i < 30; i++)
            AimAt("right", second);
        Assert.Equal(hp, second.hp);
        Assert.Equal(pc.rWpMaxTemp, gun.currentTemp);

        Run("stick right 0 0");
        Run("wait 1");
        // One second after the stick is released, the heat must have fallen by cooling times 0.1,
        // within 1 either way. For example, cooling 50 and max 100 expect 95 plus or minus 1. It
        // must then reach 0 within 20 s.
        Assert.InRange(gun.currentTemp, pc.rWpMaxTemp - gun.cooling * 0.1f - 1, pc.rWpMaxTemp - gun.cooling * 0.1f + 1);
        for (int i = 0; i < 30 * 20 && gun.currentTemp > 0; i++)
            Run(FormattableString.Invariant($"wait {Frame}"));
        Assert.Equal(0, gun.currentTemp);

        // Waits for an alien whose collider is on so a shot can reach it. The single aim command
        // must already hit it, and the heat restarts from 0 at 1.
        WaitFor(() => (second = Aliens().FirstOrDefault(a => a.GetComponent<Collider>().enabled)) != null, 20, "an alien that can be shot");
        hp = second.hp;
        AimAt("right", second);
        Assert.True(second.hp < hp);
        Assert.Equal(1, gun.currentTemp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheRobotIsBuiltFromTheLoadoutWithTheTotalsOfItsParts()
    {
        // The loadout is saved, then the host is reset and pointed at the same folder so the boot
        // inside Battle builds the robot from it.
        Boot();
        Data.bodyIdx = 3;
        Data.armIdx = 4;
        Data.legIdx = 2;
        Data.rWpIdx = 2;
        Data.lWpIdx = 1;
        Data.gasTankIdx = 2;
        Data.droneIdx = 1;
        Data.elecShockIdx = 1;
        GameMgr.instance.Save();
        EngineHost.Reset();
        EngineHost.PersistentDataPath = dataPath;
        Battle(1);
        RobotMgr rm = RobotMgr.instance;

        Player pc = Robot<Player>();
        // Each fitted part must carry the same ItemPartsInfo id as the prefab at its loadout
        // index, and the robot must hold three part animators.
        Assert.Equal(rm.Bodys[3].GetComponent<ItemPartsInfo>().id, pc.currentBody.GetComponent<ItemPartsInfo>().id);
        Assert.Equal(rm.Arms[4].GetComponent<ItemPartsInfo>().id, pc.currentArm.GetComponent<ItemPartsInfo>().id);
        Assert.Equal(rm.Legs[2].GetComponent<ItemPartsInfo>().id, pc.currentLeg.GetComponent<ItemPartsInfo>().id);
        Assert.Equal(3, pc.partsAnims.Count);

        WPTypeGun gun = pc.pcWpCtrl.currentRWeapon;
        WPTypeThrower thrower = pc.pcWpCtrl.currentLWeapon;
        Assert.Equal(WpType.SG, gun.gunType);
        Assert.Equal(WpType.FzT, thrower.gunType);
        // Both weapons hang two levels below the current arm. The double tank's second half hangs
        // under the second tank holder.
        Assert.Same(pc.currentArm.transform, gun.transform.parent.parent);
        Assert.Same(pc.currentArm.transform, thrower.transform.parent.parent);
        GasTankCtrl tank = pc.currentGasTank.GetComponent<GasTankCtrl>();
        Assert.Equal(2, tank.id);
        Assert.Same(pc.gasTankHolder2, tank.root2.parent);
        Assert.Equal(1, pc.currentDrone.GetComponent<DroneCtrl>().id);
        Assert.Same(rm.elecShockers[1], pc.currentElecShocker);

        PlayerDmgCtrl dmg = Robot<PlayerDmgCtrl>();
        PlayerMovCtrl mov = Robot<PlayerMovCtrl>();
        // The damage, move and robot components take RobotMgr's totals with def and speed scaled
        // by 0.01, magnet by 0.1 and the rest unscaled. Gas 140 fills the thrower, and the gun's
        // total range is (shooting range + arm range) times 0.2, so 40 and 10 give 10.
        Assert.Equal(rm.hp, dmg.maxHp);
        Assert.Equal(rm.hp, dmg.currentHp);
        Assert.Equal(rm.def * 0.01f, dmg.def, 4);
        Assert.Equal(rm.speed * 0.01f, mov.robotSpeed, 4);
        Assert.Equal(rm.magnet * 0.1f, pc.magnetPower, 4);
        Assert.Equal(rm.power, pc.armPower);
        Assert.Equal(rm.temp, pc.rWpMaxTemp);
        Assert.Equal(rm.range, pc.armRange);
        Assert.Equal(rm.dash, mov.maxDashCount);
        Assert.Equal(140, rm.gas);
        Assert.Equal(140, thrower.maxGas);
        Assert.Equal(140, thrower.currentGas);
        Assert.Equal((gun.shootingRange + rm.range) * 0.2f, gun.totalRange, 4);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheLeftStickWalksTheRobotThatWayAndTurnsItsBody()
    {
        Battle(1);
        Transform robot = Robot<Transform>();
        Animator anim = Robot<Animator>();
        Player pc = Robot<Player>();
        Vector3 start = robot.position;

        // Stick left 1 0 points east, and the animator's horizontal input is 1 at once. After
        // three seconds the robot faces 90 degrees and has moved over 3 units along x, within half
        // a unit on z and at the same height.
        Run("stick left 1 0");
        Assert.Equal(1f, anim.GetFloat("valMovH"), 3);
        Assert.Equal(0f, anim.GetFloat("valMovV"), 3);
        Run("wait 3");
        Assert.Equal(90f, robot.eulerAngles.y, 1);
        Assert.Equal(1f, anim.GetFloat("valMovV"), 3);
        Assert.Equal(1f, pc.partsAnims[2].GetFloat("valMovV"), 3);
        Assert.True(robot.position.x - start.x > 3f, "walked east: " + robot.position);
        Assert.InRange(robot.position.z, start.z - 0.5f, start.z + 0.5f);
        Assert.Equal(start.y, robot.position.y, 2);

        // After the stick is released and a short settle, the position must not change for a full
        // second.
        Run("stick left 0 0");
        Run("wait 0.1");
        Vector3 stopped = robot.position;
        Run("wait 1");
        Assert.Equal(stopped, robot.position);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheThrowerSpendsGasMovesItsGaugeAndBurnsAnAlienInRange()
    {
        Battle(1);
        // WPChange brings up the left thrower. Its damage per hit is power times 0.1 and its reach
        // is shootingRange times 0.2.
        Run("button WPChange");
        WPTypeThrower thrower = Robot<PlayerWPCtrl>().currentLWeapon;
        UnityEngine.UI.Image gauge = GameObject.Find("GasGage").GetComponent<UnityEngine.UI.Image>();
        float damage = thrower.power * 0.1f, range = thrower.shootingRange * 0.2f;
        Assert.Equal(1f, gauge.fillAmount);

        AlienCtrl a = WaitForAlien();
        AimAt("right", a);
        int held = 1;
        float hp = a.hp, lastHit = -1;
        int hits = 0;
        // Fires for 149 frames. Each HP drop must equal the damage, land within reach plus half a
        // unit, and come at least one shot interval after the last.
        for (; held < 150; held++)
        {
            Frames(1);
            if (a.hp != hp)
            {
                Assert.Equal(damage, hp - a.hp, 4);
                Assert.True(Vector3.Distance(a.transform.position, thrower.firePos.position) <= range + 0.5f, "burnt out of range");
                if (lastHit >= 0) Assert.True(Time.time - lastHit >= thrower.secondsBetweenShots - 0.001f);
                lastHit = Time.time;
                hp = a.hp;
                hits++;
            }
        }
        Assert.True(hits >= 2, "hits: " + hits);
        // Gas burns at 100 / efficiency per second held, over the 150 frames counted here. At
        // efficiency 50 that is 150 × 1/30 × 2 = 10 gas. The gauge shows the remaining gas over
        // the maximum.
        Assert.Equal(thrower.maxGas - held * Frame * 100f / thrower.efficiency, thrower.currentGas, 1);
        Assert.Equal(thrower.currentGas / thrower.maxGas, gauge.fillAmount, 4);
        Assert.True(thrower.aSource.isPlaying);

        // Releasing fire stops gas use, the flame sound and the damage.
        Run("stick right 0 0");
        float gas = thrower.currentGas;
        Run("wait 1");
        Assert.Equal(gas, thrower.currentGas);
        Assert.False(thrower.aSource.isPlaying);
        Assert.Equal(hp, a.hp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void SwappingWeaponsMovesTheArmsAndFiresTheOtherSide()
    {
        Battle(1);
        PlayerWPCtrl wp = Robot<PlayerWPCtrl>();
        PlayerMovCtrl mov = Robot<PlayerMovCtrl>();
        AutoSystem auto = Robot<AutoSystem>();
        Player pc = Robot<Player>();
        WPTypeGun gun = wp.currentRWeapon;
        WPTypeThrower thrower = wp.currentLWeapon;

        // After the swap, fireId and the arm animators' valArmID read 1, the movement layer is 4,
        // and auto range follows the thrower's reach.
        Run("button WPChange");
        Run("wait 0.5");
        Assert.Equal(1f, wp.fireId);
        Assert.Equal(4, mov.equipLayerId);
        Assert.Equal(1f, Robot<Animator>().GetFloat("valArmID"));
        Assert.Equal(1f, pc.partsAnims[1].GetFloat("valArmID"));
        Assert.Equal(thrower.shootingRange * 0.2f, auto.autoRange, 4);

        // Firing now spends gas and leaves the gun cold.
        Run("stick right 0 -1");
        Run("wait 0.5");
        Assert.Equal(0f, gun.currentTemp);
        Assert.True(thrower.currentGas < thrower.maxGas);
        Assert.True(thrower.aSource.isPlaying);

        // Swapping back mid-fire switches at once: the flame sound stops, gas stays put, the gun
        // heats, and auto range returns to the gun's total range.
        Run("button WPChange");
        Assert.Equal(0f, wp.fireId);
        Assert.Equal(3, mov.equipLayerId);
        Assert.False(thrower.aSource.isPlaying);
        float gas = thrower.currentGas;
        Run("wait 0.5");
        Assert.Equal(gas, thrower.currentGas);
        Assert.True(gun.currentTemp > 0);
        Assert.Equal(0f, Robot<Animator>().GetFloat("valArmID"));
        Assert.Equal(gun.totalRange, auto.autoRange, 4);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AutoModeLocksOnAnAlienInRangeFiresUntilItDiesAndLetsGoWhenTurnedOff()
    {
        Battle(1);
        AutoSystem auto = Robot<AutoSystem>();
        PlayerMovCtrl mov = Robot<PlayerMovCtrl>();
        WPTypeGun gun = Robot<PlayerWPCtrl>().currentRWeapon;

        // Auto mode enables a collider whose radius is the gun's total range.
        Run("button AutoMode");
        Assert.True(auto.autoCollider.enabled);
        Assert.Equal(gun.totalRange, auto.autoCollider.radius, 4);

        AlienCtrl first = WaitForAlien();
        // With no stick input the robot must kill the first alien by itself within 10 s. Two
        // frames after the kill, both auto axes are zero while the collider stays on.
        for (int i = 0; i < 300 && !first.isDie; i++)
            Frames(1);
        Assert.True(first.isDie);
        Assert.True(gun.currentTemp > 0);
        Frames(2);
        Assert.Equal(0f, mov.autoX);
        Assert.Equal(0f, mov.autoY);
        Assert.True(auto.autoCollider.enabled);

        // With auto turned off, an alien closer than the range minus one is left alone for a
        // second, and the heat does not rise.
        Run("button AutoMode");
        Assert.False(auto.autoCollider.enabled);
        AlienCtrl next = WaitForAlienWithin(gun.totalRange - 1f);
        float hp = next.hp, temp = gun.currentTemp;
        Run("wait 1");
        Assert.Equal(0f, mov.autoX);
        Assert.Equal(hp, next.hp);
        Assert.True(gun.currentTemp <= temp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void DashSpendsChargesThatRefillPushesTheAlienInFrontAndEndsByItself()
    {
        Battle(1);
        PlayerMovCtrl mov = Robot<PlayerMovCtrl>();
        BattleUIMgr ui = BattleUIMgr.instance;
        UnityEngine.UI.Image gauge = GameObject.Find("DashGage").GetComponent<UnityEngine.UI.Image>();
        Func<int, bool> pip = i => ui.DashCount[i].transform.Find("Fill").GetComponent<UnityEngine.UI.Image>().enabled;
        Assert.Equal(3, mov.maxDashCount);

        // A hound is made in the pool, placed one unit ahead of the robot and activated so the
        // dash runs into it.
        ObjectPool pool = ObjectPool.instance;
        pool.MakeHound(false);
        GameObject hound = pool.houndPool[pool.houndPool.Count - 1];
        hound.transform.position = Robot<Transform>().position + Vector3.forward;
        hound.SetActive(true);
        AlienCtrl a = hound.GetComponent<AlienCtrl>();
        float hp = a.hp;
        Run("stick left 0 1");
        // A dash sets donDmg and empties pip 2 while pip 1 stays full. Within 0.7 s it ends on its
        // own, the hound has lost exactly 1 HP, and donDmg is clear.
        Run("button Dash");
        Run("stick left 0 0");
        Assert.True(Robot<PlayerDmgCtrl>().donDmg);
        Assert.False(pip(2));
        Assert.True(pip(1));
        Run("wait 0.7");
        Assert.Equal(hp - 1f, a.hp);
        Assert.False(Robot<PlayerDmgCtrl>().donDmg);

        // After two more dashes pip 0 is empty too. The press after that still sets donDmg, which
        // clears within 0.7 s.
        Run("button Dash");
        Run("button Dash");
        Assert.False(pip(0));
        Run("button Dash");
        Assert.True(Robot<PlayerDmgCtrl>().donDmg);
        Run("wait 0.7");
        Assert.False(Robot<PlayerDmgCtrl>().donDmg);

        // 1.2 s later the gauge is partly full. After a further 1.5 s pip 0 is full again while
        // pip 1 is not, so charges come back one at a time.
        Run("wait 1.2");
        Assert.InRange(gauge.fillAmount, 0.5f, 0.99f);
        Run("wait 1.5");
        Assert.True(pip(0));
        Assert.False(pip(1));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheShockerDropsHangingAliensOnAFullGaugeAndByItself()
    {
        Battle(1);
        PlayerMovCtrl mov = Robot<PlayerMovCtrl>();
        // Waits up to 40 s for two aliens hanging on the robot, each with hangFit set.
        WaitFor(() => mov.hangingAliens.Count == 2 && mov.hangingAliens.All(h => h.GetComponent<AlienCtrl>().hangFit), 40, "two spiders latch on");
        AlienCtrl[] hanging = mov.hangingAliens.Select(h => h.GetComponent<AlienCtrl>()).ToArray();

        // Three shocker presses leave both aliens on and fill the shocker gauge. The fourth press
        // throws off exactly one, and the other falls off by itself within 3 s.
        Run("button Electric");
        Run("button Electric");
        Run("button Electric");
        Assert.Equal(2, mov.hangingAliens.Count);
        Assert.True(BattleUIMgr.instance.elecCount.fillAmount >= 1f);
        Run("button Electric");
        Assert.Single(mov.hangingAliens);
        Assert.Single(hanging, x => x.hangFit);

        WaitFor(() => mov.hangingAliens.Count == 0, 3, "the shocker drops every hanging alien by itself");
        Assert.All(hanging, x => Assert.False(x.hangFit));
        Assert.DoesNotContain("Exception", Log);
    }

    /// <summary>
    /// Calls OnDamage directly in steps of 10 until HP reaches zero or below, then lets one frame
    /// pass so the robot reacts.
    /// </summary>
    void RunOutOfHp()
    {
        PlayerDmgCtrl dmg = Robot<PlayerDmgCtrl>();
        while (dmg.currentHp > 0)
            dmg.OnDamage(10f);
        Frames(1);
    }

    [Fact]
    public void OutOfHpTheRobotEscapesThroughTheOpenedGateAndASecondRunDiesToFail()
    {
        Battle(1);
        RunOutOfHp();
        PlayerDmgCtrl dmg = Robot<PlayerDmgCtrl>();
        // At zero HP the robot goes into emergency, with the escape arrow shown and a count of 20.
        Assert.True(Player.isEmergency);
        Assert.True(dmg.escapeArrow.activeSelf);
        Assert.True(dmg.escapeCount.enabled);
        Assert.Equal("20", dmg.escapeCount.text);

        Transform robot = Robot<Transform>();
        // Walks along the arrow in half-second steps for up to 20 s. Reaching the exit sets isDie
        // and clears inBattle with time left on the count, and the result shows escape success,
        // not fail.
        for (int i = 0; i < 40 && !Player.isDie; i++)
        {
            Stick("left", dmg.escapeArrow.transform.forward);
            Run("wait 0.5");
        }
        Assert.True(Player.isDie);
        Assert.False(Player.inBattle);
        Assert.InRange(float.Parse(dmg.escapeCount.text), 1, 19);
        Run("wait 3.5");
        Assert.Equal(BattleUIMgr.STATE.RESULT, BattleUIMgr.instance.state);
        Assert.NotNull(GameObject.Find("ResultTitle_EscapeSucess"));
        Assert.Null(GameObject.Find("ResultTitle_Fail"));

        Run("press Btn_RTB");
        Run("wait 6");
        Run("press Spot_01");
        StartBattle(1);
        // In the second run isDie must start false again.
        Assert.False(Player.isDie);
        RunOutOfHp();
        dmg = Robot<PlayerDmgCtrl>();
        Assert.True(Player.isEmergency);
        // Standing still, the robot is alive at 19.5 s and dead by 20.5 s. The count is then
        // hidden and the result shows fail.
        Run("wait 19.5");
        Assert.False(Player.isDie);
        Run("wait 1");
        Assert.True(Player.isDie);
        Assert.False(dmg.escapeCount.enabled);
        Run("wait 7");
        Assert.Equal(BattleUIMgr.STATE.RESULT, BattleUIMgr.instance.state);
        Assert.NotNull(GameObject.Find("ResultTitle_Fail"));
        Assert.Null(GameObject.Find("ResultTitle_EscapeSucess"));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AfterADashTheDroneRepairsTheRobotOnceItStandsStill()
    {
        Battle(2);   // its first aliens come late enough not to break the repair
        PlayerDmgCtrl dmg = Robot<PlayerDmgCtrl>();
        DroneCtrl drone = Robot<Player>().currentDrone.GetComponent<DroneCtrl>();
        LineRenderer laser = drone.GetComponentInChildren<LineRenderer>();
        // Damage, then a dash: HP stays put for 3.5 s and the laser is off. The laser comes on
        // within 1.5 s more, and the first repair tick adds repairAbility times 0.01, so 50 adds
        // 0.5.
        dmg.OnDamage(10f);
        Run("button Dash");
        float hp = dmg.currentHp;
        Assert.True(hp < dmg.maxHp);

        Run("wait 3.5");
        Assert.Equal(hp, dmg.currentHp);
        Assert.False(laser.enabled);
        WaitFor(() => laser.enabled, 1.5f, "the drone's laser comes on");
        WaitFor(() => dmg.currentHp > hp, 2, "the repair starts");
        Assert.Equal(hp + drone.repairAbility * 0.01f, dmg.currentHp, 3);

        // Walking again turns the laser off within one frame, and HP stops rising.
        Run("stick left 1 0");
        Frames(1);
        Assert.False(laser.enabled);
        float moving = dmg.currentHp;
        Run("wait 1");
        Assert.Equal(moving, dmg.currentHp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void RepairAndRefuelKitsEnableAfterTheirGaugeAndHealOnce()
    {
        Battle(1);
        BattleUIMgr ui = BattleUIMgr.instance;
        PlayerDmgCtrl dmg = Robot<PlayerDmgCtrl>();
        DataInfo.GameData data = RobotMgr.instance.gameData;
        int repairs = data.getRepairCount, refuels = data.getRefuelCount;
        // Four hits of 4 leave the repair button off for ten frames, and it is on a second later.
        for (int i = 0; i < 4; i++)
            dmg.OnDamage(4f);
        float hp = dmg.currentHp;
        Frames(10);
        Assert.False(ui.repairBtn.enabled);
        Run("wait 1");
        Assert.True(ui.repairBtn.enabled);

        // A kit takes one from the saved repair count and sets the amount text to 0.
        Run("button Repair");
        Assert.Equal(repairs - 1, data.getRepairCount);
        Assert.Equal("0", ui.repairAmountText.text);
        Run("wait 0.5");
        // Healing comes over time: 7 to 11 points in the first half second. After two seconds HP
        // is at least the kit's full repairAbility above where it started, capped at max HP, and
        // the button is off.
        Assert.InRange(dmg.currentHp, hp + 7, hp + 11);
        Run("wait 1.5");
        Assert.InRange(dmg.currentHp, hp + RobotMgr.instance.supplyRepair.repairAbility - 0.01f, dmg.maxHp);
        Assert.False(ui.repairBtn.enabled);

        Run("button WPChange");
        WPTypeThrower thrower = Robot<PlayerWPCtrl>().currentLWeapon;
        // Three seconds of flame and 1.5 s idle enable the refuel kit. Using it takes one from the
        // saved refuel count and raises the gas within half a second.
        Run("stick right 0 -1");
        Run("wait 3");
        Run("stick right 0 0");
        float gas = thrower.currentGas;
        Assert.True(gas < thrower.maxGas);
        Run("wait 1.5");
        Assert.True(ui.refuelBtn.enabled);
        Run("button Refuel");
        Assert.Equal(refuels - 1, data.getRefuelCount);
        Run("wait 0.5");
        Assert.True(thrower.currentGas > gas);
        Assert.DoesNotContain("Exception", Log);
    }
}

