using UnityEngine;

/// <summary>
/// 외계인 알에 대한 동작을 담당하는 클래스입니다.
/// </summary>
public class AlienEgg : MonoBehaviour
{
    /// <summary>
    /// 외계인의 체력입니다.
    /// </summary>
    public float maxHp = 30;

    /// <summary>
    /// 더 이상 가루가 놓이지 않는 상한 값입니다.
    /// </summary>
    public int maxGlistium;

    /// <summary>
    /// 알 의 애니메이터 컴포넌트를 참조하기 위한 변수입니다.
    /// </summary>
    private Animator anim;

    /// <summary>
    /// 알의 Collider 컴포넌트를 참조하기 위한 변수입니다.
    /// </summary>
    private Collider[] colls;

    private PlayerWPCtrl pcWpCtrl;
    private ObjectPool objPool;

    private AlienDmg alienDmg;

    /// <summary>
    /// 외계인의 현재 체력값입니다.
    /// </summary>
    private float currentHp;

    /// <summary>
    /// 외계인이 죽으면 값이 바뀌어 여러 동작을 수행하지 못하게 정지 시킵니다.
    /// </summary>
    private bool isDie = false;

    /// <summary>
    /// 외계인이 얼음 대포 공격으로 얼었는지 확인하는 bool값입니다.
    /// </summary>
    private bool isFrozen = false;

    /// <summary>
    /// 외계인이 죽었을 때 증가시킬 점수입니다.
    /// </summary>
    public int lbPoint = 0;

    private StageMgr stageMgr;

    /// <summary>
    /// 적이 죽을 때 나올 사운드 이펙트입니다.
    /// </summary>
    public AudioClip deathSfxs;

    [HideInInspector]
    public AudioSource aSource;


    /// <summary>
    /// 불 대포에 의한 화염 사운드를 조절하는 딜레이에 대한 변수입니다.
    /// </summary>
    private int burnDelay = 0;


    /// <summary>
    /// 컴포넌트를 캐싱합니다.
    /// </summary>
    void OnEnable()
    {
        stageMgr = FindObjectOfType<StageMgr>();

        //적 컴포넌트를 가져옵니다.
        alienDmg = gameObject.GetComponent<AlienDmg>();

        //알의 컴포넌트를 가져옵니다.
        anim = transform.GetComponent<Animator>();
        // All colliders on the egg are cached so OnDead can disable every one of them.
        colls = transform.GetComponents<Collider>();

        //알의 현재체력입니다.
        currentHp = maxHp;

        // A reused egg comes back whole: alive, unfrozen and hittable.
        isDie = false;
        isFrozen = false;
        for (int i = 0; i < colls.Length; i++)
        {
            colls[i].enabled = true;
        }

        //알이 이펙트를 담당합니다.
        objPool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();

        // A random uniform scale between 0.5 and 1 is applied on each enable, so a pooled egg
        // changes size every time it is reused.
        float randScale = Random.Range(0.5f, 1f);
        transform.localScale = new Vector3(randScale, randScale, randScale);

    }

    /// <summary>
    /// 스크립트가 가동되는 frame에서 한번만 실행됩니다.
    /// </summary>
    void Start()
    {
        //플레이어 무기관련 컴포넌트를 가져옵니다.
        pcWpCtrl = GameObject.FindGameObjectWithTag("PLAYER").gameObject.GetComponent<PlayerWPCtrl>();
        aSource = GetComponent<AudioSource>();
    }

    /// <summary>
    ///  무기에대한 데미지를 적용시킵니다.
    /// </summary>
    public void OnDamage(float pow)
    {
        if (!isDie)
		{
            // The hit that brings HP to zero or below kills. For example, with 30 HP a hit of 30
            // breaks the egg.
            currentHp -= pow;
            if (currentHp > 0.0f)
            {
                anim.SetTrigger("triDamage");
                alienDmg.BulletDmgEffect(isFrozen);
            }
            else
            {
                OnDead();
            }
        }
    }

    /// <summary>
    /// 불대포 공격의 사운드 이펙트를 위한 메소드입니다.
    /// </summary>
    public void BurningSound()
    {
        //딜레이값에 따라 불 사운드를 재생합니다.
        if (burnDelay == 0)
        {
            MainSoundManager.instance.BurningSound();           
        }

        //8번 호출될 때마다 사운드를 한 번 재생합니다.
        burnDelay++;
        // With a counter cycling 0..7, the sound plays on calls 1, 9, 17 and so on, which is one
        // time in eight.
        if (burnDelay == 8)
            burnDelay = 0;
    }

    /// <summary>
    /// 불 대포 무기에 대한 데미지입니다.
    /// </summary>
    public void OnDamageFire()
    {
        if (!isDie)
		{
            // Fire damage is 10% of the current weapon's power. For example, power 50 gives 5 per
            // call.
            float firePow = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;

            currentHp -= firePow;
            if (currentHp > 0.0f)
            {
                anim.SetTrigger("triDamage");
                alienDmg.FireDmgEffect();
                BurningSound();
            }
            else
            {
                OnDead();
            }
        }
    }

    /// <summary>
    /// 얼음 대포 무기에 의한 데미지입니다.
    /// </summary>
    public void OnDamageFreeze()
    {
        if (!isDie)
        {
            float freezePow = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;

            currentHp -= freezePow;
            if (currentHp > 0.0f)
            {
                anim.SetTrigger("triDamage");

                // The egg freezes once HP drops below 30% of max; with maxHp 30, that means HP
                // under 9. The flag is never cleared here.
                if (currentHp < maxHp * 0.3f)
                {
                    isFrozen = true;
                }

                alienDmg.FreezeDmgEffect(isFrozen);
                BurningSound();
            }
            else
            {
                OnDead();
            }
        }
    }

    /// <summary>
    /// 적이 죽었을 때 알이 터지고 없어집니다.
    /// </summary>
    private void OnDead()
    {
        stageMgr.lbAddPoints += lbPoint;
        // Setting isDie first means any damage calls that arrive during death handling are
        // ignored.
        isDie = true;
        anim.SetTrigger("triDead");
        BurstGristium();

        RobotMgr.instance.gameData.eggBurst += 1;

        DeathSound();

        // Colliders are disabled so the dead egg can no longer be hit or block anything.
        for (int i = 0; i < colls.Length; i++)
		{
            colls[i].enabled = false;
        }

        // Exact equality checks mean each achievement fires only on the burst that reaches the
        // threshold; the stored flag stops it from being unlocked again.
        if(RobotMgr.instance.gameData.eggBurst == 30 && !RobotMgr.instance.gameData.eggBreaker)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_EGG_BREAKER");
            RobotMgr.instance.gameData.eggBreaker = true;
        }
        if (RobotMgr.instance.gameData.eggBurst == 100 && !RobotMgr.instance.gameData.eggMania)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_EGG_MANIA");
            RobotMgr.instance.gameData.eggMania = true;
        }
        if (RobotMgr.instance.gameData.eggBurst == 200 && !RobotMgr.instance.gameData.naturalEnemy)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_NATURAL_ENEMY");
            RobotMgr.instance.gameData.naturalEnemy = true;
        }
    }

    /// <summary>
    /// 적이 죽으면 가루가 터져 나오는 효과입니다.
    /// </summary>
    public void BurstGristium()
    {
        // Random.Range with integers excludes the maximum, so the count runs from maxGlistium/2 to
        // maxGlistium-1. For example, 10 gives 5 to 9, and 0 or 1 gives none.
        int glistiumNum = Random.Range(maxGlistium / 2, maxGlistium);

        for (int i = 0; i < glistiumNum; i++)
        {
            objPool.BurstGristium(transform);
        }
    }

    /// <summary>
    /// 데스 사운드 이펙트를 위한 메소드입니다.
    /// </summary>
    void DeathSound()
    {
        //사운드를 담당하는 오디오 소스 세팅입니다.
        if (aSource == null)
            aSource = GetComponent<AudioSource>();

        //사운드 이팩트를 담당하는 오디오소스에 사운드를 셋팅하고 플레이합니다.
        if (GameMgr.instance.soundOn)
            aSource.PlayOneShot(deathSfxs, 0.6f);
    }
}
