// Pieces the battle scenes share: the floor, the cameras, the stage manager, the object pool with its
// prefabs (aliens, items, projectiles, shells, effects), the HUD on "UICanvas" and the player robot.
// Only what the scripts look up by name, tag, type or layer is built; the rest is left to the placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class BattleParts
{
    // Layers as the scripts test them. By name (LayerMask.NameToLayer): ALIEN 8, ITEM 9, PLAYER 10, RAGDOLL 11, SHELL 12.
    // By number: the ground rays test 1 << 12 (PlayerMovCtrl ground snap, AlienCtrl hang-down landing, AlienMaggot blood),
    // the alien slope probes leave out SHELL/ITEM/PLAYER/ALIEN/RAGDOLL (so they need a ground on another layer),
    // and the alien attack rays test layers 8, 19 and 25 for a PLAYER-tagged collider.
    public const int Default = 0;
    public const int IgnoreRaycast = 2;
    public const int AlienLayer = 8;
    public const int ItemLayer = 9;
    public const int RagdollLayer = 11;
    public const int ShellLayer = 12;
    public const int GroundLayer = 12;
    public const int PlayerLayer = 19;

    // ---------------------------------------------------------------- small helpers

    public static GameObject Child(GameObject parent, string name, Vector3 localPos, string tag = null, int layer = -1)
    {
        GameObject go = Make.Obj(name, parent, tag);
        go.transform.localPosition = localPos;
        if (layer >= 0) go.layer = layer;
        return go;
    }

    public static T Add<T>(GameObject parent, string name, Vector3 localPos = default(Vector3)) where T : Component
    {
        return Child(parent, name, localPos).AddComponent<T>();
    }

    public static GameObject Root(string name, Vector3 pos, string tag = null)
    {
        GameObject go = Make.Obj(name, null, tag);
        go.transform.position = pos;
        return go;
    }

    public static Text Label(GameObject parent, string name, string text = "")
    {
        Text t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    public static Image Img(GameObject parent, string name)
    {
        return Add<Image>(parent, name);
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider b = go.AddComponent<BoxCollider>();
        b.center = center;
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    static SphereCollider Sphere(GameObject go, Vector3 center, float radius, bool trigger)
    {
        SphereCollider s = go.AddComponent<SphereCollider>();
        s.center = center;
        s.radius = radius;
        s.isTrigger = trigger;
        return s;
    }

    static CapsuleCollider Capsule(GameObject go, Vector3 center, float radius, float height)
    {
        CapsuleCollider c = go.AddComponent<CapsuleCollider>();
        c.center = center;
        c.radius = radius;
        c.height = height;
        return c;
    }

    static Rigidbody Body(GameObject go, bool kinematic)
    {
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = kinematic;
        return rb;
    }

    static ParticleSystem Particle(GameObject parent, string name, Vector3 localPos = default(Vector3))
    {
        return Add<ParticleSystem>(parent, name, localPos);
    }

    // ---------------------------------------------------------------- floor, light, cameras

    /// <summary>
    /// The floor, top at y = 0, tagged GROUND twice over: one box on layer 12 for the rays that test
    /// 1 &lt;&lt; 12, one on Default for the alien slope probes, whose mask leaves out layer 12 (SHELL).
    /// </summary>
    public static GameObject Ground(float size = 120f)
    {
        GameObject stage = Root("Stage", Vector3.zero);
        GameObject ground = Child(stage, "Ground", Vector3.zero, "GROUND", GroundLayer);
        Box(ground, new Vector3(0, -0.5f, 0), new Vector3(size, 1f, size), false);
        GameObject floor = Child(stage, "Floor", Vector3.zero, "GROUND", Default);
        Box(floor, new Vector3(0, -0.5f, 0), new Vector3(size, 1f, size), false);
        Add<Light>(stage, "Directional Light", new Vector3(0, 10, 0));
        return stage;
    }

    /// <summary>
    /// Camera_root (SmoothFollow on the camera target) > Camera_Shake > Camera_ShakeWP > Main Camera, each shake
    /// level with an Animator; the CameraTarget that follows the player; the result camera tagged STAGECAMERA.
    /// </summary>
    public static void Cameras(Vector3 playerPos)
    {
        GameObject camTarget = Root("CameraTarget", playerPos);
        CameraTarget ct = camTarget.AddComponent<CameraTarget>();
        ct.height = 2f;
        ct.dist = 2f;

        GameObject camRoot = Root("Camera_root", playerPos + new Vector3(0, 10, -10));
        SmoothFollow follow = camRoot.AddComponent<SmoothFollow>();
        follow.distance = 10f;
        follow.height = 10f;
        Set(follow, "target", camTarget.transform);
        Set(follow, "rotationDamping", 3f);
        Set(follow, "heightDamping", 2f);

        GameObject shake = Child(camRoot, "Camera_Shake", Vector3.zero);
        shake.AddComponent<Animator>();
        GameObject shakeWp = Child(shake, "Camera_ShakeWP", Vector3.zero);
        shakeWp.AddComponent<Animator>();
        GameObject main = Child(shakeWp, "Main Camera", Vector3.zero, "MainCamera");
        main.AddComponent<Camera>();
        main.AddComponent<Animator>();

        GameObject stageCam = Root("StageCamera", playerPos + new Vector3(0, 3, 6), "STAGECAMERA");
        stageCam.AddComponent<Camera>();
        stageCam.AddComponent<Animator>();
    }

    /// <summary>
    /// Sets a private serialized field, as the inspector does.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        var f = target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        if (f != null) f.SetValue(target, value);
    }

    // ---------------------------------------------------------------- stage manager, spawn points, gates

    /// <summary>
    /// "StageManager" tagged STAGEMANAGER: StageMgr (waveId = the stage's number), WaveMaker and an AudioSource.
    /// </summary>
    public static GameObject StageManager(int waveId, bool arena = false)
    {
        GameObject go = Make.Obj("StageManager", null, "STAGEMANAGER");
        StageMgr sm = go.AddComponent<StageMgr>();
        sm.waveId = waveId;
        sm.stageReward = 0;
        sm.alienTargets = new AlienTarget[0];
        sm.customEscapes = new StageMgr.CustomEscape[0];
        go.AddComponent<WaveMaker>();
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>
    /// "SpawnPoints" with four children around the player's start; WaveMaker reads the parent as index 0.
    /// </summary>
    public static GameObject SpawnPoints(Vector3 center, float dist = 12f)
    {
        GameObject sp = Root("SpawnPoints", center + new Vector3(0, 0, dist));
        Vector3[] at =
        {
            new Vector3(dist, 0, dist), new Vector3(-dist, 0, dist),
            new Vector3(dist, 0, -dist), new Vector3(-dist, 0, -dist)
        };
        for (int i = 0; i < at.Length; i++)
        {
            GameObject p = Child(sp, "SpawnPoint_" + (i + 1), Vector3.zero);
            p.transform.position = center + at[i];
        }
        return sp;
    }

    /// <summary>
    /// An escape gate: EscapeSystem with its Animator, trigger and camera; the point "EscapePoint" tagged ESCAPE.
    /// The gate stands closed: its trigger is off until the open clip (triGateOpen) turns it on.
    /// </summary>
    public static EscapeSystem EscapeGate(string name, Vector3 pos)
    {
        GameObject gate = Root(name, pos);
        gate.AddComponent<Animator>();
        gate.AddComponent<AudioSource>();
        Box(gate, new Vector3(0, 1, 0), new Vector3(3, 2, 1), true).enabled = false;
        Make.Clip(gate.GetComponent<Animator>(), "triGateOpen", 1f).AddSwitch(1f, "", typeof(BoxCollider), true);
        EscapeSystem es = gate.AddComponent<EscapeSystem>();
        es.gateAnim = gate.GetComponent<Animator>();
        Camera cam = Add<Camera>(gate, "GateCamera", new Vector3(0, 3, -5));
        cam.enabled = false;
        es.gateCam = cam;
        Child(gate, "EscapePoint", new Vector3(0, 0, 1), "ESCAPE");
        return es;
    }

    public static GameObject UpgradeManager()
    {
        GameObject go = Make.Obj("UpgradeMgr");
        go.AddComponent<UpgradeMgr>();
        return go;
    }

    // ---------------------------------------------------------------- object pool and prefabs

    static GameObject Prefab(string name, string tag = null, int layer = -1)
    {
        GameObject go = EngineHost.Prefab(name);
        if (tag != null) go.tag = tag;
        if (layer >= 0) go.layer = layer;
        return go;
    }

    static GameObject Effect(string name)
    {
        GameObject go = Prefab(name);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    /// <summary>
    /// "ObjectPool" with one prefab per alien kind, the items, gems, projectiles, shells, blood and effects.
    /// </summary>
    public static ObjectPool Pool()
    {
        GameObject go = Make.Obj("ObjectPool");
        ObjectPool pool = go.AddComponent<ObjectPool>();

        GameObject dieEff = Effect("Eff_AlienDie");
        GameObject corpse = Prefab("DeadBody_Alien");
        corpse.AddComponent<MeshRenderer>().material = new Material();

        pool.shellPrefab = Shell();
        pool.salivaProjectile = Projectile("Projectile_Saliva", AlienProjectile.ProjectileType.SALIVA);
        pool.spiderBlueProjectile = Projectile("Projectile_SpiderBlue", AlienProjectile.ProjectileType.BLUE);
        pool.alienMaggotBloods = new[] { MaggotBlood("MaggotBlood_1"), MaggotBlood("MaggotBlood_2") };
        pool.effMuzzleFlare1 = Effect("Eff_MuzzleFlare1");
        pool.itemGristiumPrefab = Item("Item_Glistium", ItemGlistium.GlistiumType.GLISTIUM);
        pool.itemGemPrefab = Item("Item_Gem", ItemGlistium.GlistiumType.GEM);

        pool.houndPrefab = Alien<AlienHound>("Alien_Hound", 20, 7, 3, dieEff, corpse);
        pool.spiderPrefab = Alien<AlienSpider>("Alien_Spider", 10, 4, 2, dieEff, corpse);
        pool.spiderBluePrefab = Alien<AlienSpiderBlue>("Alien_SpiderBlue", 15, 5, 3, dieEff, corpse, (a, go2) =>
        {
            a.standoffAttPow = 5;
            a.attCheckDist = 8;   // it spits from anywhere inside this range
            a.projectileTr = Child(go2, "ProjectilePos", new Vector3(0, 0.8f, 0.8f)).transform;
        });
        pool.spiderGreenPrefab = Alien<AlienSpiderGreen>("Alien_SpiderGreen", 15, 5, 3, dieEff, corpse);
        pool.spiderQueenPrefab = Alien<AlienSpiderQueen>("Alien_SpiderQueen", 300, 15, 20, dieEff, corpse, (a, go2) => Boss(a, go2), 4f);
        pool.spiderQueenVariPrefab = Alien<AlienSpiderQueen>("Alien_SpiderQueenVari", 100, 10, 8, dieEff, corpse, (a, go2) =>
        {
            Boss(a, go2);
            a.variation = true;
        }, 4f);
        pool.spiderTurtlePrefab = Alien<AlienSpiderTurtle>("Alien_SpiderTurtle", 40, 8, 5, dieEff, corpse);
        pool.spiderTurtleChildOnePrefab = Alien<AlienSpider>("Alien_TurtleChildOne", 8, 3, 1, dieEff, corpse);
        pool.spiderTurtleChildTwoPrefab = Alien<AlienSpider>("Alien_TurtleChildTwo", 8, 3, 1, dieEff, corpse);
        pool.salivaPrefab = Alien<AlienSaliva>("Alien_Saliva", 25, 6, 4, dieEff, corpse, (a, go2) =>
        {
            a.standoffAttDist = 12;
            a.standoffAttPow = 5;
            a.projectileTr = Child(go2, "ProjectilePos", new Vector3(0, 1f, 0.8f)).transform;
        });
        pool.flyPrefab = Fly(dieEff, corpse);
        pool.hardMitePrefab = Alien<AlienHardMite>("Alien_HardMite", 10, 5, 2, dieEff, corpse);
        pool.maggotPrefab = Alien<AlienMaggot>("Alien_Maggot", 15, 5, 3, dieEff, corpse, (a, go2) => a.bloods = new GameObject[0]);
        pool.crabPrefab = Alien<AlienCrab>("Alien_Crab", 50, 8, 6, dieEff, corpse);
        pool.alligatorPrefab = Alien<AlienAlligator>("Alien_Alligator", 50, 10, 6, dieEff, corpse);
        pool.starFishPrefab = Alien<AlienStarFish>("Alien_StarFish", 300, 15, 20, dieEff, corpse, (a, go2) =>
        {
            a.bumpCollider = AttackBox(go2, "BumpCollider", 1.2f);
            a.fireColl = Sphere(Child(go2, "FireColl", new Vector3(0, 0.5f, 0), null, IgnoreRaycast), Vector3.zero, 1f, true);
            a.downCount = 5;
            a.attCheckDist = 5;
            a.swigSfxs = new AudioClip[3];
            a.attackSfxs = new AudioClip[3];
            a.damageSfxs = new AudioClip[1];
        });
        pool.queenPrefab = Alien<AlienQueen>("Alien_Queen", 400, 15, 25, dieEff, corpse, (a, go2) =>
        {
            // Her body blow reaches the robot where she stops (below).
            a.bumpCollider = AttackBox(go2, "BumpCollider", 5f);
            // The flame breath: tagged as PlayerDmgCtrl.OnParticleCollision tests, it reaches along her forward.
            a.fireParticle = Particle(go2, "FireParticle", new Vector3(0, 1.5f, 1f));
            a.fireParticle.gameObject.tag = "ParticleQueen";
            // She is big: she stops 3 units off, where her attack rays (5) and her flame still reach the robot.
            go2.GetComponent<NavMeshAgent>().stoppingDistance = 3f;
            a.downCount = 5;
            a.attCheckDist = 5;
            a.attackSfxs = new AudioClip[1];
            a.swingSfxs = new AudioClip[1];
        });
        pool.houndApePrefab = Alien<AlienApe>("Alien_HoundApe", 300, 15, 20, dieEff, corpse, (a, go2) =>
        {
            a.bumpCollider = AttackBox(go2, "BumpCollider", 1.2f);
            a.downCount = 5;
            a.attCheckDist = 0;
            a.attackSfxs = new AudioClip[3];
            a.stepSfxs = new AudioClip[2];
            a.swingSfxs = new AudioClip[2];
            a.damageSfxs = new AudioClip[1];
        }, 4f);
        pool.alienRobotPrefab = Alien<AlienRobot>("Alien_Robot", 40, 8, 5, dieEff, corpse);
        pool.bomberPrefab = Alien<AlienBomber>("Alien_Bomber", 15, 5, 3, dieEff, corpse, (a, go2) =>
        {
            a.attackSfxs = new AudioClip[1];
            // It comes to a stop inside its blast range (1.5), where its lunge, which does not carry it here, blows it up.
            go2.GetComponent<NavMeshAgent>().stoppingDistance = 1.4f;
        });
        pool.rhinoPrefab = Alien<AlienRhino>("Alien_Rhino", 60, 12, 8, dieEff, corpse, (a, go2) =>
        {
            a.chargeCollider = AttackBox(go2, "ChargeCollider", 1.2f);
            a.attCheckDist = 0;   // it attacks by charging only
        });
        return pool;
    }

    /// <summary>
    /// The spider queens, like the ape, attack by their own rule (within 8 units, in MoveSystem): the common attack check,
    /// which plays them no clip, stays off (attack distance 0), and their attack box reaches those 8 units.
    /// </summary>
    static void Boss(AlienSpiderQueen a, GameObject go)
    {
        a.downCount = 5;
            a.attCheckDist = 0;
        a.swigSfxs = new AudioClip[3];
        a.damageSfxs = new AudioClip[1];
    }

    /// <summary>
    /// A trigger in front of the alien tagged ALIENAtt (what PlayerDmgCtrl.OnTriggerEnter tests), on Ignore Raycast
    /// so the alien's own rays pass through it.
    /// </summary>
    static Collider AttackBox(GameObject alien, string name, float radius)
    {
        GameObject box = Child(alien, name, new Vector3(0, 0.6f, 0.8f), "ALIENAtt", IgnoreRaycast);
        return Sphere(box, Vector3.zero, radius * 0.5f, true);
    }

    /// <summary>
    /// One alien kind: tagged ALIEN on the ALIEN layer, HitCtrl, NavMeshAgent, Animator, kinematic Rigidbody, a capsule,
    /// AudioSource, Ragdoll (hit point: the pelvis bone's Rigidbody, on RAGDOLL), AlienDmg and the kind's component;
    /// children rayPos, the bone chain with ragdollRoot and a jiggle bone, the skinned body with its material, the
    /// ALIENAtt attack trigger.
    /// </summary>
    public static GameObject Alien<T>(string name, float maxHp, float power, int glistium, GameObject dieEff, GameObject corpse,
        Action<T, GameObject> extra = null, float attCheckDist = 3f) where T : AlienCtrl
    {
        GameObject go = Prefab(name, "ALIEN", AlienLayer);
        go.AddComponent<HitCtrl>();
        NavMeshAgent nav = go.AddComponent<NavMeshAgent>();
        nav.speed = 3.5f;
        nav.angularSpeed = 120f;
        // It stops 1.6 from the middle of what it chases: past the corners of a protect target's box (1.41 off the middle)
        // and inside its attack distance (3; 2.4 on EASY), so that its attack rays, which start at its middle, start
        // outside the robot, target or turret it stops by, and reach it.
        nav.stoppingDistance = 1.6f;
        go.AddComponent<Animator>();
        // Heavy and slowed, so a hit's push (600 / weight × damage along the shot) moves it a little way back.
        Rigidbody rb = Body(go, true);
        rb.mass = 100f;
        rb.drag = 4f;
        // The body reaches from just under the floor to 1.2 up, so a shot at any height up to the chest hits it.
        Capsule(go, new Vector3(0, 0.5f, 0), 0.5f, 1.4f);
        go.AddComponent<AudioSource>();

        // The attack rays and ground probes start at the middle of the body, whatever the kind's size (a ray ignores the
        // body it starts in).
        GameObject rayPos = Child(go, "rayPos", new Vector3(0, 0.5f, 0));
        GameObject boneRoot = Child(go, "Bip_Root", new Vector3(0, 0.5f, 0));
        GameObject pelvis = Child(boneRoot, "Bip_Pelvis", Vector3.zero, null, RagdollLayer);
        Rigidbody pelvisRb = Body(pelvis, true);
        Sphere(pelvis, Vector3.zero, 0.3f, false);
        Child(pelvis, "Bip_Tail", new Vector3(0, 0, -0.5f)).AddComponent<JiggleBoneMax>();
        GameObject skin = Child(go, "Body", Vector3.zero);
        skin.AddComponent<SkinnedMeshRenderer>().material = new Material();
        Reach(go, attCheckDist);

        Ragdoll rd = go.AddComponent<Ragdoll>();
        rd.hitPoints = new[] { pelvisRb };
        go.AddComponent<AlienDmg>();

        T alien = go.AddComponent<T>();
        alien.rayPos = rayPos.transform;
        alien.ragdollRoot = pelvis.transform;
        alien.deadbodys = new[] { corpse };
        alien.dieEff = dieEff;
        alien.MAXHP = maxHp;
        alien.power = power;
        alien.maxGlistium = glistium;
        alien.lbPoint = 10;
        alien.attCheckDist = attCheckDist;
        alien.deathSfxs = new AudioClip[0];
        alien.jigglebones = new JiggleBoneMax[0];
        if (extra != null) extra(alien, go);
        Clips(alien);
        Moves(alien);
        return go;
    }

    /// <summary>
    /// The kind's attack trigger "AttackBox", tagged ALIENAtt: a box from the alien's front out to twice its attack distance,
    /// so that a blow reaches the robot its attack rays found, on the smallest kinds (scale 0.5) too. It lies on RAGDOLL,
    /// which the weapons' rays and the alien's own ground probes leave out.
    /// </summary>
    static void Reach(GameObject alien, float attCheckDist)
    {
        GameObject box = Child(alien, "AttackBox", Vector3.zero, "ALIENAtt", RagdollLayer);
        Box(box, new Vector3(0, 0.6f, 0.7f + attCheckDist), new Vector3(1.2f, 1.2f, 2 * attCheckDist), true);
    }

    /// <summary>
    /// The alien's clips, as its animator controller plays them: the walk (boolIsMove), a strike on a protect target, a
    /// push, a knock-down, the hang (a bite a second until it is dropped), the drop, and the kind's attacks. Each special
    /// clip ends with ActionEnd. Spiders leap and latch on (HitAbleToggle opens the window); the other kinds swing.
    /// </summary>
    static void Moves(AlienCtrl a)
    {
        Animator anim = a.GetComponent<Animator>();
        Make.Clip(anim, "boolIsMove", 0.6f, Make.Ev(0.3f, "RunSound"));
        Make.Clip(anim, "TriAttackTarget", 1f, Make.Ev(0.5f, "TargetHit"), Make.Ev(1f, "ActionEnd"));
        Make.Clip(anim, "TriPushed", 0.8f, Make.Ev(0.8f, "ActionEnd"));
        Make.Clip(anim, "TriDmgMid", 2f, Make.Ev(2f, "ActionEnd"));
        Make.Clip(anim, "TriHang", 1f, Make.Ev(0.5f, "HangAttack")).isLooping = true;
        Make.Clip(anim, "TriHangToDown", 2.5f, Make.Ev(2.5f, "HangDownEnd"));
        switch (a)
        {
            case AlienSpiderBlue _:
                Make.Clip(anim, "TriAttack", 1.2f, Make.Ev(0.5f, "FireSpit"), Make.Ev(0.5f, "AttackSound"), Make.Ev(1.2f, "ActionEnd"));
                break;
            case AlienSpider _:
            case AlienSpiderGreen _:
                Make.Clip(anim, "TriAttack", 1f, Make.Ev(0.2f, "HitAbleToggle", "true"), Make.Ev(0.2f, "AttackSound"),
                    Make.Ev(0.7f, "HitAbleToggle", "false"), Make.Ev(1f, "ActionEnd"));
                break;
            case AlienSaliva _:
                Swing(anim, "TriAttack", Make.Ev(0.5f, "AttCloseSound"));
                Make.Clip(anim, "TriAttack ValAttType=1", 1.2f, Make.Ev(0.2f, "FireVoiceSound"), Make.Ev(0.6f, "FireSpit"),
                    Make.Ev(0.6f, "AttackSound"), Make.Ev(1.2f, "ActionEnd"));
                Down(anim);
                break;
            case AlienHound _:
                Swing(anim, "TriAttack", Make.Ev(0.3f, "AttackSound"), Make.Ev(0.6f, "AttackDown"));
                break;
            case AlienHardMite _:
                Swing(anim, "TriAttack");
                Make.Clip(anim, "TriDead", 1f, Make.Ev(1f, "DeadExplosion"));
                break;
            case AlienCrab _:
                Swing(anim, "TriAttack", Make.Ev(0.3f, "AttackSound"), Make.Ev(0.5f, "AttackDown"));
                // From afar (type 0) the slam sends a wave that hurts the robot wherever it stands.
                Make.Clip(anim, "TriAttack ValAttType=0", 1.2f, Make.Ev(0.3f, "AttackSound"), Make.Ev(0.6f, "AttackDown"),
                    Make.Ev(0.6f, "HangAttack"), Make.Ev(1.2f, "ActionEnd"));
                Make.Clip(anim, "TriSideJump", 0.8f, Make.Ev(0.1f, "JumpSound"), Make.Ev(0.8f, "ActionEnd"));
                break;
            case AlienAlligator _:
                Swing(anim, "triAttack", Make.Ev(0.1f, "AttackReady"), Make.Ev(0.5f, "AttackSound", 1));
                Swing(anim, "triAttack ValAttType=1", Make.Ev(0.1f, "AttackReady"), Make.Ev(0.5f, "AttackSound", 2));
                Steps(anim, "boolIsMove", 1, 2);
                break;
            case AlienBomber _:
                // The lunge: within it the bomber blows up next to the robot.
                Make.Clip(anim, "TriAttack", 1.2f, Make.Ev(0.1f, "AttackSound"), Make.Ev(0.2f, "AttackBlow"),
                    Make.Ev(1f, "DmgBlowOff"), Make.Ev(1.2f, "ActionEnd"));
                Make.Clip(anim, "boolIsMove", 0.6f, Make.Ev(0.2f, "StepSound"), Make.Ev(0.5f, "StepSound"));
                Make.Clip(anim, "boolCharge", 0.6f, Make.Ev(0.2f, "StepSound"), Make.Ev(0.5f, "StepSound"));
                Down(anim);
                break;
            case AlienRhino _:
                Make.Clip(anim, "TriChargeAtt", 0.5f, Make.Ev(0.2f, "AttackSound"));
                Steps(anim, "boolIsMove", 1, 2);
                Make.Clip(anim, "boolCharge", 3f, Make.Ev(0f, "AttStartSound"), Make.Ev(0.5f, "StepSound", 1), Make.Ev(1f, "StepSound", 2));
                Down(anim);
                break;
            case AlienApe _:
                for (int t = 0; t < 2; t++)
                    Swing(anim, t == 0 ? "triAttack" : "triAttack valAttackType=1", Make.Ev(0.1f, "NoRotate"),
                        Make.Ev(0.3f, "SwingSound", t + 1), Make.Ev(0.5f, "AttackSound", t + 1));
                Bump(anim, "triAttack valAttackType=2", Make.Ev(0.4f, "AttackSound", 3), Make.Ev(0.5f, "ImpectSound"));
                Steps(anim, "triTurn", 1, 2).AddEvent(Make.Ev(1.2f, "ActionEnd"));
                Steps(anim, "boolIsMove", 1, 2);
                Down(anim);
                break;
            case AlienSpiderQueen _:
                for (int t = 0; t < 3; t++)
                    Swing(anim, t == 0 ? "triAttack" : "triAttack valAttackType=" + t, Make.Ev(0.5f, "AttackSound", t + 1));
                Steps(anim, "triTurn", 1, 2).AddEvent(Make.Ev(1.2f, "ActionEnd"));
                Steps(anim, "boolIsMove", 1, 2, 3, 4);
                Make.Clip(anim, "TriDmgMid", 2f, Make.Ev(1.6f, "SwingSound", 1), Make.Ev(2f, "ActionEnd"));
                break;
            case AlienStarFish _:
                for (int t = 0; t < 3; t++)
                    Bump(anim, t == 0 ? "triAttack" : "triAttack valAttackType=" + t, Make.Ev(0.4f, "AttackSound", t + 1),
                        Make.Ev(0.5f, "ImpactSound"));
                Make.Clip(anim, "triTurn", 1.2f, Make.Ev(0.1f, "NoRotate"), Make.Ev(1.2f, "ActionEnd"));
                // A hit leaves it crawling until it moves again; it gets up from a knock-down grinding.
                Make.Clip(anim, "boolIsMove", 0.6f, Make.Ev(0f, "ChangeSpeed"));
                Make.Clip(anim, "TriDmgMid", 2f, Make.Ev(0f, "OnFireColl"), Make.Ev(0.3f, "DownSound"),
                    Make.Ev(1.6f, "SwingSound", 1), Make.Ev(1.8f, "OffFireColl"), Make.Ev(2f, "ActionEnd"));
                break;
            case AlienQueen _:
                Swing(anim, "triAttack", Make.Ev(0.1f, "NoRotate"), Make.Ev(0.3f, "SwingSound"), Make.Ev(0.5f, "AttackSound"));
                Make.Clip(anim, "triAttack ValAttType=1", 1.8f, Make.Ev(0.3f, "OnFire"), Make.Ev(0.3f, "FireSound"),
                    Make.Ev(1.5f, "OffFire"), Make.Ev(1.8f, "ActionEnd"));
                Bump(anim, "triAttack ValAttType=2", Make.Ev(0.4f, "AttackSound"), Make.Ev(0.5f, "BumpShake"), Make.Ev(0.5f, "ImpactSound"));
                Make.Clip(anim, "triTurn", 1.2f, Make.Ev(0.3f, "StepSound"), Make.Ev(0.8f, "StepSound"), Make.Ev(1.2f, "ActionEnd"));
                Make.Clip(anim, "boolIsMove", 0.6f, Make.Ev(0.2f, "StepSound"), Make.Ev(0.5f, "StepSound"));
                Down(anim);
                break;
            default:   // the turtle, the maggot and the robot
                Swing(anim, "TriAttack", Make.Ev(0.5f, "AttackSound"));
                break;
        }
    }

    /// <summary>
    /// A swing: its attack box goes off as it winds up and on again with the blow that AttackBlow arms, so the box enters a
    /// robot in reach, as the limb's sweep would; DmgBlowOff ends the blow and ActionEnd the clip.
    /// </summary>
    static void Swing(Animator anim, string state, params AnimationEvent[] more)
    {
        AnimationClip clip = Make.Clip(anim, state, 1.2f, Make.Ev(0.5f, "AttackBlow"), Make.Ev(0.8f, "DmgBlowOff"), Make.Ev(1.2f, "ActionEnd"));
        clip.AddSwitch(0f, "AttackBox", typeof(Collider), false);
        clip.AddSwitch(0.5f, "AttackBox", typeof(Collider), true);
        foreach (AnimationEvent e in more) clip.AddEvent(e);
    }

    /// <summary>
    /// A boss's body blow: the bump collider's blow from BumpAttack to BumpAttackEnd.
    /// </summary>
    static void Bump(Animator anim, string state, params AnimationEvent[] more)
    {
        AnimationClip clip = Make.Clip(anim, state, 1.4f, Make.Ev(0.1f, "NoRotate"), Make.Ev(0.5f, "BumpAttack"),
            Make.Ev(0.9f, "BumpAttackEnd"), Make.Ev(1.4f, "ActionEnd"));
        foreach (AnimationEvent e in more) clip.AddEvent(e);
    }

    /// <summary>
    /// A walk loop whose footfalls call StepSound with each foot's number in turn.
    /// </summary>
    static AnimationClip Steps(Animator anim, string state, params int[] feet)
    {
        AnimationClip clip = Make.Clip(anim, state, 0.3f * feet.Length);
        for (int i = 0; i < feet.Length; i++) clip.AddEvent(Make.Ev(0.3f * i + 0.1f, "StepSound", feet[i]));
        return clip;
    }

    /// <summary>
    /// The knock-down, with the thud of the fall.
    /// </summary>
    static void Down(Animator anim)
    {
        Make.Clip(anim, "TriDmgMid", 2f, Make.Ev(0.3f, "DownSound"), Make.Ev(2f, "ActionEnd"));
    }

    /// <summary>
    /// The sound arrays the animation events index get one (blank) entry, as a prefab with its clips would have.
    /// </summary>
    static void Clips(Component c)
    {
        foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            if (f.FieldType == typeof(AudioClip[]) && f.GetValue(c) == null) f.SetValue(c, new AudioClip[1]);
    }

    /// <summary>
    /// The FLY pool's flier (AlienTadpole): its HitCtrl sits on the ground-level hit box triBox.
    /// </summary>
    static GameObject Fly(GameObject dieEff, GameObject corpse)
    {
        GameObject go = Prefab("Alien_Fly", "ALIEN", AlienLayer);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        Sphere(go, new Vector3(0, 0, 0), 0.4f, false);
        GameObject triBox = Child(go, "triBox", Vector3.zero, "ALIEN", AlienLayer);
        triBox.AddComponent<HitCtrl>();
        Box(triBox, Vector3.zero, new Vector3(0.6f, 0.4f, 0.6f), true);
        GameObject boneRoot = Child(go, "Bip_Root", Vector3.zero);
        GameObject pelvis = Child(boneRoot, "Bip_Pelvis", Vector3.zero, null, RagdollLayer);
        SphereCollider ragColl = Sphere(pelvis, Vector3.zero, 0.3f, false);
        ragColl.enabled = false;
        Child(pelvis, "Bip_Wing", new Vector3(0.3f, 0, 0)).AddComponent<JiggleBoneMax>();
        Child(go, "Body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().material = new Material();
        AttackBox(go, "AttackBox", 0.8f);

        Ragdoll rd = go.AddComponent<Ragdoll>();
        rd.hitPoints = new Rigidbody[1];
        go.AddComponent<AlienDmg>();
        AlienTadpole fly = go.AddComponent<AlienTadpole>();
        fly.triBox = triBox.transform;
        fly.ragdollColl = ragColl;
        fly.deadbody = corpse;
        fly.ragdollRoot = pelvis.transform;
        fly.MAXHP = 10;
        fly.power = 4;
        fly.maxGlistium = 2;
        fly.lbPoint = 10;
        fly.jigglebones = new JiggleBoneMax[0];
        // Its lunge is in code; the clip gives the cry as it darts.
        Make.Clip(go.GetComponent<Animator>(), "TriAttack", 1f, Make.Ev(0.6f, "AttackSound"));
        return go;
    }

    static GameObject Shell()
    {
        GameObject go = Prefab("Shell", "SHELL", ShellLayer);
        Body(go, false);
        Box(go, Vector3.zero, new Vector3(0.05f, 0.05f, 0.1f), false);
        // The trigger that meets the GROUND floor, where ShellCtrl puts the shell to sleep.
        Box(go, Vector3.zero, new Vector3(0.1f, 0.1f, 0.15f), true);
        go.AddComponent<AudioSource>();
        go.AddComponent<MeshRenderer>().material = new Material();
        ShellCtrl sc = go.AddComponent<ShellCtrl>();
        sc.rigidB = go.GetComponent<Rigidbody>();
        return go;
    }

    static GameObject Projectile(string name, AlienProjectile.ProjectileType type)
    {
        GameObject go = Prefab(name);
        Body(go, false).useGravity = false;   // it flies straight at its aim
        Sphere(go, Vector3.zero, 0.2f, true);
        GameObject proj = Child(go, "ProjParticle", Vector3.zero);
        proj.AddComponent<ParticleSystem>();
        GameObject explo = Child(go, "ExploParticle", Vector3.zero);
        explo.AddComponent<ParticleSystem>();
        AlienProjectile p = go.AddComponent<AlienProjectile>();
        p.type = type;
        p.projParticle = proj;
        p.exploParticle = explo;
        return go;
    }

    static GameObject MaggotBlood(string name)
    {
        GameObject go = Prefab(name);
        // The puddle's clip, replayed on every spawn: it dries up and goes back to the pool.
        Make.Clip(go.AddComponent<Animator>(), "triOut", 6f, Make.Ev(6f, "DeletObj"));
        // Thin along its forward, which AlienMaggot turns to the ground's normal: it lies flat under the shots.
        Box(go, new Vector3(0, 0, 0.05f), new Vector3(1.5f, 1.5f, 0.1f), false);
        go.AddComponent<MeshRenderer>().material = new Material();
        AlienMaggotBlood b = go.AddComponent<AlienMaggotBlood>();
        b.mat = new Material();
        return go;
    }

    static GameObject Item(string name, ItemGlistium.GlistiumType type)
    {
        GameObject go = Prefab(name, "GLISTIUM", ItemLayer);
        // Heavy enough that its throw (ItemGlistium.StartForce) pops it a hand high, and the magnet pulls it in.
        Rigidbody rb = Body(go, false);
        rb.mass = 10f;
        rb.drag = 1f;
        Sphere(go, Vector3.zero, 0.15f, false);
        if (type == ItemGlistium.GlistiumType.GLISTIUM)
            Child(go, "Mesh", Vector3.zero).AddComponent<SkinnedMeshRenderer>().material = new Material();
        else
            go.AddComponent<MeshRenderer>().material = new Material();
        go.AddComponent<ItemGlistium>().type = type;
        return go;
    }

    // ---------------------------------------------------------------- HUD

    /// <summary>
    /// "UICanvas" with BattleUIMgr and its Animator, and every HUD object the battle scripts find by name: HpGage,
    /// DashGage, RepairGage, RefuelGage, Icon_HP, Btn_Electric, Btn_ChangeWP, Group_ArenaPoint (Image_PointClearBG),
    /// the dash pips with "Fill", gageHp/gageTemp/gageGas, BossGages_Group, the FADE panel, the joysticks, the text box
    /// (TextBoxMgr), AutoBtn, WPUpgradeUI, UnityAdsHelper and LanguageCtrl.
    /// </summary>
    public class Hud
    {
        public GameObject canvas;
        public BattleUIMgr ui;
        public Button electric, changeWP, dash;   // the robot's buttons, wired when the robot is built
        public Joystick left, right;
        public Text escapeCount;
        public Text massageText;
        public Animator massageAnim;
        public TextBoxMgr textBox;
    }

    public static Hud BuildHud()
    {
        Hud hud = new Hud();
        GameObject canvas = Make.Obj("UICanvas");
        hud.canvas = canvas;
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<Animator>();
        BattleUIMgr ui = canvas.AddComponent<BattleUIMgr>();
        hud.ui = ui;

        // Top bar: currency and waves.
        GameObject glistiumBox = Child(canvas, "GlistiumBox", Vector3.zero);
        ui.glistiumBox = glistiumBox;
        ui.GlistiumTxt = Label(glistiumBox, "Text_Glistium", "0");
        GameObject gemBox = Child(canvas, "GemBox", Vector3.zero);
        ui.gemBox = gemBox;
        ui.GemTxt = Label(gemBox, "Text_Gem", "0");
        GameObject waveBox = Child(canvas, "WaveBox", Vector3.zero);
        ui.waveBox = waveBox;
        ui.currentWaveTxt = Label(waveBox, "Text_CurrentWave", "0");
        ui.currentWaveTxt.gameObject.AddComponent<Animator>();
        ui.totalWaveTxt = Label(waveBox, "Text_TotalWave", "0");
        ui.nextWave = Label(canvas, "Text_NextWave", "");
        ui.nextWave.gameObject.AddComponent<Animator>();

        // HP, dash, heat and gas gauges.
        Img(canvas, "HpGage");
        Child(canvas, "Icon_HP", Vector3.zero).AddComponent<Animator>();
        Img(canvas, "DashGage");
        foreach (string gage in new[] { "gageHp", "gageTemp", "gageGas" })
            new GameObject(gage, typeof(RectTransform)).transform.SetParent(canvas.transform);
        Img(canvas, "TempGage");   // WPTypeGun's heat gauge
        Img(canvas, "GasGage");    // WPTypeThrower's gas gauge
        GameObject dashGroup = Child(canvas, "DashCounts", Vector3.zero);
        ui.DashCount = new GameObject[5];
        for (int i = 0; i < ui.DashCount.Length; i++)
        {
            GameObject pip = Child(dashGroup, "DashCount" + (i + 1), Vector3.zero);
            pip.AddComponent<Image>();
            Img(pip, "Fill");
            ui.DashCount[i] = pip;
        }

        // Buttons.
        GameObject elec = Child(canvas, "Btn_Electric", Vector3.zero);
        elec.AddComponent<Image>();
        hud.electric = elec.AddComponent<Button>();
        elec.AddComponent<Animator>();
        ui.elecCount = Img(elec, "ElecCount");
        GameObject change = Child(canvas, "Btn_ChangeWP", Vector3.zero);
        change.AddComponent<Image>();
        hud.changeWP = change.AddComponent<Button>();
        change.AddComponent<Animator>();
        GameObject dash = Child(canvas, "Btn_Dash", Vector3.zero);
        dash.AddComponent<Image>();
        hud.dash = dash.AddComponent<Button>();

        GameObject repair = Child(canvas, "Btn_Repair", Vector3.zero);
        repair.AddComponent<Image>();
        ui.repairBtn = repair.AddComponent<Button>();
        ui.repairBtn.onClick.AddListener(ui.OnClickRepairBtn);
        ui.repairObj = repair;
        Img(repair, "RepairGage");
        ui.repairAmountText = Label(repair, "Text_RepairAmount");
        ui.repairAmountText1 = Label(repair, "Text_RepairAmount1");
        ui.repairMaxText = Label(repair, "Text_RepairMax", "MAX");
        ui.valueCircleAnim = Child(repair, "ValueCircle", Vector3.zero).AddComponent<Animator>();

        GameObject refuel = Child(canvas, "Btn_Refuel", Vector3.zero);
        refuel.AddComponent<Image>();
        ui.refuelBtn = refuel.AddComponent<Button>();
        ui.refuelBtn.onClick.AddListener(ui.OnClickRefuelBtn);
        ui.refuelObj = refuel;
        Img(refuel, "RefuelGage");
        ui.refuelAmountText = Label(refuel, "Text_RefuelAmount");
        ui.refuelAmountText1 = Label(refuel, "Text_RefuelAmount1");
        ui.refuelMaxText = Label(refuel, "Text_RefuelMax", "MAX");
        ui.valueCircleAnimRefuel = Child(refuel, "ValueCircleRefuel", Vector3.zero).AddComponent<Animator>();

        GameObject auto = Child(canvas, "Btn_Auto", Vector3.zero);
        ui.autoBtnImg = auto.AddComponent<Image>();
        Button autoBtn = auto.AddComponent<Button>();
        autoBtn.onClick.AddListener(auto.AddComponent<AutoBtn>().ToggleBtn);

        GameObject pause = Child(canvas, "Btn_Pause", Vector3.zero);
        pause.AddComponent<Button>().onClick.AddListener(ui.OnClickPause);
        ui.phauseBtn = pause;
        GameObject skip = Child(canvas, "Btn_Skip", Vector3.zero);
        skip.AddComponent<Button>().onClick.AddListener(ui.OnClickSkip);
        ui.skipBtn = skip;
        GameObject upgradeBtn = Child(canvas, "Btn_WPUpgrade", Vector3.zero);
        Button openShop = upgradeBtn.AddComponent<Button>();
        ui.upgradeBtnAnim = upgradeBtn.AddComponent<Animator>();

        // The pause menu: resume, restart (a battery on the free plan, as a battle start), quit, and the sound switch,
        // whose battle argument restarts the robot's idle loop.
        GameObject menu = Child(canvas, "Menu_Pause", Vector3.zero);
        ui.menuAnim = menu.AddComponent<Animator>();
        Window(menu, ui.menuAnim, "triMenuIn", "triMenuOut");
        Button resume = Btn(menu, "Btn_Resume");
        resume.onClick.AddListener(ui.OnClickCancleBtn);
        Button restart = Btn(menu, "Btn_Restart");
        restart.onClick.AddListener(() => ui.OnClickRestart(1));
        Button quit = Btn(menu, "Btn_Quit");
        quit.onClick.AddListener(ui.OnClickQuit);
        Button sound = Btn(menu, "Btn_Sound");
        SoundBtnCtrl soundCtrl = sound.gameObject.AddComponent<SoundBtnCtrl>();
        sound.onClick.AddListener(() => soundCtrl.ToggleSound(true));
        // The tutorial's skip question: skip it, or back to the battle.
        GameObject skipMenu = Child(canvas, "Menu_Skip", Vector3.zero);
        ui.menuSkipAnim = skipMenu.AddComponent<Animator>();
        Window(skipMenu, ui.menuSkipAnim, "triMenuIn", "triMenuOut");
        Button tutoSkip = Btn(skipMenu, "Btn_TutoSkip");
        tutoSkip.onClick.AddListener(ui.OnClickTutoSkip);
        Button cancel = Btn(skipMenu, "Btn_Cancel");
        cancel.onClick.AddListener(ui.OnClickCancleBtn);

        // Escape and protect messages.
        GameObject escape = Child(canvas, "Escape", Vector3.zero);
        ui.escape = escape;
        hud.escapeCount = Label(canvas, "Text_EscapeCount", "20");
        ui.protectFailTxt = Label(canvas, "Text_ProtectFail", "").gameObject;
        hud.massageText = Label(canvas, "Text_Massage", "");
        hud.massageAnim = hud.massageText.gameObject.AddComponent<Animator>();
        ui.batteryLackMassage = Child(canvas, "BatteryLackMassage", Vector3.zero);

        // Boss gauge.
        GameObject boss = Child(canvas, "BossGages_Group", Vector3.zero);
        BossGageCtrl bg = boss.AddComponent<BossGageCtrl>();
        bg.gageLv1 = Child(boss, "BossGage_Lv1", Vector3.zero);
        bg.gageLv2 = Child(boss, "BossGage_Lv2", Vector3.zero);
        bg.gageLv3 = Child(boss, "BossGage_Lv3", Vector3.zero);
        bg.gageBar1 = Img(bg.gageLv1, "GageBar1");
        bg.gageBar2 = Img(bg.gageLv2, "GageBar2");
        bg.gageBar3 = Img(bg.gageLv3, "GageBar3");

        // Arena milestones (hidden by BattleUIMgr outside the arena).
        ArenaPoints(canvas);

        // Joysticks.
        hud.left = Add<Joystick>(canvas, "LeftJoystick");
        hud.right = Add<Joystick>(canvas, "RightJoystick");

        // The announcement box (TextBoxMgr, with the Animator BattleUIMgr reads).
        GameObject tb = Child(canvas, "TextBox", Vector3.zero);
        tb.AddComponent<Animator>();
        TextBoxMgr tbm = tb.AddComponent<TextBoxMgr>();
        tbm.textBox = Child(tb, "TextBoxWindow", Vector3.zero);
        tbm.theText1 = Label(tbm.textBox, "Text_Line1");
        tbm.theText2 = Label(tbm.textBox, "Text_Line2");
        tbm.skipBox = Child(tb, "SkipBox", Vector3.zero);
        tbm.typeDelay = 0.02f;
        tbm.nextLineDelay = 0.8f;
        hud.textBox = tbm;

        // In-battle shop: its button opens the window on the weapon tab.
        WPUpgradeUI shop = WPUpgrade(canvas, ui);
        openShop.onClick.AddListener(() => ui.OnClickWPUpgrade(true));
        openShop.onClick.AddListener(shop.Initialize);

        // Fade panel, last so it draws over the HUD.
        Child(canvas, "Image_Fade", Vector3.zero, "FADE").AddComponent<Image>();

        ui.hideUIObjects = new GameObject[] { glistiumBox, gemBox, waveBox, repair, refuel, auto, elec, change, dash, pause };

        // The HUD slides out (triOut) while the pause menu or the shop shows, and back in (triIn): its buttons are out of
        // reach meanwhile.
        Animator hudAnim = canvas.GetComponent<Animator>();
        AnimationClip hudOut = Make.Clip(hudAnim, "triOut", 0f), hudIn = Make.Clip(hudAnim, "triIn", 0f);
        foreach (GameObject b in new[] { elec, change, dash, repair, refuel, auto, pause, skip, upgradeBtn })
        {
            b.AddComponent<Canvas>();
            hudOut.AddSwitch(0f, b.name, typeof(Canvas), false);
            hudIn.AddSwitch(0f, b.name, typeof(Canvas), true);
        }

        GameObject ads = Make.Obj("UnityAdsHelper");
        ui.unityAds = ads.AddComponent<UnityAdsHelper>();
        // The menus' texts, which LanguageCtrl writes; the result screen's are placed by its own scene (UIScene).
        LanguageCtrl language = Make.Obj("LanguageCtrl").AddComponent<LanguageCtrl>();
        Make.Texts(language, resume.gameObject, "btnContinue");
        Make.Texts(language, restart.gameObject, "btnNew");
        Make.Texts(language, quit.gameObject, "btnLeave");
        Make.Texts(language, skipMenu, "messTutoSkip");
        Make.Texts(language, tutoSkip.gameObject, "btnYes");
        Make.Texts(language, cancel.gameObject, "btnNo");
        return hud;
    }

    static void ArenaPoints(GameObject canvas)
    {
        GameObject group = Child(canvas, "Group_ArenaPoint", Vector3.zero);
        group.AddComponent<Animator>();
        ArenaUIPointCtrl ctrl = group.AddComponent<ArenaUIPointCtrl>();
        Img(group, "Image_PointClearBG");
        ctrl.arenaPoints = new ArenaUIPoint[10];
        ctrl.rewards = new Reward[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject p = Child(group, "ArenaPoint" + (i + 1), Vector3.zero);
            ArenaUIPoint pt = p.AddComponent<ArenaUIPoint>();
            pt.pointImg = p.AddComponent<Image>();
            pt.starImg = Img(p, "Star");
            ctrl.arenaPoints[i] = pt;
            ctrl.rewards[i] = new Reward { type = i % 2 == 0 ? Reward.RewardType.COIN : Reward.RewardType.GEM, val = i % 2 == 0 ? 500 * (i + 2) / 2 : 5 * (i + 1) / 2 };
        }
        ctrl.pointClearMassage = Child(group, "PointClearMassage", Vector3.zero);
        ctrl.pointVal = Label(ctrl.pointClearMassage, "Text_PointVal");
        ctrl.rewardGroup = Child(group, "RewardGroup", Vector3.zero);
        ctrl.rewardVal = Label(ctrl.rewardGroup, "Text_RewardVal_Arena");
        ctrl.rewardImage = Img(ctrl.rewardGroup, "Image_Reward");
    }

    /// <summary>
    /// A window that its animator slides in and out: its own Canvas, off until the in trigger's clip switches it on, and
    /// off again at the out trigger's (if any), so its buttons are pressable only while it shows.
    /// </summary>
    public static void Window(GameObject window, Animator anim, string inTrigger, string outTrigger)
    {
        window.AddComponent<Canvas>().enabled = false;
        Make.Clip(anim, inTrigger, 0f).AddSwitch(0f, "", typeof(Canvas), true);
        if (outTrigger != null) Make.Clip(anim, outTrigger, 0f).AddSwitch(0f, "", typeof(Canvas), false);
    }

    /// <summary>
    /// A button with its image, under parent.
    /// </summary>
    public static Button Btn(GameObject parent, string name)
    {
        GameObject go = Child(parent, name, Vector3.zero);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static WPUpgradeUI WPUpgrade(GameObject canvas, BattleUIMgr ui)
    {
        GameObject panel = Child(canvas, "WPUpgradeUI", Vector3.zero);
        ui.wpUpAnim = panel.AddComponent<Animator>();
        Window(panel, ui.wpUpAnim, "triWindowIn", "triWindowOut");
        WPUpgradeUI up = panel.AddComponent<WPUpgradeUI>();
        up.txtGlistium = Label(panel, "Text_UpGlistium");
        up.txtUpCost = Label(panel, "Text_UpCost");
        up.txtCurrentLv = Label(panel, "Text_CurrentLv");
        up.currentWPImg = Img(panel, "Image_CurrentWP");
        up.wpUpgradeInfo = Child(panel, "WPUpgradeInfo", Vector3.zero);
        up.itemMarket = Child(panel, "ItemMarket", Vector3.zero);
        up.btnUpgrade = Btn(panel, "btn_Upgrade");
        up.btnUpgrade.onClick.AddListener(up.OnClickUpGradeBtn);
        up.btnUpgrade.gameObject.AddComponent<ToggleButton>();
        // The window's close and its tabs: weapons (right and left hand) and items.
        Btn(panel, "btn_Close").onClick.AddListener(() => ui.OnClickWPUpgrade(false));
        Btn(panel, "btn_Weapon").onClick.AddListener(up.OnClickWeaponBtn);
        Btn(panel, "btn_Item").onClick.AddListener(up.OnClickItemBtn);
        Btn(panel, "btn_RightHand").onClick.AddListener(up.OnClickRightHandBtn);
        Btn(panel, "btn_LeftHand").onClick.AddListener(up.OnClickLeftHandBtn);
        up.upCostDiplay = Child(panel, "UpCostDisplay", Vector3.zero);
        up.infoARNext = GageGroup(up.wpUpgradeInfo, "Info_AR");
        up.infoMGNext = GageGroup(up.wpUpgradeInfo, "Info_MG");
        up.infoSGNext = GageGroup(up.wpUpgradeInfo, "Info_SG");
        up.infoFTNext = GageGroup(up.wpUpgradeInfo, "Info_FT");
        up.infoFzTNext = GageGroup(up.wpUpgradeInfo, "Info_FzT");
        up.items = new ItemPannelCtrl[2];
        string[] names = { "Item_LifeGas", "Item_Hp" };
        for (int i = 0; i < 2; i++)
        {
            GameObject item = Child(up.itemMarket, names[i], Vector3.zero);
            ItemPannelCtrl ipc = item.AddComponent<ItemPannelCtrl>();
            ipc.id = i;
            ipc.itemCost = 50;
            Label(item, "Text_Cost", "50");
            Button buy = Btn(item, "btn_Buy");
            buy.onClick.AddListener(ipc.OnClickItemBuyBtn);
            buy.gameObject.AddComponent<ToggleButton>();
            up.items[i] = ipc;
        }
        up.itemMarket.SetActive(false);   // WPUpgradeUI.Initialize shows the weapon tab first
        up.checkPointRW = Child(panel, "CheckPointRW", Vector3.zero);
        up.checkPointLW = Child(panel, "CheckPointLW", Vector3.zero);
        up.checkPointItem = Child(panel, "CheckPointItem", Vector3.zero);
        return up;
    }

    static WPUpgradeGageGroup GageGroup(GameObject parent, string name)
    {
        GameObject go = Child(parent, name, Vector3.zero);
        WPUpgradeGageGroup g = go.AddComponent<WPUpgradeGageGroup>();
        g.line1 = Gage(go, "Line1");
        g.line2 = Gage(go, "Line2");
        g.line3 = Gage(go, "Line3");
        g.line4 = Gage(go, "Line4");
        return g;
    }

    static AbilityGageCtrl Gage(GameObject parent, string name)
    {
        GameObject go = Child(parent, name, Vector3.zero);
        AbilityGageCtrl a = go.AddComponent<AbilityGageCtrl>();
        a.upGage = Img(go, "UpGage");
        a.downGage = Img(go, "DownGage");
        a.maxGageValue = 100f;
        return a;
    }

    // ---------------------------------------------------------------- the player robot

    /// <summary>
    /// The robot tagged PLAYER: Animator, Rigidbody, a capsule, AudioSource, Player (its parts come from RobotMgr's
    /// prefabs), PlayerMovCtrl with the two sticks, PlayerDmgCtrl, PlayerWPCtrl, AutoSystem with its sphere trigger
    /// (off until auto mode), AlienTarget(player); children PcSPINE > HANGTARGET and the escape arrow (inactive).
    /// It sits on layer 19, one of the layers the aliens' attack rays test.
    /// </summary>
    public static GameObject PlayerRobot(Vector3 pos, Hud hud)
    {
        GameObject go = Root("Robot", pos, "PLAYER");
        go.layer = PlayerLayer;
        RobotClips(go.AddComponent<Animator>());
        go.AddComponent<Rigidbody>();   // dynamic, as PlayerDmgCtrl.Dead expects: it makes the body kinematic only at death
        // The body reaches the aliens' spit aim (the hang point + 1.5): the spit flies straight here, without gravity.
        Capsule(go, new Vector3(0, 1.6f, 0), 0.6f, 3.2f);
        go.AddComponent<AudioSource>();
        go.AddComponent<RootMotion>();

        GameObject spine = Child(go, "PcSPINE", new Vector3(0, 1.2f, 0), "PcSPINE");
        // The hang point sits on the back, outside the body, so an alien dropped from it lands beside the robot.
        Child(spine, "HANGTARGET", new Vector3(0, 0.3f, -1.2f), "HANGTARGET");
        // Where the spitters aim: over the robot, at the hang point's height + 1.5.
        Child(go, "SpitAim", new Vector3(0, 3f, 0));
        GameObject arrow = Child(go, "EscapeArrow", new Vector3(0, 0.2f, 0));
        arrow.AddComponent<EscapeArrow>();
        arrow.SetActive(false);

        Player player = go.AddComponent<Player>();
        player.identity = Player.Identity.PLAYER;
        player.repairParticle = Effect("Eff_Repair");
        player.refuelParticle = Effect("Eff_Refuel");
        player.repairParticles = new ParticleSystem[0];
        player.refuelParticles = new ParticleSystem[0];

        PlayerMovCtrl mov = go.AddComponent<PlayerMovCtrl>();
        mov.LeftJoyStick = hud.left;
        mov.RightJoyStick = hud.right;
        mov.pushCollMask = 1 << AlienLayer;
        mov.maxDashCount = 1;
        mov.dashGageSpeed = 30f;
        mov.repairStartTime = 3f;
        mov.dmgSfxs = new AudioClip[1];

        PlayerDmgCtrl dmg = go.AddComponent<PlayerDmgCtrl>();
        dmg.escapeArrow = arrow;
        dmg.escapeCount = hud.escapeCount;
        dmg.pilot = Prefab("Pilot");
        dmg.pilot.AddComponent<Animator>();   // Dead plays its triDead

        PlayerWPCtrl wp = go.AddComponent<PlayerWPCtrl>();
        wp.massageText = hud.massageText;
        wp.massageAnim = hud.massageAnim;

        AutoSystem auto = go.AddComponent<AutoSystem>();
        SphereCollider sensor = Sphere(go, new Vector3(0, 1f, 0), 1f, true);
        sensor.enabled = false;
        auto.autoCollider = sensor;

        AlienTarget target = go.AddComponent<AlienTarget>();
        target.player = true;
        target.maxHp = 100;
        target.dmgSfxs = new AudioClip[1];

        // The HUD's electric shock, weapon change and dash buttons, as the inputs of the same names.
        hud.electric.onClick.AddListener(mov.ElectricSystem);
        hud.changeWP.onClick.AddListener(wp.ChangeWP);
        hud.dash.onClick.AddListener(mov.DashSystem);
        return go;
    }

    /// <summary>
    /// The clips the robot and its parts play: the walk, forward or sideways (footfalls and the servos' whirr), and the
    /// dash, whose end lets the next dash and the repair come.
    /// </summary>
    public static void RobotClips(Animator anim)
    {
        foreach (string walk in new[] { "valMovV", "valMovH" })
            Make.Clip(anim, walk, 0.8f, Make.Ev(0.1f, "FootStep"), Make.Ev(0.2f, "MachineSound"), Make.Ev(0.5f, "FootStep"));
        Make.Clip(anim, "triDash", 0.6f, Make.Ev(0.6f, "DashReset"));
    }

    /// <summary>
    /// A protect target: AlienTarget with its models, gauge and smoke.
    /// </summary>
    public static AlienTarget ProtectTarget(string name, Vector3 pos, float maxHp = 100f)
    {
        GameObject go = Root(name, pos);
        go.layer = PlayerLayer;
        go.AddComponent<AudioSource>();
        Box(go, new Vector3(0, 1, 0), new Vector3(2, 2, 2), false);
        AlienTarget t = go.AddComponent<AlienTarget>();
        t.maxHp = maxHp;
        t.unbreakModel = Child(go, "Model_Unbreak", Vector3.zero);
        t.render = t.unbreakModel.AddComponent<MeshRenderer>();
        t.render.material = new Material();
        t.breakModel = Child(go, "Model_Break", Vector3.zero);
        t.destroyEff = Effect("Eff_TargetDestroy");
        t.canvas = Child(go, "TargetCanvas", new Vector3(0, 2.5f, 0));
        t.canvas.AddComponent<BillboardCanvas>();
        t.hpgage = Img(t.canvas, "TargetHpGage");
        t.dmgParticle = Particle(go, "DmgSmoke", new Vector3(0, 1.5f, 0));
        t.dmgSfxs = new AudioClip[1];
        return t;
    }

    /// <summary>
    /// A turret the aliens attack: tagged TURRET, ItemTurret with its gauge, and an AlienTarget.
    /// </summary>
    public static AlienTarget Turret(string name, Vector3 pos, float maxHp = 80f)
    {
        GameObject go = Root(name, pos, "TURRET");
        go.layer = PlayerLayer;
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
        Box(go, new Vector3(0, 0.75f, 0), new Vector3(1.5f, 1.5f, 1.5f), false);
        ItemTurret turret = go.AddComponent<ItemTurret>();
        GameObject canvas = Child(go, "TurretCanvas", new Vector3(0, 2f, 0));
        turret.hpGage = Img(canvas, "TurretHpGage");
        AlienTarget t = go.AddComponent<AlienTarget>();
        t.maxHp = maxHp;
        t.dmgSfxs = new AudioClip[1];
        return t;
    }

    // ---------------------------------------------------------------- props

    /// <summary>
    /// A conveyor (ConveyorBelt) carrying boxes (ConveyorBeltCollMove triggers tagged MoveProp).
    /// </summary>
    public static GameObject Conveyor(Vector3 pos)
    {
        GameObject belt = Root("ConveyorBelt", pos);
        ConveyorBelt cb = belt.AddComponent<ConveyorBelt>();
        cb._speed = 1f;
        cb.overLineX = -10f;
        cb.prevLineX = 10f;
        for (int i = 0; i < 3; i++)
        {
            GameObject box = Child(belt, "ConveyorBox" + (i + 1), new Vector3(6 - 6 * i, 0.5f, 0), "MoveProp");
            Box(box, Vector3.zero, new Vector3(2f, 1f, 2f), true);
            box.AddComponent<ConveyorBeltCollMove>();
        }
        return belt;
    }

    /// <summary>
    /// A kill zone (FallColliderCtrl) for the player, shells and aliens.
    /// </summary>
    public static GameObject FallZone(Vector3 pos, Vector3 size)
    {
        GameObject go = Root("FallCollider", pos);
        Box(go, Vector3.zero, size, true);
        FallColliderCtrl f = go.AddComponent<FallColliderCtrl>();
        f.player = true;
        f.shell = true;
        f.alien = true;
        return go;
    }

    /// <summary>
    /// A destructible (DestructionCtrl) tagged PROP with its debris.
    /// </summary>
    public static GameObject Destructible(Vector3 pos)
    {
        GameObject go = Root("Destructible_Box", pos, "PROP");
        // As tall as the shooting-range targets, up to the robot's arms.
        Box(go, new Vector3(0, 0.8f, 0), new Vector3(1f, 1.6f, 1f), false);
        go.AddComponent<MeshRenderer>().material = new Material();
        go.AddComponent<AudioSource>();
        DestructionCtrl d = go.AddComponent<DestructionCtrl>();
        d.debris = Prefab("Debris_Box");
        d.maxHp = 3f;
        return go;
    }

    /// <summary>
    /// An elevator whose animation events ElevatorSoundCtrl forwards to the sound manager. Its own clip loops from the
    /// start: the doors and the fence close, the platform runs, then stops.
    /// </summary>
    public static GameObject Elevator(Vector3 pos)
    {
        GameObject go = Root("Elevator", pos, "MoveProp");
        Animator anim = go.AddComponent<Animator>();
        Box(go, new Vector3(0, 0.1f, 0), new Vector3(4f, 0.2f, 4f), true);
        go.AddComponent<ElevatorSoundCtrl>();
        Make.Clip(anim, "", 10f, Make.Ev(1f, "DoorSound"), Make.Ev(2f, "ElevatorFenceSound"), Make.Ev(3f, "LoopSound"),
            Make.Ev(8f, "EndSound")).isLooping = true;
        return go;
    }

    /// <summary>
    /// A turntable: a trigger (TurnTableCollMove) that parents its riders, and, on stage 12, the turret yaw driven by
    /// Stage12TurnTable.
    /// </summary>
    public static GameObject TurnTable(Vector3 pos, bool stage12)
    {
        GameObject go = Root("TurnTable", pos, "MoveProp");
        // On stage 12 the riders stand on the part that turns.
        GameObject table = stage12 ? Child(go, "YawRot", Vector3.zero, "MoveProp") : go;
        Box(table, new Vector3(0, 0.1f, 0), new Vector3(6f, 0.2f, 6f), true);
        table.AddComponent<TurnTableCollMove>();
        if (stage12)
        {
            GameObject yaw = table;
            Stage12TurnTable tt = go.AddComponent<Stage12TurnTable>();
            tt.yawRot = yaw.transform;
            tt.waves = new[]
            {
                new Stage12TurnTable.FireTurret { interval = 3f, turnSpeed = 1f, turnCount = 1, turnDir = Stage12TurnTable.FireTurret.TurnDir.Right, fireTurret = tt, yawRot = yaw.transform },
                new Stage12TurnTable.FireTurret { interval = 3f, turnSpeed = 1f, turnCount = 1, turnDir = Stage12TurnTable.FireTurret.TurnDir.Left, fireTurret = tt, yawRot = yaw.transform },
            };
        }
        return go;
    }

    /// <summary>
    /// An alien egg: tagged ALIEN on the ALIEN layer, a collider, Animator, AudioSource, the skinned body AlienDmg reads.
    /// </summary>
    public static AlienEgg Egg(string name, Vector3 pos)
    {
        GameObject go = Root(name, pos, "ALIEN");
        go.layer = AlienLayer;
        // An upright body 1.6 high (0.8 at its smallest, half size), so level shots from the robot's arms hit it.
        Capsule(go, new Vector3(0, 0.8f, 0), 0.5f, 1.6f);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        Child(go, "Body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().material = new Material();
        go.AddComponent<AlienDmg>();
        AlienEgg egg = go.AddComponent<AlienEgg>();
        egg.maxHp = 30;
        egg.maxGlistium = 6;
        egg.lbPoint = 5;
        return egg;
    }

    /// <summary>
    /// The aliens' fire turret: a yaw bone with four nozzles (flame particles and a trigger tagged FireFlameArena, off
    /// until a wave lights them) and two waves, a full turn each way at 12 degrees a frame.
    /// </summary>
    public static AlienFireTurret FireTurret(string name, Vector3 pos)
    {
        GameObject go = Root(name, pos);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        AlienFireTurret t = go.AddComponent<AlienFireTurret>();
        GameObject yaw = Child(go, "YawRot", new Vector3(0, 1f, 0));
        t.yawRot = yaw.transform;
        GameObject[] fires = new GameObject[4];
        Collider[] colls = new Collider[4];
        for (int i = 0; i < 4; i++)
        {
            fires[i] = Child(yaw, "Fire" + (i + 1), Vector3.zero);
            fires[i].transform.localEulerAngles = new Vector3(0, 90 * i, 0);
            Particle(fires[i], "FireParticle" + (i + 1));
            GameObject area = Child(fires[i], "FireArea" + (i + 1), new Vector3(0, 0, 2f), "FireFlameArena", IgnoreRaycast);
            colls[i] = Sphere(area, Vector3.zero, 1.5f, true);
        }
        t.fire1 = fires[0]; t.fire2 = fires[1]; t.fire3 = fires[2]; t.fire4 = fires[3];
        t.fireColl1 = colls[0]; t.fireColl2 = colls[1]; t.fireColl3 = colls[2]; t.fireColl4 = colls[3];
        t._switch = true;
        t.waves = new[]
        {
            new AlienFireTurret.FireTurret { interval = 2f, turnSpeed = 24f, turnCount = 1, turnDir = AlienFireTurret.FireTurret.TurnDir.Right, fire1 = true, fire3 = true },
            new AlienFireTurret.FireTurret { interval = 2f, turnSpeed = 24f, turnCount = 1, turnDir = AlienFireTurret.FireTurret.TurnDir.Left, fire2 = true, fire4 = true },
        };
        return t;
    }
}
