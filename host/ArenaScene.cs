// The arena "StageFix_ArenaC": endless waves from XML/Wave_Stage21 (StageMgr.waveId 21), with ArenaStageCtrl on the
// stage manager driving the turning ground (ArenaGroundTouch), the rising cylinder (ArenaCylinderTouch), 6 fire pillars
// and 8 lightning traps, and the HUD's "Group_ArenaPoint" (ArenaUIPointCtrl) counting the milestones.
using UnityEngine;

public static class ArenaScene
{
    public static void Build()
    {
        Vector3 start = Vector3.zero;
        BattleParts.Ground();
        BattleParts.Cameras(start);
        GameObject sm = BattleParts.StageManager(21, true);
        ArenaStageCtrl arena = sm.AddComponent<ArenaStageCtrl>();
        BattleParts.Pool();
        BattleParts.SpawnPoints(start);

        // The floor turns about its own forward axis (ArenaStageCtrl.TurnTable), so that axis points up.
        GameObject ground = Make.Obj("ArenaGround");
        ground.transform.rotation = Quaternion.Euler(-90, 0, 0);
        ground.AddComponent<AudioSource>();
        BoxCollider g = ground.AddComponent<BoxCollider>();
        g.isTrigger = true;
        g.center = new Vector3(0, 0, 0.5f);
        g.size = new Vector3(40, 40, 1);
        ground.AddComponent<ArenaGroundTouch>();
        arena.groundTr = ground.transform;
        arena.turnAble = true;

        GameObject cylinder = Make.Obj("ArenaCylinder");
        cylinder.transform.position = new Vector3(0, 0, 10);
        cylinder.AddComponent<Animator>();
        cylinder.AddComponent<AudioSource>();
        // Its trigger is a slab at the floor (up to 0.1): it takes in the robot standing on the lowered cylinder, and the
        // shots at what stands on it pass over.
        BoxCollider c = cylinder.AddComponent<BoxCollider>();
        c.isTrigger = true;
        c.center = new Vector3(0, -0.4f, 0);
        c.size = new Vector3(6, 1, 6);
        arena.areCylTouch = cylinder.AddComponent<ArenaCylinderTouch>();
        arena.cylinderAnim = cylinder.GetComponent<Animator>();

        GameObject fires = Make.Obj("FirePillars");
        arena.fire1 = Hazard(fires, "Fire1", new Vector3(6, 0, 16), 1);
        arena.fire2 = Hazard(fires, "Fire2", new Vector3(3, 0, 16), 1);
        arena.fire3 = Hazard(fires, "Fire3", new Vector3(0, 0, 16), 1);
        arena.fire4 = Hazard(fires, "Fire4", new Vector3(-3, 0, 16), 1);
        arena.fire5 = Hazard(fires, "Fire5", new Vector3(-6, 0, 16), 1);
        arena.fire6 = Hazard(fires, "Fire6", new Vector3(0, 0, 4), 1);

        GameObject lights = Make.Obj("LightningTraps");
        arena.lightning1 = Hazard(lights, "Lightning1", new Vector3(15, 0, 15), 2);
        arena.lightning2 = Hazard(lights, "Lightning2", new Vector3(-15, 0, 15), 2);
        arena.lightning3 = Hazard(lights, "Lightning3", new Vector3(15, 0, -15), 2);
        arena.lightning4 = Hazard(lights, "Lightning4", new Vector3(-15, 0, -15), 2);
        arena.lightning5 = Hazard(lights, "Lightning5", new Vector3(15, 0, 0), 2);
        arena.lightning6 = Hazard(lights, "Lightning6", new Vector3(-15, 0, 0), 2);
        arena.lightning7 = Hazard(lights, "Lightning7", new Vector3(0, 0, 15), 2);
        arena.lightning8 = Hazard(lights, "Lightning8", new Vector3(0, 0, -15), 2);

        BattleParts.UpgradeManager();
        BattleParts.Hud hud = BattleParts.BuildHud();
        BattleParts.PlayerRobot(start, hud);
    }

    /// <summary>
    /// A hazard: its particles and a trigger tagged FireFlameArena (the damage area PlayerDmgCtrl.OnTriggerStay tests),
    /// off until ArenaStageCtrl lights it.
    /// </summary>
    static GameObject Hazard(GameObject parent, string name, Vector3 pos, int particles)
    {
        GameObject go = BattleParts.Child(parent, name, Vector3.zero);
        go.transform.position = pos;
        for (int i = 0; i < particles; i++)
            BattleParts.Child(go, name + "_Particle" + (i + 1), Vector3.zero).AddComponent<ParticleSystem>();
        GameObject area = BattleParts.Child(go, name + "_Area", Vector3.zero, "FireFlameArena", BattleParts.IgnoreRaycast);
        CapsuleCollider cc = area.AddComponent<CapsuleCollider>();
        cc.isTrigger = true;
        cc.center = new Vector3(0, 1.5f, 0);
        cc.radius = 1f;
        cc.height = 3f;
        cc.enabled = false;
        return go;
    }
}
