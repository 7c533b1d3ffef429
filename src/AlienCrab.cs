using UnityEngine;
using System.Collections;

/// <summary>
/// 기본 적 구현 입니다.
/// </summary>
[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(HitCtrl))]
public class AlienCrab : AlienCtrl { 
    /// <summary>
    /// 옆점프 스피드
    /// </summary>
    int sideJumpVal;
    /// <summary>
    /// 옆점프 true/false
    /// </summary>
    bool sideJumping;
    /// <summary>
    /// 점프 유지 시간
    /// </summary>
    int jumpTime;
    /// <summary>
    /// 공격 사운드 배열
    /// </summary>
    public AudioClip[] attackSfxs;
    /// <summary>
    /// 점프 사운드 배열
    /// </summary>
    public AudioClip[] jumpSfxs;
    /// <summary>
    /// 공격시 대지에 닿을때 사운드
    /// </summary>
    public AudioClip downSfxs;
    int rndJump = 20;

    public override void OnDisable(){
        // The body is reset before the base disable, so a pooled crab starts fresh.
        ResetAlien ();
        base.OnDisable ();
    }

    public override void Start(){
        base.Start ();
        // 사이즈 0.7 ~ 1.0 까지 무작위 구성
        float scaleRandom = Random.Range (0.7f, 1f);
        alienTr.localScale = new Vector3 (scaleRandom, scaleRandom, scaleRandom);
    }

    public override void AttackSystem(){
        base.AttackSystem ();
        jumpTime++;  
        if (animSpeed > 0.5f) {
            if (dist > 9) {
                anim.SetFloat ("ValAttType", 0);
            } else {
                // Gives 1 or 2, never 3, because the int overload excludes the upper bound. Only
                // type 2 turns to face the player while attacking.
                int Val = Random.Range (1, 3);
                anim.SetFloat ("ValAttType", Val);
                if (Val == 2) {
                    StartCoroutine (SmoothRotation ());
                }
            }
            anim.SetTrigger ("TriAttack");
        }
    }

    /// <summary>
    /// 몬스터 데미지에 따른 밀림 구현
    /// </summary>
    public override void DamageDir(){
        // 캐릭터에 기본적으로 depth 데미지, 힘 세팅
        pcDmgCtrl.pushedForce = 1f;
        // 이후 데미지 구현체 실행
        base.DamageDir ();
    }

    /// <summary>
    /// 대상 타겟 바라보기
    /// </summary>
    IEnumerator SmoothRotation(){
        // 회전이 완료될때 까지 transform.rorate를 실행합니다. 회전 슬러프 각도를 지정하고 어떤 회전 빠르기를 할것인지 타겟팅 합니다.
        float duration = 0f;
        // The count is in frames, not seconds: the loop turns toward the player for 15 frames and
        // then stops, however long those frames take.
        while (duration < 15f) {
            Quaternion rotation = Quaternion.LookRotation (pcTr.position - alienTr.position);
            alienTr.rotation = Quaternion.Slerp (alienTr.rotation, rotation, Time.deltaTime * 7f);
            yield return null;
            duration++;
        }
    }

    /// <summary>
    /// 몬스터 죽음.
    /// </summary>
    public override void Dead(Vector3 forceDir){
        // 사망처리구현체 호출
        base.Dead(forceDir);
        // 그리스딤 튀기는 효과 파티클 구현.
        BurstGristium ();
        // 몹이 죽었을시 로직처리
        fading = false;
        // Fade state is reset here because a pooled body can come back with fading and fadePercent
        // left over from its last death.
        fadePercent = 0;
        deathTime = Time.time + lifeTime; //죽은후의 시간 기억
        rd.OffKinematic(forceDir); //레그돌을 Off키네틱 시킨다.
        // 코루틴 데드 이펙트 실행
        if (this.gameObject.activeSelf) {
            StartCoroutine (DeadFade ());
        }
    }

    /// <summary>
    /// 공격시 파장에 맞은 대상에 피가 까져가는 부분
    /// </summary>
    public override void HangAttack(){
        pcDmgCtrl.OnDamage (power * 0.3f);
    }

    public override void MoveSystem(){
        // 게임 시작전 상태던지 이동중이던지 Alien 은 Agent 로 계속해서 타겟 지점으로 이동중이기 때문에 발생되는 것.
        base.MoveSystem ();
        jumpTime++;     
        if (!sideJumping) {
            // jumpTime rises in both MoveSystem and AttackSystem, so attack ticks also bring the
            // next side jump closer.
            if (jumpTime >= rndJump) {
                nvStop ();
                // 앞, 뒤 점프 중 하나를 애니메이션에 따른 스피드 값을 설정함.
                anim.SetFloat ("ValJumpType", Random.Range (0, 2));
                anim.SetTrigger ("TriSideJump");
                sideJumping = true;
                jumpTime = 0;
            }
        }
    }
    /// <summary>
    /// 맞은 대상 구현체
    /// </summary>
    public override void OnDamage(object[] _params)
    {
        // 맞은대상이 死亡 하지 않았을시
        if (!isDie)
        {
            // _params must hold the damage as a boxed float at index 1 and the hit direction as a
            // Vector3 at index 2. Any other type makes the cast throw.
            float dmg = (float)_params[1];
            // 체력에 데미지 뺌
            hp -= dmg;
            // 피흘리기 파티클 시작
            alienDmg.BulletDmgEffect();
            // 네비게이트가 가질수 있으면 빼준다
            if ( nvAgent.enabled )
            {
                nvAgent.Stop();
            }
            rb.isKinematic = false;
            // Knockback grows with damage and shrinks with weight: with weight 3 and dmg 10, the
            // force is 200 × 10 = 2000 along the hit direction.
            rb.AddForce((Vector3)_params[2] * (600 / weight) * dmg);
            // 체력이 0이 되었을경우 파괴코드 구현
            if (hp <= 0)
            {
                // 적이 죽으면 맞았을때의 무적 코루틴 멈춤.
                ActionEnd();
                // 맞았을때의 리액션
                Dead((Vector3)_params[2]);
            }
            else
            {
                downDmgAccrue += dmg;
                if (!specialState)
                {
                    anim.SetTrigger("TriDmgWeak");
                }
                // Damage taken while alive adds up toward downIndex. Reaching it clears the total
                // and knocks the crab down, even when a special state is already active.
                if (downDmgAccrue >= downIndex)
                {
                    downDmgAccrue = 0;
                    specialState = true;
                    alienState = AlienState.DOWN;
                    nvStop();
                }
            }
        }
    }

    public override void ActionEnd(){
        base.ActionEnd ();
        if(!isDie){
            sideJumping = false;
            jumpTime = 0;
            // Random.Range with ints excludes the upper bound, so the next side jump waits 0 to 59
            // move ticks. A value of 0 lets the next MoveSystem call jump straight away.
            rndJump = Random.Range(0, 60);
            nvResume ();
        }
    }
    public override IEnumerator DeadFade()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            // On the first ticks fading is false, so nothing happens until deathTime passes. After
            // that, colliders go off and fading starts on the next tick.
            if (fading)
            {
                // 기존 로직의 죽었을때, 파괴할때까지의 딜레이
                fadePercent += 0.05f * 0.2f;
                //라이프타임 지나면 파괴
                if (fadePercent >= 1)
                {
                    // 데드 바디가 생길 경우 데드바디 생성 구문으로 들어감니다.
                    deadBodyMake();
                    yield break;
                }
            }
            // death time > 죽은후의 시간 실행함.
            else if (Time.time > deathTime)
            {
                //  점차 땅속으로 파고드는것처럼 진행
                rd.SetKinematic(true);
                OffCollider();
                fading = true;
            }
        }
    }
    public override void deadBodyMake()
    {
        // The body goes into the stage's corpse queue instead of being destroyed.
        // ControlDeadBodyCount then decides how many corpses stay.
        stageMgr.bigDeadBodyQue.Enqueue(this.transform.gameObject);
        stageMgr.ControlDeadBodyCount();
    }
    /// <summary>
    /// 공격 사운드
    /// </summary>
    public void AttackSound(){
        if (aSource == null) {
            aSource = GetComponent<AudioSource> ();
        }
        // An empty array gives index 0, and reading it throws.
        int Val = Random.Range (0, attackSfxs.Length);
        if (GameMgr.instance.soundOn) {
            aSource.PlayOneShot (attackSfxs [Val], 0.7f);
        }
    }
    /// <summary>
    /// 점프 사운드
    /// </summary>
    public void JumpSound(){
        if (aSource == null) {
            aSource = GetComponent<AudioSource> ();
        }
        int Val = Random.Range (0, jumpSfxs.Length);
        if (GameMgr.instance.soundOn) {
            aSource.PlayOneShot (jumpSfxs [Val], 0.7f);
        }
    }
    /// <summary>
    /// 공격 대지 쿵! 소리
    /// </summary>
    public void AttackDown(){
        if (aSource == null) {
            aSource = GetComponent<AudioSource> ();
        }
        if (GameMgr.instance.soundOn) {
            aSource.PlayOneShot (downSfxs, 0.7f);
        }
    }
}
