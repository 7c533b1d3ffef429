using UnityEngine;
using System.Collections;


public class AlienFireTurret : MonoBehaviour
{
    #region FireTurret Class
    /// <summary>
    /// This is serialized so each wave can be configured in the Inspector as one element of the
    /// waves array.
    /// </summary>
    [System.Serializable]
    public class FireTurret
    {
        // 좌우 이동 속도
        public float turnSpeed = 1f;

        // 회전하는 횟수
        public int turnCount = 1;

        // 실행 시간
        public float interval;

        // 회전하는 방향
        public TurnDir turnDir;

        // 회전 방향에 Enum값 입니다.
        public enum TurnDir
        {
            Right,
            Left,
            STOP,
        }

        //  실행할 화염 총구
        public bool fire1;
        public bool fire2;
        public bool fire3;
        public bool fire4;

        // 화염을 뿜는 AlienFireTurret 컴포넌트
        private AlienFireTurret fireTurret;

        // AlienFireTurret 컴포넌트에 있는 yawRot 컴포넌트
        private Transform yawRot;

        private Animator anim;

        private bool fire;

        /// <summary>
        /// FireTurret를 초기화 함수입니다
        /// </summary>
        public void Initialize(Animator anim)
        {
            this.anim = anim;
            fireTurret = anim.transform.GetComponent<AlienFireTurret>();
            yawRot = fireTurret.yawRot;
        }

        /// <summary>
        /// One wave works like this: wait for interval seconds, stand up and wait 1 second, turn on
        /// the selected nozzles, spin turnCount full turns, then lower, turn off, and start the
        /// next wave.
        /// </summary>
        public IEnumerator RunTurret()
        {

            float lerpRotation = 0f;
            // 참조하여 사용할 fireTurret.turnCount값을 int값으로 받아왔습니다.
            int currentTurn = turnCount;
            float currentInterval = interval;

            // STOP maps to 0, so the yaw is held at 0 degrees while the spin count still runs out.
            int dir = turnDir == TurnDir.Right ? 1 : turnDir == TurnDir.Left ? -1 : 0;


            while (true)
            {
                // interval만큼 실행 시간입니다.
                if (currentInterval < 0)
                {
                    // 공격을 할 시 세워서 공격하는 모션으로 변경합니다.
                    if (fire == false)
                    {
                        anim.SetTrigger("triStand");
                        fire = true;
                        yield return new WaitForSeconds(1f);


                        // yawRot의 움직임 일정 시간 쉽니다.
                        fireTurret.TurnOnEffect(fire1, fire2, fire3, fire4);
                    }

                    // A turn counts as finished once the accumulated angle passes 360, and the
                    // angle then restarts at 0.
                    if (360f - lerpRotation < 0)
                    {
                        currentTurn--;
                        lerpRotation = 0;
                    }

                    if (currentTurn > 0)
                    {
                        // The angle advances turnSpeed*0.5 degrees per frame, so it depends on
                        // frame rate. For example, turnSpeed 1 takes about 721 frames for one
                        // turn.
                        lerpRotation += turnSpeed * 0.5f;

                        // The yaw is set absolutely from the accumulated angle, not added to the
                        // current rotation, so every turn starts from yaw 0.
                        yawRot.rotation = Quaternion.Euler(yawRot.eulerAngles.x, lerpRotation * dir, yawRot.eulerAngles.z);
                    }
                    else
                    {
                        // 다 돌고서 원래의 모션으로 돌리고 끝냅니다.
                        anim.SetTrigger("triDown");
                        fireTurret.TurnOffEffect();
                        fire = false;
                        // This chains into the next wave, so the turret cycles through its waves
                        // for as long as the object stays active.
                        fireTurret.NextWave();
                        yield break;
                    }
                }
                else
                {
                    currentInterval -= Time.deltaTime;
                }
                yield return null;
            }
        }
    }
    #endregion

    // 화염 방사기가 달린 부분 컴포넌트
    public Transform yawRot;

    // 애니메이션을 적용하는 해당 모델의 애니메이터 컴포넌트를 참조하기 위한 변수입니다.
    [HideInInspector]
    public Animator anim;

    // 애니메이션을 작동시키는 스위치입니다.
    public bool _switch;

    public GameObject fire1;
    public GameObject fire2;
    public GameObject fire3;
    public GameObject fire4;

    public Collider fireColl1;
    public Collider fireColl2;
    public Collider fireColl3;
    public Collider fireColl4;

    public FireTurret[] waves;

    // 실행될 Wave를 받아오기 위한 변수입니다.
    private FireTurret currentWave;

    // 현재 실행될 Wave배열의 순번을 지정하기 위한 변수입니다.
    private int currentWaveNumber;

    /// <summary>
    /// FireTurret이 공격할 때 재생될 사운드 파일입니다.
    /// </summary>
    public AudioClip fireSfxs;

    /// <summary>
    /// FireTurret이 공격할 때 사운드 컴포넌트입니다.
    /// </summary>
    [HideInInspector]
    public AudioSource aSource;

    /// <summary>
    /// 화염방사기에 대한 생존시간입니다.
    /// </summary>
    [Range(0.1f, 1f)]
    public float lifeTime = 0.5f;

    /// <summary>
    /// 컴포넌트를 캐싱합니다.
    /// </summary>
    void Start ()
    {
        anim = GetComponent<Transform>().GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();

        // The wave chain starts only when the switch is on and at least one wave exists; NextWave
        // would otherwise index an empty array.
        if (_switch == true && waves.Length > 0)
        {
            NextWave();
        }

        // This runs after NextWave, which is safe because the coroutine's first frames only count
        // down the interval.
        TurnOffEffect();
    }

    /// <summary>
    /// 화염 적 사운드를 관리하는 메소드입니다.
    /// </summary>
    void FireSound(bool turnOn)
    {
        //사운드를 담당하는 오디오 소스 셋팅입니다.
        if (aSource == null)
            aSource = GetComponent<AudioSource>();

        //화염 적 사운드를 on off 합니다.
        if (GameMgr.instance.soundOn || turnOn == false)
        {
            if (turnOn == true)
            {
                aSource.loop = true;
                aSource.clip = fireSfxs;
                aSource.Play();
            }
            else
            {
                // Stop is not gated by soundOn, so a loop that started while sound was on stops
                // even if sound is switched off before the wave ends.
                aSource.Stop();
            }
        }
    }

    // 파라미터로 받는 값들은 불 이펙트 오브젝트와 충돌 콜라이더를 참조 받아 이펙트를 켜는 값입니다.
    public void TurnOnEffect(bool _fire1, bool _fire2, bool _fire3, bool _fire4)
    {
        //파티클 컴포넌트를 담을 배열입니다.
        ParticleSystem[] fireSilo;



        //사운드를 재생합니다.
        FireSound(true);



        //_fire1이 true일 때 fire1 자식의 파티클 시스템들을 재생합니다.
        //각 파티클 시스템의 startLifetime을 lifeTime 변수로 설정합니다.
        if (_fire1 == true)
        {
            fireSilo = fire1.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < fireSilo.Length; i++)
            {
                fireSilo[i].Play();
                // Each child particle system is played and given the configured lifetime, which is
                // limited to 0.1 to 1 seconds by the Range attribute.
                fireSilo[i].startLifetime = lifeTime;
            }

            // The collider is enabled only together with its visible flame, so damage matches the
            // nozzles that are actually firing.
            fireColl1.enabled = true;
        }

        if (_fire2 == true)
        {
            fireSilo = fire2.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < fireSilo.Length; i++)
            {
                fireSilo[i].Play();
                fireSilo[i].startLifetime = lifeTime;
            }

            fireColl2.enabled = true;
        }

        if (_fire3 == true)
        {
            fireSilo = fire3.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < fireSilo.Length; i++)
            {
                fireSilo[i].Play();
                fireSilo[i].startLifetime = lifeTime;
            }

            fireColl3.enabled = true;
        }

        if (_fire4 == true)
        {
            fireSilo = fire4.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < fireSilo.Length; i++)
            {
                fireSilo[i].Play();
                fireSilo[i].startLifetime = lifeTime;
            }

            fireColl4.enabled = true;
        }
    }

    /// <summary>
    /// 이펙트를 종료하고 화염 충돌 콜라이더를 전부 비활성화 시킵니다.
    /// </summary>
    public void TurnOffEffect()
    {
        //화염 사운드를 off합니다.
        FireSound(false);

        //fire1 오브젝트의 자식 파티클 시스템들을 가져옵니다.
        ParticleSystem[] fireSilo = fire1.GetComponentsInChildren<ParticleSystem>();


        //가져온 파티클 시스템들을 정지시킵니다.
        for (int i = 0; i < fireSilo.Length; i++)
        {
            fireSilo[i].Stop();
        }

        //fire2 오브젝트의 자식 파티클 시스템들을 정지시킵니다.
        fireSilo = fire2.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < fireSilo.Length; i++)
        {
            fireSilo[i].Stop();
        }

        fireSilo = fire3.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < fireSilo.Length; i++)
        {
            fireSilo[i].Stop();
        }

        fireSilo = fire4.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < fireSilo.Length; i++)
        {
            fireSilo[i].Stop();
        }

        fireColl1.enabled = false;
        fireColl2.enabled = false;
        fireColl3.enabled = false;
        fireColl4.enabled = false;
    }

    public void NextWave()
    {
        //다음 웨이브를 초기화합니다.
        currentWaveNumber++;

        // currentWaveNumber is 1-based: wave n lives at index n-1, and going past the end wraps
        // back to the first wave.
        if ((currentWaveNumber - 1) < waves.Length)
        {
            currentWave = waves[currentWaveNumber - 1];
        }
        else
        {
            currentWaveNumber = 1;
            currentWave = waves[0];
        }

        currentWave.Initialize(anim);
        StartCoroutine(currentWave.RunTurret());
    }

    /// <summary>
    /// This advances and initializes the next wave in the same way as NextWave but does not start
    /// its coroutine.
    /// </summary>
    public void Loop()
    {
        //다음 웨이브를 초기화합니다.
        currentWaveNumber++;

        if ((currentWaveNumber - 1) < waves.Length)
        {
            currentWave = waves[currentWaveNumber - 1];
        }
        else
        {
            currentWaveNumber = 1;
            currentWave = waves[0];
        }

        currentWave.Initialize(anim);
    }
}
