using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AlienTests : GameTest
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    [Fact]
    public void AlienChasesTheNearestTargetSwitchesToTheRobotAndWandersOnceItIsDead()
    {
        Battle(4);
        AlienCtrl hound = null;
        WaitFor(() => (hound = UnityEngine.Object.FindObjectsOfType<AlienHound>().FirstOrDefault()) != null, 10, "a hound spawns");
        Transform first = Get<Transform>(hound, "chaseTarget");
        AlienTarget nearest = Stage.alienTargets.OrderBy(t => (t.transform.position - hound.transform.position).sqrMagnitude).First();
        Assert.Same(nearest.transform, first);
        Assert.False(nearest.player);

        float before = Vector3.Distance(hound.transform.position, first.position);
        Run("wait 1");
        Assert.True(Vector3.Distance(hound.transform.position, first.position) < before - 2f);

        WaitFor(() => Get<Transform>(hound, "chaseTarget") == Robot.transform, 15, "the hound switches to the robot");

        Run("call Robot PlayerDmgCtrl.Dead 0");
        Assert.True(Player.isDie);
        foreach (AlienCtrl a in UnityEngine.Object.FindObjectsOfType<AlienCtrl>()) Event(a, "ActionEnd");
        Run("wait 1");
        Assert.True(Get<bool>(hound, "pcDead"));
        Vector3 goal = hound.GetComponent<NavMeshAgent>().destination;
        Assert.NotEqual(Robot.transform.position, goal);
        Assert.InRange(Mathf.Abs(goal.x - Robot.transform.position.x), 0f, 15f);
        Assert.InRange(Mathf.Abs(goal.z - Robot.transform.position.z), 0f, 15f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void MeleeBlowHurtsTheRobotOnlyWhileArmedAndTouching()
    {
        Battle(1);
        AlienHound hound = Spawn<AlienHound>(ObjectPool.instance.houndPool, () => ObjectPool.instance.MakeHound(false), new Vector3(0, 0, 8));
        WaitFor(() => Triggered(hound.GetComponent<Animator>(), "TriAttack"), 5, "the hound attacks");
        Assert.Equal(AlienCtrl.AlienState.NULL, hound.alienState);
        float hp = RobotDmg.currentHp;
        Vector3 stand = hound.transform.position;
        Vector3 lunge = Robot.transform.position + (stand - Robot.transform.position).normalized * 1.4f;

        hound.transform.position = lunge;
        Run("wait 0.2");
        Assert.Equal(hp, RobotDmg.currentHp);

        hound.transform.position = stand;
        Run("wait 0.2");
        Event(hound, "AttackBlow");
        Assert.Equal(hp, RobotDmg.currentHp);
        hound.transform.position = lunge;
        Run("wait 0.2");
        Assert.Equal(hp - hound.power / RobotDmg.def, RobotDmg.currentHp);
        Assert.False(RobotDmg.dmgBlow);
        Animator robotAnim = Robot.GetComponent<Animator>();
        Assert.True(Triggered(robotAnim, "triPushed"));
        Assert.Equal(1f, robotAnim.GetFloat("valPushedForce"));

        hound.transform.position = stand;
        Run("wait 0.2");
        hound.transform.position = lunge;
        Run("wait 0.2");
        Assert.Equal(hp - hound.power / RobotDmg.def, RobotDmg.currentHp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void HangingAlienSitsOnTheRobotHurtsItAndDropsWhenTheRobotDies()
    {
        Battle(1);
        Run("wait 5");
        AlienSpider spider = UnityEngine.Object.FindObjectsOfType<AlienSpider>().First();
        WaitFor(() => Triggered(spider.GetComponent<Animator>(), "TriAttack"), 5, "the spider attacks");
        PlayerMovCtrl mov = Robot.GetComponent<PlayerMovCtrl>();
        spider.transform.position = Robot.transform.position + (spider.transform.position - Robot.transform.position).normalized * 1.2f;
        Run("wait 0.2");
        Assert.Empty(mov.hangingAliens);

        Event(spider, "HitAbleToggle", "true");
        Run("wait 0.5");
        Assert.Equal(AlienCtrl.AlienState.HANGING, spider.alienState);
        Assert.Contains(spider.gameObject, mov.hangingAliens);
        Assert.Equal("PcSPINE", spider.transform.parent.name);
        Assert.True(spider.hangFit);
        Assert.All(spider.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));

        float hp = RobotDmg.currentHp;
        Event(spider, "HangAttack");
        Assert.Equal(hp - spider.power / RobotDmg.def, RobotDmg.currentHp);

        Run("call Robot PlayerDmgCtrl.Dead 0");
        Assert.Null(spider.transform.parent);
        Assert.True(Triggered(spider.GetComponent<Animator>(), "TriHangToDown"));
        Event(spider, "HangDownEnd");
        Assert.Equal(AlienCtrl.AlienState.IDLE, spider.alienState);
        Assert.True(Get<bool>(spider, "attAble"));
        Assert.All(spider.GetComponentsInChildren<Collider>(), c => Assert.True(c.enabled));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void HitsKnockDownThenKillCountDropAndThePooledAlienComesBackWhole()
    {
        Battle(1);
        Run("wait 5");
        ObjectPool pool = ObjectPool.instance;
        List<AlienSpider> spiders = pool.spiderPool.Select(g => g.GetComponent<AlienSpider>()).ToList();
        Assert.Equal(3, spiders.Count);
        AlienSpider s = spiders.First(a => a.haveGem);
        Assert.Equal(3, Waves.enemiesRemainingAlive);
        int kills = RobotMgr.instance.gameData.alienKillCount;
        int points = Stage.lbAddPoints;

        Shoot(s, 3);
        Assert.Equal(s.MAXHP - 3, s.hp);
        Assert.True(Triggered(s.GetComponent<Animator>(), "TriDmgWeak"));
        Shoot(s, 3);
        Run("wait 0.1");
        Assert.True(Triggered(s.GetComponent<Animator>(), "TriDmgMid"));

        Shoot(s, 10);
        Assert.True(s.isDie);
        Assert.Equal(AlienCtrl.AlienState.DEAD, s.alienState);
        Assert.Equal(2, Waves.enemiesRemainingAlive);
        Assert.Equal(kills + 1, RobotMgr.instance.gameData.alienKillCount);
        Assert.Equal(points + s.lbPoint, Stage.lbAddPoints);
        Assert.Equal((int)(s.maxGlistium * GameMgr.instance.currentGlistMulti), Active(pool.itemGristiumPool));
        Assert.Equal(1, Active(pool.itemGemPool));

        AlienSpider other = spiders.First(a => a != s);
        Shoot(other, 20);
        Run("wait 24");
        Assert.Equal(2, Stage.deadBodyQue.Count);
        Assert.False(s.gameObject.activeSelf);
        Assert.Equal(-100f, s.transform.position.y);

        Shoot(spiders.First(a => !a.isDie), 20);
        Run("wait 3");
        Assert.Equal(2, Waves.currentWaveNumber);
        Assert.Equal(3, pool.spiderPool.Count);
        Assert.True(s.gameObject.activeSelf);
        Assert.False(s.isDie);
        Assert.Equal(s.MAXHP, s.hp);
        Assert.Equal(AlienCtrl.AlienState.MOVE, s.alienState);
        Assert.Same(s.transform.Find("Bip_Root"), s.ragdollRoot.parent);
        Assert.All(s.GetComponentsInChildren<Collider>(), c => Assert.True(c.enabled));
        Assert.True(s.transform.position.y > -1f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void FireAndFreezeTakeATenthOfTheThrowersPowerAndAFrozenAlienThaws()
    {
        Battle(1);
        Run("wait 5");
        float tenth = Robot.GetComponent<PlayerWPCtrl>().currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
        AlienSpider burnt = UnityEngine.Object.FindObjectsOfType<AlienSpider>().First();
        burnt.SendMessage("OnDamageFire");
        Assert.Equal(burnt.MAXHP - tenth, burnt.hp, 3);
        burnt.hp = tenth / 2;
        burnt.SendMessage("OnDamageFire");
        Assert.False(burnt.isDie);
        burnt.SendMessage("OnDamageFire");
        Assert.True(burnt.isDie);

        AlienHound hound = Spawn<AlienHound>(ObjectPool.instance.houndPool, () => ObjectPool.instance.MakeHound(false), new Vector3(0, 0, 15));
        Run("wait 0.5");
        NavMeshAgent agent = hound.GetComponent<NavMeshAgent>();
        float speed = agent.speed;
        JiggleBoneMax bone = hound.GetComponentInChildren<JiggleBoneMax>();
        for (int i = 0; i < 7; i++) hound.SendMessage("OnDamageFreeze");
        Assert.False(hound.isFrozen);
        hound.SendMessage("OnDamageFreeze");
        Assert.True(hound.isFrozen);
        Assert.Equal(AlienCtrl.AlienState.FROZEN, hound.alienState);
        Assert.Equal(speed * 0.44f, agent.speed, 3);
        Assert.False(bone.enabled);
        Assert.Equal(hound.MAXHP - 8 * tenth, hound.hp, 3);
        for (int i = 0; i < 6; i++) hound.SendMessage("OnDamageFreeze");
        Assert.True(agent.speed < speed * 0.05f);
        Vector3 at = hound.transform.position;
        Run("wait 4.5");
        Assert.True(hound.isFrozen);
        Assert.True(Vector3.Distance(at, hound.transform.position) < 0.5f);

        Run("wait 4");
        Assert.False(hound.isFrozen);
        Assert.True(bone.enabled);
        Assert.True(agent.speed > speed * 0.5f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void SalivaSpitFliesAtTheRobotHurtsItBurstsOnTheGroundAndGoesBackToThePool()
    {
        Battle(5);
        ObjectPool pool = ObjectPool.instance;
        AlienSaliva spitter = null;
        WaitFor(() => (spitter = UnityEngine.Object.FindObjectsOfType<AlienSaliva>()
            .FirstOrDefault(a => a.GetComponent<Animator>().GetFloat("ValAttType") == 1f)) != null, 10, "a saliva spits");
        Assert.Equal(AlienCtrl.AlienState.NULL, spitter.alienState);
        Assert.Empty(pool.salivaProjectilePool);
        float hp = RobotDmg.currentHp;

        Event(spitter, "FireSpit");
        GameObject spit = Assert.Single(pool.salivaProjectilePool);
        float far = Vector3.Distance(spit.transform.position, Robot.transform.position);
        WaitFor(() => !spit.GetComponent<Collider>().enabled, 4, "the spit bursts");
        Vector3 off = spit.transform.position - Robot.transform.position;
        Assert.True(off.x * off.x + off.z * off.z < 1f);
        Assert.True(far > 2f);
        Assert.Equal(hp - spitter.standoffAttPow / RobotDmg.def, RobotDmg.currentHp);
        Assert.True(spit.activeSelf);
        Run("wait 0.8");
        Assert.False(spit.activeSelf);
        Assert.Equal(1, pool.usableSalivaProjectile);

        GameObject aim = new GameObject("SpitAim");
        aim.transform.position = Robot.transform.position + new Vector3(4, 1, 0);
        aim.transform.LookAt(Robot.transform.position + new Vector3(6, 0, 0));
        hp = RobotDmg.currentHp;
        pool.FireSalivaProjec(aim.transform, 5f);
        Assert.Same(spit, Assert.Single(pool.salivaProjectilePool));
        Assert.True(spit.activeSelf);
        Assert.Equal(0, pool.usableSalivaProjectile);
        Run("wait 1.5");
        Assert.False(spit.activeSelf);
        Assert.Equal(1, pool.usableSalivaProjectile);
        Assert.Equal(hp, RobotDmg.currentHp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BomberBlowsUpNextToTheRobotHurtingItAndPushingAliens()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienBomber bomber = Spawn<AlienBomber>(pool.bomberPool, () => pool.MakeBomber(false), new Vector3(0, 0, 8));
        WaitFor(() => Triggered(bomber.GetComponent<Animator>(), "TriAttack"), 5, "the bomber attacks");
        AlienHound hound = Spawn<AlienHound>(pool.houndPool, () => pool.MakeHound(false), new Vector3(1, 0, 1.5f));
        Run("wait 0.1");
        float hp = RobotDmg.currentHp;
        int left = Waves.enemiesRemainingAlive;

        Event(bomber, "AttackBlow");
        Run("wait 0.2");
        Assert.False(bomber.isDie);
        Event(bomber, "DmgBlowOff");
        bomber.transform.position = new Vector3(0, 0, 1.2f);
        Call(hound, "ActionEnd");
        Call(bomber, "AttackBlow");
        Assert.True(bomber.isDie);
        Assert.Equal(-100f, bomber.transform.position.y);
        Assert.Equal(left - 1, Waves.enemiesRemainingAlive);
        Assert.Equal(hp - bomber.explosionPow / RobotDmg.def, RobotDmg.currentHp);
        Assert.Equal(2f, RobotDmg.pushedForce);
        Assert.Equal(hound.MAXHP - 2f, hound.hp);
        Assert.True(Triggered(hound.GetComponent<Animator>(), "TriPushed"));
        Assert.True(Active(pool.itemGristiumPool) >= bomber.maxGlistium);
        Run("wait 3.1");
        Assert.False(bomber.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void MiteExplodesWhenItDies()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienHardMite mite = Spawn<AlienHardMite>(pool.hardMitePool, () => pool.MakeHardMite(false), new Vector3(0, 0, 4));
        AlienHound hound = Spawn<AlienHound>(pool.houndPool, () => pool.MakeHound(false), new Vector3(3, 0, 6));
        Run("wait 0.1");
        float hp = RobotDmg.currentHp;
        Shoot(mite, 50);
        Assert.True(mite.isDie);
        Assert.True(Triggered(mite.GetComponent<Animator>(), "TriDead"));
        Assert.Equal(hp, RobotDmg.currentHp);

        Vector3 blast = mite.transform.position;
        Event(mite, "DeadExplosion");
        Assert.Equal(hp - mite.explosionPow / RobotDmg.def, RobotDmg.currentHp);
        Assert.True(Vector3.Distance(blast, hound.transform.position) < 5f);
        Assert.Equal(hound.MAXHP - 5f, hound.hp);
        Assert.Equal(-100f, mite.transform.position.y);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BossShowsItsGaugeInThreeBarsTurnsAttacksFallsAndDropsOnDeath()
    {
        Battle(5);
        ObjectPool pool = ObjectPool.instance;
        GameObject spawned = null;
        pool.MakeHoundApe(true);
        spawned = pool.houndApePool[0];
        spawned.transform.position = new Vector3(0, 0, 10);
        spawned.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        AlienApe ape = spawned.GetComponent<AlienApe>();
        Animator anim = ape.GetComponent<Animator>();
        BossGageCtrl gauge = UnityEngine.Object.FindObjectOfType<BossGageCtrl>();
        Consume(anim);
        spawned.SetActive(true);
        Run("wait 0.5");
        Assert.True(gauge.gageLv2.activeSelf && gauge.gageLv3.activeSelf);

        Assert.True(Triggered(anim, "triTurn"));
        Assert.Contains(anim.GetFloat("valTurn"), new[] { 0f, 1f });
        Assert.True(Triggered(anim, "triAttack"));
        Assert.Equal(2f, anim.GetFloat("valAttackType"));

        int burst = (int)(ape.maxGlistium * GameMgr.instance.currentGlistMulti);
        int items = Active(pool.itemGristiumPool);
        Shoot(ape, ape.MAXHP / 2);
        Assert.True(gauge.gageLv1.activeSelf && gauge.gageLv2.activeSelf);
        Assert.False(gauge.gageLv3.activeSelf);
        Assert.Equal((ape.MAXHP / 2 - ape.MAXHP * 0.33f) / (ape.MAXHP * 0.33f), gauge.gageBar2.fillAmount, 3);
        Assert.Equal(AlienCtrl.AlienState.DOWN, ape.alienState);
        Assert.Equal(0f, ape.GetComponent<NavMeshAgent>().angularSpeed);
        Assert.Equal(items + burst, Active(pool.itemGristiumPool));
        Event(ape, "ActionEnd");
        Assert.True(ape.GetComponent<NavMeshAgent>().angularSpeed > 0f);

        int bosses = RobotMgr.instance.gameData.bossKillCount;
        Shoot(ape, ape.MAXHP);
        Assert.True(ape.isDie);
        Assert.Equal(bosses + 1, RobotMgr.instance.gameData.bossKillCount);
        Assert.True(RobotMgr.instance.gameData.bigApe);
        Assert.Contains("YOUR_BIG_APE_ACHIEVEMENT_ID", Log);
        Assert.Equal(0.3f, Time.timeScale);
        Run("wait 4");
        Assert.Equal(items + 5 * burst, Active(pool.itemGristiumPool));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TadpoleFliesLungesAtTheRobotDiesAndComesBackForItsNextSpawn()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienTadpole fly = Spawn<AlienTadpole>(pool.flyPool, () => pool.MakeFly(false), new Vector3(0, 0, 12));
        float hp = RobotDmg.currentHp;
        Run("wait 1");
        Assert.InRange(fly.transform.position.y, 1f, 3.5f);
        Assert.True(fly.transform.position.z < 11f);

        WaitFor(() => RobotDmg.currentHp < hp, 25, "the tadpole lunges at the robot");
        Assert.Equal(hp - fly.power / RobotDmg.def, RobotDmg.currentHp);
        Assert.True(Triggered(fly.GetComponent<Animator>(), "TriAttack"));

        int left = Waves.enemiesRemainingAlive;
        fly.OnDamage(new object[] { fly.transform.position, fly.MAXHP, Vector3.forward });
        Assert.True(fly.isDie);
        Assert.Equal(left - 1, Waves.enemiesRemainingAlive);
        int bodies = Stage.deadBodyQue.Count;
        Run("wait 24");
        Assert.False(fly.gameObject.activeSelf);
        Assert.Equal(bodies + 1, Stage.deadBodyQue.Count);

        Assert.Same(fly, Spawn<AlienTadpole>(pool.flyPool, () => pool.MakeFly(false), new Vector3(0, 0, 12)));
        Assert.Single(pool.flyPool);
        Assert.False(fly.isDie);
        Assert.Equal(fly.MAXHP, Get<float>(fly, "hp"));
        Run("wait 1");
        Assert.InRange(fly.transform.position.y, 1f, 3.5f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void EggBreaksOnTheHitAfterItsHealthIsGoneAndCounts()
    {
        Battle(8);
        AlienEgg egg = GameObject.Find("AlienEgg_1").GetComponent<AlienEgg>();
        int bursts = RobotMgr.instance.gameData.eggBurst;
        egg.OnDamage(egg.maxHp);
        Assert.True(egg.GetComponent<Collider>().enabled);
        Assert.Equal(bursts, RobotMgr.instance.gameData.eggBurst);
        egg.OnDamage(1);
        Assert.Equal(bursts + 1, RobotMgr.instance.gameData.eggBurst);
        Assert.False(egg.GetComponent<Collider>().enabled);
        Assert.True(Triggered(egg.GetComponent<Animator>(), "triDead"));
        Assert.InRange(Active(ObjectPool.instance.itemGristiumPool), egg.maxGlistium / 2, egg.maxGlistium - 1);
        egg.OnDamage(1);
        Assert.Equal(bursts + 1, RobotMgr.instance.gameData.eggBurst);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void MaggotPuddleHurtsTheRobotOnlyWhileItStandsInIt()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienMaggot maggot = Spawn<AlienMaggot>(pool.maggotPool, () => pool.MakeMaggot(false), new Vector3(0, 0, 10));
        Run("wait 0.1");
        maggot.transform.position = new Vector3(0, 0, 0.8f);
        float hp = RobotDmg.currentHp;
        Shoot(maggot, 50);
        GameObject puddle = Assert.Single(pool.alienMaggotBloodPool);
        Assert.True(puddle.activeSelf);
        Run("wait 1.1");
        Assert.True(RobotDmg.currentHp <= hp - 2 * 2f / RobotDmg.def);

        Run("stick left 1 0");
        Run("wait 1");
        Run("stick left 0 0");
        Assert.True(Vector3.Distance(Robot.transform.position, puddle.transform.position) > 2f, Robot.transform.position + " " + puddle.transform.position);
        hp = RobotDmg.currentHp;
        Run("wait 1.5");
        Assert.Equal(hp, RobotDmg.currentHp);
        Event(puddle.GetComponent<AlienMaggotBlood>(), "DeletObj");
        Assert.False(puddle.activeSelf);
        Assert.Equal(1, pool.usableAlienMaggotBlood);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void FireTurretRunsItsWavesOfFlameInTurn()
    {
        Battle(8);
        AlienFireTurret turret = UnityEngine.Object.FindObjectOfType<AlienFireTurret>();
        Animator anim = turret.GetComponent<Animator>();
        WaitFor(() => !turret.fireColl1.enabled && !turret.fireColl2.enabled, 5, "the flames are off between waves");
        Consume(anim);
        WaitFor(() => turret.fireColl1.enabled || turret.fireColl2.enabled, 5, "a wave lights its flames");
        if (turret.fireColl2.enabled)
        {
            WaitFor(() => turret.fireColl1.enabled, 10, "the first wave comes round");
        }
        Assert.True(Triggered(anim, "triStand"));
        Assert.True(turret.fireColl3.enabled);
        Assert.False(turret.fireColl2.enabled || turret.fireColl4.enabled);
        float yaw = turret.yawRot.eulerAngles.y;
        Run("wait 0.3");
        Assert.NotEqual(yaw, turret.yawRot.eulerAngles.y);

        WaitFor(() => !turret.fireColl1.enabled, 3, "the first wave ends");
        Assert.True(Triggered(anim, "triDown"));
        WaitFor(() => turret.fireColl2.enabled, 5, "the second wave lights the other flames");
        Assert.True(turret.fireColl4.enabled);
        Assert.False(turret.fireColl1.enabled || turret.fireColl3.enabled);
        WaitFor(() => !turret.fireColl2.enabled, 3, "the second wave ends");
        WaitFor(() => turret.fireColl1.enabled, 5, "the waves start over");
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AliensWreckTheTargetsTheyAttackAndTheLastOneStartsTheEmergency()
    {
        Battle(4);
        AlienTarget[] targets = Stage.alienTargets.Where(t => !t.player).ToArray();
        Assert.Equal(3, targets.Length);
        AlienHound hound = null;
        WaitFor(() => (hound = UnityEngine.Object.FindObjectsOfType<AlienHound>()
            .FirstOrDefault(a => Triggered(a.GetComponent<Animator>(), "TriAttackTarget"))) != null, 20, "a hound attacks a target");
        AlienTarget hit = Get<Transform>(hound, "chaseTarget").GetComponent<AlienTarget>();
        Assert.False(hit.player);
        float hp = hit.hp;
        Event(hound, "TargetHit");
        Assert.Equal(hp - hound.power, hit.hp);
        while (!hit.isDestroy) Event(hound, "TargetHit");
        Assert.False(Player.isEmergency);

        foreach (AlienTarget t in targets.Where(t => !t.isDestroy))
            while (!t.isDestroy) t.OnDamage(hound.power);
        Assert.True(Player.isEmergency);
        Assert.True(RobotDmg.escapeArrow.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    /// <summary>
    /// As WaveMaker's SpawnAlien: the first inactive alien of the kind's pool, or a new one from the pool's make method,
    /// placed and switched on.
    /// </summary>
    static T Spawn<T>(List<GameObject> pool, Action make, Vector3 at) where T : Component
    {
        GameObject go = pool.FirstOrDefault(a => !a.activeSelf);
        if (go == null)
        {
            make();
            go = pool[pool.Count - 1];
        }
        go.transform.position = at;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    static T Get<T>(object o, string field)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new ArgumentException(field);
    }

    /// <summary>
    /// A gun's hit: the payload WPTypeGun sends ({point, damage, direction}).
    /// </summary>
    static void Shoot(AlienCtrl alien, float damage)
    {
        alien.OnDamage(new object[] { alien.transform.position, damage, Vector3.forward });
    }

    static GameObject Robot => GameObject.FindWithTag("PLAYER");
    static PlayerDmgCtrl RobotDmg => Robot.GetComponent<PlayerDmgCtrl>();
    static StageMgr Stage => GameObject.Find("StageManager").GetComponent<StageMgr>();
    static int Active(List<GameObject> pool) => pool.Count(g => g.activeSelf);
}
