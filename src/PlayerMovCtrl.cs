/*
 * Drives a player robot in battle from two on-screen joysticks and keyboard buttons, running one
 * control pass per frame in the pcCtrlSystem coroutine that Start launches after it gathers
 * components, UI images and the selected electric shocker. Each pass turns stick positions into
 * angles relative to the body's current yaw, writes movement, aim and layer-weight parameters to
 * the main Animator and to every animator in pc.partsAnims, turns the body and fires or cools
 * weapons through PlayerWPCtrl. Dashes spend charges that DashGageSystem refills, and the electric
 * gauge and automatic shocks release aliens held in hangingAliens through HangDrop. When the
 * player stands still, with no new damage and no aliens hanging on, a timer starts a drone repair
 * that HpPlus applies until one of those conditions breaks. All sound methods share the one
 * AudioSource on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Start and every sound method read the AudioSource on this object, which this attribute makes
/// Unity add.
/// </summary>
[RequireComponent(typeof (AudioSource))]
public class PlayerMovCtrl : MonoBehaviour {   
    /// <summary>
    /// Used for the manual degree and radian conversions (times 180/PI and PI/180) in the stick
    /// methods.
    /// </summary>
    const float PI = 3.1415927f;        // PI 값
    public Joystick LeftJoyStick;       // 왼쪽 조이스틱
    public Joystick RightJoyStick;      // 오른쪽 조이스틱
    public LayerMask pushCollMask; // 밀치기가 가능한 레이어
    float leftJXVal;                    // 왼쪽 조이스틱 X 값
    float leftJYVal;                    // 왼쪽 조이스틱 Y 값
    float rightJXVal;                   // 오른쪽 조이스틱 X 값
    float rightJYVal;                   // 오른쪽 조이스틱 Y 값
    /// <summary>
    /// autoX and autoY replace the right stick values whenever both axes are within 0.02 of center,
    /// so any nonzero pair here keeps aiming and firing without the stick.
    /// </summary>
    public float autoX;
    public float autoY;
    [HideInInspector]
    public List<GameObject> hangingAliens = new List<GameObject>();   // 현재 붙어있는 외계인
    [HideInInspector]
    public int equipLayerId = 3;          // 캐릭터에 장착. 적용시킬 애니메이션 레이어 Id값
    public Animator anim;               // 애니메이터
	Transform tr;                       // 트랜스폼 
    public Vector3 movDir;              // 로봇 몸체의 움직임 현재 방향
    public Vector3 fireDir;             // 로봇이 향하고자 하는 방향
    float charDir;                      // 캐릭터의 몸체가 현재 향하고 있는 방향 값
    public PlayerWPCtrl weaponCtrl;     // 무기 컨트롤러...
    /// <summary>
    /// Counts control passes since the aim stick was last above 0.2: after 30 the aim layer fades,
    /// and after 70 while moving the body turns toward the move direction.
    /// </summary>
    int turnTime = 0;                   // 캐릭터가 무기 조준 방향대로 회전하기까지 대기 시간   
    /// <summary>
    /// Counts passes in which move and aim directions are within 25 degrees of each other or of
    /// being opposite; reset when they diverge.
    /// </summary>
    int turnTime2;
    /// <summary>
    /// blendZero is the progress of the equip layer cross-fade and blendOne is the current weight
    /// of layer 1 while it fades out.
    /// </summary>
    float blendZero = 0f;               // 무기 애니메이션 블랜딩용 변수1
    float blendOne = 1f;                // 무기 애니메이션 블랜딩용 변수2
    [HideInInspector]
    public float lStickForce = 0;       // 왼쪽 조이스틱(이동 조이스틱) 입력 값
    [HideInInspector]
    public float rStickForce = 0;       // 오른쪽 조이스틱(조준 조이스틱) 입력 값    
    float lStickAngle;                  // 왼쪽 조이스틱(이동 조이스틱) 각도 값
    float rStickAngle;                  // 오른쪽 조이스틱(조준 조이스틱) 각도 값
    [HideInInspector]
    public float valVOffset;            // 머리 레이어 상하 오프셋 변수... 
    float currentVOffset;               // 현재 조준층 오프셋 값
	int currEquipLayerId;				// 현재 레이어 id값
    /// <summary>
    /// Set to 1 when the last dash charge is spent and back to 0 by DashReset; it feeds valDashNo
    /// and changes the odds of dropping aliens.
    /// </summary>
    float dashNo;                        // 대시 입력패턴
    /// <summary>
    /// Seconds spent idle under the repair conditions; compared with repairStartTime.
    /// </summary>
    float repairTime;                   // 로봇 충전 입력 시간
    float repairAbility;                // 로봇 충전력
    bool repairSwitch; // 로봇 충전 스위치    
    int currDashCount; // 현재 대시 횟수
    /// <summary>
    /// Cleared by each dash and set back to true by LeftStickSystem and DashReset.
    /// </summary>
    bool dashAble = true; // 대시 허용 상태?
    float currDashGage; // 현재 대시게이지     
    float dashPower = 1f; // 대시 성능(밀치기력)
    public float repairStartTime = 3f;  // 제 이시간 이후 부터 충전이 시작된다
    public int maxDashCount = 1; // 최대 대시 횟수
    public float dashGageSpeed;         // 대시게이지 차는 속도
    float maxDashGage = 100f; // 대시게이지 최대치
    /// <summary>
    /// True while no DashGageSystem coroutine is running, so only one refill loop exists at a time.
    /// </summary>
    bool dashCoroutineAble = true; // 대시코루틴 실행가능한 상태?       
    public bool layerWeightTurn = true; // 레이어 가중치 변경을 허락하는가?    
    Image dashGage; // 대시 게이지 이미지
    /// <summary>
    /// While true, the idle repair timer cannot run; DashReset clears it.
    /// </summary>
    bool dashIng;  // 대시중인 상태 : 대시시간 이후, 상체회전과 충전이 시작됨
    PlayerDmgCtrl pcDmgCtrl;    // 캐릭터 체력 컨트롤러
    /// <summary>
    /// Set from outside; the control loop clears it on its next repair check, so damage restarts
    /// the repair timer from zero.
    /// </summary>
    public bool dmgIng; // 뎀지 받는중...
    [HideInInspector]
    public float robotSpeed;                         // 로봇 걷는 정도
    [HideInInspector]
    public float armVdist;                          // 팔의 거리..y축 값
    float currentArmVValue = 0;             // 현재 팔 y축 offset값
    Animator robotCamAnim; // 로봇 캠 애니메이터
    Animator btnElectricAnim;
    BattleUIMgr uiCtrl; // UI 컨트롤러
	Player pc; // 플레이어    
    ElecShockerCtrl currEShocker; // 현재 전격기
    int elecPower; // 전격기 위력    
    /// <summary>
    /// Electric gauge value; presses raise it toward maxElecCount, ElecShocker drains it by 1 per
    /// frame, and it can sit above the maximum after a discharge.
    /// </summary>
    float currElecCount;  // 현재 전격 게이지수치
    float maxElecCount = 100f; // 맥스 게이지 수치
    /// <summary>
    /// Amount one press adds below full, 25 plus the shocker power; with power 5 that is 30, so
    /// four presses from empty reach 120 and the fifth discharges.
    /// </summary>
    float plusCountVal;
    bool elecOn;    // 전격이 들어와 있는가?
    /// <summary>
    /// Power left over below 10 after alien drops, carried into the next discharge or automatic
    /// shock.
    /// </summary>
    int elecDropVal; // 전격에 의해 충족된 수치
    /// <summary>
    /// Automatic shocks per minute; AutoElecShock waits 60 divided by this, so 12 gives one shock
    /// every 5 seconds, and 0 keeps the automatic shock from starting.
    /// </summary>
    int autoElecVal; // 전격 전기 오토 발사 수치
    bool autoElecOn; // 자동 전격 발사 가능상태?
    bool eShockEmiting; // 전격기 효과 이미팅중?
    public ParticleSystem eShockParticle; // 전격기 라이언 효과
    public ParticleSystem droneRepairParticle; // 드론 충전 효과
    public bool moveAble = false; // 플레이어 움직임이 가능한 상태?

    // 사운드 이펙트
    public AudioClip fStepSfx;
    public AudioClip machineSfx;
    public AudioClip dashSfx;
    public AudioClip refuelSfx;
    public AudioClip refairSfx;
    public AudioClip elecBtnSfx;
    public AudioClip elecSfx;
    public AudioClip autoBtnSfx;
    public AudioClip droneSfx;
    public AudioClip deadSfx;
    public AudioClip emergencySfx;
    public AudioClip hangSfx;
    public AudioClip getGlistiumSfx;
    public AudioClip getGemSfx;
    public AudioClip[] dmgSfxs;
    public AudioClip gelEndSfx;
    [HideInInspector]
    public AudioSource aSource;
    /// <summary>
    /// Start adds this as a new AudioSource on the StageMgr object.
    /// </summary>
    [HideInInspector]
    public AudioSource aSourceStageMgr;

    /// <summary>
    /// While true, stick input is no longer read and lStickForce is held at 1, so the body keeps
    /// walking along the last movement angle.
    /// </summary>
    public bool endingLock;
    public ParticleSystem dashEff; // 대시 파티클
    /// <summary>
    /// Lets a DroneSound(false) that arrives during DroneSoundDelay's wait cancel the delayed Play.
    /// </summary>
    bool droneSoundAble = false;

    void Start(){
        elecOn = false;
        currElecCount = 0;
        // The shocker chosen by RobotMgr's index supplies the power and auto-emit rate used by the
        // gauge and the automatic shocks.
        currEShocker = RobotMgr.instance.elecShockers[RobotMgr.instance.elecShockerIdx];
        elecPower = currEShocker.power;
        autoElecVal = currEShocker.autoEmit;
        BattleUIMgr.instance.elecCount.fillAmount = currElecCount / maxElecCount;
        plusCountVal = 25f + elecPower;
        moveAble = true;

        anim = GetComponent<Animator>();
        tr = GetComponent<Transform>();
        weaponCtrl = GetComponent<PlayerWPCtrl>();
        dashGage = GameObject.Find("DashGage").GetComponent<Image>();
        uiCtrl = GameObject.Find("UICanvas").GetComponent<BattleUIMgr>();
        pcDmgCtrl = GetComponent<PlayerDmgCtrl>();
        currEquipLayerId = equipLayerId;
        pc = GetComponent<Player>();
        // The player starts with every dash charge and a full gauge, so no refill runs until the
        // first dash.
        currDashCount = maxDashCount;
        currDashGage = maxDashGage;
        robotCamAnim = Camera.main.GetComponent<Animator>();
        dashGage.fillAmount = currDashGage / maxDashGage;

        anim.SetFloat("valPCState", 0);
        for (int i = 0; i < pc.partsAnims.Count; ++i){
            pc.partsAnims[i].SetFloat("valPCState", 0f);
        }
        // robotSpeed reaches the animators only through this call, so a later change to it needs
        // another call.
        RobotSpeedCtrl();
        // The loop starts only after the references above are set, since its first pass reads
        // them.
        StartCoroutine(pcCtrlSystem());
        // The electric button animator is taken only if a Btn_Electric object exists in the scene.
        if (GameObject.Find("Btn_Electric")){
            btnElectricAnim = GameObject.Find("Btn_Electric").GetComponent<Animator>();
        }        
        pc.MakeElecShocker(RobotMgr.instance.elecShockerIdx);
        electricBtnAnimAble = true;
        aSourceStageMgr = FindObjectOfType<StageMgr>().gameObject.AddComponent(typeof(AudioSource)) as AudioSource; 
        aSource = GetComponent<AudioSource>();    
    }
    void RobotSpeedCtrl(){
        anim.SetFloat("valRobotSpeed", robotSpeed);
        for (int i = 0; i < pc.partsAnims.Count; ++i){
            pc.partsAnims[i].SetFloat("valRobotSpeed", robotSpeed);
        }
    }


    /// <summary>
    /// Input and animation work happen only when moveAble and Player.inBattle are both true, but
    /// the repair check after the yield runs on every pass until Player.isDie.
    /// </summary>
    IEnumerator pcCtrlSystem(){
        while (!Player.isDie){
            if (moveAble){                
                if (Player.inBattle){
					if (!endingLock){
						leftJXVal = LeftJoyStick.Coordinates.x; // 왼쪽 조이스틱 X 값
                        leftJYVal = LeftJoyStick.Coordinates.y; // 왼쪽 조이스틱 Y 값
                        rightJXVal = RightJoyStick.Coordinates.x; // 오른쪽 조이스틱 X 값
                        rightJYVal = RightJoyStick.Coordinates.y; // 오른쪽 조이스틱 Y 값
                        // Dead zone: a right stick within 0.02 of center on both axes is replaced
                        // by autoX and autoY.
                        if (Mathf.Abs(rightJXVal) < 0.02f && Mathf.Abs(rightJYVal) < 0.02f){
                            rightJXVal = autoX;
                            rightJYVal = autoY;
                        }
                        // Keys are read after the stick values, so a dash started from the
                        // keyboard places its push sphere with this frame's left stick.
                        KeyInputSystem();
                        movDir = new Vector3(leftJXVal, 0, leftJYVal); // 이동 조이스틱 값을 변환
                        fireDir = new Vector3(rightJXVal, 0, rightJYVal); // 무기조준 조이스틱 값을 변환
                        // Atan2(x, y) measures from forward (+Z) toward +X, matching Unity's yaw:
                        // a stick at (1, 0) gives 90 and (0, -1) gives 180.
                        lStickAngle = Mathf.Atan2(leftJXVal, leftJYVal) * 180 / PI; // 이동 조이스틱 각도를 변환
                        lStickForce = Vector3.Magnitude(movDir);
                        rStickAngle = Mathf.Atan2(rightJXVal, rightJYVal) * 180 / PI; // 무기조준 조이스틱 각도를 변환
                        rStickForce = Vector3.Magnitude(fireDir);
                        charDir = tr.eulerAngles.y;
					}else{
						lStickForce = 1;						
					}
                    LeftStickSystem();
                    RightStickSystem();
                    ArmAngleCtrl();
                    // The weapon equip blend runs only while moving without aiming; in every other
                    // case layers 3 and 4 are set to 0 on all animators.
                    if (lStickForce > 0.2f && rStickForce < 0.2f){
                        blendEquipWP();
                    }else{
                        anim.SetLayerWeight(3, 0f);
                        anim.SetLayerWeight(4, 0f);
                        for (int i = 0; i < pc.partsAnims.Count; ++i){
                            pc.partsAnims[i].SetLayerWeight(3, 0);
                            pc.partsAnims[i].SetLayerWeight(4, 0);
                        }
                    }
                    // Starts at most one AutoElecShock at a time; autoElecOn stays true until that
                    // coroutine finds no aliens left.
                    if (hangingAliens.Count > 0 && !autoElecOn && autoElecVal > 0){
                        autoElecOn = true;
                        StartCoroutine(AutoElecShock());
                    }
                    CanNotBounce();
                }
            }else{
                // With movement locked, both forces are zeroed and the stick methods still run, so
                // movement blends to idle and weapons cool and stop.
                lStickForce = 0f;
                rStickForce = 0f;
                LeftStickSystem();
                RightStickSystem();                
            }
            yield return null;
            // Repair time grows only while both sticks are under 0.1, no dash or new damage is
            // active, HP is above 0 and below maximum, and no alien hangs on.
            if (lStickForce < 0.1f && rStickForce < 0.1f && !dashIng && !dmgIng && pcDmgCtrl.currentHp > 0 && pcDmgCtrl.currentHp < pcDmgCtrl.maxHp && hangingAliens.Count == 0)
                repairTime += Time.deltaTime;
            else{
                // Any broken condition restarts the timer and, if a repair is running, ends it on
                // the drone, animators, particle and looped sound.
                repairTime = 0;
                dmgIng = false;
                if (repairSwitch){
                    repairSwitch = false;
                    pc.currentDrone.SendMessage("RepairEnd",SendMessageOptions.DontRequireReceiver);
                    anim.SetTrigger("triRepairEnd");
                    for (int i = 0; i < pc.partsAnims.Count; ++i){
                        pc.partsAnims[i].SetTrigger("triRepairEnd");
                    }
                    droneRepairParticle.Stop();
                    DroneSound(false);
                }
            }
            // After repairStartTime seconds (3 by default) of idling, repair begins once;
            // repairSwitch blocks a restart until the repair ends.
            if (repairTime > repairStartTime && !repairSwitch){
                repairSwitch = true;
                RepairRobot();                                
            }            
        }
    }    
    public void FootStep(){
        // Each sound method fetches aSource here if Start has not set it yet, and plays only when
        // GameMgr's sound setting is on.
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(fStepSfx, 0.4f);
        }
    }
    public void MachineSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(machineSfx, 0.7f);
        }
    }
    public void DashSound() {
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(dashSfx, 0.8f);
        }
    }
    public void RefuelSound() {
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(refuelSfx, 0.7f);
        }
    }
    public void RefairSound() {
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(refairSfx, 0.7f);
        }
    }
    public void ElecStartUp(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(elecBtnSfx, 0.7f);
        }
    }
    public void ElecBelch(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(elecSfx, 0.5f);
        }
    }    
    public void AutoBtnSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(autoBtnSfx, 1f);
        }
    }
    /// <summary>
    /// The drone and emergency loops both use aSource.clip, so starting one replaces the other;
    /// switching off stops aSource even when sound is disabled.
    /// </summary>
    public void DroneSound(bool isOn){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (isOn){
            if (GameMgr.instance.soundOn){
                droneSoundAble = true;
                aSource.loop = true;
                aSource.clip = droneSfx;
                StartCoroutine(DroneSoundDelay());
            }
        }
        else{
            droneSoundAble = false;
            aSource.loop = false;
            aSource.Stop();            
        }
    }
    IEnumerator DroneSoundDelay(){
        // The drone loop begins 1.9 seconds after the request, and only if no off call came in
        // between.
        yield return new WaitForSeconds(1.9f);
        if (droneSoundAble){
            aSource.Play();
        }
    }
    public void DeadSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            // Stops the emergency loop before the one-shot death sound.
            EmergencySound(false);
            aSource.PlayOneShot(deadSfx, 1f);
        }
    }
    public void EmergencySound(bool isOn){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            if (isOn){
                aSource.loop = true;
                aSource.clip = emergencySfx;
                aSource.Play();
            }else{
                aSource.loop = false;
                aSource.Stop();
            }
        }
    }
    public void HangSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(hangSfx, 1f);
        }
    }
    public void GetGlistiumSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(getGlistiumSfx, 0.5f);
        }
    }
    public void GetGemSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(getGemSfx, 1f);
        }
    }
    public void DamageSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        // Integer Random.Range excludes its upper bound, so any index in dmgSfxs can be picked.
        int randVal = Random.Range(0, dmgSfxs.Length);
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(dmgSfxs[randVal], 1f);
        }
    }
    public void GelEndSound(){
        if (aSource == null)
            aSource = GetComponent<AudioSource>();
        if (GameMgr.instance.soundOn){
            aSource.PlayOneShot(gelEndSfx, 0.5f);
        }
    }

    /// <summary>
    /// 누통 방지
    /// </summary>
    void CanNotBounce() {
        // The ray starts 0.1 above the pivot and hits only layer 12 within 10 units; with the
        // pivot at 1 over ground at 0 the distance is 1.1, above 0.3, so y moves 5 times deltaTime
        // of the way toward 0.3 each pass.
        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit, 10, 1 << 12)) {
            float dist = Mathf.Sqrt((hit.point - pos).sqrMagnitude);
            if (dist > 0.3f) {
                float acPos = Mathf.Lerp(transform.position.y, hit.point.y + 0.3f, Time.deltaTime * 5f);
                transform.position = new Vector3(transform.position.x, acPos, transform.position.z);
            }
        }
    }
    
    // 몸통 방향을 조준 방향으로 설정...
    // 몸 하부의 오프셋을 키보드나 조이스틱을 통해 발생시켜 회전...
    // 이동방향에 따른 애니메이션 재생...

    void LeftStickSystem(){
        // Stick angle minus body yaw gives the move direction relative to facing; sine becomes the
        // sideways value and cosine the forward value, each scaled by stick force. With yaw 90 and
        // the stick pushed right (90), the result is 0, so V equals the force and H is 0: walking
        // straight ahead.
        float resultAngle = lStickAngle - charDir; // 로봇 몸체를 기준으로한 이동 조이스틱의 각도값
        float rRsultH = Mathf.Sin(resultAngle * PI / 180) * lStickForce; // 로봇의 Hoz값에 대입할 값
        float rRsultV = Mathf.Cos(resultAngle * PI / 180) * lStickForce; // 로봇의 Ver값에 대입할 값        
        // Parameters are damped with damp time 5 and a fixed delta of 1 per call.
        anim.SetFloat("valMovV", rRsultV, 5, 1);
        anim.SetFloat("valMovH", rRsultH, 5, 1);
        for (int i = 0; i < pc.partsAnims.Count; ++i){
            pc.partsAnims[i].SetFloat("valMovV", rRsultV, 5, 1);
            pc.partsAnims[i].SetFloat("valMovH", rRsultH, 5, 1);
        }
        if (!dashAble){
            dashAble = true;
        }
    }
    void RightStickSystem(){        
        float resultAngle = rStickAngle - charDir; // 로봇 몸체를 기준으로한 무기 조종 조이스틱의 각도값
        float rRsultH = Mathf.Sin(resultAngle * PI / 180); // 로봇 몸체를 기준으로 한 무기 조종 조이스틱의 X값 
        float rRsultV = Mathf.Cos(resultAngle * PI / 180); // 로봇 몸체를 기준으로 한 무기 조종 조이스틱의 Y 값
        // Atan2 of the sine and cosine wraps the relative angle into -180..180: aim -170 with yaw
        // 170 gives -340, which becomes 20.
        float rResult = Mathf.Atan2(rRsultH, rRsultV) * 180 / PI; // 로봇 몸체를 기준으로 한 무기 조종 조이스틱의 각도값                
        Quaternion aimRot;
        // LookRotation is skipped for a zero vector, leaving an identity rotation.
        if (fireDir != Vector3.zero){
            aimRot = Quaternion.LookRotation(fireDir);
        }else{
            aimRot = Quaternion.Euler(0, 0, 0);
        }        
        if (rStickForce > 0.2f){   //right            
            // The upper-body twist is the relative aim angle divided by 90, so 90 degrees right
            // gives 1 and 45 left gives -0.5.
            anim.SetFloat("valUpperOffset", rResult / 90, 7, 1 );
            for(int i=0; i< pc.partsAnims.Count; ++i){
                pc.partsAnims[i].SetFloat("valUpperOffset", rResult / 90, 7, 1);
            }
            // Aim more than 100 degrees off the facing turns the whole body toward it at up to 300
            // degrees per second.
            if (rResult > 100 || rResult < -100){
                if (fireDir != Vector3.zero){
                    tr.eulerAngles = Vector3.up * Mathf.MoveTowardsAngle(transform.eulerAngles.y, aimRot.eulerAngles.y, Time.deltaTime * 300f);
                }
            }else if ((Mathf.Abs(Mathf.DeltaAngle(lStickAngle, rStickAngle)) < 25 || 
                        Mathf.Abs(Mathf.DeltaAngle(lStickAngle, rStickAngle)) > 155)){
                // After more than 30 passes with aim and movement lined up or nearly opposite
                // while moving, the twist eases to 0 and the body itself turns toward the aim.
                turnTime2++;
                if (lStickForce > 0.2f && turnTime2 > 30){
                    anim.SetFloat("valUpperOffset", 0, 7, 1);
                    for (int i = 0; i < pc.partsAnims.Count; ++i){
                        pc.partsAnims[i].SetFloat("valUpperOffset", 0, 7, 1);
                    }
                    tr.eulerAngles = Vector3.up * Mathf.MoveTowardsAngle(transform.eulerAngles.y, aimRot.eulerAngles.y, Time.deltaTime * 300f);
                }
            }else{
                turnTime2 = 0;
                anim.SetFloat("valUpperOffset", rResult / 90, 7, 1);
                for (int i = 0; i < pc.partsAnims.Count; ++i){
                    pc.partsAnims[i].SetFloat("valUpperOffset", rResult / 90, 7, 1);
                }
            }
            // Shoot is called on every aiming pass; for fireId 1, Cool is also called while
            // shooting.
            weaponCtrl.Shoot();
            if (weaponCtrl.fireId == 1){
                weaponCtrl.Cool();
            }
            if (layerWeightTurn){
                anim.SetLayerWeight(1, 1f);
                for (int i = 0; i < pc.partsAnims.Count; ++i){
                    pc.partsAnims[i].SetLayerWeight(1, 1f);
                }
            }
            turnTime = 0;
            // Reset so the aim layer fades from full weight the next time aiming stops.
            blendOne = 1f;
        }else{
            // Without aim the weapon cools and its effect stops; after 30 passes the aim layer
            // fades, and after 70 while moving the arm offset target goes to 0 and the body turns
            // toward movement.
            turnTime++;
            weaponCtrl.Cool();
            if (weaponCtrl.fireId == 1){
                weaponCtrl.currentLWeapon.StopLWeapon();
            }else{
                OffGunTrail();
            }
            if (turnTime > 30){
                OffsetOff();
            }
            if (turnTime > 70 && lStickForce > 0.2f){
                armVdist = 0f;
                TurnBody();
            }
        }
    }

    void TurnBody(){
        // A zero move vector is skipped since LookRotation cannot use it; otherwise yaw moves
        // toward the move direction at up to 300 degrees per second.
        if (movDir != Vector3.zero){
            Quaternion moveRot = Quaternion.LookRotation(movDir);
            tr.eulerAngles = Vector3.up * Mathf.MoveTowardsAngle(transform.eulerAngles.y, moveRot.eulerAngles.y, Time.deltaTime * 300f);
        }
    }

    void OffsetOff(){        
        // blendOne loses 5 times deltaTime of its value each call; at 60 frames per second that is
        // about 8 percent, so it falls from 1 to 0.05 in roughly 35 calls, then layer 1 is set to
        // exactly 0.
        if (blendOne > 0.05){
            blendOne = Mathf.Lerp(blendOne, 0f, Time.deltaTime * 5);
            anim.SetLayerWeight(1, blendOne);
            for (int i = 0; i < pc.partsAnims.Count; ++i){
                pc.partsAnims[i].SetLayerWeight(1, blendOne);
            }
        }else{            
            anim.SetLayerWeight(1, 0);
            for (int i = 0; i < pc.partsAnims.Count; ++i){
                pc.partsAnims[i].SetLayerWeight(1, 0);
            }
        }
    }

    void blendEquipWP(){
        // Nothing happens until equipLayerId differs from currEquipLayerId; the new layer's weight
        // eases up while the old one, if it has any weight, gets the remainder.
        if (currEquipLayerId != equipLayerId){
            if (blendZero < 0.95f){
                blendZero = Mathf.Lerp(blendZero, 1f, Time.deltaTime * 5);
                anim.SetLayerWeight(equipLayerId, blendZero);
                for (int i = 0; i < pc.partsAnims.Count; ++i){
                    pc.partsAnims[i].SetLayerWeight(equipLayerId, blendZero);
                }
                if (anim.GetLayerWeight(currEquipLayerId) != 0){
                    anim.SetLayerWeight(currEquipLayerId, 1 - blendZero);
                    for (int i = 0; i < pc.partsAnims.Count; ++i){
                        pc.partsAnims[i].SetLayerWeight(currEquipLayerId, 1 - blendZero);
                    }
                }
            }else{
                // Once the fade passes 0.95 the weights snap to 1 and 0, the new id is recorded
                // and blendZero restarts at 0 for the next change.
                anim.SetLayerWeight(equipLayerId, 1f);
                anim.SetLayerWeight(currEquipLayerId, 0f);
                for (int i = 0; i < pc.partsAnims.Count; ++i){
                    pc.partsAnims[i].SetLayerWeight(equipLayerId, 1f);
                    pc.partsAnims[i].SetLayerWeight(currEquipLayerId, 0f);
                }
                currEquipLayerId = equipLayerId;
                blendZero = 0;
            }
        }
    }

    void ArmAngleCtrl(){        
        // Eases currentArmVValue toward armVdist by 15 times deltaTime of the gap per pass and
        // writes it to valUpperVOffset on every animator, skipping the write once their magnitudes
        // are within 0.02.
        if (Mathf.Abs(Mathf.Abs(currentArmVValue) - Mathf.Abs(armVdist)) > 0.02f){
            currentArmVValue = Mathf.Lerp(currentArmVValue, armVdist, Time.deltaTime * 15f);
            anim.SetFloat("valUpperVOffset", currentArmVValue);
            for (int i = 0; i < pc.partsAnims.Count; ++i){
                pc.partsAnims[i].SetFloat("valUpperVOffset", currentArmVValue);
            }
        }
    }
 
    

    public void VerticalOffset(GameObject _target){        
        // Targets above height 1 raise the offset by half the excess (height 3 gives 1); lower
        // targets within 5 units lower it by dist/5 - 1 (2 units gives -0.6); farther low targets
        // give 0.
        Transform tTr = _target.GetComponent<Transform>();
        float t_dist = Mathf.Sqrt((tTr.position - tr.position).sqrMagnitude);
        float t_heightInfo = _target.transform.position.y;
        if (t_heightInfo > 1){
            valVOffset = (t_heightInfo - 1) * 0.5f;
        }else{
            if (t_dist <= 5){
                valVOffset = (t_dist / 5) - 1;                
            }else{
                valVOffset = 0;
            }
        }        
    }
    void VerticalOffsetBlend(){
        // Eases currentVOffset toward valVOffset and writes the same valUpperVOffset parameter
        // that ArmAngleCtrl writes.
        if (Mathf.Abs(Mathf.Abs(currentVOffset) - Mathf.Abs(valVOffset)) > 0.02){
            currentVOffset = Mathf.Lerp(currentVOffset, valVOffset, Time.deltaTime * 15f);
            anim.SetFloat("valUpperVOffset", currentVOffset);
            for (int i = 0; i < pc.partsAnims.Count; ++i){
                pc.partsAnims[i].SetFloat("valUpperVOffset", currentVOffset);
            }
        }
    }

    public void ElectricSystem() {
        if (!Player.isDie){
            ParticleSystem.EmissionModule pEmission = eShockParticle.emission;
            int popcornCount = 0;
            // Below full, a press adds plusCountVal and plays a 0.3-second burst at emission rate
            // 15; at or above full, it discharges.
            if (currElecCount < maxElecCount) {
                pEmission.enabled = true;
                currElecCount += plusCountVal;
                StartCoroutine(EShockEffWarmUp(15));
                ElecStartUp();
            } else {
                // Power builds up, and each full 10 of it drops one alien. For example, power 25
                // drops 2 and carries 5, and the next 25 brings it to 30 and drops 3.
                elecDropVal += elecPower;
                popcornCount = elecDropVal / 10;        // 전격 위력에 의한 팝콘 외계인 아낙신(개별) 수치
                elecDropVal -= 10 * popcornCount;    // 10으로 나누어지지 않는 나머지 위력 수치
                HangDrop(popcornCount);
                // Setting the gauge to 130 keeps it above full for 30 frames of draining before
                // ElecShocker turns the 250-rate emission off.
                currElecCount = maxElecCount + 30;
                if (!eShockEmiting) {
                    eShockEmiting = true;
                    pEmission.enabled = true;
                    eShockParticle.emissionRate = 250;
                }
                ElecBelch();
                pEmission.enabled = true;
            }
            // Only one ElecShocker drains the gauge at a time; elecOn is cleared when it empties.
            if (!elecOn) {
                elecOn = true;
                StartCoroutine(ElecShocker());
            }
        }
    }

    
    IEnumerator ElecShocker(){
        ParticleSystem.EmissionModule pEmission = eShockParticle.emission;
        float minusVal = 1f;        
        // Drains 1 per frame, so the rate depends on frame rate; the UI fill is updated before
        // each step.
        while (elecOn){            
            BattleUIMgr.instance.elecCount.fillAmount = currElecCount / maxElecCount;
            if (currElecCount > 0){
                currElecCount -= minusVal;
                if (currElecCount < maxElecCount && eShockEmiting) {
                    eShockEmiting = false;
                    pEmission.enabled = false;
                }                
            }else{
                elecOn = false;
            }
            yield return null;
        }
    }
    
    IEnumerator AutoElecShock(){
        int popcornCount = 0;        
        while (hangingAliens.Count > 0){            
            // Each tick adds power to the carried remainder and drops one alien more than the
            // power alone allows: with power 4, three ticks drop 1, 1 and 2 aliens, carrying 2.
            yield return new WaitForSeconds(60f / autoElecVal);
            elecDropVal += elecPower;
            popcornCount = elecDropVal / 10;        // 전격 위력에 의한 팝콘 외계인 아낙신(개별) 수치
            elecDropVal -= 10 * popcornCount;    // 10으로 나누어지지 않는 나머지 위력 수치
            HangDrop(popcornCount+1);
            StartCoroutine(EShockEffWarmUp(220));
        }
        // Cleared when no aliens remain, so the control loop may start a new automatic shock
        // later.
        autoElecOn = false;
    }

    IEnumerator EShockEffWarmUp(float eRate){
        // Turns emission on at the given rate, then off again 0.3 seconds later.
        ParticleSystem.EmissionModule pEmission = eShockParticle.emission;
        pEmission.enabled = true;
        eShockParticle.emissionRate = eRate;
        yield return new WaitForSeconds(0.3f);
        pEmission.enabled = false;
    }

    public void DashSystem(){
        if (!Player.isDie){
            int popcornCount = 0;
            // A dash needs a charge and dashAble; spending the last charge sets dashNo to 1.
            if (currDashCount > 0 && dashAble){
                if (currDashCount == 1) {
                    dashNo = 1;
                }
                // donDmg stays true until DashReset clears it.
                pcDmgCtrl.donDmg = true;
                anim.SetTrigger("triDash");
                anim.SetFloat("valDashNo", dashNo);
                for (int i = 0; i < pc.partsAnims.Count; ++i){
                    pc.partsAnims[i].SetTrigger("triDash");
                    pc.partsAnims[i].SetFloat("valDashNo", dashNo);
                }
                robotCamAnim.SetTrigger("triDash");
                dashIng = true;
                DashPush();
                currDashCount--;
                uiCtrl.UIDashCount(currDashCount);
                // A dash with no refill running empties the gauge and starts DashGageSystem;
                // dashes during a refill leave the gauge as is.
                if (dashCoroutineAble){
                    currDashGage = 0;
                    dashCoroutineAble = false;
                    StartCoroutine(DashGageSystem());
                }
                // With dashNo 0 there is a 1 in 3 chance to drop one alien; with dashNo 1, a 1 in
                // 2 chance to drop 1 to 3, since integer Random.Range excludes its upper bound.
                if (dashNo == 0){
                    if (Random.Range(0, 3) == 0){
                        popcornCount = 1;
                    }
                }else{
                    if (Random.Range(0, 2) == 1){
                        popcornCount = Random.Range(1, 4);
                    }
                }
                DashSound();
                dashEff.Play();
                HangDrop(popcornCount);
                dashAble = false;
            }
        }
    }

    public void DashReset() {
        dashAble = true;
        dashNo = 0;
        dashIng = false;
        pcDmgCtrl.donDmg = false;
    }

    void DashPush(){
        StartCoroutine(DashPushContinue());
    }

    IEnumerator DashPushContinue() {
        int _time = 0;
        // Hits are gathered once in a 0.8-radius sphere 0.3 above the body, shifted by the left
        // stick values toward the movement direction; each gets Pushed with dashPower 15 times,
        // each wait lasting at least one frame.
        Collider[] pushedObjs = Physics.OverlapSphere(new Vector3(tr.position.x + leftJXVal, tr.position.y + 0.3F, tr.position.z + leftJYVal), 0.8F, pushCollMask);                
        if (pushedObjs.Length > 0) {
            while (_time < 15) {
                for (int i = 0; i < pushedObjs.Length; ++i) {
                    pushedObjs[i].gameObject.SendMessage("Pushed", dashPower, SendMessageOptions.DontRequireReceiver);
                }
                _time++;
                yield return new WaitForSeconds(0.01f);
            }
        }
    }
    
    IEnumerator DashGageSystem(){        
        // Fills at dashGageSpeed per second while both gauge and charges are below maximum; at
        // speed 50 one charge takes 2 seconds. A full gauge adds a charge and restarts from 0, or
        // stays full once charges reach the maximum.
        while (currDashGage < maxDashGage && currDashCount < maxDashCount){
            currDashGage += dashGageSpeed * Time.deltaTime;
            if (currDashGage >= maxDashGage){
                currDashCount++;
                uiCtrl.UIDashCount(currDashCount);
                if (currDashCount == maxDashCount){
                    currDashGage = maxDashGage;
                }else{
                    currDashGage = 0;
                }
            }
            dashGage.fillAmount = currDashGage / maxDashGage;
            yield return null;
        }    
        // Lets the next dash start a new refill.
        dashCoroutineAble = true;
    }
    /// <summary>
    /// True when the warning trigger may be sent; HangingAlien sets the warning once and HangDrop
    /// clears it when the list empties.
    /// </summary>
    bool electricBtnAnimAble = true;
    public void HangingAlien(){
        if (electricBtnAnimAble){
            btnElectricAnim.SetTrigger("triOnWarning");
            electricBtnAnimAble = false;
        }
    }
    // count: 떨어질 팝콘 외계인의 수치값
    void HangDrop(int count) {
        // The count is capped at the list size and each pick is random; an alien without hangFit
        // stays in the list, so fewer than count may drop.
        if (hangingAliens.Count > 0) {
            if (hangingAliens.Count < count) {
                count = hangingAliens.Count;
            }
            for (int i = 0; i < count; i++) {
                int ranVal = Random.Range(0, hangingAliens.Count);
                AlienCtrl hAlien = hangingAliens[ranVal].GetComponent<AlienCtrl>();
                if (hAlien.hangFit) {
                    hAlien.HangDown();
                    hangingAliens.RemoveAt(ranVal);
                }
            }
        }
        // Once no alien hangs on, the warning is switched off once.
        if (hangingAliens.Count == 0 && !electricBtnAnimAble){
            btnElectricAnim.SetTrigger("triOffWarning");
            electricBtnAnimAble = true;
        }
    }

    void KeyInputSystem() {
        // Button names come from the Input Manager; each key calls the same method as its
        // on-screen control.
        if (Input.GetButtonDown("Electric")) {            
            ElectricSystem();
        }
        if (Input.GetButtonDown("WPChange")) {            
            weaponCtrl.ChangeWP();
        }
        if (Input.GetButtonDown("Dash")) {            
            DashSystem();
        }        
    	if (Input.GetButtonDown("Repair")) {
    		BattleUIMgr.instance.OnClickRepairBtn ();
    	}
    	if (Input.GetButtonDown("Refuel")) {
    		BattleUIMgr.instance.OnClickRefuelBtn ();
    	}        
    	if (Input.GetButtonDown("AutoMode")) {
    		AutoBtn.Instance.ToggleBtn ();
    	}
    }
    void RepairRobot(){
        // If the drone has no DroneCtrl, repairAbility keeps its previous value; otherwise it is
        // the drone's value times 0.01.
        if (pc.currentDrone.GetComponent<DroneCtrl>()) {
            repairAbility =pc.currentDrone.GetComponent<DroneCtrl>().repairAbility * 0.01f;
        }
        pc.currentDrone.SendMessage("RepairStart", SendMessageOptions.DontRequireReceiver);
        anim.SetTrigger("triRepairBegin");
        for (int i = 0; i < pc.partsAnims.Count; ++i){
            pc.partsAnims[i].SetTrigger("triRepairBegin");
        }
        StartCoroutine(HpPlus());
        if(droneRepairParticle == null)
            pc.MakeDroneRepairEff();
        droneRepairParticle.Play();
        DroneSound(true);
    }

    IEnumerator HpPlus(){
        // The first HP step comes 2 seconds after the repair starts, then one every 0.1 seconds
        // while repairSwitch holds: repairAbility 0.5 gives 5 HP per second.
        yield return new WaitForSeconds(2f);
        while (repairSwitch){            
            if (pcDmgCtrl.currentHp < pcDmgCtrl.maxHp){
                // A step that would go over maxHp stops at maxHp, since the repair may end before
                // the next tick.
                pcDmgCtrl.currentHp += repairAbility;
                if (pcDmgCtrl.currentHp > pcDmgCtrl.maxHp)
                    pcDmgCtrl.currentHp = pcDmgCtrl.maxHp;
            }else{
                pcDmgCtrl.currentHp = pcDmgCtrl.maxHp;
            }
            pcDmgCtrl.HpUI();            
            yield return new WaitForSeconds(0.1f); 
        }
    }    
    public void OffGunTrail() {
        // Only turns off the trail when a right weapon is equipped.
        if (weaponCtrl.currentRWeapon != null) {
            weaponCtrl.currentRWeapon.TrailEffOff();
        }
    }
}
