using UnityEngine;
using System.Collections;

/// <summary>
/// Flying enemy that chases the player, lunges to knock back, can be slowed and frozen, and on
/// death ragdolls, drops pickups and fades back into the pool.
/// </summary>
[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
public class AlienTadpole : MonoBehaviour {
	public enum AlienState{ NULL, IDLE, MOVE, ATTACKING, DEAD, FROZEN }
	public delegate void AlienDeadHandler(bool bossType);		
	
	// 트랜스폼 캐싱
	Transform pcTr, alienTr;
	PlayerWPCtrl pcWpCtrl;
	
	AlienState alienState;
	Animator anim;
	HitCtrl hitCtrl;
	AlienDmg alienDmg;

	Ragdoll rd;	
	Collider[] colliders;
	ObjectPool objPool;		// 오브젝트풀 최적화
	public AlienCtrl.AlienType type;

	public Transform triBox;
	[System.NonSerialized]public Rigidbody rb;

	PlayerDmgCtrl pcDmgCtrl;
	
	public int maxGlistium;
	public Collider ragdollColl;
	public GameObject deadbody;
	public Transform ragdollRoot;
	Transform boneRoot;
	
	Vector3 originRagdollPos;

	// 이동중인 발판의 트랜스폼을 적용하기 위한 캐싱
	private Transform movePorpTr;
	public bool isDie;

	public float MAXHP = 20f;
	private float hp;
	public float power = 5f;

	private Vector3 smoothV = Vector3.zero;
	private float flySpeed = 0.9f;
	private float xSpeed;
	private float ySpeed;

	// 공격 범위 까지 접근
	private float goBackDist;
	// 뒤로 후퇴하는 속도
	private float goBackSpeed;
	
	// 다음 공격 타임
	private float nextAttackTime;
	// 공격 간격
	private float timeBetweenAttacks;
	
	private bool damaged;
	protected float lifeTime = 10f;
	protected float fadePercent;
	protected float deathTime;
	protected bool fading;

	[HideInInspector] public bool haveGem;
	WaveMaker waveMaker;
	StageMgr stageMgr;

	public event AlienDeadHandler OnAlienDead;

	public AudioClip deathSfx;
	public AudioClip attackSfx;
	[HideInInspector] public AudioSource aSource;
	private float thawDelay;	// 해동 딜레이 시간
	public float frozenResistance = 1f;	// 저항

	float animSpeed = 1f;
	[HideInInspector] public bool isFrozen;
	public JiggleBoneMax[] jigglebones;
	public int lbPoint;
	
	void OnTriggerEnter(Collider coll)
	{
		if(coll.CompareTag("MoveProp"))
		{
			movePorpTr = coll.transform;
		}
	}
	
	void OnTriggerExit(Collider coll)
	{
		if(coll.CompareTag("MoveProp"))
		{
			movePorpTr = null;
		}
	}

	void Awake()
	{	// 트랜스폼 캐싱
		anim = GetComponent<Animator>();
		alienTr = GetComponent<Transform>();
		
		// Starting at 1 second or more means a freshly spawned group does not all attack on the
		// first check.
		timeBetweenAttacks = Random.Range(1.0f, 20.0f);		// 0을 피함(초반 몰림 방지)
		hitCtrl = transform.GetComponentInChildren<HitCtrl>();		
		alienDmg = gameObject.GetComponent<AlienDmg>();
		rd = GetComponent<Ragdoll>();
		// Awake looks up StageManager and ObjectPool by name, so both objects must exist in the
		// scene before any alien wakes.
		waveMaker = GameObject.Find("StageManager").GetComponent<WaveMaker>();
		stageMgr = waveMaker.transform.GetComponent<StageMgr>();

		colliders = gameObject.GetComponentsInChildren<Collider>();
		objPool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();

		jigglebones = gameObject.GetComponentsInChildren<JiggleBoneMax>();

		if(ragdollRoot != null)
		{
			boneRoot = ragdollRoot.parent.GetComponent<Transform>();
			
			originRagdollPos = ragdollRoot.localPosition;
		}
		// The first attack comes 1 to 20 seconds after Awake, not after OnEnable, so a pooled
		// alien reused later may attack on its first state check.
		nextAttackTime = Time.time + timeBetweenAttacks;
		aSource = GetComponent<AudioSource>();
	}
	
	void OnEnable()
	{
		isDie = false;
		alienState = AlienState.IDLE;
		hp = MAXHP;

		anim.enabled = true;

		// 몸체 움직임 설정
		xSpeed = Random.Range(1.0f, 3.0f);
		ySpeed = Random.Range(1.0f, 3.0f);
		// Subscribed on every enable and removed in OnDisable, so a pooled alien reports a death
		// to the wave maker once per life.
		OnAlienDead += waveMaker.OnAlienDead;

		// Player lookups and loops wait 0.2 seconds, so the player must exist by then or pcTr
		// stays null and every loop faults.
		StartCoroutine(LoadDelay());
	}

	void OnDisable()
	{
		if(waveMaker != null)
		{
			OnAlienDead -= waveMaker.OnAlienDead;
		}
	}

	// PlayerCoponent, Delgate, CoroutineStarter는 UpDate가 아닌 OnEnable에 호출되게 함(GC 할당 방지로 인한 최적화)
	void PCComponent()
	{
		// PC 관련 Component 캐싱
		pcTr = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Transform>();
		pcDmgCtrl = pcTr.gameObject.GetComponent<PlayerDmgCtrl>();
		pcWpCtrl = pcTr.gameObject.GetComponent<PlayerWPCtrl>();
	}
	
	public void OffAlien()
	{
		// Stops the chase, state and offset loops before moving the alien out of the arena at y =
		// -500 and disabling it.
		StopAllCoroutines();
		
		isDie = true;
		alienTr.position = new Vector3(0, -500.0f, 0);
		anim.enabled = false;
		gameObject.SetActive(false);
	}
	
	void CoroutineStarter()
	{
		StartCoroutine(CheckAlienState());
		StartCoroutine(RandomOffsetVal());
	}
	
	IEnumerator LoadDelay()
	{
		yield return new WaitForSeconds(0.2f);

		PCComponent();    
		CoroutineStarter();        
		StartCoroutine(IEUpdate());
	}

	// 상태 체크
	IEnumerator CheckAlienState()
	{	
		while(!isDie)
		{	
			// Squared distance avoids a square root: 42.25 is 6.5 squared, so attacks start within
			// 6.5 units.
			float dist = (pcTr.position - alienTr.position).sqrMagnitude;
			// 공격중이지 않을때는 무조건 이동 상태일 경우
			if(alienState != AlienState.ATTACKING)            
			{
				alienState = AlienState.MOVE;                
			}
			// 다음 공격 시간이 되고 플레이어가 가까우면서 플레이어가 살아있을 경우
			// A lunge still running is let finish first, so two never run at once.
			if(Time.time > nextAttackTime && dist < 42.25f && !Player.isDie && isFrozen == false && alienState != AlienState.ATTACKING)
			{
				// 공격 타임 발동
				timeBetweenAttacks = Random.Range(1.0f, 30.0f);
				nextAttackTime = Time.time + timeBetweenAttacks;
				StartCoroutine(Attack());
			}	
			
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	IEnumerator IEUpdate()
	{	// 몬스터가 부자연스럽게 플레이어를 추적

		float offsetRndX = Random.Range(-10.0f, 10.0f);
		float offsetRndZ = Random.Range(-10.0f, 10.0f);
		float offsetRndY = Random.Range(-5.0f, 5.0f);
		
		// 몸체가 죽기 전까지 이동
		while(!isDie)
		{
			yield return null;
			
			// Runs once per frame after the yield; only the MOVE state moves the body, so
			// ATTACKING and FROZEN leave the position to Attack or to nothing.
			hitCtrl._height = transform.position.y;

			// 몬스터 방향의 타겟 박스의 위치 갱신
			triBox.position = new Vector3(alienTr.position.x, 0.2f, alienTr.position.z);

			goBackSpeed = Random.Range(0.5f, 1.1f);
			if(alienState == AlienState.MOVE)
			{					
				float dist = (pcTr.position - alienTr.position).sqrMagnitude;
				
				Vector3 targetDirFromPlayer = pcTr.position - transform.position;
				// 타겟이 되는 위치 조정
				Vector3 target = pcTr.position + (targetDirFromPlayer * 0.3f) + (Vector3.up * 0.5f);
				Vector3 lookatTarget = new Vector3(pcTr.position.x, pcTr.position.y + 1.2f, pcTr.position.z);

				if(isFrozen == false)
				{
					// 25 is 5 squared. This value is the SmoothDamp smooth time, so a larger
					// number means slower travel: near the player it trails more, and frozen (30)
					// barely moves.
					if(dist < 25)
					{	// 몬스터 - PC 거리가 5 미만이면
						flySpeed = Random.Range(6.0f, 10f);                            
					}
					else
					{
						flySpeed = Random.Range(0.8f, 4.0f);                            
					}
				}
				else
				{
					flySpeed = 30f;
				}
				
				// 몬스터 - PC 거리가 3보다 크며 플레이어가 살아있는 경우
				if(dist > (goBackDist * goBackDist) && !Player.isDie)
				{
					// 타겟 지점을 향해 PC를 추적
					transform.position = Vector3.SmoothDamp(transform.position, target, ref smoothV, flySpeed);

					offsetRndX = Random.Range(-10.0f, 10.0f);
					offsetRndZ = Random.Range(-10.0f, 10.0f);
	    			offsetRndY = Random.Range(-5.0f, 5.0f);
				}

				// 몬스터 - PC 거리가 5 이하이거나 데미지를 받을 경우
				if(dist < (goBackDist * goBackDist) || damaged == true)
				{
					if(damaged == true)
					{	// 몬스터가 피해를 입었을 경우
						goBackSpeed = Random.Range(0.2f, 0.4f);	// 속도 증가
					}
					else
					{
						goBackSpeed = 1.3f;
					}
					// The retreat aims from the alien's own position along the negated
					// alien-to-player vector plus random jitter, away from the player.
					targetDirFromPlayer = new Vector3(targetDirFromPlayer.x + offsetRndX, targetDirFromPlayer.y + offsetRndY, targetDirFromPlayer.z + offsetRndZ);
					
					transform.position = Vector3.SmoothDamp(transform.position, transform.position + ((-(targetDirFromPlayer)) * 0.7f + Vector3.up * 0.2f), ref smoothV, goBackSpeed);

					// One hit causes a single fast retreat step; damaged is cleared straight
					// after.
					damaged = false;
				}
				
				// 랜덤으로 지정된 속도에 표현될 진폭 (회오리 형태를 만듬)
				float offsetX = Mathf.Sin(Time.time * xSpeed) * 0.005f * flySpeed;
				float offsetY = Mathf.Sin(Time.time * ySpeed) * 0.005f * flySpeed;
				// 실제 적용은 Update에 X,Y 축만 이동하게 반영
				alienTr.Translate(new Vector3(offsetX, offsetY, 0), Space.World);		 // space.World
				// 몬스터가 PC를 향해 바라보게함
				transform.LookAt(lookatTarget);

				// 몬스터 높이 고정
				if (transform.position.y > (3.5f))
				{
					transform.position = new Vector3(transform.position.x, 3.5f, transform.position.z);
				}
				if (transform.position.y < (1.0f))
				{
					transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
				}
			}
			// Thaw raises animSpeed by 0.005 per frame only after 5 seconds without a freeze hit.
			if(animSpeed < 1f && thawDelay < Time.time)
			{
				Thaw();            
			}
		}
	}

	IEnumerator RandomOffsetVal()
	{
		// Never ends by itself; it only stops through StopAllCoroutines in Dead, OffAlien or
		// ResetAlien.
		while(true)
		{
			xSpeed = Random.Range(1.0f, 3.0f);
			ySpeed = Random.Range(1.0f, 3.0f);
			goBackDist = Random.Range(3.0f, 5.0f);

			yield return new WaitForSeconds(Random.Range(3.0f, 5.0f));
		}
	}
	
	// 공격1 기능
	IEnumerator Attack()
	{	
		 
		// 상태를 공격중으로 설정 후 이동/회전 관련 메소드 정지
		alienState = AlienState.ATTACKING;
		float attackSpeed = 1.0f;
		float readyDealy = 0;
		float percent = 0.0f;
		bool hasAppliedDamage = false;
		// 공격 애니메이션 실행
		anim.SetTrigger("TriAttack");

		// 잠시 딜레이
		while(readyDealy <= 1.0f)
		{
			// Wind-up of about 0.625 seconds (1 / 1.6) after the attack trigger.
			readyDealy += Time.deltaTime * 1.6f;
			yield return null;
		}
		// 보간(LERP) 시작 근원 위치
		Vector3 originalPosition = alienTr.position;
		// PC에 가깝게 들어가기 위한 방향 벡터 구함
		Vector3 dirToTarget = (pcTr.position - transform.position).normalized;
		// PC 위치로 이동하기 위한 최종 목표 위치 
		Vector3 attackPosition = pcTr.position + (dirToTarget * 0.8f);
		attackPosition = new Vector3(attackPosition.x, attackPosition.y + 0.8f, attackPosition.z);

		// 공격 실행
		while(percent <= 1.0f)
		{
			// 판마다 이동 속도를 다르게 조정해서 좀 여유 있게 움직임
			if(percent >= 0.1f && percent < 0.6f && !hasAppliedDamage)
			{	// 중간 범위 (0.1 ~ 0.6) 에 PC 에 이동하여 피해를 입히고 다시 복귀
				hasAppliedDamage = true;				
				AttackBlow();
				DamageDir();
			}
			if(percent >= 0.6f)
			{
				DmgBlowOff();
			}

			percent += Time.deltaTime * attackSpeed;
			// 3 * (p - p*p) is 0 at both ends and peaks at 0.75 at p = 0.5, so the alien travels
			// three quarters of the way to the attack point and returns.
			float interpolation = (((-Mathf.Pow(percent,2.0f)) + percent) * 3.0f);

			// 보간법 (현재 위치, 목표 위치, 비율)
			transform.position = Vector3.Lerp(originalPosition, attackPosition, interpolation);
			Vector3 lookatTarget = new Vector3(pcTr.position.x, pcTr.position.y + 1.2f, pcTr.position.z);
			transform.LookAt(lookatTarget);
			
			yield return null;
		}
		// 다시 이동 상태로 설정
		alienState = AlienState.MOVE;
		hasAppliedDamage = false;
	}

	void AttackBlow()
	{
		pcDmgCtrl.DmgBlow(power);
	}

	void DmgBlowOff()	// 넉백 비활성화
	{
		pcDmgCtrl.dmgBlow = false;
	}

	public void OnDamage(object[] _params)
	{
		if(isDie)
		{
			return;
		}
		// _params[1] must be a float damage and _params[2] a Vector3 push direction; other types
		// fail the cast.
		float damage = (float)_params[1];
		hp -= damage;
		
		if(hp <= 0)
		{
			Dead((Vector3)_params[2]);
		}
		else
		{
			alienDmg.BulletDmgEffect();            
			damaged = true;
		}
	}

	public void OnDamageFire()
	{	// 데미지 연산을 위해 WPSystem 캐싱
		// Reads the player's current weapon before the death check, so the weapon must exist even
		// for a dead alien.
		WPSystem weaponSystem = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>();
		float fireDmg = weaponSystem.power * 0.1f;

		if(isDie)
		{
			return;
		}
		// Fire and freeze damage subtract before the check, so the hit that takes hp to 0 or
		// below kills.
		hp -= fireDmg;
		if(hp <= 0)
		{
			Dead(new Vector3(0.0f,0.0f,0.0f));            
		}
		else
		{
			alienDmg.FireDmgEffect();
		}
	}
	
	public virtual void OnDamageFreeze()
	{	// 데미지 연산을 위해 WPSystem 캐싱
		WPSystem weaponSystem = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>();		
		float freezeDmg = weaponSystem.power * 0.1f;

		if(isDie)
		{
			return;
		}
		thawDelay = (Time.time + 5.0f);		// 5초 후 해동시작
		
		// Each hit lowers animSpeed by 0.07 / frozenResistance; at 1 resistance about 8 hits drop
		// it below 0.5 and freeze the alien.
		if(animSpeed > 0)	
		{	// 애니메이션 속도 조절
			animSpeed -= (0.07f / frozenResistance);
		}
		else	
		{
			animSpeed = 0;
		}

		hp -= freezeDmg;
		if(hp <= 0)
		{
			Dead(new Vector3(0.0f,0.0f,0.0f));            
		}
		else
		{
			if(isFrozen)
			{	// 얼어있을때 이펙트
				alienDmg.FreezeDmgEffect(true);
			}
			else
			{	// 잠시 얼렸을때 이펙트
				alienDmg.FreezeDmgEffect(false);
			}
		}
		if(animSpeed < 0.5f && isFrozen == false)
		{	// 아직 얼음을 벗어나지 않았을 경우 -> 몬스터 포박함
			alienState = AlienState.FROZEN;
			isFrozen = true;
		}
	}

	void Thaw()
	{	// 해동
		animSpeed += (0.005f);
		alienDmg.EndFreeze();
		
		if(animSpeed >= 0.5f && isFrozen)
		{
			isFrozen = false;
		}
	}
	
	public virtual void DamageDir()
	{
		float y = pcTr.eulerAngles.y;

		// Both yaws are mapped to -180..180 so their difference picks a hit direction for the
		// player's damage motion.
		y -= (y > 180) ? 360 : 0;
		float alienY = alienTr.eulerAngles.y;
		
		alienY -= (alienY > 180) ? 360 : 0;
		float angle = Mathf.DeltaAngle(alienY, y);

		pcDmgCtrl.pushedForce = 1.0f;

		if(angle >= -45 && angle < 45)
		{
			pcTr.gameObject.SendMessage("DmgMotion", "back", SendMessageOptions.DontRequireReceiver);
		}
		else if (angle >= 45 && angle < 135)
		{
			pcTr.gameObject.SendMessage("DmgMotion", "right", SendMessageOptions.DontRequireReceiver);
		}
		else if (angle >= 135 || angle < -135)
		{
			pcTr.gameObject.SendMessage("DmgMotion", "front", SendMessageOptions.DontRequireReceiver);
		}
		else if (angle < -45 && angle >= -135)
		{
			pcTr.gameObject.SendMessage("DmgMotion", "left", SendMessageOptions.DontRequireReceiver);
		}
		
	}

	public void Dead(Vector3 forceDir)
	{
		stageMgr.lbAddPoints += lbPoint;
		ragdollColl.enabled = true;
		alienState = AlienState.DEAD;
		StopAllCoroutines();

		isDie = true;

		DeathSound();

		// Without a Rigidbody one is added and made the ragdoll's only hit point; DeadFade later
		// destroys it, so the next death adds a new one.
		if(!rb)
		{
			rb = transform.gameObject.AddComponent<Rigidbody>();
			rd.hitPoints = new Rigidbody[1];
			rd.hitPoints[0] = rb;
		}
		rd.OffKinematic(forceDir * 0.7f);

		fading = false;
		fadePercent = 0.0f;
		deathTime = Time.time + lifeTime;

		// DeadFade can only start on an active object; otherwise the body is never returned to the
		// pool.
		if(gameObject.activeSelf)
		{
			StartCoroutine(DeadFade());
		}
		
		BurstGristium();
		// Raised with false, never for a boss type.
		OnAlienDead(false);
	}

	void BurstGristium()
	{
		// 보석류 아이템
		if(haveGem)
		{
			objPool.BurstGem(alienTr);
		}

		if(!waveMaker.isArena)
		{	// 경험치 아이템
			// Outside the arena the drop count is maxGlistium times the global multiplier,
			// truncated; in the arena it is 20 percent, rounded, so 7 gives 1.
			int i = (int)(maxGlistium * GameMgr.instance.currentGlistMulti);
            for(int j = 0; j < i; j++)
            {
                objPool.BurstGristium(alienTr);
            }
		}
		else
		{	// 아레나 보상 소량 경험치 조각
			int i = Mathf.RoundToInt(maxGlistium * 0.2f);
            for(int j = 0; j < i; j++)
            {
                objPool.BurstGristium(alienTr);
            }
		}
	}

	IEnumerator DeadFade()
	{	// 시체처리 코루틴 메소드  
		while(true)
		{
			yield return new WaitForSeconds(0.05f);

			if(fading)
			{	// 시체 페이딩 처리
				// Checked every 0.05 seconds but advanced by one frame's deltaTime, so the fade
				// length depends on frame rate.
				fadePercent += Time.deltaTime * 0.2f;		
				if(fadePercent >= 1.0f)
				{	// 다시 오브젝트풀로 회수
					ResetAlien();
					yield break;
				}
			}
			else if(Time.time > deathTime)
			{	// 고정 시점 이후 페이딩 시작		
				rb.isKinematic = true;
				OffCollider();
				deadBodyMake();

				Destroy(rb);
				fading = true;
			}
		}
	}

    public virtual void deadBodyMake()
    {	// 시체 관련
		float rndAng = Random.Range(0.0f, 360.0f);
        GameObject deadbodyCtrl = Instantiate(deadbody, new Vector3(ragdollRoot.position.x, ragdollRoot.position.y, ragdollRoot.position.z), Quaternion.Euler(0.0f, 0.0f, rndAng));


		// Parents the corpse to the moving platform last touched, or to the scene root when there
		// is none.
		deadbodyCtrl.GetComponent<Transform>().SetParent(movePorpTr);
		stageMgr.deadBodyQue.Enqueue(deadbodyCtrl);
		stageMgr.ControlDeadBodyCount();
    }
	
	void ResetAlien()
	{
		// Parked off-arena and colliders restored so the pool can reuse this alien.
		alienTr.position = new Vector3(0, -100.0f, 0);
		
		rd.OnKinematic();

        alienState = AlienState.IDLE;
		OnCollider();

        // 오브젝트 풀 닫기

        StopAllCoroutines();
        gameObject.SetActive(false);

		
	}
	
	void OffCollider()
	{
		// collider들 전부 off
		for(int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
	}
	
	void OnCollider()
	{
		// collider들 전부 on
		for(int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = true;
		}
	}

	public void DeathSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(deathSfx);
		}
	}

	public void AttackSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(attackSfx);
		}
	}
}
