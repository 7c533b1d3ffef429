/*
 * A hardened mite enemy built on AlienCtrl that overrides its attack, damage and death handling.
 * While specialState holds during an attack, it turns toward the player every frame. Ordinary hits
 * knock it back unless it is in a special state. Fire and ice hits drain a tenth of the player's
 * current left weapon power, and ice also slows its animation and navigation until it freezes.
 * DeadExplosion, when called, plays the blast, resets the mite, pushes nearby aliens and hurts the
 * player if close.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 강화된 외계 진드기에 대한 클래스입니다.
/// </summary>
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
public class AlienHardMite : AlienCtrl
{
    // 애니메이션 컴포넌트 참조합니다.
    private Animator pcAnim;

    public AudioClip bombSfx;

    public float explosionPow = 20.0f;

    public override void Start()
    {
        base.Start();

        float randScale = Random.Range(0.5f, 0.7f);
        // Each mite gets its own speed between 1 and 3.5 and a uniform scale between 0.5 and 0.7.
        nvAgent.speed = Random.Range(1.0f, 3.5f);

        alienTr.localScale = new Vector3(randScale, randScale, randScale);

        attCheckDist = 3.0f;
        deadBodyFade = false;

        pcAnim = pcTr.GetComponent<Animator>();
    }

    public override void AttackSystem()
    {
        base.AttackSystem();

        pcDmgCtrl.pushedForce = 1.0f;
        StartCoroutine(SmoothRotation());

        anim.SetTrigger("TriAttack");
    }

    IEnumerator SmoothRotation()
    {
        while (specialState && gameObject.activeSelf)
        {
            Quaternion rot = Quaternion.LookRotation(pcTr.position - alienTr.position);
            // Slerp by deltaTime times 7 eases the turn: at 60 fps each frame closes about 12% of
            // the remaining angle.
            alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime * 7.0f);

            yield return null;
        }
    }

    /// <summary>
    /// 화기대포 공격이 아닌 무기공격에 대한 데미지입니다.
    /// </summary>
    public override void OnDamage(object[] _params)
    {
        if (!isDie)
        {
            // The array uses the layout AlienFly.Pushed builds: index 1 holds the damage as a
            // float and index 2 holds the push direction as a Vector3.
            float damage = (float)_params[1];
            hp -= damage;

            if (hp <= 0)
            {
                ActionEnd();
                Dead((Vector3)_params[2]);
            }
            else if (!specialState)
            {
                anim.SetTrigger("TriDmgWeak");
                alienDmg.BulletDmgEffect();

                if (nvAgent.enabled)
                {
                    nvAgent.Stop();
                    nvMeshState = false;
                }

                // The body is made non-kinematic so the force can move it; a direction of length 2
                // gives a force of 140.
                rb.isKinematic = false;
                rb.AddForce(((Vector3)_params[2]) * 70.0f);
            }
        }
    }

    /// <summary>
    /// 불 대포 공격무기에 대한 데미지입니다.
    /// </summary>
    public override void OnDamageFire()
    {
        // With a weapon power of 50, each call removes 5 HP.
        float firePow = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;

        if (!isDie)
        {
            hp -= firePow;
            if (hp <= 0)
            {
                ActionEnd();
                Dead(new Vector3(0, 0, 0));
            }
            else
            {
                alienDmg.FireDmgEffect();
                BurningSound();
            }
        }
    }

    /// <summary>
    /// 얼음 대포 공격에 대한 데미지입니다.
    /// </summary>
    public virtual void OnDamageFreeze()
    {
        float freezePow = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;

        if (!isDie)
        {
            // Every ice hit moves the thaw time to 5 seconds after that hit.
            thawDelay = Time.time + 5f;
            // If animSpeed starts at 1 and frozenResistance is 1, seven hits leave 0.51 and the
            // eighth leaves 0.44, which trips the freeze check below in the same call.
            if (animSpeed > 0)
            {
                animSpeed -= 0.07f / frozenResistance;
            }
            else
            {

                animSpeed = 0f;
            }


            anim.SetFloat("valAlienSpeed", animSpeed);
            nvAgent.speed = originalSpeed * animSpeed;

            hp -= freezePow;
            if (hp <= 0)
            {
                ActionEnd();
                Dead(new Vector3(0, 0, 0));
            }
            else
            {
                // Once frozen, passing true makes AlienDmg drop its pending reverts, so the freeze
                // texture stays.
                if (isFrozen)
                {
                    alienDmg.FreezeDmgEffect(true);
                }
                else
                {
                    alienDmg.FreezeDmgEffect(false);
                }

                BurningSound();
            }

            // The !isFrozen check makes this switch happen only once.
            if (animSpeed < 0.5f && !isFrozen)
            {
                alienState = AlienCtrl.AlienState.FROZEN;
                specialState = true;
                isFrozen = true;

                for (int i = 0; i < jigglebones.Length; i++)
                    jigglebones[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// 적이 죽었을 때 동작에 대한 메서드입니다.
    /// </summary>
    public override void Dead(Vector3 forceDir)
    {
        base.Dead(forceDir);

        anim.SetTrigger("TriDead");
    }

    /// <summary>
    /// 적의 폭발 로직을 담당하는 메서드입니다.
    /// </summary>
    public void DeadExplosion()
    {
        //사운드를 담당하는 오디오 소스 셋팅입니다.
        if (aSource == null)
            aSource = GetComponent<AudioSource>();

        //사운드 이팩트를 담당하는 오디오소스에 사운드를 셋팅하고 플레이합니다.
        if (GameMgr.instance.soundOn)
            aSource.PlayOneShot(bombSfx, 1.0f);

        // 폭발을 하면 흔들리는 애니메이션을 재생합니다.
        cameraShakeAnim.SetTrigger("triAlienExplode1");
        BurstGristium();

        GameObject eff = Instantiate(dieEff, alienTr.position, Quaternion.identity);
        Destroy(eff, 3f);

        ResetAlien();

        // Squared distance under 25 means within 5 units, the same radius as the sphere below.
        // Both measure from deadBeforPos.
        float pcDist = (deadBeforPos - pcTr.position).sqrMagnitude;

        // 다른 Alien 들을 밀어냅니다.
        Collider[] aliens = Physics.OverlapSphere(deadBeforPos, 5.0f, 1 << LayerMask.NameToLayer("ALIEN"));

        for (int i = 0; i < aliens.Length; i++)
        {
            // The lookup goes through parents because the overlapping colliders can belong to
            // child objects.
            if (aliens[i].GetComponentInParent<AlienCtrl>())
            {
                aliens[i].GetComponentInParent<AlienCtrl>().ExpPushed(5.0f, deadBeforPos);
            }
        }

        if (pcDist < 25.0f)
        {
            pcDmgCtrl.pushedForce = 2.0f;
            DamageDir();
            pcDmgCtrl.OnDamage(explosionPow);
            pcAnim.SetLayerWeight(1, 0.0f);
        }
    }
}
