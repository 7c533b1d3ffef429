using System.Collections;
using UnityEngine;

/// <summary>
/// 비행 외계인에 대한 컨트롤 클래스입니다.
/// </summary>
[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(HitCtrl))]
public class AlienFly : MonoBehaviour
{
    private Transform pcTr;
    private Transform alienTr;
    private PlayerWPCtrl pcWpCtrl;

    public enum AlienState
    {
        NULL,
        IDLE,
        MOVE,
        ATTACKING,
        DEAD
    }

    private AlienState alienState;
    private Animator anim;
    private HitCtrl hitCtrl;
    private AlienDmg alienDmg;
    private Ragdoll rd;
    private Collider[] colliders;

    private ObjectPool objPool;

    public Transform triBox;


    /// <summary>
    /// 유니티 자체적으로 지원해줄 디자이너용 변수입니다.
    /// </summary>
    public float maxHp = 20.0f;
    public float power = 5.0f;
    [System.NonSerialized]
    public Rigidbody rb;

    private PlayerDmgCtrl pcDmgCtrl;

    /// <summary>
    /// 적이 죽을 때 생성될 수 있는 가루의 최대 개수입니다.
    /// </summary>
    public int maxGlistium;

    private bool isDie = false;

    //체력입니다.
    private float hp;

    /// <summary>
    /// X, Y 축에 플레이어를 향해서 이동하다가 일정 값에 도달하면 뒤로 빠지게 하는 변수입니다.
    /// </summary>
    private float xSpeed;
    private float ySpeed;

    /// <summary>
    /// 플레이어로부터 떨어지는 거리입니다.
    /// </summary>
    private float goBackDist;
    private float goBackSpeed;
    private float nextAttackTime;
    private float timeBetweenAttacks = 5.0f;

    private bool damaged;
    [System.NonSerialized]
    public Material mat;

    protected float fadePercent;
    protected float deathTime;
    protected float lifeTime = 10.0f;
    protected bool fading;

    private WaveMaker waveMaker;

    // 방향과, 속도에 의한 흔들림에 대한 변수입니다.
    // flySpeed는 이동할 때마다 거리에 따라 갱신되는 값입니다.
    private Vector3 smoothV = Vector3.zero;
    private float flySpeed = 0.9f;


    // 델리게이트를 선언합니다.
    public delegate void AlienDeadHandler();

    // 외계인이 죽었을 때 발생하는 이벤트에 연결된 델리게이트를 실행시키기 위한 이벤트 변수입니다.
    public event AlienDeadHandler OnAlienDead;

    /// <summary>
    /// 컴포넌트를 캐싱합니다.
    /// </summary>
    void Awake()
    {
        //외계인의 애니메이터 컴포넌트를 가져옵니다.
        anim = GetComponent<Animator>();
        alienTr = GetComponent<Transform>();

        timeBetweenAttacks = 5.0f;

        //몸에 부딪히면 데미지 입히는 스크립트 컴포넌트를 가져옵니다.
        hitCtrl = GetComponent<HitCtrl>();
        alienDmg = gameObject.GetComponent<AlienDmg>();
        rd = GetComponent<Ragdoll>();

        waveMaker = GameObject.Find("StageManager").GetComponent<WaveMaker>();
        mat = GetComponentInChildren<Renderer>().material;

        // The colliders, including those in children, are cached once so they can be toggled on
        // death and respawn.
        colliders = gameObject.GetComponentsInChildren<Collider>();

        //오브젝트 풀에서 필요한 파티클을 참조합니다.
        objPool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();

        //초기 상태를 셋팅합니다.
        nextAttackTime = Time.time + timeBetweenAttacks;
    }

    /// <summary>
    /// 체력을 초기화합니다.
    /// </summary>
    void OnEnable()
    {
        isDie = false;
        alienState = AlienState.IDLE;
        hp = maxHp;
        anim.enabled = true;

        // A _Cutoff of 0 undoes the dissolve from the previous death when a pooled alien is
        // enabled again.
        mat.SetFloat("_Cutoff", 0);

        xSpeed = Random.Range(1.0f, 3.0f);
        ySpeed = Random.Range(1.0f, 3.0f);

        // The 0.2 second delay comes before the player lookup and movement routines, so the player
        // references are not used until after it.
        StartCoroutine(LoadDelay());
    }

    void OnDisable()
    {
        // This branch is empty, so disabling the object has no effect here.
        if (waveMaker != null)
        {
        }
    }

    /// <summary>
    /// 필요한 컴포넌트를 캐싱합니다.
    /// </summary>
    private void PCComponent()
    {
        //플레이어의 Transform 컴포넌트를 가져옵니다.
        pcTr = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Transform>();
        pcDmgCtrl = pcTr.gameObject.GetComponent<PlayerDmgCtrl>();
        pcWpCtrl = pcTr.gameObject.GetComponent<PlayerWPCtrl>();
    }

    /// <summary>
    /// 외계인을 맵 밖으로 보내는 메서드입니다.
    /// </summary>
    public void OffAlien()
    {
        StopAllCoroutines();

        isDie = true;

        //화염 터렛과 충돌하지 않게 하기 위해 아예 맵 밖으로 보냅니다.
        alienTr.position = new Vector3(0, -500, 0);

        anim.enabled = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 루틴을 시작하는 시점이 같고 지속돼는 시간이 다른 경우 각각 코루틴 메소드를 분리해서 호출하는 방식입니다.
    /// </summary>
    private void CoroutineStarter()
    {
        // 플레이어의 정보를 체크하는 코루틴 호출입니다.
        StartCoroutine(CheckAlienState());
        // 외계인의 움직임 정보를 변경하는 코루틴 호출입니다.
        StartCoroutine(RandomOffsetVal());
    }

    /// <summary>
    /// 외계인 비행 메소드가 시작되기 전 딜레이를 주기 위한 코루틴 메소드입니다.
    /// </summary>
    IEnumerator LoadDelay()
    {
        yield return new WaitForSeconds(0.2f);

        // 플레이어의 컴포넌트를 참조합니다.
        PCComponent();
        CoroutineStarter();

        StartCoroutine(IEUpdate());
    }

    /// <summary>
    /// 외계인의 상태를 체크해서 죽기 전까지 계속해서 갱신합니다.
    /// </summary>
    IEnumerator CheckAlienState()
    {
        while (!isDie)
        {
            // Squared distance is compared against squared thresholds, so 6.5*6.5 corresponds to a
            // range of 6.5 units.
            float dist = (pcTr.position - alienTr.position).sqrMagnitude;

            // An ongoing attack is never overwritten here; only Attack sets the state back to
            // MOVE.
            if (alienState != AlienState.ATTACKING)
            {
                alienState = AlienState.MOVE;
            }

            // 공격을 해야하는 조건입니다.
            if (Time.time > nextAttackTime && dist < 6.5f * 6.5f)
            {
                // After each attack the cooldown is rerolled to 5 to 10 seconds, and attacks also
                // require the player to be within 6.5 units.
                timeBetweenAttacks = Random.Range(5.0f, 10.0f);
                nextAttackTime = Time.time + timeBetweenAttacks;
                StartCoroutine(Attack());
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// 외계인을 컨트롤하는 루틴입니다.
    /// </summary>
    IEnumerator IEUpdate()
    {
        while (!isDie)
        {
            yield return null;

            hitCtrl._height = alienTr.position.y;
            // The trigger box follows the alien horizontally but stays at a fixed height of 0.2.
            triBox.position = new Vector3(alienTr.position.x, 0.2f, alienTr.position.z);

            goBackSpeed = Random.Range(0.5f, 1.1f);

            if (alienState == AlienState.MOVE)
            {
                // 거리 측정 값 계산입니다.
                float dist = (pcTr.position - alienTr.position).sqrMagnitude;

                //외계인이 플레이어를 바라 봅니다. 
                Vector3 targetDirFromPlayer = pcTr.position - transform.position;
                Vector3 target = pcTr.position + targetDirFromPlayer * 0.3f + Vector3.up * 0.5f;
                Vector3 lookatTarget = new Vector3(pcTr.position.x, pcTr.position.y + 1.2f, pcTr.position.z);

                // 근접시 변경되는 속력입니다.
                if (dist < 25.0f)
                {
                    flySpeed = Random.Range(6.0f, 10.0f);
                }
                else
                {
                    flySpeed = Random.Range(0.8f, 4.0f);
                }

                // If the distance equals goBackDist exactly, neither branch moves the alien during
                // that frame.
                if (dist > goBackDist * goBackDist)
                {
                    transform.position = Vector3.SmoothDamp(transform.position, target, ref smoothV, flySpeed);
                }

                if (dist < goBackDist * goBackDist || damaged)
                {
                    if (damaged)
                        goBackSpeed = Random.Range(0.15f, 0.2f);

                    // The target is set off from the alien's own position, away from the player, and
                    // a hit shortens the smooth time to 0.15 to 0.2 so the retreat is faster.
                    transform.position = Vector3.SmoothDamp(transform.position, transform.position - targetDirFromPlayer * 2 + Vector3.up * 0.5f, ref smoothV, goBackSpeed);
                    damaged = false;
                }

                // The bob amplitude grows with flySpeed. For example, with flySpeed 10 the
                // per-frame sway reaches up to 0.05 units.
                float offsetX = Mathf.Sin(Time.time * xSpeed) * 0.005f * flySpeed;
                float offsetY = Mathf.Sin(Time.time * ySpeed) * 0.005f * flySpeed;

                alienTr.Translate(new Vector3(offsetX, offsetY, 0), Space.Self);

                transform.LookAt(lookatTarget);

                // Height is clamped to between 1.0 and 3.5 after all movement has been applied.
                if (transform.position.y > 3.5f)
                {
                    transform.position = new Vector3(transform.position.x, 3.5f, transform.position.z);
                }

                if (transform.position.y < 1.0f)
                {
                    transform.position = new Vector3(transform.position.x, 1.0f, transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// 외계인의 움직임에 대한 정보를 갱신하는 메소드입니다.
    /// </summary>
    IEnumerator RandomOffsetVal()
    {
        while (true)
        {
            xSpeed = Random.Range(1.0f, 3.0f);
            ySpeed = Random.Range(1.0f, 3.0f);
            // goBackDist gets its first value here; until this runs, it keeps its default of 0.
            goBackDist = Random.Range(3.0f, 5.0f);

            yield return new WaitForSeconds(Random.Range(2f, 5f));
        }
    }

    /// <summary>
    /// 외계인의 공격을 동작시키는 코루틴 메소드입니다.
    /// </summary>
    IEnumerator Attack()
    {
        alienState = AlienState.ATTACKING;

        float attackSpeed = 1.4f;
        float readyDealy = 0f;
        float percent = 0;

        bool hasAppliedDamage = false;

        anim.SetTrigger("TriAttack");

        // This wind-up lasts about 1/1.6, or roughly 0.63 seconds, before the lunge begins.
        while (readyDealy <= 1f)
        {
            readyDealy += Time.deltaTime * 1.6f;
            yield return null;
        }

        // 원래 위치에서 플레이어의 위치로 이동함으로 원래 위치에 대한 기준 백터 값입니다.
        Vector3 originalPosition = alienTr.position;

        Vector3 dirToTarget = (pcTr.position - transform.position).normalized;
        Vector3 attackPosition = pcTr.position + dirToTarget * 1.2f;
        attackPosition = new Vector3(attackPosition.x, attackPosition.y + 1.2f, attackPosition.z);

        // 원하는 곳으로 찾아가는 과정 while문입니다.
        while (percent <= 1)
        {
            // Damage is applied once, at the first frame where the lunge progress is between 0.1
            // and 0.6.
            if (percent >= 0.1f && percent < 0.6f && hasAppliedDamage == false)
            {
                hasAppliedDamage = true;
                AttackBlow();
            }

            if (percent >= 0.6f)
            {
                DmgBlowOff();
            }

            percent += Time.deltaTime * attackSpeed;
            // The curve 3*(p - p²) rises to 0.75 at p=0.5 and then returns to 0, so the alien
            // lunges three-quarters of the way and comes back.
            float interpolation = (-Mathf.Pow(percent, 2) + percent) * 3;

            transform.position = Vector3.Lerp(originalPosition, attackPosition, interpolation);
            yield return null;
        }

        alienState = AlienState.MOVE;
        hasAppliedDamage = false;
    }

    //  추적 공격에 대한 데미지 입니다.
    private void AttackBlow()
    {
        pcDmgCtrl.DmgBlow(power);
    }

    private void DmgBlowOff()
    {
        pcDmgCtrl.dmgBlow = false;
    }

    /// <summary>
    /// 밀쳐졌을 때의 데미지를 외계인에게 적용합니다.
    /// </summary>
    /// <param name="dashPower">외계인에게 적용할 데미지입니다.</param>
    public void Pushed(float dashPower)
    {
        // The params are laid out as [position, damage, push direction], which is the same layout
        // OnDamage reads from.
        OnDamage(new object[] { alienTr.position, dashPower, alienTr.position - pcTr.position });
    }

    /// <summary>
    /// 입력 받은 매개변수에 대하여 무기 충돌 여부를 판단합니다.
    /// </summary>
    public void OnDamage(object[] _params)
    {
        if (!isDie)
        {
            // The value at index 1 must be a boxed float, because an unboxing cast from another
            // numeric type throws.
            float damage = (float)_params[1];
            hp -= damage;


            // 데드 혹은 데미지 입는 액션에 대하여 분기됩니다.
            if (hp <= 0)
            {
                Dead((Vector3)_params[2]);
            }
            else
            {
                damaged = true;
            }
        }
    }

    /// <summary>
    /// 불대포 공격 무기에 대한 데미지입니다.
    /// </summary>
    public void OnDamageFire(float wpPow)
    {
        if (!isDie)
        {
            // The fire call that takes HP to zero or below kills.
            hp -= wpPow;
            if (hp <= 0)
            {
                Dead(new Vector3(0, 0, 0));
            }
        }
    }

    /// <summary>
    /// 플레이어가 공격당한 방향을 체크하는 메서드입니다.
    /// </summary>
    public virtual void DamageDir()
	{
        // 몬스터와 플레이어에 현재 y축에 대하여 오일러 앵글을 -180 ~ 180 범위의 float값으로 변환합니다.
        float pcY = pcTr.eulerAngles.y;
        // This converts the 0 to 360 euler angle to the -180 to 180 range. For example, 270
        // becomes -90.
        pcY -= pcY > 180 ? 360 : 0;

        float alienY = alienTr.eulerAngles.y;
        alienY -= alienY > 180 ? 360 : 0;

        // The difference is wrapped to -180 to 180. For example, 170 minus -170 gives -20, which
        // lands in the "back" branch.
        float result = Mathf.DeltaAngle(alienY, pcY);
        pcDmgCtrl.pushedForce = 1.0f;

        if (result >= -45f && result < 45f)
        {
            pcTr.gameObject.SendMessage("DmgMotion", "back", SendMessageOptions.DontRequireReceiver);
        }

        if (result >= 45f && result < 135f)
        {
            pcTr.gameObject.SendMessage("DmgMotion", "right", SendMessageOptions.DontRequireReceiver);
        }

        if (result >= 135f || result < -135f)
        {
            pcTr.gameObject.SendMessage("DmgMotion", "front", SendMessageOptions.DontRequireReceiver);
        }

        if (result < -45f && result >= -135f)
        {
            pcTr.gameObject.SendMessage("DmgMotion", "left", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// 외계인이 죽었을 때 동작입니다.
    /// </summary>
    public void Dead(Vector3 forceDir)
    {
        alienState = AlienState.DEAD;
        StopAllCoroutines();
        isDie = true;

        // A Rigidbody is added only once; later deaths reuse it, unless DeadFade has destroyed it,
        // in which case it is added again.
        if (!rb)
        {
            rb = transform.gameObject.AddComponent<Rigidbody>();
            rd.hitPoints = new Rigidbody[1];
            rd.hitPoints[0] = rb;
        }

        rd.OffKinematic(forceDir);
        // This throws if no handler has subscribed to OnAlienDead.
        OnAlienDead(); // 등록된 메소드를 호출하는 효과입니다.

        fading = false;
        fadePercent = 0f;
        deathTime = Time.time + lifeTime;

        // The fade coroutine can only start while the object is active; otherwise StartCoroutine
        // would fail.
        if (gameObject.activeSelf == true)
        {
            StartCoroutine(DeadFade());
        }

        BurstGristium();
    }

    /// <summary>
    /// 적의 죽음과 동시에 터지는 가루 입자입니다.
    /// </summary>
    private void BurstGristium()
    {
        int glistiumNum = Random.Range(maxGlistium / 2, maxGlistium);

        for (int i = 0; i < glistiumNum; i++)
        {
            objPool.BurstGristium(alienTr);
        }
    }

    /// <summary>
    /// 재질을 점점 변형시키며 오브젝트를 삭제합니다.
    /// </summary>
    IEnumerator DeadFade()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);

            if (fading)
            {
                // This is the frame delta inside a loop that runs every 0.05 seconds, so the
                // dissolve speed depends on frame rate rather than on elapsed time.
                fadePercent += Time.deltaTime * 0.2f;
                mat.SetFloat("_Cutoff", Mathf.Lerp(0.0f, 1.0f, fadePercent));

                if (fadePercent >= 1.0f)
                {
                    ResetAlien();
                    break;
                }
            }
            else if (Time.time > deathTime)
            {
                // The body is made kinematic and stripped of its colliders before the dissolve, so
                // the fading corpse takes no further physics.
                rb.isKinematic = true;
                OffCollider();
                Destroy(rb);
                fading = true;
            }
        }
    }

    /// <summary>
    /// 죽은 외계인을 제자리로  리셋할 메소드입니다.
    /// </summary>
    private void ResetAlien()
    {
        alienTr.position = new Vector3(0, -100, 0);
        rd.OnKinematic();

        alienState = AlienState.IDLE;
        OnCollider();

        // StopAllCoroutines here also ends the DeadFade coroutine that called it.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 죽은 외계인의 충돌 처리를 제거합니다.
    /// </summary>
    private void OffCollider()
    {
        for (int i = 0; i < colliders.Length; i++)
            colliders[i].enabled = false;
    }

    /// <summary>
    /// 죽은 후 필드에 다시 소환될 때 충돌 처리를 맞춰줍니다.
    /// </summary>
    private void OnCollider()
    {
        for(int i=0; i<colliders.Length; i++)
        colliders[i].enabled = true;
    }
}
