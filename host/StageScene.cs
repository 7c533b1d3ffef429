// The battle stages "StageFix_01".."StageFix_20" (one builder; the stage's number is StageMgr.waveId) and the tutorial
// "StageFix_Tutorial" (stage 0, run by StageDirectionCtrl). Objects are made in the order the scripts rely on:
// the stage manager before the HUD (WaveMaker.Start sets tutorialMode and isArena before BattleUIMgr and PlayerDmgCtrl
// read them), UpgradeMgr before the robot (its Start fills maxHp and def before PlayerDmgCtrl.Start), the HUD before the
// robot. The persistent managers (GameMgr, RobotMgr, InBattleUpgradeMgr, MainSoundManager) come from "Main".
using UnityEngine;

public static class StageScene
{
    public static readonly Vector3 PlayerStart = Vector3.zero;

    public static void Build(int stage)
    {
        BattleParts.Ground();
        BattleParts.Cameras(PlayerStart);
        BattleParts.StageManager(stage);
        BattleParts.Pool();
        BattleParts.SpawnPoints(PlayerStart);
        BattleParts.EscapeGate("EscapeGate_North", new Vector3(0, 0, 30));
        BattleParts.EscapeGate("EscapeGate_South", new Vector3(0, 0, -30));
        Props(stage);
        BattleParts.UpgradeManager();
        BattleParts.Hud hud = BattleParts.BuildHud();
        BattleParts.PlayerRobot(PlayerStart, hud);
        if (stage == 0) Tutorial();
    }

    /// <summary>
    /// Props on a few stages only: 2 a conveyor and a fall zone, 3 a destructible and an elevator, 4 protect targets
    /// and a turret, 8 two alien eggs and an alien fire turret, 12 the turntable. Stage 1 stays plain. All stand off the aliens' paths to the player's start.
    /// </summary>
    static void Props(int stage)
    {
        switch (stage)
        {
            case 2:
                BattleParts.Conveyor(new Vector3(-22, 0, 0));
                BattleParts.FallZone(new Vector3(0, 0, -45), new Vector3(60, 2, 10));
                break;
            case 3:
                BattleParts.Destructible(new Vector3(5, 0, 5));
                BattleParts.Elevator(new Vector3(22, 0, 0));
                break;
            case 4:
                BattleParts.ProtectTarget("Target_Generator", new Vector3(3, 0, 2));
                BattleParts.ProtectTarget("Target_Tank", new Vector3(-3, 0, 2));
                BattleParts.Turret("Turret_1", new Vector3(0, 0, -3));
                break;
            case 12:
                BattleParts.TurnTable(new Vector3(0, 0, 20), true);
                break;
            case 8:
                BattleParts.Egg("AlienEgg_1", new Vector3(6, 0, -6));
                BattleParts.Egg("AlienEgg_2", new Vector3(-6, 0, -6));
                BattleParts.FireTurret("AlienFireTurret", new Vector3(0, 0, -8));
                break;
        }
    }

    // ------------------------------------------------------------------ the tutorial's directions

    /// <summary>
    /// The tutorial's StageDirectionCtrl in its plainest form: the text box, a shooting-range table with its targets,
    /// a trigger at the player's start that starts the wave, the wave, a last line and the end (COMPLET).
    /// </summary>
    static void Tutorial()
    {
        ShootingTable t1 = Table("ShootingTable_1", new Vector3(0, 0, 8));
        ShootingTable t2 = Table("ShootingTable_2", new Vector3(5, 0, 8));
        ShootingTable t3 = Table("ShootingTable_3", new Vector3(-5, 0, 8));

        GameObject trig = Make.Obj("Trigger_Wave");
        trig.transform.position = PlayerStart;
        BoxCollider box = trig.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(4, 2, 4);
        trig.AddComponent<MeshRenderer>();
        TriggerScript ts = trig.AddComponent<TriggerScript>();
        ts.player = true;
        ts.triColl = box;

        // The fence before the exit: its open clip's event TutoFenceSound forwards to the sound manager.
        GameObject fence = Make.Obj("TutoFence");
        fence.transform.position = new Vector3(0, 0, 14);
        Animator fenceAnim = fence.AddComponent<Animator>();
        fence.AddComponent<TutoFenceSound>();
        Make.Clip(fenceAnim, "triOpen", 1f, Make.Ev(0.2f, "SoundOn"));

        GameObject go = Make.Obj("StageDirection");
        StageDirectionCtrl sd = go.AddComponent<StageDirectionCtrl>();
        sd.tutorial = true;
        sd.shootTable1 = t1;
        sd.shootTable2 = t2;
        sd.shootTable3 = t3;

        StageDirectionCtrl.Direction range = Dir("shooting range");
        range.targetCtrl.line1 = true;
        range.targetCtrl.line1Delay = 0.5f;
        range.targetCtrl.line1OffTime = 8f;
        range.targetCtrl.line1TurnDir = ShootingTable.TurnDir.Right;

        StageDirectionCtrl.Direction aliens = Say("aliens coming", 11, 12);
        aliens.camera.camUse = true;
        aliens.camera.duration = 1f;
        aliens.camera.distance = 14f;
        aliens.camera.height = 12f;

        StageDirectionCtrl.Direction trigger = Dir("trigger on");
        trigger.useTrigger = box;

        StageDirectionCtrl.Direction wave = Dir("wave 1");
        wave.trigStart = true;
        wave.makeWave = true;

        // The end opens the fence to the exit.
        StageDirectionCtrl.Direction end = Dir("end");
        end.endGame = true;
        end.endDelay = 2f;
        end.animCtrls = new[] { new StageDirectionCtrl.AnimCtrl { anim = fenceAnim, trigger = "triOpen" } };

        // Only the trigger direction has a trigger. Direction.useTrigger is optional (StartDirection tests it against
        // null), but the loader would fill an unset one with a placeholder Collider, and every direction would then
        // enable it and chain straight on to the next. So the others get a collider that is destroyed before the
        // scene starts: a destroyed object compares equal to null, as an unset reference does.
        GameObject none = Make.Obj("NoTrigger");
        Collider noTrigger = none.AddComponent<BoxCollider>();
        Object.Destroy(none);

        sd.directions = new[]
        {
            Say("welcome", 0, 2),
            Say("range", 7, 8),
            range,
            aliens,
            trigger,
            wave,
            Say("well done", 13, 13),
            end,
        };
        foreach (StageDirectionCtrl.Direction d in sd.directions)
            if (d.useTrigger == null) d.useTrigger = noTrigger;
    }

    static StageDirectionCtrl.Direction Dir(string memo)
    {
        return new StageDirectionCtrl.Direction
        {
            memo = memo,
            animCtrls = new StageDirectionCtrl.AnimCtrl[0],
            camera = new StageDirectionCtrl.CamCtrl(),
            fade = new StageDirectionCtrl.FadeCtrl(),
            timeCtrl = new StageDirectionCtrl.TimeCtrl(),
            announceCtrl = new StageDirectionCtrl.AnnounceCtrl(),
            targetCtrl = new StageDirectionCtrl.TargetCtrl(),
            gageCtrl = new StageDirectionCtrl.GageCtrl(),
        };
    }

    /// <summary>
    /// A text-box direction: lines first..last of the tutorial script; the text box hands on to the next direction
    /// when the last line is typed.
    /// </summary>
    static StageDirectionCtrl.Direction Say(string memo, int first, int last)
    {
        StageDirectionCtrl.Direction d = Dir(memo);
        d.announceCtrl.announceUse = true;
        d.announceCtrl.delay = 0.5f;
        d.announceCtrl.currentLine = first;
        d.announceCtrl.endAtLine = last;
        d.announceCtrl.typeDelay = 0.015f;
        d.announceCtrl.nextLineDelay = 0.8f;
        d.announceCtrl.scriptFile = (TextAsset)Resources.Load("Text/tutorialScript_ENG");
        return d;
    }

    static ShootingTable Table(string name, Vector3 pos)
    {
        GameObject go = Make.Obj(name);
        go.transform.position = pos;
        // The table turns about its forward axis (ShootingTable.TurnTable): that axis points up, so it turns flat.
        go.transform.rotation = Quaternion.Euler(-90, 0, 0);
        ShootingTable table = go.AddComponent<ShootingTable>();
        table.turnSpeed = 30f;
        for (int i = 0; i < 3; i++)
        {
            GameObject target = BattleParts.Child(go, "ShootingTarget_" + (i + 1), new Vector3(-1.5f + 1.5f * i, 0, 0), "PROP");
            target.transform.localEulerAngles = new Vector3(90, 0, 0);
            target.AddComponent<Animator>();
            BoxCollider c = target.AddComponent<BoxCollider>();
            c.center = new Vector3(0, 1, 0);
            c.size = new Vector3(0.8f, 1.2f, 0.2f);
            target.AddComponent<ShootingTarget>().maxHp = 10;
        }
        return table;
    }
}
