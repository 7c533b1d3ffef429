/*
 * Plays battle scenes through the test host's command runner (press, wait, stick and show) and
 * checks the arena waves, the tutorial's directions, moving stage props, escape gates, camera
 * feedback, shell pooling and the boss gauge. Helpers at the top find scene objects, drive the
 * arena menu, end runs with overwhelming damage, and clear waves by killing every living alien.
 * Many tests jump ahead by writing WaveMaker.currentWaveNumber and then clearing one wave, so the
 * wave that follows is the one checked.
 */
using System;
using System.Linq;
using DataInfo;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// Returns an object of type T from the loaded scene, or null when there is none.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Plain dot product. With two unit vectors, a result above 0.999 means they point almost the
    /// same way, which the camera test relies on.
    /// </summary>
    static float Dot(Vector3 a, Vector3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    /// <summary>
    /// True when the two points are closer than the tolerance, 0.1 units by default.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float tolerance = 0.1f)
    {
        return Vector3.Distance(a, b) < tolerance;
    }

    static SpotData Tutorial()
    {
        // The tutorial's spot is the entry with id 0. First throws if the game data has none.
        return RobotMgr.instance.gameData.spotDatas.First(d => d.id == 0);
    }

    /// <summary>
    /// From the map, the arena menu's start, then its choice: from wave 1 (Btn_ArenaWave1) or a checkpoint.
    /// </summary>
    void EnterArena(string start)
    {
        Run("press Btn_Arena");
        Run("press Btn_ArenaStart");
        Run("press " + start);
        Run("wait 1");
        // One second of waiting is expected to finish loading the arena scene.
        Assert.Equal("StageFix_ArenaC", EngineHost.CurrentScene);
    }

    /// <summary>
    /// The robot's end in the arena, as the aliens' blows would bring it: the run ends on its result.
    /// </summary>
    void EndArenaRun()
    {
        // A single 100000 hit is meant to end the robot at once. The wait then allows up to 12 s
        // for the result screen.
        GameObject.Find("Robot").GetComponent<PlayerDmgCtrl>().OnDamage(100000);
        WaitFor(() => BattleUIMgr.instance.state == BattleUIMgr.STATE.RESULT, 12);
        Assert.NotNull(GameObject.Find("ResultTitle_ArenaEnd"));
    }

    /// <summary>
    /// RETURN on the result: "Start", whose splash loads "Main" and its map.
    /// </summary>
    void BackToMain()
    {
        Run("press Btn_RTB");
        WaitFor(() => EngineHost.CurrentScene == "Main", 5);
        Run("wait 0.5");
    }

    /// <summary>
    /// What the gun's hits do to every alien standing.
    /// </summary>
    static void KillAliens()
    {
        // Dead aliens are skipped so none is hit twice. The array carries the alien's own
        // position, 100000 damage and a zero vector.
        foreach (AlienCtrl a in UnityEngine.Object.FindObjectsOfType<AlienCtrl>())
            if (!a.isDie) a.OnDamage(new object[] { a.transform.position, 100000f, Vector3.zero });
    }

    /// <summary>
    /// Fires the gun at the target until it is destroyed, and keeps the trigger held.
    /// </summary>
    void Shoot(AlienTarget target)
    {
        // The right stick is aimed along the flat direction from robot to target, sending only x
        // and z. Invariant formatting keeps a decimal point in the numbers whatever the culture,
        // so the command reads them as intended.
        Vector3 way = (target.transform.position - GameObject.Find("Robot").transform.position).normalized;
        Run(FormattableString.Invariant($"stick right {way.x} {way.z}"));
        WaitFor(() => target.isDestroy, 10, target.name + "'s end");
    }

    void ClearWave(WaveMaker wm)
    {
        // Kills every alien each half second until the wave number moves on, for at most 60 rounds
        // (30 s). It then asserts the wave advanced by exactly one.
        int wave = wm.currentWaveNumber;
        for (int i = 0; i < 60 && wm.currentWaveNumber == wave; i++)
        {
            Run("wait 0.5");
            KillAliens();
        }
        Assert.Equal(wave + 1, wm.currentWaveNumber);
    }

    static bool On(GameObject hazard)
    {
        // A hazard counts as on when the first collider in it or its children is enabled.
        return hazard.GetComponentInChildren<Collider>().enabled;
    }

    // ---------------------------------------------------------------- the arena

    [Fact]
    public void ArenaWavesTurnTheFloorRaiseTheCylinderAndLightTheHazards()
    {
        ToMap(3);
        EnterArena("Btn_ArenaWave1");
        Assert.Contains("Text_CurrentWave: 1\n", Run("show"));
        WaveMaker wm = Find<WaveMaker>();
        ArenaStageCtrl arena = Find<ArenaStageCtrl>();
        GameObject robot = GameObject.Find("Robot");
        // The six fire pillars and eight lightning traps are listed in number order so the
        // expected arrays below line up with them index by index.
        GameObject[] fires = { arena.fire1, arena.fire2, arena.fire3, arena.fire4, arena.fire5, arena.fire6 };
        GameObject[] lights = { arena.lightning1, arena.lightning2, arena.lightning3, arena.lightning4,
                                arena.lightning5, arena.lightning6, arena.lightning7, arena.lightning8 };
        // At wave 1 the arena has 4 aliens, the robot rides ArenaGround and no hazard is on.
        Assert.True(wm.isArena);
        Assert.Equal(4, wm.enemiesRemainingAlive);
        Assert.Equal("ArenaGround", robot.transform.parent.name);
        Assert.DoesNotContain(fires.Concat(lights), On);

        // Waves 2-4 stand played; wave 5 lights traps 1-4 after 4 s.
        wm.currentWaveNumber = 4;
        ClearWave(wm);
        // Wave 5 has 5 aliens. The 4.3 s wait is just past the lights' 4 s start, and the floor
        // has not turned yet.
        Assert.Equal(5, wm.enemiesRemainingAlive);
        Run("wait 4.3");
        Assert.Equal(new[] { true, true, true, true, false, false, false, false }, lights.Select(On));
        Assert.Equal(0f, robot.transform.eulerAngles.y);

        // Wave 12: the floor turns from 2 s, the cylinder rises at 3 s, pillars 1 and 4 burn from 4 s.
        wm.currentWaveNumber = 11;
        ClearWave(wm);
        // Setting 11 and clearing leads to wave 12 with its 15 aliens. At 4.5 s the robot's yaw is
        // more than 30 degrees from 0 while it stays upright.
        Assert.Equal(15, wm.enemiesRemainingAlive);
        Run("wait 4.5");
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, robot.transform.eulerAngles.y)) > 30);
        Assert.True(robot.transform.up.y > 0.99f);
        Assert.True(Triggered(arena.cylinderAnim, "triUp"));
        Assert.Equal(new[] { true, false, false, true, false, false }, fires.Select(On));

        // Once the floor has stopped, the robot stands on the cylinder's place: at the end of its 8 s it still comes
        // down, and its fire goes out.
        Run("wait 2");
        robot.transform.position = GameObject.Find("ArenaCylinder").transform.position;
        // The cylinder rose at 3 s and lasts 8 s, so it is due down at 11 s. The waits of 4.5 + 2
        // and then ten half-second rounds (5 s) reach 11.5 s, and the kills keep the aliens from
        // interfering.
        for (int i = 0; i < 10; i++)
        {
            Run("wait 0.5");
            KillAliens();
        }
        Assert.False(arena.areCylTouch.upAble);
        Assert.True(Triggered(arena.cylinderAnim, "triDown"));
        Assert.DoesNotContain(fires, On);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ArenaCheckpointStartsOnlyThatRunAtItsWave()
    {
        ToMap(3);
        // With a best wave of 20, the first checkpoint starts at wave 16 with 20 aliens.
        Data.arenaDatas.bestWave = 20;
        EnterArena("Btn_ArenaCheck1");
        Assert.Contains("Text_CurrentWave: 16\n", Run("show"));
        Assert.Equal(20, Find<WaveMaker>().enemiesRemainingAlive);

        // After that run ends, a wave 1 start must again give wave 1 and 4 aliens, so the
        // checkpoint does not carry over to the next run.
        EndArenaRun();
        BackToMain();
        EnterArena("Btn_ArenaWave1");
        Assert.Contains("Text_CurrentWave: 1\n", Run("show"));
        Assert.Equal(4, Find<WaveMaker>().enemiesRemainingAlive);
    }

    [Fact]
    public void ArenaMilestonePaysInFullOnANewBestThenSeventyPercent()
    {
        ToMap(3);
        EnterArena("Btn_ArenaWave1");
        WaveMaker wm = Find<WaveMaker>();
        // Clearing wave 5 pays the milestone in full, 500 coins, since 5 beats the saved best of
        // 0.
        wm.currentWaveNumber = 5;
        ClearWave(wm);
        Assert.Equal(500, Find<StageMgr>().prizeCoin);
        string screen = Run("show");
        Assert.Contains("Text_PointVal: 5\n", screen);
        Assert.Contains("Text_RewardVal_Arena: 500\n", screen);

        // The run ends with the robot; the best wave is in the save file.
        EndArenaRun();
        // Zeroing the best wave in memory and then loading proves that 5 was written to the save
        // file when the run ended.
        RobotMgr.instance.gameData.arenaDatas.bestWave = 0;
        GameMgr.instance.Load();
        Assert.Equal(5, RobotMgr.instance.gameData.arenaDatas.bestWave);

        BackToMain();
        EnterArena("Btn_ArenaWave1");
        wm = Find<WaveMaker>();
        wm.currentWaveNumber = 5;
        ClearWave(wm);
        // The second run's wave 5 does not beat the saved best of 5, so it pays 70 percent: 500 ×
        // 0.7 = 350.
        Assert.Equal(350, Find<StageMgr>().prizeCoin);
    }

    // ---------------------------------------------------------------- the tutorial

    [Fact]
    public void TutorialRunsItsDirectionsInTurnToTheEnd()
    {
        Battle(0);
        Assert.Equal("StageFix_Tutorial", EngineHost.CurrentScene);
        Assert.True(BattleUIMgr.instance.tutorialMode);
        Assert.True(BattleUIMgr.instance.skipBtn.activeSelf);
        // Each direction is told apart by its memo, which the steps below follow in turn.
        StageDirectionCtrl sd = Find<StageDirectionCtrl>();
        WaveMaker wm = Find<WaveMaker>();
        SmoothFollow cam = GameObject.Find("Camera_root").GetComponent<SmoothFollow>();
        TriggerScript trigger = Find<TriggerScript>();
        Assert.Equal("welcome", sd.currentDirection.memo);
        // The test waits up to 3 s for the full welcome line to appear, and no aliens are alive
        // yet.
        WaitFor(() => Run("show").Contains("Text_Line2: Welcome, cleaner robot. Let's check your systems.\n"), 3);
        Assert.Equal(0, wm.enemiesRemainingAlive);

        ShootingTable table = sd.shootTable1;
        WaitFor(() => table.isOn, 10);
        Assert.Equal("shooting range", sd.currentDirection.memo);
        Assert.Contains("Text_Line2: This is the shooting range. Hit the moving targets.\n", Run("show"));
        ShootingTarget target = table.targets[0];
        Assert.All(table.targets, t => Assert.True(t.colls.All(c => c.enabled)));
        Assert.False(sd.shootTable2.isOn);
        // Three hits of 5 end the first target and turn its colliders off, while the second target
        // stays live.
        for (int i = 0; i < 3; i++) target.OnDamage(5);
        Assert.False(target.colls[0].enabled);
        Assert.True(table.targets[1].colls[0].enabled);
        Vector3 start = table.targets[2].transform.position;
        Run("wait 1");
        // The third target's position changes within a second, so the targets move.
        Assert.NotEqual(start, table.targets[2].transform.position);

        // The table turns flat: its targets keep their height all the way round.
        WaitFor(() =>
        {
            // On every check for up to 8 s, each target must stay at height 0 to three decimal
            // places until the table turns off.
            Assert.All(table.targets, t => Assert.Equal(0f, t.transform.position.y, 3));
            return !table.isOn;
        }, 8);
        Assert.False(table.targets[1].colls[0].enabled);
        Assert.Equal("aliens coming", sd.currentDirection.memo);
        // The camera is expected to settle to distance 14 and height 12 once the aliens are
        // coming.
        WaitFor(() => Mathf.Abs(cam.distance - 14) < 0.1f && Mathf.Abs(cam.height - 12) < 0.1f, 2);

        // The tutorial's wave 1 brings 3 aliens, and the trigger's collider stays off during it.
        WaitFor(() => wm.enemiesRemainingAlive == 3, 8);
        Assert.Equal("wave 1", sd.currentDirection.memo);
        Assert.False(trigger.triColl.enabled);
        // Up to 30 half-second rounds of kills, stopping as soon as the direction leaves wave 1.
        for (int i = 0; i < 30 && sd.currentDirection.memo == "wave 1"; i++)
        {
            Run("wait 0.5");
            KillAliens();
        }
        Assert.Equal("well done", sd.currentDirection.memo);

        // The end opens the fence, whose clip plays its sound, then the mission is complete.
        MainSoundManager sound = MainSoundManager.instance;
        // A fresh clip gives the fence sound an identity to compare with the source's last
        // one-shot.
        sound.tutoFenceSfx = new AudioClip();
        WaitFor(() => sound.aSource.lastOneShot == sound.tutoFenceSfx, 8, "the fence's sound");
        Assert.Equal("end", sd.currentDirection.memo);
        WaitFor(() => BattleUIMgr.instance.state == BattleUIMgr.STATE.RESULT, 3);
        Assert.Contains("Text_Line2: Well done. Head to the exit.\n", Run("show"));
        Assert.Contains("ResultTitle_Complet_Text: MISSION COMPLETE", Run("show"));
        // Completing the tutorial sets challengeOne on its spot in the game data.
        Assert.True(Tutorial().challengeOne);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ADirectionThatHandsOnAtOnceLeavesTheNextOnesEndingLock()
    {
        Battle(0);
        StageDirectionCtrl sd = Find<StageDirectionCtrl>();
        // The range's line hands on at once to the shooting range, which holds the robot's sticks.
        sd.directions[1].nextDir = true;
        sd.directions[2].endMoveLock = true;
        WaitFor(() => sd.currentDirection.memo == "shooting range", 10);
        // With direction 1 handing on at once, direction 2's endMoveLock is expected to reach the
        // player's endingLock.
        Assert.True(Find<PlayerMovCtrl>().endingLock);
    }

    [Fact]
    public void TutorialKeepsTheRobotAtTenHp()
    {
        Battle(0);
        PlayerDmgCtrl dmg = GameObject.Find("Robot").GetComponent<PlayerDmgCtrl>();
        // Blows as heavy as an alien's would need to be to end the robot.
        dmg.OnDamage(1000);
        // Each 1000 hit leaves the robot at 10 HP rather than 0, and the emergency state stays
        // off.
        Assert.Equal(10f, dmg.currentHp);
        dmg.OnDamage(1000);
        Assert.Equal(10f, dmg.currentHp);
        Assert.False(Player.isEmergency);
    }

    // ---------------------------------------------------------------- stage props

    [Fact]
    public void ConveyorCarriesItsRiderThenWrapsRoundWithoutIt()
    {
        Battle(2);
        GameObject robot = GameObject.Find("Robot");
        GameObject box = GameObject.Find("ConveyorBox3");
        // The robot is placed half a unit below the third box's centre.
        robot.transform.position = box.transform.position - new Vector3(0, 0.5f, 0);
        Run("wait 0.1");
        // The offset measured after 0.1 s must hold for the next 2 s, with the robot parented to
        // the box.
        float offset = robot.transform.position.x - box.transform.position.x;
        Run("wait 2");
        Assert.Same(box.transform, robot.transform.parent);
        Assert.Equal(offset, robot.transform.position.x - box.transform.position.x, 3);
        float x = robot.transform.position.x;

        // The wait ends when the box's x first exceeds -20. The box is then expected at -12 to the
        // nearest unit, with the robot unparented and more than 2 units further toward negative x.
        WaitFor(() => box.transform.position.x > -20, 12);
        Assert.Null(robot.transform.parent);
        Assert.True(robot.transform.position.x < x - 2);
        Assert.Equal(-12f, box.transform.position.x, 0);
    }

    [Fact]
    public void TurntableCarriesItsRiderRoundToItsMachineLoop()
    {
        Battle(12);
        Run("wait 1");
        GameObject robot = GameObject.Find("Robot");
        Transform table = GameObject.Find("YawRot").transform;
        // The table's centre is (0, 0, 20), and the robot starts 2 units along +x from it.
        Vector3 center = new Vector3(0, 0, 20);
        robot.transform.position = center + new Vector3(2, 0, 0);
        Run("wait 4");
        // After 4 s the robot is a child of YawRot, its yaw matches the table's and it is still 2
        // from the centre. Its x has fallen below 1.8, so it has been carried round.
        Assert.Same(table, robot.transform.parent);
        Assert.True(table.eulerAngles.y > 30);
        Assert.Equal(table.eulerAngles.y, robot.transform.eulerAngles.y, 1);
        Assert.Equal(2f, Vector3.Distance(robot.transform.position, center), 2);
        Assert.True(robot.transform.position.x < 1.8f);
        // The machine loop is expected to be the source's current looping clip.
        Assert.Same(MainSoundManager.instance.machineLoopSfx, MainSoundManager.instance.aSource.clip);
        Assert.True(MainSoundManager.instance.aSource.loop);
    }

    [Fact]
    public void FallZoneEndsTheAliensThatWalkIntoItAndThenTheRobot()
    {
        Battle(2);
        WaveMaker wm = Find<WaveMaker>();
        GameObject robot = GameObject.Find("Robot");
        // The robot waits beyond the pit, so the aliens' way to it runs through.
        robot.transform.position = new Vector3(0, 0, -53);
        int alive = wm.enemiesRemainingAlive;
        // Single also requires that exactly one alien is dead at that moment, and its z must lie
        // between -51 and -39.
        WaitFor(() => wm.enemiesRemainingAlive < alive, 15, "an alien's fall");
        AlienCtrl fallen = UnityEngine.Object.FindObjectsOfType<AlienCtrl>().Single(a => a.isDie);
        Assert.InRange(fallen.transform.position.z, -51f, -39f);

        // Walking forward sends the robot into the pit, and within 3 s the run fails with the
        // robot still short of z -40.
        Run("stick left 0 1");
        WaitFor(() => BattleUIMgr.instance.state == BattleUIMgr.STATE.RESULT, 3);
        Assert.True(robot.transform.position.z < -40);
        string screen = Run("show");
        Assert.Contains("ResultTitle_Fail_Text: MISSION FAILED", screen);
        // A failure offers the repair ad only.
        Assert.Contains("Btn_Recovery", screen.Split('\n').Last());
        // A press that is not offered returns a reply starting with "refused:".
        Assert.StartsWith("refused:", Commands.Execute("press Btn_RatioUp"));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheElevatorPlaysItsSoundsAndTheDestructibleBreaksUnderFire()
    {
        Battle(3);
        MainSoundManager sound = MainSoundManager.instance;
        AudioSource source = sound.aSource;
        // Fresh clips give each sound an identity to wait for in order: the doors, the fence, the
        // looping ride, and the end one-shot once the loop stops.
        sound.doorSfx = new AudioClip();
        sound.elevatorFenceSfx = new AudioClip();
        sound.elevatorLoopSfx = new AudioClip();
        sound.elevatorEndSfx = new AudioClip();
        WaitFor(() => source.lastOneShot == sound.doorSfx, 10, "the doors' sound");
        WaitFor(() => source.lastOneShot == sound.elevatorFenceSfx, 2, "the fence's sound");
        WaitFor(() => source.clip == sound.elevatorLoopSfx, 2, "the ride's loop");
        Assert.True(source.loop);
        Assert.True(source.isPlaying);
        WaitFor(() => !source.isPlaying, 6, "the ride's end");
        Assert.False(source.loop);
        Assert.Same(sound.elevatorEndSfx, source.lastOneShot);

        Vector3 at = GameObject.Find("Destructible_Box").transform.position;
        // Firing diagonally breaks the box, and its debris clone appears at exactly the box's old
        // position.
        Run("stick right 0.7 0.7");
        WaitFor(() => GameObject.Find("Destructible_Box") == null, 3, "the box's end");
        Assert.Equal(at, GameObject.Find("Debris_Box(Clone)").transform.position);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ClosedEscapeGateIgnoresTheRobotAtFullHp()
    {
        Battle(1);
        GameObject robot = GameObject.Find("Robot");
        // Walking forward for 11 s takes the robot past z 31 without dying, and the battle goes
        // on.
        Run("stick left 0 1");
        Run("wait 11");
        Assert.True(robot.transform.position.z > 31);
        Assert.False(Player.isDie);
        Assert.Equal(BattleUIMgr.STATE.BATTLE, BattleUIMgr.instance.state);
    }

    [Fact]
    public void LostTargetsOpenTheEscapeGateAndABrokenTurretTakesNoMoreHits()
    {
        Battle(4);
        AlienTarget turret = Get<AlienTarget>("Turret_1");
        // The generator and the tank fall without starting the emergency.
        Shoot(Get<AlienTarget>("Target_Generator"));
        Shoot(Get<AlienTarget>("Target_Tank"));
        Assert.False(Player.isEmergency);

        // The last target standing is the turret: its end starts the countdown, once, however often it is hit.
        Shoot(turret);
        Assert.True(Player.isEmergency);
        Run("wait 3.5");
        Assert.Equal("17", TextOf("Text_EscapeCount"));

        // The robot walks to the gate the arrow opened.
        Run("stick right 0 0");
        GameObject robot = GameObject.Find("Robot");
        Vector3 way = (Find<StageMgr>().escapePoint.position - robot.transform.position).normalized;
        Run(FormattableString.Invariant($"stick left {way.x} {way.z}"));
        WaitFor(() => BattleUIMgr.instance.state == BattleUIMgr.STATE.RESULT, 15, "the escape");
        Assert.Contains("ResultTitle_EscapeSucess_Text: ESCAPE SUCCESS", Run("show"));
        Assert.DoesNotContain("Exception", Log);
    }

    // ---------------------------------------------------------------- cameras and feedback

    [Fact]
    public void CameraFollowsTheRobotShakesAndBillboardsFaceIt()
    {
        Battle(4);
        GameObject robot = GameObject.Find("Robot");
        Transform target = GameObject.Find("CameraTarget").transform;
        Transform cam = GameObject.Find("Camera_root").transform;
        // With the robot at (10, 0, 10), the target is expected to settle at (5, 2, 8) and the
        // camera 10 up and 10 behind it at (5, 12, -2), looking straight at it.
        robot.transform.position = new Vector3(10, 0, 10);
        Run("wait 3");
        Assert.True(Near(new Vector3(5, 2, 8), target.position), target.position.ToString());
        Assert.True(Near(new Vector3(5, 12, -2), cam.position), cam.position.ToString());
        Assert.True(Dot(cam.forward, (target.position - cam.position).normalized) > 0.999f);
        Transform canvas = GameObject.Find("TargetCanvas").transform;
        Transform eye = Camera.main.transform;
        // The TargetCanvas must face the main camera within the same dot-product margin.
        Assert.True(Dot(canvas.forward, (eye.position - canvas.position).normalized) > 0.999f);

        // Firing triggers the weapon shake's recoil, while the alien-death shake waits for the
        // first kill.
        Run("stick right 0 1");
        Run("wait 0.5");
        Assert.True(Triggered(GameObject.Find("Camera_ShakeWP").GetComponent<Animator>(), "triRecoil"));
        Animator shake = GameObject.Find("Camera_Shake").GetComponent<Animator>();
        Assert.False(Triggered(shake, "triAlienDead"));
        WaitFor(() => UnityEngine.Object.FindObjectsOfType<AlienCtrl>().Any(a => !a.isDie), 5);
        KillAliens();
        Assert.True(Triggered(shake, "triAlienDead"));
    }

    [Fact]
    public void ShellsStayThirtyAtMostAndGoBackToThePool()
    {
        Battle(1);
        ObjectPool pool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();
        // Six seconds of firing reaches the cap of 30 shells, both in the scene and in the pool's
        // active list.
        Run("stick right 0 1");
        Run("wait 6");
        Assert.Equal(30, UnityEngine.Object.FindObjectsOfType<ShellCtrl>().Length);
        Assert.Equal(30, pool.activeShells.Count);
        Run("stick right 0 0");
        // The shells lie still on the floor a second after they meet it.
        Run("wait 1.5");
        Assert.All(UnityEngine.Object.FindObjectsOfType<ShellCtrl>(), s => Assert.Equal(Vector3.zero, s.rigidB.velocity));
        // After 30 more seconds every shell has left the scene and the active list, and
        // usableShell is expected to read 31.
        Run("wait 30");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ShellCtrl>());
        Assert.Empty(pool.activeShells);
        Assert.Equal(31, pool.usableShell);
    }

    [Fact]
    public void BossGaugeIsHiddenUntilTheBossComes()
    {
        Battle(5);
        BossGageCtrl gauge = Find<BossGageCtrl>();
        GameObject[] levels = { gauge.gageLv1, gauge.gageLv2, gauge.gageLv3 };
        Assert.DoesNotContain(levels, l => l.activeSelf);
        WaveMaker wm = Find<WaveMaker>();
        // Setting 3 and clearing leads to wave 4. The gauge stays hidden until an AlienApe of BOSS
        // type exists, and 0.2 s later one of its levels shows.
        wm.currentWaveNumber = 3;
        ClearWave(wm);
        Assert.DoesNotContain(levels, l => l.activeSelf);
        WaitFor(() => UnityEngine.Object.FindObjectsOfType<AlienApe>().Any(a => a.type == AlienCtrl.AlienType.BOSS), 6);
        Run("wait 0.2");
        Assert.Contains(levels, l => l.activeSelf);
    }
}
