/*
 * Runs one pooled alien enemy through its life: chasing, attacking, hanging on the player, taking
 * damage, freezing, dying and being parked for reuse. OnEnable resets health and state, picks the
 * nearest stage target and starts three coroutines. CheckAlienState writes alienState every 0.3 s,
 * AlienAction acts on it every frame, and TargetThink retargets every 1–4 s. The shared
 * specialState flag works as a lock: while it is true, CheckAlienState leaves alienState alone, so
 * knockdowns, pushes, attacks, freezing and hanging play out until ActionEnd, Thaw or HangDownEnd
 * clears it. Dead raises OnAlienDead and stops every coroutine, then DeadFade, deadBodyMake and
 * ResetAlien leave a corpse and park the object before deactivating it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlienCtrl : MonoBehaviour {

	public delegate void AlienDeadHandler(bool bossType);
	/// <summary>
	/// OnEnable subscribes WaveMaker.OnAlienDead and OnDisable removes it, so each enable adds one
	/// handler. Dead passes true only for BOSS, so MIDDLEBOSS reports false.
	/// </summary>
	public event AlienDeadHandler OnAlienDead;

	/// <summary>
	/// CheckAlienState writes only MOVE or ATTACK. AlienAction does work only for MOVE, DOWN and
	/// ATTACK, so the other states just hold the alien while animations or coroutines act.
	/// </summary>
	public enum AlienState
	{
		NULL,
		IDLE,
		MOVE,
		DOWN,
		DEAD,
		ATTACK,
		HANGING,
		STANDOFF,
		FROZEN
	};

	public enum AlienType
	{
		NORMAL,
		BOSS,
		MIDDLEBOSS
	};

	// ** linked alien SET **
	public Transform rayPos;
	/// <summary>
	/// deadBodyMake picks one of these at random, and an empty array leaves no corpse.
	/// </summary>
	public GameObject[] deadbodys;
	/// <summary>
	/// BurstGristium scales this count by the game's multiplier, or by 0.4 in arenas.
	/// </summary>
	public int maxGlistium;
	public GameObject dieEff;
	// =======
	
	// ** linked alien STAT SET **
	public bool isDie = false;
	/// <summary>
	/// OnEnable copies this into hp, and downIndex becomes half of it, so the default of 20 gives a
	/// knockdown threshold of 10.
	/// </summary>
	public float MAXHP = 20.0f;
	public float power = 7.0f;
	public float shotgunDmg = 1.0f;
	/// <summary>
	/// Divides knockback in OnDamage as 600 / weight * power, so weight 2 halves the push.
	/// </summary>
	public float weight = 1.0f;
	/// <summary>
	/// CheckAlienState compares it squared against dist, and AttackCheck uses it as the length of
	/// its rays.
	/// </summary>
	public float attCheckDist = 8.0f;
	/// <summary>
	/// Divides the 0.07 slowdown applied by each freeze hit, so 2 halves the slowdown per hit.
	/// </summary>
	public float frozenResistance = 1.0f;
	public AlienType type = AlienType.NORMAL;
	// =======

	protected float animSpeed = 1.0f;
	private float changeTargetBetweenTime = 7.0f;
	private float changeTargetTime;
	/// <summary>
	/// Cached in Awake, scaled by animSpeed while frozen, and restored in OnEnable.
	/// </summary>
	protected float originalSpeed;

	// ** DOWN **
	protected float downDmgAccrue;
	protected float downIndex;
    protected float downIndexDecrement = 0.2f;
	
	protected Vector3 deadBeforPos;
	
	// ** Specil System **
	protected bool specialState;
	[HideInInspector] public AlienState alienState = AlienState.NULL;
	// =======

	// ** targeting - pc / chaseTarget **
	protected int targetIdx = 0;
	
	// ** frozen Delay **
	protected float thawDelay;
	// =======

	// ** refference variables START **
	protected NavMeshAgent nvAgent;

	protected Transform pcTr;
	protected PlayerWPCtrl pcWpCtrl;
	protected PlayerMovCtrl pcMovCtrl;
	
	protected Transform alienTr;
	protected Animator anim;

	// ** tr variables START **
	protected Transform chaseTarget;
	/// <summary>
	/// Index into stageMgr.alienTargets, kept in step with chaseTarget by both selection methods.
	/// </summary>
	protected int chaseTargetIdx = 0;

	public GameObject sp;
	// =======
	
	protected Collider[] colliders;
	protected Collider[] mainColliders;
	protected Ragdoll rd;

	// ** hanging **
	protected bool hitAble = false;
	/// <summary>
	/// Point the alien slides toward in hangBlend while latched onto the player.
	/// </summary>
	protected Transform hangTr;
	[System.NonSerialized] public bool hangFit = false;
	/// <summary>
	/// Counts MoveSystem frames while the player lives. AttackCheck needs it above 1 and resets it
	/// to 0 after each attack decision.
	/// </summary>
	protected int hangCoolTime = 0;
	
	// ** Damage Motion **
	[System.NonSerialized] public bool attackBlow = false;

	// =======

	// ** patrol **
	protected float dist;
	// =======

	protected ObjectPool objPool;

	// ** primary situation variables START **
	[System.NonSerialized] public float hp;
	/// <summary>
	/// Set non-kinematic on hits so forces apply, then made kinematic again on the next
	/// CheckAlienState tick, which gives knockback at most 0.3 s.
	/// </summary>
	[HideInInspector] public Rigidbody rb;
	// =======

	// ** ragdoll / die Fade effect variables **
	protected PlayerDmgCtrl pcDmgCtrl;
	protected AlienDmg alienDmg;
	protected Animator cameraShakeAnim;
	/// <summary>
	/// The renderer's material instance, so setting _Cutoff in OnEnable affects only this alien.
	/// </summary>
	[System.NonSerialized] public Material mat;
	
	protected float fadePercent;
	protected float deathTime;
	protected bool fading;
	// =======

	// ** patrol variables **
	protected WaveMaker waveMaker;
	protected StageMgr stageMgr;
	// =======
	
	public JiggleBoneMax[] jigglebones;
	public Transform ragdollRoot;
	protected Transform boneRoot;
	protected Vector3 originRagdollPos;

	[HideInInspector] public bool isFrozen = false;

	// ** foothold system variables **
	protected Transform movePorpTr;
	// =======

	[HideInInspector] public bool haveGem = false;

	// ** Alien Death Motion - chaseTarget remove when pcDead **
	protected bool pcDead = false;
	// =======

	// ** ragdoll activate states **
	[HideInInspector] public bool nvMeshState = false;
	// =======

	public int lbPoint;

	// ** sound **
	public AudioClip[] deathSfxs;
	[HideInInspector] public AudioSource aSource;
	// =======

	public int burnDelay;

	/// <summary>
	/// Tracks the MoveProp trigger the alien stands in. Dead and deadBodyMake parent the ragdoll
	/// and the corpse to it, and a null value puts them at the scene root.
	/// </summary>
	private void OnTriggerEnter(Collider coll){
		if(coll.CompareTag("MoveProp")){
			movePorpTr = coll.transform;
		}
	}
	private void OnTriggerExit(Collider coll){
		if(coll.CompareTag("MoveProp")){
			movePorpTr = null;
		}
	}

	protected bool deadBodyFade = true;

	// ** Attack system ability - true **
	protected bool attAble = true;
	// =======

	// ** LOOK AT TARGET VALUE **
	protected bool lookAtPcAble = true;
	// =======

	// ** CORPSE LIFE TIME **
	protected float lifeTime = 10.0f;
	// =======

	void Awake()
	{
		// Awake runs before the first OnEnable, so the references that OnEnable uses are cached
		// here. Scene objects named StageManager, ObjectPool and Camera_Shake must exist or these
		// lookups throw.
		nvAgent = GetComponent<NavMeshAgent>(); 
		// The player references are filled later by CheckAlienState if no object tagged PLAYER
		// exists yet.
		if(GameObject.FindGameObjectWithTag("PLAYER")){
			PCComponent();
		}
		alienDmg = gameObject.GetComponent<AlienDmg>();
		alienTr = GetComponent<Transform>();
		anim = GetComponent<Animator>();
		colliders = gameObject.GetComponentsInChildren<Collider>();
		mainColliders = GetComponents<Collider>();
		waveMaker = GameObject.Find("StageManager").GetComponent<WaveMaker>();
		stageMgr = waveMaker.transform.GetComponent<StageMgr>();
		objPool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();
		cameraShakeAnim = GameObject.Find("Camera_Shake").GetComponent<Animator>();
		jigglebones = gameObject.GetComponentsInChildren<JiggleBoneMax>();
		rb = GetComponent<Rigidbody>();

		mat = GetComponentInChildren<Renderer>().material;
		rd = GetComponent<Ragdoll>();
		if(ragdollRoot != null){
			boneRoot = ragdollRoot.parent.GetComponent<Transform>();
			originRagdollPos = ragdollRoot.localPosition;
		}
		originalSpeed = nvAgent.speed;

		
		aSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Looks up the player and its parts by tag. Objects tagged PLAYER and HANGTARGET must exist
	/// when this runs.
	/// </summary>
	void PCComponent(){
		pcTr = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Transform>();
		pcDmgCtrl = pcTr.gameObject.GetComponent<PlayerDmgCtrl>();
		pcWpCtrl = pcTr.gameObject.GetComponent<PlayerWPCtrl>();
		pcMovCtrl = pcTr.gameObject.GetComponent<PlayerMovCtrl>();
		sp = GameObject.FindGameObjectWithTag("PcSPINE");
		hangTr = GameObject.FindGameObjectWithTag("HANGTARGET").GetComponent<Transform>();
	}

	/// <summary>
	/// Called on every reuse from the pool, so it restores everything Dead, freezing and hanging
	/// changed.
	/// </summary>
	public virtual void OnEnable(){
		isDie = false;
		alienState = AlienState.IDLE;
		specialState = false;
		hp = MAXHP;
		downIndex = hp / 2;
		nvAgent.enabled = true;
		nvMeshState = false;
		anim.enabled = true;
		mat.SetFloat("_Cutoff", 0f);

		// Paired with the removal in OnDisable, so reuse doesn't stack handlers.
		OnAlienDead += waveMaker.OnAlienDead;

		// Targets are chosen and coroutines started here only when the stage has targets. Start
		// covers the first enable when it has none.
		if(stageMgr.alienTargets.Length > 0){
			ChaseTargetSelect();
		    CoroutineStarter();
		}
		nvAgent.speed = originalSpeed;

		isFrozen = false;
		OnCollider();
	}

	/// <summary>
	/// Start runs only once, after the first OnEnable, and covers a stage that has no alien
	/// targets.
	/// </summary>
	public virtual void Start(){
		if(stageMgr.alienTargets.Length == 0){
			ChaseTargetSelect();
			CoroutineStarter();
		}
	}
	
	public virtual void OnDisable(){
		if(waveMaker != null){
			OnAlienDead -= waveMaker.OnAlienDead;
		}
	}

	/// <summary>
	/// Parks the alien far below the level and deactivates it without raising OnAlienDead or
	/// counting a kill.
	/// </summary>
	public void OffAlien(){
		StopAllCoroutines();
		isDie = true;
		nvAgent.enabled = false;
		alienTr.position = new Vector3(0f, -500f, 0f);
		anim.enabled = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The activeSelf check is needed because Unity can't start coroutines on an inactive object.
	/// </summary>
	public virtual void CoroutineStarter(){
		specialState = false;
		isDie = false;
		if(gameObject.activeSelf){
			StartCoroutine(CheckAlienState());
			StartCoroutine(AlienAction());
			StartCoroutine(TargetThink());
		}
	}

	/// <summary>
	/// Picks the closest target that isn't destroyed, by squared distance. The starting limit of
	/// 1000 accepts only targets within about 31.6 units. For targets 10 and 20 units away, the
	/// squares are 100 and 400, so the first wins. With no target in range, chaseTarget stays
	/// unchanged.
	/// </summary>
	protected void ChaseTargetSelect(){
		float minDist = 1000f;
		for(int j = 0; j < stageMgr.alienTargets.Length; j++){
			if(!stageMgr.alienTargets[j].isDestroy){
				if((stageMgr.alienTargets[j].transform.position - alienTr.position).sqrMagnitude < minDist){
						minDist = (stageMgr.alienTargets[j].transform.position - alienTr.position).sqrMagnitude;
					chaseTarget = stageMgr.alienTargets[j].transform;
					chaseTargetIdx = j;
				}
			}
		}
	}

	/// <summary>
	/// Considers only other targets within about 7.75 units (a squared distance of 60). A candidate
	/// is accepted if it is the player, or if the player is more than 6 units away. minDist shrinks
	/// even when a candidate is rejected, so a farther target can't win afterwards. For example, a
	/// target at a squared distance of 40 is rejected while the player is 5 units away (25 &lt;
	/// 36).
	/// </summary>
	public virtual void ChangeTargetSystem(){
		float minDist = 60f;
		int tempIdx = chaseTargetIdx;

		for(int t = 0; t < stageMgr.alienTargets.Length; t++){
			if(!stageMgr.alienTargets[t].isDestroy){
				// 기존 체이스타겟 패스
				if(t == chaseTargetIdx){
					continue;
				}

				if((stageMgr.alienTargets[t].transform.position - alienTr.position).sqrMagnitude < minDist){
					minDist = (stageMgr.alienTargets[t].transform.position - alienTr.position).sqrMagnitude;
					if(stageMgr.alienTargets[t].transform.CompareTag("PLAYER") || (pcTr.position - alienTr.position).sqrMagnitude > 6 * 6){
						chaseTarget = stageMgr.alienTargets[t].transform;
						tempIdx = t;
					}
				}
			}else{
				// A destroyed entry triggers a full reselect right away, even inside this loop,
				// and the index it chose is kept unless a later entry wins.
				ChaseTargetSelect();
				tempIdx = chaseTargetIdx;
			}
		}
		// tempIdx keeps the current index when no closer target was accepted, so the stored index
		// always points at chaseTarget.
		chaseTargetIdx = tempIdx;
	}

	IEnumerator TargetThink(){
		while(!isDie){
			yield return new WaitForSeconds(Random.Range(1.0f, 4.0f));
			ChangeTargetSystem();
		}
	}

	/// <summary>
	/// With no chaseTarget, distance is measured to the player. Otherwise PCComponent refreshes the
	/// player references on every tick. dist always holds a squared distance.
	/// </summary>
	IEnumerator CheckAlienState(){
		float stopDist = nvAgent.stoppingDistance;

		while(!isDie){
			if(chaseTarget == null){
				if(pcTr != null){
					dist = (pcTr.position - alienTr.position).sqrMagnitude;
				}else{
					PCComponent();
					dist = (pcTr.position - alienTr.position).sqrMagnitude;
				}
			}else{
				PCComponent();
				dist = (chaseTarget.position - alienTr.position).sqrMagnitude;
			}
			// While a special action runs, the state is left as is. Otherwise the alien reverts to
			// MOVE unless AttackCheck starts an attack.
			if(!specialState){
				alienState = AlienState.MOVE;
				if(alienState != AlienState.FROZEN){
					if(dist < attCheckDist * attCheckDist ){
						if(AttackCheck()){
							specialState = true;
							alienState = AlienState.ATTACK;
						}
					}
				}
			}
			yield return new WaitForSeconds(0.3f);
			if(downDmgAccrue > 0){
				downDmgAccrue -= downIndexDecrement;
			}else{
				downDmgAccrue = 0;
			}
			if(rb.isKinematic == false){
				rb.isKinematic = true;
			}
		}
	}

	/// <summary>
	/// Turns toward the player for one second at a Slerp rate of 7 × deltaTime, then ends by
	/// itself.
	/// </summary>
	public IEnumerator LookAtPc(){
		float breakTime = Time.time + 1.0f;
		while(true){
			Quaternion rot = Quaternion.LookRotation(pcTr.position - alienTr.position);
			alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime * 7f);

			if(Time.time > breakTime){
				yield break;
			}
			yield return null;
		}	
	}

	/// <summary>
	/// The thaw check runs every frame in any state, so recovery continues while FROZEN. Thaw adds
	/// 0.005 per frame, so going from 0.4 back to 1.0 takes 120 frames.
	/// </summary>
	IEnumerator AlienAction(){
		while(!isDie){
			switch(alienState){
				case AlienState.NULL :
					break;
				
				case AlienState.IDLE : 
					break;

				case AlienState.MOVE :
					MoveSystem();
					break;

				case AlienState.DOWN : 
					DownSystem();
					break;

				case AlienState.ATTACK :
					AttackSystem();
					break;

				case AlienState.HANGING :
					break;

				case AlienState.STANDOFF :
					break;
					
				case AlienState.FROZEN :
					break;
			}
			
			if(animSpeed < 1.0f && thawDelay < Time.time){
				Thaw();
			}
			yield return null;
		}
	}

	/// <summary>
	/// nvMeshState makes Resume run once after each stop. An agent disabled while hanging is
	/// re-enabled here with its colliders.
	/// </summary>
	public virtual void MoveSystem(){
		if(nvAgent.enabled){
			if(!nvMeshState && !Player.isDie){
				nvAgent.Resume();
				nvMeshState = true;
			}
		}else{
			nvAgent.enabled = true;
			OnCollider();
		}
		
		if(!anim.GetBool("boolIsMove")){
			anim.SetBool("boolIsMove", true);
		}
		
		if(Player.isDie == false){
			hangCoolTime++;

			// Falls back to the player when there is no stage target.
			if(!chaseTarget){
				chaseTarget = pcTr;
			}

			if(nvAgent.enabled){
				nvAgent.destination = chaseTarget.position;
			}
			// dist is squared, so the alien turns to face its target within 4 units, and only
			// while not heavily slowed.
			if(dist < 16.0f && animSpeed > 0.5f){
				Quaternion rot = Quaternion.LookRotation(chaseTarget.position - alienTr.position);
				alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime * 5f);
			}
		}else{
			// pcDead latches, so only one ChaseChange coroutine starts after the player dies.
			if(!pcDead){
				pcDead = true;
				StartCoroutine(ChaseChange());
			}
		}
	}

	/// <summary>
	/// Snapshots where the player died, then sends the agent to a random point within ±15 units on
	/// x and z every 3–7 s (the integer Random.Range excludes 8). It runs until StopAllCoroutines.
	/// </summary>
	public IEnumerator ChaseChange(){
		float pcX = pcTr.position.x;
		float pcY = pcTr.position.y;
		float pcZ = pcTr.position.z;
		while(true){
			float xOffset = Random.Range(-15f, 15f); 
			float zOffset = Random.Range(-15f, 15f); 

			if(pcY > -1f){
				nvAgent.destination = new Vector3(pcX + xOffset, pcY, pcZ + zOffset);
			}
			yield return new WaitForSeconds(Random.Range(3, 8));
		}
	}

	/// <summary>
	/// _params holds a position at 0, a boxed float damage at 1 and a Vector3 direction at 2.
	/// Unboxing needs exactly a float, not an int. The direction isn't normalized, so the force
	/// grows with its length: weight 1, power 7 and a unit direction give 4200.
	/// </summary>
	public virtual void OnDamage(object[] _params){
		if(!isDie){
			float power = (float)(_params[1]);
			hp -= power;
			alienDmg.BulletDmgEffect();
			if(nvAgent.enabled){
				nvAgent.Stop();
				nvMeshState = false;
			}
			
			rb.isKinematic = false;

			rb.AddForce((Vector3)_params[2] * (600f / weight) * power);
			if (hp <= 0.0f){
				// ActionEnd clears specialState first, so Dead's main branch runs even during an
				// attack or knockdown.
				ActionEnd();
				Dead((Vector3)_params[2]);
			}else{
				downDmgAccrue += power;

				if(specialState == false){
					anim.SetTrigger("TriDmgWeak");
				}

				// With MAXHP 20, the threshold is 10, so two 7-damage hits inside the drain window
				// knock the alien down.
				if(downDmgAccrue >= downIndex){
					downDmgAccrue = 0;
					specialState = true;
					alienState = AlienState.DOWN;
				}
			}
		}
	}

	/// <summary>
	/// Takes a tenth of the player's current weapon power per call. It causes no knockback and no
	/// weak-hit animation.
	/// </summary>
	public virtual void OnDamageFire(){
		float power = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
		if(!isDie){
			// Health is reduced before it is checked, so the fire hit that drops hp to zero or below
			// kills.
			hp -= power;
			if (hp <= 0.0f){
				ActionEnd();
				Dead(new Vector3(0f,0f,0f));
			}else{
				alienDmg.FireDmgEffect();
				downDmgAccrue += power;

				if(downDmgAccrue >= downIndex){
					downDmgAccrue = 0;
					specialState = true;
					alienState = AlienState.DOWN;
				}
				BurningSound();
			}
		}
	}

	/// <summary>
	/// The counter cycles 0–7, so the shared sound plays once per eight fire or freeze hits.
	/// </summary>
	public void BurningSound(){
		if(burnDelay == 0){
			MainSoundManager.instance.BurningSound();
		}
		burnDelay++;
		if(burnDelay == 8){
			burnDelay = 0;
		}

	}

	/// <summary>
	/// Each hit pushes the thaw start 5 s later and lowers animSpeed by 0.07 / frozenResistance. At
	/// resistance 1, eight hits take it from 1.0 to 0.44, below 0.5, which freezes the alien. A
	/// value that goes slightly below 0 is clamped to 0 on the next hit.
	/// </summary>
	public virtual void OnDamageFreeze(){
		float power = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
		if(!isDie){
			thawDelay = Time.time + 5f;
			if(animSpeed > 0f){
				animSpeed -= (0.07f / frozenResistance);
			}else{
				animSpeed = 0;
			}
			anim.SetFloat("valAlienSpeed", animSpeed);
			nvAgent.speed = originalSpeed * animSpeed;

			hp -= power;
			if (hp <= 0.0f){
				ActionEnd();
				Dead(new Vector3(0f,0f,0f));
			}else{
				if(isFrozen){
					alienDmg.FreezeDmgEffect(true);
				}else{
					alienDmg.FreezeDmgEffect(false);
				}
				BurningSound();
			}

			// Freezing sets specialState, so CheckAlienState stops driving the alien until Thaw
			// releases it at 0.5.
			if(animSpeed < 0.5f && !isFrozen){
				alienState = AlienState.FROZEN;
				specialState = true;
				isFrozen = true;
				for(int i = 0; i < jigglebones.Length; i++){
					jigglebones[i].enabled = false;
				}
			}
		}
	}

	void Thaw(){
		animSpeed += 0.005f;
		anim.SetFloat("valAlienSpeed", animSpeed);
		nvAgent.speed = originalSpeed * animSpeed;

		alienDmg.EndFreeze();

		// Release happens at 0.5, but AlienAction keeps calling Thaw until the speed is back to 1.
		if(animSpeed >= 0.5f && isFrozen){
			specialState = false;
			isFrozen = false;
			for(int i = 0; i < jigglebones.Length; i++){
				jigglebones[i].enabled = true;
			}
		}
	}

	/// <summary>
	/// lbPoint, the ragdoll parenting and the death sound run on every call. The kill bookkeeping
	/// runs only while specialState is false, and it sets specialState, so a second call skips it.
	/// </summary>
	public virtual void Dead(Vector3 forceDir){
		stageMgr.lbAddPoints += lbPoint;
	    if(!specialState){
	    	alienDmg.EndFreeze();
			alienState = AlienState.DEAD;
			OnCollider();
			StopAllCoroutines();
			isDie = true;
			if(nvAgent.enabled){
				nvAgent.destination = this.gameObject.transform.position;
				nvAgent.Stop();
				nvAgent.enabled = false;
			}
			specialState = true;

			//----Alien Death Motion
			for(int i = 0; i < mainColliders.Length; i++){
				mainColliders[i].enabled = false;
			}
			rb.isKinematic = true;
			// Random.Range with ints excludes the maximum, so this passes 0 or 1.
			cameraShakeAnim.SetFloat("valDeadRnd", (float)Random.Range(0, 2));
			cameraShakeAnim.SetTrigger("triAlienDead");

			if(type == AlienType.BOSS){
				OnAlienDead(true);
				RobotMgr.instance.gameData.bossKillCount++;
			}else{
				OnAlienDead(false);
				RobotMgr.instance.gameData.alienKillCount++;
				// The exact comparisons plus the stored flags unlock each achievement once, at
				// 100, 1000 and 10000 kills.
				if(RobotMgr.instance.gameData.alienKillCount == 100){
					if(!RobotMgr.instance.gameData.kill100){
						PlayGamesScript.UnlockAchievement("ACHIEVEMENT_KILL_100_ID");
						RobotMgr.instance.gameData.kill100 = true;
					}
				}
				else if(RobotMgr.instance.gameData.alienKillCount == 1000){
					if(!RobotMgr.instance.gameData.alienSlayer){
						PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ALIEN_SLAYER_ID");
						RobotMgr.instance.gameData.alienSlayer = true;
					}
				}
				else if(RobotMgr.instance.gameData.alienKillCount == 10000){
					if(!RobotMgr.instance.gameData.alienCleaner){
						PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ALIEN_CLEANER_ID");
						RobotMgr.instance.gameData.alienCleaner = true;
					}
				}
			}
	    }

	    //----just parent on Map 
	    if(ragdollRoot != null){
	    	ragdollRoot.SetParent(movePorpTr);
	    }

	    DeathSound();
	}

	/// <summary>
	/// The count is truncated outside arenas and rounded in them. With maxGlistium 5, a multiplier
	/// of 1.5 gives 7 bursts, and an arena gives 2.
	/// </summary>
	public void BurstGristium(){
	    if(haveGem){
	        objPool.BurstGem(alienTr);
	    }

	    if(!waveMaker.isArena){
		    for(int i = (int)(maxGlistium * GameMgr.instance.currentGlistMulti); i > 0; i--) {
		        objPool.BurstGristium(alienTr);
		    }
	    }else{
		    for(int i = 0; i < Mathf.RoundToInt(maxGlistium * 0.4f); i++) {
		        objPool.BurstGristium(alienTr);
		    }
	    }
	}

	/// <summary>
	/// Waits until deathTime, then freezes the ragdoll, turns colliders off and starts the fade.
	/// When the fade completes, it leaves a corpse and resets the alien.
	/// </summary>
	public virtual IEnumerator DeadFade(){
		while(true){
			yield return new WaitForSeconds(.05f);
			if(fading){
				// Steps happen every 0.05 s and add 0.05×0.2, so the fade runs a fixed 5 s.
				fadePercent += 0.05f * 0.2f;
				if(fadePercent >= 1){
					deadBodyMake();
	            	ResetAlien();	
					yield break;
				}
			}else if(Time.time > deathTime){ 
				rd.SetKinematic(true);
				OffCollider();
	    		fading = true;
	    	}
		}
	}

	/// <summary>
	/// The length check comes after Random.Range, which returns 0 for an empty array, so nothing is
	/// instantiated then. The corpse gets a random yaw at the ragdoll's position and is queued so
	/// StageMgr can limit how many exist.
	/// </summary>
	public virtual void deadBodyMake(){
		int enemyIndex = Random.Range(0, deadbodys.Length);
		float randAngle = Random.Range(0, 360f);
		if(deadbodys.Length > 0){
			GameObject corpse = Instantiate(deadbodys[enemyIndex],new Vector3(ragdollRoot.position.x, ragdollRoot.position.y, ragdollRoot.position.z),Quaternion.Euler(0,randAngle,0));
			corpse.GetComponent<Transform>().SetParent(movePorpTr);
			stageMgr.deadBodyQue.Enqueue(corpse);
			stageMgr.ControlDeadBodyCount();
		}
	}

	/// <summary>
	/// Detaches the alien from any parent, such as the player's spine, and restores the ragdoll
	/// bones. It records the last position, parks the alien at y = -100 and deactivates it 3 s
	/// later. StopAllCoroutines runs before the deactivation coroutine starts, so that coroutine
	/// survives.
	/// </summary>
	public virtual void ResetAlien(){
		if(alienTr.gameObject.active){
	    	alienTr.SetParent(null);
	    }
		if(ragdollRoot != null){
			ragdollRoot.SetParent(boneRoot);
			ragdollRoot.localPosition = originRagdollPos;

		}
		deadBeforPos = alienTr.position;
	    alienTr.position = new Vector3(0f, -100f, 0f);

	    rd.OnKinematic();
	    alienState = AlienState.IDLE;
	    OnCollider();
	    StopAllCoroutines();
	    if(gameObject.active){
	        StartCoroutine(GameOBJUnActive());
	    }
    }

    IEnumerator GameOBJUnActive(){
        yield return new WaitForSeconds(3f);
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Switching to NULL makes the knockdown trigger fire once. specialState stays true, so the
    /// alien stays down until something such as ActionEnd clears it.
    /// </summary>
    void DownSystem(){
		nvStop();
		alienState = AlienState.NULL;
		anim.SetTrigger("TriDmgMid");
	}

	// ** 특수행동 종료  모든 행동 가능.
	public virtual void ActionEnd(){
		specialState = false;
	}
	// ** nav mesh agent system STOP
	public void nvStop(){
		if(nvAgent.enabled){
			nvAgent.destination = this.gameObject.transform.position;
			nvAgent.Stop();
			nvMeshState = false;
		}
	}

	public void nvResume(){
		if(nvAgent.enabled && Player.isDie == false){
			nvAgent.Resume();
			nvAgent.destination = pcTr.position;
		}
	}
	// ** All collider of Alien turn OFF
	public void OffCollider(){
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].enabled = false;
		}
	}
	
	// ** All collider of Alien turn ON
	public void OnCollider(){
		for(int i = 0; i < colliders.Length; i++){
			if(colliders[i] != null){
				colliders[i].enabled = true;
			}
		}
	}

	/// <summary>
	/// dist is squared, so colliders return once the target is more than 2 units away.
	/// </summary>
	IEnumerator ColliderOn(){
		while(true){
			if(dist > 4){
				OnCollider();
				yield break;
			}
			yield return null;
		}
	}


	/// <summary>
	/// Returns true only when a ray reaches the player. Two downward rays, at rayPos and 0.2 ahead
	/// of it, find the ground within 1 unit, so the first forward ray follows the slope, raised
	/// 0.3. Two more rays angle left and right, and the first of the three to hit decides. DONATT
	/// hits do nothing.
	/// </summary>
	public virtual bool AttackCheck(){
		if(Player.isDie == false){
			int layerMask = -1
		    	- (1 << LayerMask.NameToLayer("SHELL")) 
		    	- (1 << LayerMask.NameToLayer("ITEM")) 
		    	- (1 << LayerMask.NameToLayer("PLAYER")) 
		    	- (1 << LayerMask.NameToLayer("ALIEN")) 
		    	- (1 << LayerMask.NameToLayer("RAGDOLL"));

			if(hangCoolTime > 1 && attAble){
				Vector3 rayPosA = rayPos.position;
				RaycastHit hitA;
				if(Physics.Raycast(rayPosA, Vector3.down, out hitA, 1f, layerMask)){
					Vector3 rayPosB = rayPos.position + (rayPos.forward * 0.2f);
					RaycastHit hitB;
					if(Physics.Raycast(rayPosB, Vector3.down, out hitB, 1f, layerMask)){
						Vector3 dirStartPoint = new Vector3(hitA.point.x, hitA.point.y + 0.3f, hitA.point.z);
						Vector3 dirEndPoint = new Vector3(hitB.point.x, hitB.point.y + 0.3f, hitB.point.z);
						Vector3 heading = dirEndPoint - dirStartPoint;

						RaycastHit hitC;
						if(Physics.Raycast(dirStartPoint, heading.normalized, out hitC, attCheckDist, (1 << 8) + (1 << 19) + (1 << 25)) || 
							Physics.Raycast(rayPos.position, rayPos.TransformVector(0.5f, 0, 1), out hitC, attCheckDist, 
								(1 << 8) + 
								(1 << 19) + 
								(1 << 25)) || 
							Physics.Raycast(rayPos.position, rayPos.TransformVector(-0.5f, 0, 1), out hitC, attCheckDist, 
								(1 << 8) + 
								(1 << 19) + 
								(1 << 25))){
							if(hitC.collider.CompareTag("PLAYER")){
								hangCoolTime = 0;
								return true;
							}else if(hitC.collider.CompareTag("DONATT")){

							}else{
								// dist is squared, so a blocking target is attacked only within
								// about 5.5 units. If the chased target is already destroyed, the
								// alien reselects instead.
								if(dist < 30){
									if(!hitC.collider.CompareTag("PLAYER") && !chaseTarget.GetComponent<AlienTarget>().isDestroy){
										TargetAttackSystem();
									}else{
										ChaseTargetSelect();
									}
									hangCoolTime = 0;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	public virtual void TargetAttackSystem(){
		nvStop();
		alienState = AlienState.NULL;
		specialState = true;
		anim.SetTrigger("TriAttackTarget");
	}

	public void TargetHit(){
		chaseTarget.GetComponent<AlienTarget>().OnDamage(power);
	}

	/// <summary>
	/// Stops and locks the alien without starting an animation. The attack is then carried by
	/// whatever clears specialState or triggers the blow.
	/// </summary>
	public virtual void AttackSystem(){
		nvStop();
		alienState = AlienState.NULL;
		specialState = true;
	}

	
	void HitAbleToggle(string _hit){//---애니메이션 이벤트 자동호출, 공격판정 유무
		if(_hit == "true"){
			hitAble = true;
		}else{
			hitAble = false;
		}
	}

	/// <summary>
	/// While hitAble is on and the alien touches the player, it latches on once, because
	/// HitAbleToggle("false") prevents a repeat the next physics step.
	/// </summary>
	void OnTriggerStay(Collider coll){
		if(coll.gameObject.tag == "PLAYER"){
			if(hitAble == true){
				HitAbleToggle("false");
				specialState = true;
				alienState = AlienState.HANGING;					
				HangingStart();
			}
		}	
	}

	/// <summary>
	/// Registers the alien on the player's hangingAliens list, parents it to the spine and slides
	/// it to hangTr. It disables colliders, the agent and attacks until HangDownEnd.
	/// </summary>
	void HangingStart(){
		if(sp == null){
			sp = GameObject.FindGameObjectWithTag("PcSPINE");
		}
		nvStop();
		OffCollider();
		anim.SetTrigger("TriHang");
		nvAgent.enabled = false;
		pcMovCtrl.hangingAliens.Add(this.gameObject);
		pcMovCtrl.HangingAlien();
		StartCoroutine(hangBlend());

    	alienTr.SetParent(sp.transform);
    	attAble = false;

    	DamageDir();

    	pcMovCtrl.HangSound();
	}

	/// <summary>
	/// For example, a player yaw of 350 becomes -10, and with an alien yaw of 80, DeltaAngle gives
	/// -90, which sends "left".
	/// </summary>
	public virtual void DamageDir(){
    	float pcAngle = pcTr.eulerAngles.y;
		// Both yaws are mapped into -180..180 and their difference is wrapped into the same range,
		// so it picks a hit side in 90° sectors centered on 0, 90, ±180 and -90.
		pcAngle -= (pcAngle > 180) ? 360 : 0;
    	float alienAngle = alienTr.eulerAngles.y;
		alienAngle -= (alienAngle > 180) ? 360 : 0;
    	float dirValue = Mathf.DeltaAngle(alienAngle, pcAngle);
    	
		if(dirValue >= -45 && dirValue <45){
			pcTr.gameObject.SendMessage("DmgMotion", "back", SendMessageOptions.DontRequireReceiver);
		}else if(dirValue >= 45 && dirValue < 135){
    		pcTr.gameObject.SendMessage("DmgMotion", "right", SendMessageOptions.DontRequireReceiver);
    	}else if(dirValue >= 135 || dirValue < -135){
    		pcTr.gameObject.SendMessage("DmgMotion", "front", SendMessageOptions.DontRequireReceiver);
    	}else if(dirValue < -45 && dirValue >= -135){
			pcTr.gameObject.SendMessage("DmgMotion", "left", SendMessageOptions.DontRequireReceiver);	
    	}
    }

	/// <summary>
	/// Lerps toward hangTr at 10 × deltaTime each frame until within 0.1 units, then sets hangFit.
	/// </summary>
	IEnumerator hangBlend(){
		while(true){
			// The blend ends once the alien is within 0.1 units, compared squared.
			if((hangTr.position - alienTr.position).sqrMagnitude < 0.1f * 0.1f){
				hangFit = true;
				yield break;
			}
			alienTr.position = Vector3.Slerp(alienTr.position, hangTr.position, Time.deltaTime * 10f);
			yield return null;
		}
	}
	
	/// <summary>
	/// Keeps only the yaw so the alien lands upright. A ray 3 units backwards picks a landing spot
	/// one unit in front of the hit. Without a hit, the alien only settles to the ground.
	/// </summary>
	public void HangDown(){
		if(!isDie){
			hangFit = false;
			alienTr.SetParent(null);
			alienTr.rotation = Quaternion.Euler(0f, alienTr.rotation.eulerAngles.y, 0f);
			anim.SetTrigger("TriHangToDown");
			RaycastHit hit;
			if(Physics.Raycast(rayPos.position, rayPos.forward * -1, out hit, 3f, (1 << 12) + (1 << 13) + (1 << 19) + (1 << 21))){
				StartCoroutine(HangDownGroundBlend(hit.point + rayPos.forward));
			}else{
				StartCoroutine(HangDownGroundBlend());
			}
		}
	}

	/// <summary>
	/// Restores everything HangingStart turned off, and nvResume points the agent back at the
	/// player.
	/// </summary>
	void HangDownEnd(){
		alienState = AlienState.IDLE;
		specialState = false;
		attAble = true;
		nvAgent.enabled = true; 
		nvResume();
		OnCollider();
	}

	/// <summary>
	/// Eases the height toward the ground hit within 10 units below rayPos each frame. It ends once
	/// specialState is cleared, for example by HangDownEnd.
	/// </summary>
	IEnumerator HangDownGroundBlend(){
		while(specialState){
			RaycastHit hit;
			if(Physics.Raycast(rayPos.position, Vector3.down, out hit, 10f, 1 << 12)){
				if(Vector3.Distance(transform.position, hit.point) > 0.01f){
					transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, hit.point.y, transform.position.z), Time.deltaTime * 2f);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Pins x and z to pos every frame while the height settles, like the overload above.
	/// </summary>
	IEnumerator HangDownGroundBlend(Vector3 pos){
		while(specialState){
			transform.position = new Vector3(pos.x, transform.position.y, pos.z);
			RaycastHit hit;
			if(Physics.Raycast(rayPos.position, Vector3.down, out hit, 10f, 1 << 12)){
				if(Vector3.Distance(transform.position, hit.point) > 0.01f){
					transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, hit.point.y, transform.position.z), Time.deltaTime * 2f);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// dashPower is both damage and force scale. The direction is the raw offset from the player,
	/// so a farther alien is pushed harder. During a special action, the push only stops the agent
	/// and frees the rigidbody, with no damage.
	/// </summary>
	public virtual void Pushed(float dashPower){
		object[] _params = new object[3];
		_params[0] = alienTr.position;
		_params[1] = dashPower;
		_params[2] = (alienTr.position - pcTr.position);

		if(nvAgent.enabled){
			nvAgent.Stop();
			nvMeshState = false;
		}
		rb.isKinematic = false;
		if(specialState == false){
			int randInt = Random.Range(0, 2);
			alienTr.rotation = Quaternion.LookRotation(pcTr.position - alienTr.position);
			anim.SetTrigger("TriPushed");
			anim.SetFloat("ValPushed", (float)randInt);
			specialState = true;
			alienState = AlienState.NULL;
			OnDamage(_params);
		}
	}

	/// <summary>
	/// Works like Pushed but faces and pushes away from expPos. The force grows with distance from
	/// the explosion because the offset isn't normalized.
	/// </summary>
	public virtual void ExpPushed(float expPow, Vector3 expPos){
		object[] _params = new object[3];
		_params[0] = alienTr.position;
		_params[1] = expPow;
		_params[2] = (alienTr.position - expPos);

		if(nvAgent.enabled){
			nvAgent.Stop();
			nvMeshState = false;
		}
		rb.isKinematic = false;
		if(specialState == false){
			int randInt = Random.Range(0, 2);
			alienTr.rotation = Quaternion.LookRotation(expPos - alienTr.position);
			anim.SetTrigger("TriPushed");
			anim.SetFloat("ValPushed", (float)randInt);
			specialState = true;
			alienState = AlienState.NULL;
			OnDamage(_params);
		}
	}

	/// <summary>
	/// Applies the same damage parameters 0.7 s later.
	/// </summary>
	IEnumerator DelayExpDamage(object[] _params){
		yield return new WaitForSeconds(0.7f);
		OnDamage(_params);
	}

	/// <summary>
	/// Both blows deal this alien's power to the player.
	/// </summary>
	public virtual void HangAttack(){
		pcDmgCtrl.OnDamage(power);
	}

	public virtual void AttackBlow(){
		pcDmgCtrl.DmgBlow(power);
	}

	public virtual void DmgBlowOff(){
        pcDmgCtrl.dmgBlow = false;
    }

    /// <summary>
    /// The AudioSource is fetched lazily if Awake found none. A random clip plays only when the
    /// game's sound setting is on.
    /// </summary>
    protected void DeathSound(){
    	if(deathSfxs.Length > 0){
    		if(aSource == null){
    			aSource = GetComponent<AudioSource>();
    		}
    		int idx = Random.Range(0, deathSfxs.Length);
    		if(GameMgr.instance.soundOn){
    			aSource.PlayOneShot(deathSfxs[idx], 1f);
    		}
    	}
    }

    /// <summary>
    /// Empty hook for subclasses to override.
    /// </summary>
    public virtual void RunSound(){

    }
}
