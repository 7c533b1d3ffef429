/*
 * Drives the game scene by scene and frame by frame and checks how each kind of alien behaves:
 * chasing and switching targets, striking the robot through its defence, knock-downs, latching
 * spiders, deaths that count kills and drop items, pooled aliens coming back whole, fire and
 * freeze, spit, blasts, puddles, bosses with their gauge, and the fire turret. Each test first
 * calls Battle or ToMap, then moves time on with Run("wait …"), WaitFor or EngineHost.Frame, and
 * reads state back, private fields through Get. Spawn places aliens, reusing an inactive pool
 * member before making a new one. Shoot hits them with the payload a gun sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AlienTests : GameTest
{
    /// <summary>
    /// DeclaredOnly returns only the fields declared on the type itself, so Get walks up the base
    /// types on its own to reach fields declared on AlienCtrl or higher.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    [Fact]
    public void AlienChasesTheNearestTargetSwitchesToTheRobotAndWandersOnceItIsDead()
    {
        Battle(4);
        AlienCtrl hound = null;
        // The assignment inside the lambda keeps the hound it finds for the rest of the test; the
        // wait fails with the message if none appears within 10.
        WaitFor(() => (hound = UnityEngine.Object.FindObjectsOfType<AlienHound>().FirstOrDefault()) != null, 10, "a hound spawns");
        Transform first = Get<Transform>(hound, "chaseTarget");
        // The first chase target must be the target nearest the hound by squared distance, and it
        // must not be the robot.
        AlienTarget nearest = Stage.alienTargets.OrderBy(t => (t.transform.position - hound.transform.position).sqrMagnitude).First();
        Assert.Same(nearest.transform, first);
        Assert.False(nearest.player);

        float before = Vector3.Distance(hound.transform.position, first.position);
        Run("wait 1");
        // After one second of waiting it must be more than 2 units closer to that target.
        Assert.True(Vector3.Distance(hound.transform.position, first.position) < before - 2f);

        WaitFor(() => Get<Transform>(hound, "chaseTarget") == Robot.transform, 15, "the hound switches to the robot");

        // A sliver of health makes the next hit fatal; the long wait leaves room for the robot's
        // countdown before isDie is set.
        RobotDmg.currentHp = 0.1f;
        WaitFor(() => Player.isDie, 40, "the robot is hurt, runs out its countdown and dies");
        Run("wait 3");
        Assert.True(Get<bool>(hound, "pcDead"));
        // Once the robot is dead, the hound's agent must head somewhere other than the robot, yet
        // within 15 of it on x and on z.
        Vector3 goal = hound.GetComponent<NavMeshAgent>().destination;
        Assert.NotEqual(Robot.transform.position, goal);
        Assert.InRange(Mathf.Abs(goal.x - Robot.transform.position.x), 0f, 15f);
        Assert.InRange(Mathf.Abs(goal.z - Robot.transform.position.z), 0f, 15f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AHoundsBlowHurtsARobotThatStandsStillThroughDefenceOncePerSwingKnocksItBackAndKeepsStrikingWhereItStops()
    {
        Battle(1);
        AlienHound hound = Spawn<AlienHound>(ObjectPool.instance.houndPool, () => ObjectPool.instance.MakeHound(false), new Vector3(0, 0, 8));
        float hp = RobotDmg.currentHp;
        WaitFor(() => RobotDmg.currentHp < hp, 10, "the hound's blow lands");
        // Damage is power divided by the robot's def and the check is exact, so exactly one blow
        // must have landed.
        Assert.Equal(hp - hound.power / RobotDmg.def, RobotDmg.currentHp);
        Assert.False(RobotDmg.dmgBlow);
        Animator robotAnim = Robot.GetComponent<Animator>();
        // The push is triggered with force 1 and direction 2, and the first parts animator gets
        // the same direction.
        Assert.True(Triggered(robotAnim, "triPushed"));
        Assert.Equal(1f, robotAnim.GetFloat("valPushedForce"));
        Assert.Equal(2f, robotAnim.GetFloat("valPushedDir"));
        Assert.Equal(2f, Robot.GetComponent<Player>().partsAnims[0].GetFloat("valPushedDir"));
        // The HP gauge's fill must equal the health ratio to 4 decimal places.
        Assert.Equal(RobotDmg.currentHp / RobotDmg.maxHp, GameObject.Find("HpGage").GetComponent<UnityEngine.UI.Image>().fillAmount, 4);

        Run("wait 0.5");
        // Half a second on, health is unchanged: a swing deals one blow, not one per frame.
        Assert.Equal(hp - hound.power / RobotDmg.def, RobotDmg.currentHp);
        WaitFor(() => RobotDmg.currentHp < hp - hound.power / RobotDmg.def, 3, "the next swing lands");
        Assert.Equal(hp - 2 * hound.power / RobotDmg.def, RobotDmg.currentHp, 3);

        // Stopped beside the robot, it goes on striking at its own rhythm; the robot is made to outlast the spiders' bites.
        RobotDmg.maxHp = RobotDmg.currentHp = 1000f;
        int blows = 0;
        // 240 frames, which the failure message reports as 8 s. A frame counts as a blow when the
        // loss equals one hound blow within 0.001.
        for (int i = 0; i < 8 * 30; i++)
        {
            hp = RobotDmg.currentHp;
            EngineHost.Frame();
            if (Mathf.Abs(hp - RobotDmg.currentHp - hound.power / RobotDmg.def) < 0.001f) blows++;
        }
        Assert.True(blows >= 3, blows + " blows in 8 s");
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AKnockDownEndsTheSwingSoItsBlowNeverLandsThenTheHoundGetsUpAndAttacksAgain()
    {
        Battle(1);
        AlienHound hound = Spawn<AlienHound>(ObjectPool.instance.houndPool, () => ObjectPool.instance.MakeHound(false), new Vector3(0, 0, 8));
        // Waits for the TriAttack clip so that the knock-down comes in the middle of a swing.
        WaitFor(() => Playing(hound) == "TriAttack", 10, "the hound swings");
        float hp = RobotDmg.currentHp;
        // Half the hound's max health in one shot knocks it down, which shows as the TriDmgMid
        // clip.
        Shoot(hound, hound.MAXHP / 2);
        Run("wait 0.2");
        Assert.Equal("TriDmgMid", Playing(hound));
        Run("wait 1");
        // A second later the robot is unharmed, so the interrupted swing's blow never landed, and
        // the hound's state is NULL while it is down.
        Assert.Equal(hp, RobotDmg.currentHp);
        Assert.Equal(AlienCtrl.AlienState.NULL, hound.alienState);

        WaitFor(() => hound.alienState == AlienCtrl.AlienState.MOVE, 2, "the hound gets up");
        WaitFor(() => RobotDmg.currentHp < hp, 5, "it attacks again and its blow lands");
        Assert.Equal(hp - hound.power / RobotDmg.def, RobotDmg.currentHp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ASpiderLatchesOnBitesUntilTheShockerDropsItThenLandsBesideTheRobotAndCanBeShot()
    {
        Battle(1);
        PlayerMovCtrl mov = Robot.GetComponent<PlayerMovCtrl>();
        // No spider is spawned here: the first one to latch on comes from the battle's own waves.
        WaitFor(() => mov.hangingAliens.Count > 0, 40, "a spider latches on");
        AlienSpider spider = mov.hangingAliens[0].GetComponent<AlienSpider>();
        Assert.Equal(AlienCtrl.AlienState.HANGING, spider.alienState);
        Assert.Equal("PcSPINE", spider.transform.parent.name);
        // A latched spider is parented to PcSPINE and has every collider switched off.
        Assert.All(spider.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
        float hp = RobotDmg.currentHp;
        WaitFor(() => RobotDmg.currentHp < hp, 1.1f, "it bites");
        Assert.Equal(hp - spider.power / RobotDmg.def, RobotDmg.currentHp, 3);

        // Presses Electric up to four times and stops as soon as the spider is no longer in
        // hangingAliens.
        for (int i = 0; i < 4 && mov.hangingAliens.Contains(spider.gameObject); i++) Run("button Electric");
        Assert.DoesNotContain(spider.gameObject, mov.hangingAliens);
        Assert.Null(spider.transform.parent);
        WaitFor(() => spider.alienState != AlienCtrl.AlienState.HANGING, 3, "it lands and gets up");
        Assert.All(spider.GetComponentsInChildren<Collider>(), c => Assert.True(c.enabled));
        // Once it has dropped it is unparented, its colliders are on again and it stands more than
        // 0.9 from the robot.
        Assert.True(Vector3.Distance(spider.transform.position, Robot.transform.position) > 0.9f);

        Vector3 aim = spider.transform.position - Robot.transform.position;
        hp = spider.hp;
        // Aims the right stick along the flat offset to the spider; Invariant keeps the decimal
        // point a dot in any culture, so the command parses.
        Run(FormattableString.Invariant($"stick right {aim.x} {aim.z}"));
        Run("wait 0.3");
        // Either its health fell or the shot killed it.
        Assert.True(spider.hp < hp || spider.isDie);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void AHitPushesTheAlienBackAlongTheShot()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienHound a = Spawn<AlienHound>(pool.houndPool, () => pool.MakeHound(false), Robot.transform.position + new Vector3(0, 0, 6));
        Transform hound = a.transform;
        Run("wait 0.5");
        Vector3 at = hound.position;
        // Shoot sends Vector3.forward as the direction, so the push should move the hound toward
        // +z.
        Shoot(a, 15);   // a blow that knocks it down, so its walk stops: only the push moves it
        Run("wait 0.2");
        // Moved at least 0.1 along +z with x unchanged to 2 places, so the push follows the shot
        // and nothing else moves it sideways.
        Assert.True(hound.position.z > at.z + 0.1f, "a knocking hit pushes it back along the shot");
        Assert.Equal(at.x, hound.position.x, 2);
    }

    [Fact]
    public void HitsKnockDownThenKillCountDropAndThePooledAlienComesBackWhole()
    {
        Battle(1);
        // Waits 5 so that the first wave's three spiders are out; exactly one of them carries a
        // gem.
        Run("wait 5");
        ObjectPool pool = ObjectPool.instance;
        List<AlienSpider> spiders = pool.spiderPool.Select(g => g.GetComponent<AlienSpider>()).ToList();
        Assert.Equal(3, spiders.Count);
        AlienSpider s = spiders.First(a => a.haveGem);
        Assert.Equal(3, Waves.enemiesRemainingAlive);
        int kills = RobotMgr.instance.gameData.alienKillCount;
        int points = Stage.lbAddPoints;

        // 3 damage plays the weak reaction; a second hit of 3 plays TriDmgMid.
        Shoot(s, 3);
        Assert.Equal(s.MAXHP - 3, s.hp);
        Assert.True(Triggered(s.GetComponent<Animator>(), "TriDmgWeak"));
        Shoot(s, 3);
        Run("wait 0.1");
        Assert.Equal("TriDmgMid", Playing(s));

        // A kill updates four things at once: fewer aliens left alive, one more kill, the spider's
        // lbPoint added, and glistium items equal to maxGlistium times the multiplier, cut to an
        // int (7 × 1.5 = 10.5 gives 10), plus one gem.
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
        // 24 later both bodies are queued, and the first is switched off and parked at y -100.
        Run("wait 24");
        Assert.Equal(2, Stage.deadBodyQue.Count);
        Assert.False(s.gameObject.activeSelf);
        Assert.Equal(-100f, s.transform.position.y);

        // Killing the last spider ends the wave. Wave 2 reuses the same three pooled spiders, so s
        // must come back reset: full health, MOVE, ragdoll root back under Bip_Root, colliders on,
        // above the ground.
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
        // A tenth of the left weapon's power is what each fire or freeze hit takes in this test.
        float tenth = Robot.GetComponent<PlayerWPCtrl>().currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
        AlienSpider burnt = UnityEngine.Object.FindObjectsOfType<AlienSpider>().First();
        burnt.SendMessage("OnDamageFire");
        Assert.Equal(burnt.MAXHP - tenth, burnt.hp, 3);
        // The hit that takes the last health kills, a fire hit or a freeze hit, a spider or a mite.
        burnt.hp = tenth / 2;
        burnt.SendMessage("OnDamageFire");
        Assert.True(burnt.isDie);
        AlienSpider chilled = UnityEngine.Object.FindObjectsOfType<AlienSpider>().First(a => !a.isDie);
        chilled.hp = tenth / 2;
        chilled.SendMessage("OnDamageFreeze");
        Assert.True(chilled.isDie);
        ObjectPool pool = ObjectPool.instance;
        // Each hit kind is tried on a mite of its own, spawned at z -15 with half a tenth of
        // health left.
        foreach (string hit in new[] { "OnDamageFire", "OnDamageFreeze" })
        {
            AlienHardMite mite = Spawn<AlienHardMite>(pool.hardMitePool, () => pool.MakeHardMite(false), new Vector3(0, 0, -15));
            mite.hp = tenth / 2;
            mite.SendMessage(hit);
            Assert.True(mite.isDie, hit);
        }

        AlienHound hound = Spawn<AlienHound>(ObjectPool.instance.houndPool, () => ObjectPool.instance.MakeHound(false), new Vector3(0, 0, 15));
        Run("wait 0.5");
        NavMeshAgent agent = hound.GetComponent<NavMeshAgent>();
        float speed = agent.speed;
        JiggleBoneMax bone = hound.GetComponentInChildren<JiggleBoneMax>();
        // Seven freeze hits leave the hound unfrozen and the eighth freezes it: agent speed drops
        // to 0.44 of the recorded speed, the jiggle bone stops, and eight tenths have been taken.
        for (int i = 0; i < 7; i++) hound.SendMessage("OnDamageFreeze");
        Assert.False(hound.isFrozen);
        hound.SendMessage("OnDamageFreeze");
        Assert.True(hound.isFrozen);
        Assert.Equal(AlienCtrl.AlienState.FROZEN, hound.alienState);
        Assert.Equal(speed * 0.44f, agent.speed, 3);
        Assert.False(bone.enabled);
        Assert.Equal(hound.MAXHP - 8 * tenth, hound.hp, 3);
        // Six more freeze hits slow it below 5% of its speed, and 4.5 later it has moved less than
        // 0.5.
        for (int i = 0; i < 6; i++) hound.SendMessage("OnDamageFreeze");
        Assert.True(agent.speed < speed * 0.05f);
        Vector3 at = hound.transform.position;
        Run("wait 4.5");
        Assert.True(hound.isFrozen);
        Assert.True(Vector3.Distance(at, hound.transform.position) < 0.5f);

        // 5 s after the last hit it thaws by 0.005 a frame, in its first life too (its loops run once).
        Animator anim = hound.GetComponent<Animator>();
        Run("wait 1");
        float thawing = anim.GetFloat("valAlienSpeed");
        Run("wait 0.1");
        // 0.1 later the animator speed has risen by three steps of 0.005, that is 0.015.
        Assert.Equal(thawing + 3 * 0.005f, anim.GetFloat("valAlienSpeed"), 4);
        // By 9 after the last hit it has thawed: the bone runs again and it is back above half
        // speed.
        Run("wait 2.9");
        Assert.False(hound.isFrozen);
        Assert.True(bone.enabled);
        Assert.True(agent.speed > speed * 0.5f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void SalivaSpitFliesAtTheRobotsSpitAimHurtsItAndGoesBackToThePool()
    {
        Battle(5);
        ObjectPool pool = ObjectPool.instance;
        Transform aim = Robot.transform.Find("SpitAim");
        // Waits for the first spit to enter the projectile pool; Single fails if more than one is
        // there.
        WaitFor(() => pool.salivaProjectilePool.Count > 0, 20, "a saliva spits");
        GameObject spit = Assert.Single(pool.salivaProjectilePool);
        // The spitter is the saliva whose animator has ValAttType 1. Its state is NULL while it
        // spits.
        AlienSaliva spitter = UnityEngine.Object.FindObjectsOfType<AlienSaliva>().First(a => a.GetComponent<Animator>().GetFloat("ValAttType") == 1f);
        Assert.Equal(AlienCtrl.AlienState.NULL, spitter.alienState);
        Vector3 toAim = aim.position - spit.transform.position;
        // The spit must leave within 5 degrees of the line to the robot's SpitAim transform.
        Assert.True(Vector3.Angle(spit.transform.forward, toAim) < 5f, "aimed off the robot's spit aim by " + Vector3.Angle(spit.transform.forward, toAim));
        float hp = RobotDmg.currentHp;

        // The spit's collider switching off marks the burst.
        WaitFor(() => !spit.GetComponent<Collider>().enabled, 4, "the spit bursts");
        Vector3 off = spit.transform.position - Robot.transform.position;
        // It bursts within 1 unit of the robot on the flat plane, dealing standoffAttPow over def.
        Assert.True(off.x * off.x + off.z * off.z < 1f);
        Assert.Equal(hp - spitter.standoffAttPow / RobotDmg.def, RobotDmg.currentHp);
        // It stays active 0.8 after bursting, then it is switched off and the pool's usable count
        // is 1.
        Assert.True(spit.activeSelf);
        Run("wait 0.8");
        Assert.False(spit.activeSelf);
        Assert.Equal(1, pool.usableSalivaProjectile);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BomberBlowsUpNextToTheRobotHurtingItAndGoesBackToThePool()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienBomber bomber = Spawn<AlienBomber>(pool.bomberPool, () => pool.MakeBomber(false), new Vector3(0, 0, 8));
        int left = Waves.enemiesRemainingAlive;
        float hp = 0;   // the robot's HP just before the blast
        // Takes the robot's HP each frame while the bomber lives, so hp holds the value from the
        // frame before the blast.
        WaitFor(() => { if (!bomber.isDie) hp = RobotDmg.currentHp; return bomber.isDie; }, 15, "the bomber comes close enough to blow up");
        // Once blown up, the bomber lies more than 50 from the robot.
        Assert.True(Vector3.Distance(Robot.transform.position, bomber.transform.position) > 50f);
        Assert.Equal(left - 1, Waves.enemiesRemainingAlive);
        Assert.Equal(hp - bomber.explosionPow / RobotDmg.def, RobotDmg.currentHp);
        // The blast sets the robot's pushedForce to 2 and drops at least maxGlistium items.
        Assert.Equal(2f, RobotDmg.pushedForce);
        Assert.True(Active(pool.itemGristiumPool) >= bomber.maxGlistium);
        Run("wait 3.1");
        Assert.False(bomber.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void MiteExplodesAtTheEndOfItsDeathAndGoesBackToThePool()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        // The mite spawns 4 from the origin and the hound spawns close enough to be caught in its
        // blast.
        AlienHardMite mite = Spawn<AlienHardMite>(pool.hardMitePool, () => pool.MakeHardMite(false), new Vector3(0, 0, 4));
        AlienHound hound = Spawn<AlienHound>(pool.houndPool, () => pool.MakeHound(false), new Vector3(4, 0, 7));
        Run("wait 0.1");
        float hp = RobotDmg.currentHp;
        // A lethal shot does not blow the mite up yet: the robot is still unharmed 0.5 later.
        Shoot(mite, 50);
        Assert.True(mite.isDie);
        Vector3 blast = mite.transform.position;
        Run("wait 0.5");
        Assert.Equal(hp, RobotDmg.currentHp);

        // The mite dropping below y -50 marks its blast.
        WaitFor(() => mite.transform.position.y < -50f, 2, "the mite blows up");
        // The robot loses explosionPow over def and the hound, within 5 of the blast, loses
        // exactly 5.
        Assert.Equal(hp - mite.explosionPow / RobotDmg.def, RobotDmg.currentHp);
        Assert.True(Vector3.Distance(blast, hound.transform.position) < 5f);
        Assert.Equal(hound.MAXHP - 5f, hound.hp);
        Run("wait 3.1");
        Assert.False(mite.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BossShowsItsGaugeInThreeBarsTurnsAttacksFallsAndDropsOnDeath()
    {
        Battle(5);
        ObjectPool pool = ObjectPool.instance;
        GameObject spawned = null;
        // The ape is made directly instead of through Spawn and placed at z 16 facing +z before it
        // is switched on.
        pool.MakeHoundApe(true);
        spawned = pool.houndApePool[0];
        spawned.transform.position = new Vector3(0, 0, 16);
        spawned.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        AlienApe ape = spawned.GetComponent<AlienApe>();
        Animator anim = ape.GetComponent<Animator>();
        BossGageCtrl gauge = UnityEngine.Object.FindObjectOfType<BossGageCtrl>();
        Consume(anim);
        spawned.SetActive(true);
        Run("wait 0.5");
        // At full health the gauge shows bars 2 and 3.
        Assert.True(gauge.gageLv2.activeSelf && gauge.gageLv3.activeSelf);

        // The ape first turns, with valTurn 0 or 1, then its attack starts with valAttackType 2.
        Assert.Contains(anim.GetFloat("valTurn"), new[] { 0f, 1f });
        Assert.Equal("triTurn", Playing(ape));
        WaitFor(() => Playing(ape).StartsWith("triAttack"), 3, "the ape attacks once its turn is done");
        Assert.Equal(2f, anim.GetFloat("valAttackType"));

        // One drop burst: maxGlistium times the multiplier, cut to an int.
        int burst = (int)(ape.maxGlistium * GameMgr.instance.currentGlistMulti);
        int items = Active(pool.itemGristiumPool);
        // Half its health leaves bar 3 off and bar 2 filled to (0.5 - 0.33) / 0.33, about 0.515 of
        // its length. The hit also knocks the ape DOWN, stops its turning and drops one burst.
        Shoot(ape, ape.MAXHP / 2);
        Assert.True(gauge.gageLv1.activeSelf && gauge.gageLv2.activeSelf);
        Assert.False(gauge.gageLv3.activeSelf);
        Assert.Equal((ape.MAXHP / 2 - ape.MAXHP * 0.33f) / (ape.MAXHP * 0.33f), gauge.gageBar2.fillAmount, 3);
        Assert.Equal(AlienCtrl.AlienState.DOWN, ape.alienState);
        Assert.Equal(0f, ape.GetComponent<NavMeshAgent>().angularSpeed);
        Assert.Equal(items + burst, Active(pool.itemGristiumPool));
        Run("wait 0.1");
        Assert.Equal("TriDmgMid", Playing(ape));
        // It gets up within 2.5, which shows when angularSpeed is above zero again.
        WaitFor(() => ape.GetComponent<NavMeshAgent>().angularSpeed > 0f, 2.5f, "the ape gets up");

        int bosses = RobotMgr.instance.gameData.bossKillCount;
        // Death adds a boss kill, sets bigApe, writes the achievement id to the log and slows time
        // to 0.3.
        Shoot(ape, ape.MAXHP);
        Assert.True(ape.isDie);
        Assert.Equal(bosses + 1, RobotMgr.instance.gameData.bossKillCount);
        Assert.True(RobotMgr.instance.gameData.bigApe);
        Assert.Contains("YOUR_BIG_APE_ACHIEVEMENT_ID", Log);
        Assert.Equal(0.3f, Time.timeScale);
        Run("wait 4");
        // 4 later there are five bursts in all: the one from the knock-down and four from the
        // death.
        Assert.Equal(items + 5 * burst, Active(pool.itemGristiumPool));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void TheLastStagesQueenComesWithTheBossGaugeFallsToTheGunAndItsClearLeadsToTheEnding()
    {
        Battle(19);
        // Straight to the last wave, the Queen alone in it; her drops are left out to keep the frames quick.
        for (int i = 1; i < Waves.waves.Count - 1; i++) Waves.waves[i].skip = true;
        Waves.waves[Waves.waves.Count - 1].enemies.RemoveAll(e => !e.boss);
        // Waits until every enemy of the first wave has spawned, then clears them so that the
        // Queen's wave follows.
        WaitFor(() => Waves.waves[0].enemies.All(e => e.remainingToSpawn == 0), 30, "the first wave is out");
        Run("wait 0.1");
        KillAll();
        AlienQueen queen = null;
        WaitFor(() => (queen = Live().OfType<AlienQueen>().FirstOrDefault()) != null, 5, "the Queen comes");
        Assert.Equal(AlienCtrl.AlienType.BOSS, queen.type);
        // No drops from the Queen.
        queen.maxGlistium = 0;
        Run("wait 0.1");
        BossGageCtrl gauge = UnityEngine.Object.FindObjectOfType<BossGageCtrl>();
        Assert.True(gauge.gageLv2.activeSelf && gauge.gageLv3.activeSelf);

        int bosses = Data.bossKillCount;
        // The robot is given enough health to survive the whole fight.
        RobotDmg.maxHp = RobotDmg.currentHp = 10000f;
        // Up to 150 rounds of aiming the right stick at the Queen's current position and firing
        // for 0.2.
        for (int i = 0; i < 150 && !queen.isDie; i++)
        {
            Vector3 aim = queen.transform.position - Robot.transform.position;
            Run(FormattableString.Invariant($"stick right {aim.x} {aim.z}"));
            Run("wait 0.2");
        }
        Assert.True(queen.isDie);
        Assert.True(gauge.gageBar1.fillAmount < 1f);
        Assert.Equal(bosses + 1, Data.bossKillCount);
        // Releases the stick so that firing stops before the result.
        Run("stick right 0 0");
        WaitFor(() => BattleUIMgr.instance.state == BattleUIMgr.STATE.RESULT, 10, "the stage is cleared");
        Assert.Contains("MISSION COMPLETE", Run("show"));
        // Scene loads happen at the end of the frame, so a short wait follows the press before the
        // scene is checked.
        Run("press Btn_RTB");
        Run("wait 0.1");
        Assert.Equal("EndingScene", EngineHost.CurrentScene);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ARobotStandingInTheQueensFlameLosesOneAndAHalfAHit()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        // The Queen stands 3 from the origin, turned toward -z to face it.
        AlienQueen queen = Spawn<AlienQueen>(pool.queenPool, () => pool.MakeQueen(true), new Vector3(0, 0, 3));
        queen.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
        RobotDmg.maxHp = RobotDmg.currentHp = 1000f;
        WaitFor(() => queen.fireParticle.isPlaying, 30, "she breathes fire");
        List<float> losses = new List<float>();
        // Frame by frame while the flame plays, each HP loss is recorded. At least three must
        // equal 1.5 over def within 0.001.
        while (queen.fireParticle.isPlaying)
        {
            float hp = RobotDmg.currentHp;
            EngineHost.Frame();
            if (RobotDmg.currentHp < hp) losses.Add(hp - RobotDmg.currentHp);
        }
        Assert.True(losses.Count(loss => Mathf.Abs(loss - 1.5f / RobotDmg.def) < 0.001f) >= 3, string.Join(", ", losses));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void InTheArenaTheGunHitsTheQueenOnTheLoweredCylinder()
    {
        // Opens the arena from map 3 and starts wave 1; the Queen is placed 2 toward -z of the
        // cylinder.
        ToMap(3);
        Run("press Btn_Arena");
        Run("press Btn_ArenaStart");
        Run("press Btn_ArenaWave1");
        Run("wait 8");
        ObjectPool pool = ObjectPool.instance;
        Vector3 onCylinder = GameObject.Find("ArenaCylinder").transform.position + new Vector3(0, 0, -2);
        AlienQueen queen = Spawn<AlienQueen>(pool.queenPool, () => pool.MakeQueen(true), onCylinder);
        // Aims the right stick along +z; any loss of her health means the gun hit her.
        Run("stick right 0 1");
        Run("wait 0.1");
        Assert.True(queen.hp < queen.MAXHP);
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
        // After a second it flies between heights 1 and 3.5 and has come at least 1 closer.
        Assert.InRange(fly.transform.position.y, 1f, 3.5f);
        Assert.True(fly.transform.position.z < 11f);

        WaitFor(() => RobotDmg.currentHp < hp, 25, "the tadpole lunges at the robot");
        Assert.Equal(hp - fly.power / RobotDmg.def, RobotDmg.currentHp);

        int left = Waves.enemiesRemainingAlive;
        // The gun payload written out by hand, with damage equal to its full health.
        fly.OnDamage(new object[] { fly.transform.position, fly.MAXHP, Vector3.forward });
        Assert.True(fly.isDie);
        Assert.Equal(left - 1, Waves.enemiesRemainingAlive);
        int bodies = Stage.deadBodyQue.Count;
        Run("wait 24");
        Assert.False(fly.gameObject.activeSelf);
        Assert.Equal(bodies + 1, Stage.deadBodyQue.Count);

        // Spawning again returns the same tadpole, the pool still holds one, and its private hp is
        // back to MAXHP.
        Assert.Same(fly, Spawn<AlienTadpole>(pool.flyPool, () => pool.MakeFly(false), new Vector3(0, 0, 12)));
        Assert.Single(pool.flyPool);
        Assert.False(fly.isDie);
        Assert.Equal(fly.MAXHP, Get<float>(fly, "hp"));
        Run("wait 1");
        Assert.InRange(fly.transform.position.y, 1f, 3.5f);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void EggBreaksOnTheHitThatTakesItsLastHealthCountsAndComesBackWholeWhenReused()
    {
        Battle(8);
        AlienEgg egg = GameObject.Find("AlienEgg_1").GetComponent<AlienEgg>();
        int bursts = RobotMgr.instance.gameData.eggBurst;
        // maxHp - 1 leaves the egg standing and counts nothing; the last point of health breaks
        // it.
        egg.OnDamage(egg.maxHp - 1);
        Assert.True(egg.GetComponent<Collider>().enabled);
        Assert.Equal(bursts, RobotMgr.instance.gameData.eggBurst);
        egg.OnDamage(1);
        Assert.Equal(bursts + 1, RobotMgr.instance.gameData.eggBurst);
        Assert.False(egg.GetComponent<Collider>().enabled);
        Assert.True(Triggered(egg.GetComponent<Animator>(), "triDead"));
        // A broken egg drops between half of maxGlistium and one short of it.
        Assert.InRange(Active(ObjectPool.instance.itemGristiumPool), egg.maxGlistium / 2, egg.maxGlistium - 1);
        // Another hit on a broken egg adds no burst.
        egg.OnDamage(1);
        Assert.Equal(bursts + 1, RobotMgr.instance.gameData.eggBurst);

        // Switched off and on again, as a pool reuses it, it is whole: it can be hit and broken again.
        egg.gameObject.SetActive(false);
        egg.gameObject.SetActive(true);
        Assert.True(egg.GetComponent<Collider>().enabled);
        egg.OnDamage(egg.maxHp);
        Assert.Equal(bursts + 2, RobotMgr.instance.gameData.eggBurst);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ShotsPassOverAPuddleAndBreakAnEggWithinTheGunsRange()
    {
        Battle(8);
        AlienEgg egg = GameObject.Find("AlienEgg_1").GetComponent<AlienEgg>();
        egg.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);   // its smallest size
        // Walks the robot until the egg is between 5 and the right gun's totalRange away.
        Run("stick left 1 -1");
        Run("wait 0.4");
        Run("stick left 0 0");
        Vector3 way = egg.transform.position - Robot.transform.position;
        Assert.InRange(way.magnitude, 5f, Robot.GetComponent<PlayerWPCtrl>().currentRWeapon.totalRange);
        ObjectPool pool = ObjectPool.instance;
        // A maggot killed halfway to the egg leaves one puddle in the line of fire.
        AlienMaggot maggot = Spawn<AlienMaggot>(pool.maggotPool, () => pool.MakeMaggot(false), Robot.transform.position + way * 0.5f);
        Run("wait 0.1");
        Shoot(maggot, 100f);
        GameObject puddle = Assert.Single(pool.alienMaggotBloodPool);

        int bursts = Data.eggBurst;
        Run(FormattableString.Invariant($"stick right {way.x} {way.z}"));
        // Each KillAll runs one frame and kills every alien already alive, so only the egg can
        // take the shots. Up to 30 frames until it breaks.
        for (int i = 0; i < 30 && Data.eggBurst == bursts; i++) KillAll();
        Assert.Equal(bursts + 1, Data.eggBurst);
        // The puddle is still active, so the shots passed over it.
        Assert.True(puddle.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void MaggotPuddleHurtsTheRobotOnlyWhileItStandsInItThenDriesUpBackToThePool()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienMaggot maggot = Spawn<AlienMaggot>(pool.maggotPool, () => pool.MakeMaggot(false), new Vector3(0, 0, 10));
        Run("wait 0.1");
        // The maggot is moved to 0.8 from the robot so that its puddle forms under it.
        maggot.transform.position = new Vector3(0, 0, 0.8f);
        float hp = RobotDmg.currentHp;
        Shoot(maggot, 50);
        GameObject puddle = Assert.Single(pool.alienMaggotBloodPool);
        Assert.True(puddle.activeSelf);
        Run("wait 1.1");
        // 1.1 standing in the puddle costs at least two hits of 2 over def.
        Assert.True(RobotDmg.currentHp <= hp - 2 * 2f / RobotDmg.def);

        Run("stick left 1 0");
        Run("wait 1");
        Run("stick left 0 0");
        // Once the robot has walked more than 2 from the puddle, 1.5 passes with no loss.
        Assert.True(Vector3.Distance(Robot.transform.position, puddle.transform.position) > 2f, Robot.transform.position + " " + puddle.transform.position);
        hp = RobotDmg.currentHp;
        Run("wait 1.5");
        Assert.Equal(hp, RobotDmg.currentHp);
        // The puddle dries within 4 and goes back to the pool.
        WaitFor(() => !puddle.activeSelf, 4, "the puddle dries up");
        Assert.Equal(1, pool.usableAlienMaggotBlood);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ASpitFromBehindPushesTheRobotForwardAndPuddlesHurtItWhileItStandsInAnyOfThem()
    {
        Battle(1);
        foreach (WaveMaker.Wave w in Waves.waves) w.enemies.Clear();   // no alien comes to bite
        ObjectPool pool = ObjectPool.instance;
        // The robot faces yaw 170; the spit comes from behind it at yaw 190, across the seam at 180.
        Robot.transform.rotation = Quaternion.Euler(0, 170, 0);
        // The mouth stands 3 behind the robot along its own forward and 1 up, so the spit flies
        // along yaw 190 into the robot's back.
        Transform mouth = new GameObject("Mouth").transform;
        mouth.rotation = Quaternion.Euler(0, 190, 0);
        mouth.position = Robot.transform.position + new Vector3(0, 1, 0) - mouth.forward * 3;
        float hp = RobotDmg.currentHp;
        pool.FireSalivaProjec(mouth, 5f);
        WaitFor(() => RobotDmg.currentHp < hp, 2, "the spit hits");
        Assert.Equal(3f, Robot.GetComponent<Animator>().GetFloat("valPushedDir"));   // back

        // The robot steps from one puddle into another and off the first: the second goes on hurting it.
        Vector3 under = new Vector3(Robot.transform.position.x, 0, Robot.transform.position.z), aside = new Vector3(20, 0, 0);
        Quaternion flat = Quaternion.LookRotation(Vector3.up);
        // Two puddles 20 apart. The second is moved under the robot before the first is moved
        // away, so the robot always stands in one.
        pool.FireAlienMaggotBlood(under, flat, null);
        pool.FireAlienMaggotBlood(under + aside, flat, null);
        GameObject first = pool.alienMaggotBloodPool[0], second = pool.alienMaggotBloodPool[1];
        Run("wait 0.2");
        second.transform.position = under;
        Run("wait 0.1");
        first.transform.position = under + aside;
        hp = RobotDmg.currentHp;
        Run("wait 1.1");
        Assert.True(RobotDmg.currentHp <= hp - 2 * 2f / RobotDmg.def, hp + " " + RobotDmg.currentHp);

        // The second dries up under the robot: the hurt stops, and the next puddle it stands in hurts it again.
        WaitFor(() => !second.activeSelf, 7, "the puddles dry up");
        // After the second dries up, 0.6 of waiting lets any pending hurt pass before the check.
        Run("wait 0.6");
        hp = RobotDmg.currentHp;
        Run("wait 1");
        Assert.True(RobotDmg.currentHp >= hp, hp + " " + RobotDmg.currentHp);   // it repairs itself, standing still
        // A fresh puddle under the robot hurts it again.
        pool.FireAlienMaggotBlood(under, flat, null);
        hp = RobotDmg.currentHp;
        Run("wait 1.1");
        Assert.True(RobotDmg.currentHp <= hp - 2 * 2f / RobotDmg.def, hp + " " + RobotDmg.currentHp);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void FireTurretRunsItsWavesOfFlameInTurn()
    {
        Battle(8);
        AlienFireTurret turret = UnityEngine.Object.FindObjectOfType<AlienFireTurret>();
        Animator anim = turret.GetComponent<Animator>();
        // Starts from a gap between waves; the animator is consumed there so that the trigger
        // checks see the next wave only.
        WaitFor(() => !turret.fireColl1.enabled && !turret.fireColl2.enabled, 5, "the flames are off between waves");
        Consume(anim);
        WaitFor(() => turret.fireColl1.enabled || turret.fireColl2.enabled, 5, "a wave lights its flames");
        // If the second wave lights first, waits for the first wave so the checks below start from
        // wave one.
        if (turret.fireColl2.enabled)
        {
            WaitFor(() => turret.fireColl1.enabled, 10, "the first wave comes round");
        }
        Assert.True(Triggered(anim, "triStand"));
        // Wave one lights flames 1 and 3 with triStand, and the turret turns its yaw while it
        // burns.
        Assert.True(turret.fireColl3.enabled);
        Assert.False(turret.fireColl2.enabled || turret.fireColl4.enabled);
        float yaw = turret.yawRot.eulerAngles.y;
        Run("wait 0.3");
        Assert.NotEqual(yaw, turret.yawRot.eulerAngles.y);

        WaitFor(() => !turret.fireColl1.enabled, 3, "the first wave ends");
        Assert.True(Triggered(anim, "triDown"));
        // Wave two lights flames 2 and 4 after triDown, then the waves start over.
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
        // The robot keeps to a far corner and leaves the targets to the aliens.
        Run("stick left -1 1");
        Run("wait 5");
        Run("stick left 0 0");
        WaitFor(() => targets.Any(t => t.hp < t.maxHp), 30, "an alien strikes a target");
        AlienTarget hit = targets.First(t => t.hp < t.maxHp);
        float power = ObjectPool.instance.houndPrefab.GetComponent<AlienHound>().power;
        // The first target hit loses exactly one hound's power, with no division by a defence.
        Assert.Equal(hit.maxHp - power, hit.hp);
        Assert.False(Player.isEmergency);

        // Stopped beside a target, an alien goes on striking it, till the last target is down.
        WaitFor(() => targets.All(t => t.isDestroy), 40, "the aliens wreck every target");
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
        // Reuses the first inactive member of the pool.
        GameObject go = pool.FirstOrDefault(a => !a.activeSelf);
        if (go == null)
        {
            // Relies on make adding the new object at the end of the pool.
            make();
            go = pool[pool.Count - 1];
        }
        // Placed before SetActive, so the alien is already at its spot when it switches on.
        go.transform.position = at;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    static T Get<T>(object o, string field)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            // The cast throws if the field holds another type; a field not found anywhere up the
            // chain throws ArgumentException with its name.
            if (f != null) return (T)f.GetValue(o);
        }
        throw new ArgumentException(field);
    }

    /// <summary>
    /// A gun's hit: the payload WPTypeGun sends ({point, damage, direction}).
    /// </summary>
    static void Shoot(AlienCtrl alien, float damage)
    {
        // The point is the alien's own position and the direction is +z, which is why a push moves
        // it along +z.
        alien.OnDamage(new object[] { alien.transform.position, damage, Vector3.forward });
    }

    /// <summary>
    /// The clip the alien's animator plays now.
    /// </summary>
    static string Playing(Component alien) => Get<string>(alien.GetComponent<Animator>(), "playingName");

    static IEnumerable<AlienCtrl> Live() => UnityEngine.Object.FindObjectsOfType<AlienCtrl>().Where(a => !a.isDie);

    /// <summary>
    /// Runs a frame, then kills the aliens that were alive before it as a gun's killing hit does.
    /// </summary>
    static void KillAll()
    {
        // Taken before the frame, so aliens spawned during it are left alive, and those that died
        // during it are skipped.
        List<AlienCtrl> live = Live().ToList();
        EngineHost.Frame();
        foreach (AlienCtrl a in live)
            if (!a.isDie) Shoot(a, 100000f);
    }

    static GameObject Robot => GameObject.FindWithTag("PLAYER");
    static PlayerDmgCtrl RobotDmg => Robot.GetComponent<PlayerDmgCtrl>();
    static StageMgr Stage => GameObject.Find("StageManager").GetComponent<StageMgr>();
    static int Active(List<GameObject> pool) => pool.Count(g => g.activeSelf);

    [Fact]
    public void SpiderQueensDieOnTheFireOrFreezeTickThatEmptiesThemTheSmallOnesTakeShotsWithoutAGaugeAndTheQueensGaugeStaysHidden()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        // The full-size spider queens die on the fire or freeze hit that takes their last health.
        float tenth = Robot.GetComponent<PlayerWPCtrl>().currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
        AlienSpiderQueen burnt = Spawn<AlienSpiderQueen>(pool.spiderQueenPool, () => pool.MakeSpiderQueen(true), new Vector3(0, 0, 15));
        AlienSpiderQueen frozen = Spawn<AlienSpiderQueen>(pool.spiderQueenPool, () => pool.MakeSpiderQueen(true), new Vector3(8, 0, 15));
        AlienSpiderQueen small = Spawn<AlienSpiderQueen>(pool.spiderQueenVariPool, () => pool.MakeSpiderQueenVari(false), new Vector3(0, 0, 25));
        Run("wait 0.5");
        // The small variant takes an ordinary shot of 5.
        Shoot(small, 5);
        Assert.Equal(small.MAXHP - 5, small.hp);
        burnt.hp = frozen.hp = tenth / 2;
        burnt.SendMessage("OnDamageFire");
        frozen.SendMessage("OnDamageFreeze");
        Assert.True(burnt.isDie);
        Assert.True(frozen.isDie);

        AlienQueen queen = Spawn<AlienQueen>(pool.queenPool, () => pool.MakeQueen(true), new Vector3(-8, 0, 15));
        queen.maxGlistium = 0;
        Run("wait 0.5");
        BossGageCtrl gauge = UnityEngine.Object.FindObjectOfType<BossGageCtrl>();
        // The Queen brings up the gauge, and her death hides all three bars.
        Assert.True(gauge.gageLv2.activeSelf);
        Shoot(queen, queen.MAXHP);
        Assert.True(queen.isDie);
        Assert.False(gauge.gageLv1.activeSelf || gauge.gageLv2.activeSelf || gauge.gageLv3.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ATadpoleLungesOnceAtATimeAndBacksOffAwayFromTheRobotNotTowardTheMapsMiddle()
    {
        Battle(1);
        ObjectPool pool = ObjectPool.instance;
        AlienTadpole fly = Spawn<AlienTadpole>(pool.flyPool, () => pool.MakeFly(false), new Vector3(0, 2, 5));
        FieldInfo next = typeof(AlienTadpole).GetField("nextAttackTime", Fields);
        // Zeroing nextAttackTime makes the tadpole lunge at once.
        next.SetValue(fly, 0f);
        WaitFor(() => Get<AlienTadpole.AlienState>(fly, "alienState") == AlienTadpole.AlienState.ATTACKING, 5, "the tadpole lunges");
        // Its next attack falls due while this lunge still runs.
        next.SetValue(fly, 0f);
        Animator robotAnim = Robot.GetComponent<Animator>();
        Consume(robotAnim);
        int pushes = 0;
        // Over 60 frames the robot is pushed exactly once, so a second lunge does not start while
        // the first one runs.
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Frame();
            if (Triggered(robotAnim, "triPushed")) pushes++;
            Consume(robotAnim);
        }
        Assert.Equal(1, pushes);

        // Far from the map's middle, tadpoles set too close beyond the robot back off on that side.
        Run("stick left 1 0");
        Run("wait 10");
        Run("stick left 0 0");
        Vector3 at = Robot.transform.position;
        // away is the flat unit vector from the map's middle to the robot, which must be more than
        // 20 from the middle.
        Vector3 away = new Vector3(at.x, 0, at.z).normalized;
        Assert.True(at.x * away.x + at.z * away.z > 20f);
        List<AlienTadpole> near = new List<AlienTadpole>();
        for (int k = -1; k <= 1; k++)
            near.Add(Spawn<AlienTadpole>(pool.flyPool, () => pool.MakeFly(false), at + Quaternion.Euler(0, k * 20, 0) * away * 2.5f + Vector3.up * 2));
        Run("wait 1");
        at = Robot.transform.position;
        // The average distance beyond the robot along away must stay positive: they back off
        // outward, not toward the middle.
        float beyond = near.Average(t => (t.transform.position.x - at.x) * away.x + (t.transform.position.z - at.z) * away.z);
        Assert.True(beyond > 0f, "on average " + beyond + " beyond the robot");
        Assert.DoesNotContain("Exception", Log);
    }
}
