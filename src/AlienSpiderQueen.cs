/*
 * A boss spider alien built on AlienCtrl. Each MoveSystem call either starts a turn animation,
 * when the player is more than 60 degrees off its facing, or walks the nav agent toward the
 * player. It may then pick one of three attack types, with a random cooldown. Bullet, fire and
 * freeze damage each lower hp, add to a tally that knocks the queen into DOWN whenever it reaches
 * downIndex, and redraw the three-part boss gauge. Death fires four staggered bursts and sets a
 * saved achievement flag once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 보스 거미 여왕 몬스터 클래스
/// </summary>
[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]
public class AlienSpiderQueen : AlienCtrl
{
	/// <summary>
	/// When true, Start gives the queen a random uniform scale of 0.6 to 0.8 and one of the two
	/// textures below.
	/// </summary>
	public bool variation;
	public Texture variTexture1, variTexture2;
	/// <summary>
	/// Cleared when an attack starts and set again by AttackInterval after 1 to 5 s; MoveSystem
	/// attacks only while it is true.
	/// </summary>
	bool spiderAttAble;
	/// <summary>
	/// Nav agent turn speed captured in OnEnable; a down hit zeroes the agent's angularSpeed and
	/// ActionEnd restores it from here.
	/// </summary>
	float originAngularSpeed;
	BossGageCtrl bossGage;
	Image imgGage1, imgGage2, imgGage3;
	/// <summary>
	/// Which third of MAXHP the current hp falls in, 1 low to 3 high, set by MakeBossGage.
	/// </summary>
	int hpGageVal;
	float hpGageLimit1, hpGageLimit2;
	bool turnAble =true;
	public AudioClip attack1Sfx, attack2Sfx, attack3Sfx, step1Sfx, step2Sfx, step3Sfx, step4Sfx;
	public AudioClip[] swigSfxs, damageSfxs;
	/// <summary>
	/// Knockdowns per full hp: OnEnable divides hp by it to get downIndex, so zero here would make
	/// every hit a knockdown.
	/// </summary>
	public int downCount = 5;

	public override void OnEnable ()
	{
		base.OnEnable ();
		// Damage needed for one knockdown, e.g. hp 1000 and downCount 5 give 200; it uses hp as
		// left by base.OnEnable, so it must follow that call.
		downIndex = hp / downCount;
		originAngularSpeed = nvAgent.angularSpeed;
		spiderAttAble = true;
	}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();

		// Only a boss finds the shared gauge object by name; a non-boss queen leaves bossGage and
		// the images unset.
		if (type == AlienType.BOSS) {
			bossGage = GameObject.Find ("BossGages_Group").GetComponent<BossGageCtrl>();
			imgGage1 = bossGage.gageBar1;
			imgGage2 = bossGage.gageBar2;
			imgGage3 = bossGage.gageBar3;
			hpGageLimit1 = MAXHP * 0.33f;
			// The limits split MAXHP into thirds, e.g. MAXHP 900 gives 297 and 594.
			hpGageLimit2 = hpGageLimit1 * 2;
			
			// Shows the gauge layers for the starting hp before any damage arrives.
			MakeBossGage();
		}

		if (variation == true) {
			float randScale = Random.Range (0.6f, 0.8f);
			alienTr.localScale = new Vector3 (randScale, randScale, randScale);

			// The int Random.Range excludes its upper bound, so texIndex is 0 or 1.
			int texIndex = Random.Range(0, 2);
			if (texIndex == 0) {
				mat.mainTexture = variTexture1;
			} else {
				mat.mainTexture = variTexture2;
			}
		}
	}
	
	/// <summary>
	/// 웨이브메이커 이벤트 제거
	/// </summary>
	public override void OnDisable ()
	{
		if (waveMaker != null) {
			OnAlienDead -= waveMaker.OnAlienDead;
		}
	}

	/// <summary>
	/// 보스 게이지 작동
	/// </summary>
	void MakeBossGage () {
		// hp exactly on a limit counts as the lower tier: with limits 297 and 594, hp 297 is tier
		// 1 and hp 594 is tier 2.
		if (hp <= hpGageLimit1) {
			hpGageVal = 1;
			bossGage.gageLv1.SetActive(true);
			bossGage.gageLv2.SetActive(false);
			bossGage.gageLv3.SetActive(false);
		}
		else if (hp > hpGageLimit1 && hp <= hpGageLimit2) {
			hpGageVal = 2;
			bossGage.gageLv1.SetActive(true);
			bossGage.gageLv2.SetActive(true);
			bossGage.gageLv3.SetActive(false);
		}
		else {
			hpGageVal = 3;
			bossGage.gageLv1.SetActive(false);
			bossGage.gageLv2.SetActive(true);
			bossGage.gageLv3.SetActive(true);
		}
	}

	/// <summary>
	/// 보스 게이지
	/// </summary>
	void BossGageSystem () {
		// Only a boss has the gauge (Start finds it only then); the non-boss variation has none.
		if (type != AlienType.BOSS) return;
		// The tier is chosen again first, so the fill below matches the current hp.
		MakeBossGage();
		if (hpGageVal == 1) {
			imgGage1.fillAmount = hp / hpGageLimit1;
		}
		if (hpGageVal == 2) {
			imgGage1.fillAmount = 1;
			// Each tier fills its own bar with the share of its third still left, and sets the bar
			// below it to full; e.g. MAXHP 900 and hp 450 give (450 − 297) / 297 ≈ 0.52.
			imgGage2.fillAmount = (hp - hpGageLimit1) / (hpGageLimit2 - hpGageLimit1);
		}
		if (hpGageVal == 3) {
			imgGage2.fillAmount = 1;
			imgGage3.fillAmount = (hp - hpGageLimit2) / (MAXHP - hpGageLimit2);
		}
	}

	//Alien Bounce function when Player's dash hit
	public override void ExpPushed (float expPow, Vector3 expPos)
	{
				object[] parameter = new object[3];
				parameter[0] = alienTr.position;
				parameter[1] = expPow;
				parameter[2] = alienTr.position - expPos;
				
				// Stops the nav agent and clears nvMeshState, then hands the body to physics by
				// turning isKinematic off.
				if (nvAgent.enabled)
		{
						nvAgent.Stop ();
						nvMeshState = false;
				}
				
				rb.isKinematic = false;
	}

	public override void MoveSystem ()
	{
		if (pcTr) 
		{
			Vector3 dirToPc = pcTr.position-transform.position;
			float pcAngle = Vector3.Angle(dirToPc, transform.forward);
			float bodyYaw = transform.eulerAngles.y;
			// Folds 0 to 360 into −180 to 180 so it compares with pcYaw, which Atan2(x, z) gives
			// in that range, clockwise from world +z.
			bodyYaw = bodyYaw > 180 ? bodyYaw - 360 : bodyYaw;
			
			// Radians to degrees, with 3.14 used for pi.
			float pcYaw = Mathf.Atan2(dirToPc.x,dirToPc.z) * 180 / 3.14f;
			hangCoolTime++;
			if(nvAgent.enabled)nvAgent.Resume();
			if (pcAngle >60 && turnAble== true) {
				anim.SetBool("boolIsMove", false);
				float oppositeYaw;
				// valTurn selects the left or right turn animation. The split point is the yaw
				// opposite the current facing (oppositeYaw), so the branch depends on which side
				// of the body the player's yaw falls.
				if (bodyYaw > 0)
				{
					// valTurn ends up 1 when the player lies clockwise of the facing and 0 when
					// counter-clockwise, e.g. bodyYaw 90 and pcYaw −120 give oppositeYaw −90; −120
					// is not above it, so 1.
					oppositeYaw = bodyYaw - 180;
					if (pcYaw < 0)
					{
						if (pcYaw > oppositeYaw)
						{
							anim.SetFloat("valTurn", 0f);
						} 
						else 
						{
							anim.SetFloat("valTurn", 1f);
						}
					} 
					else 
					{
						if (pcYaw > bodyYaw)
						{
							anim.SetFloat("valTurn", 1f);
						} 
						else 
						{
							anim.SetFloat("valTurn", 0f);
						}
					}
				} 
				else 
				{
					// E.g. bodyYaw −90 and pcYaw 120 give oppositeYaw 90; 120 is above it, so 0,
					// as the player is counter-clockwise.
					oppositeYaw = bodyYaw + 180;
					if (pcYaw < 0)
					{
						if (pcYaw > bodyYaw)
						{
							anim.SetFloat("valTurn", 1f);
						} 
						else 
						{
							anim.SetFloat("valTurn", 0f);
						}
					} 
					else 
					{
						if (pcYaw > oppositeYaw)
						{
							anim.SetFloat("valTurn", 0f);
						} 
						else 
						{
							anim.SetFloat("valTurn", 1f);
						}
					}
				}
				
				// While specialState is set, the attack block below is skipped.
				specialState = true;
				anim.SetTrigger("triTurn");
				turnAble = false;
					// Turning is allowed again after 1 s even if the player stays behind.
					StartCoroutine(TurnInterval());
				

			}
			else 
			{
				if(anim.GetBool("boolIsMove") == false)
					anim.SetBool("boolIsMove", true);
				
				if (!chaseTarget)
					chaseTarget = pcTr;
				
				if(nvAgent.enabled)nvAgent.destination = chaseTarget.position;
				// Walking with the player in front clears the turn lock at once, so a new turn can
				// start as soon as the angle grows again.
				if (pcAngle <= 60) turnAble = true;
			}
			
			// Attacks only off cooldown, within 60 degrees of the player and with no special
			// action running.
			if (spiderAttAble == true && pcAngle < 60 && specialState == false)
			{
				if (Vector3.Distance(transform.position, pcTr.position) < 8)
				{
					// Within 8 units, Random.Range(0, 8) == 2 gives type 2 one time in 8;
					// otherwise a second roll splits types 0 and 1 evenly, 7/16 each. Farther away
					// it is always type 2.
					if (Random.Range(0,8) == 2)
					{
						anim.SetFloat("valAttackType", 2f);
					}
					else if (Random.Range(0,2) == 0) 
					{
						anim.SetFloat("valAttackType", 0f);
					} 
					else 
					{
						anim.SetFloat("valAttackType", 1f);
					}
				}
				else 
				{
					anim.SetFloat("valAttackType", 2f);
				}
				
				specialState = true;
				spiderAttAble = false;
				anim.SetTrigger("triAttack");
				StartCoroutine(AttackInterval());
			}
		}
	}

	IEnumerator TurnInterval ()
	{
		yield return new WaitForSeconds (1);
		turnAble = true;
	}

	IEnumerator AttackInterval ()
	{
		yield return new WaitForSeconds (Random.Range (1.0f, 5.0f));
		spiderAttAble = true;
	}
	
	/// <summary>
	/// _params[1] must be a boxed float and _params[2] a boxed Vector3 direction; any other boxed
	/// type throws when unboxed.
	/// </summary>
	public override void OnDamage (object[] _params)
	{
		if (!isDie) {
			
			float damage = (float)_params [1];

			hp -= damage;
			alienDmg.BulletDmgEffect(isFrozen);
			if (nvAgent.enabled)
				nvAgent.Stop ();
			rb.isKinematic = false;
			// Knockback is direction × (400 / weight) × damage, e.g. weight 100 and damage 10 give
			// 40 × direction.
			rb.AddForce (((Vector3)_params [2]) * (400 / weight) * damage);
			if(hp <= 0){
				ActionEnd();
				Dead ((Vector3)_params [2]);
			} 
			else 
			{
				downDmgAccrue += damage;
				// The hit reaction plays only when no special action runs, so turns and attacks
				// are not cut off.
				if(specialState == false)anim.SetTrigger ("TriDmgWeak");
				// Reaching downIndex zeroes the turn speed, resets the tally and sets DOWN;
				// ActionEnd later restores the speed.
				if (downDmgAccrue >= downIndex) {
					nvAgent.angularSpeed = 0;
					downDmgAccrue = 0;
					specialState = true;
					alienState = AlienState.DOWN;
					BurstGristium();
				}
			}
			DamageSound();
			// Runs after the death check, so a killing blow also redraws the gauge.
			BossGageSystem();
		}
	}

	public override void ActionEnd ()
	{
		base.ActionEnd ();
		nvAgent.angularSpeed = originAngularSpeed;
	}

	public override void OnDamageFire ()
	{
		// Fire damage is 10% of the current left weapon's power, e.g. power 50 gives 5 per call.
		float fireDmg = pcWpCtrl.currentLWeapon.GetComponent<WPSystem> ().power * 0.1f;
		
		if (!isDie) {
			hp -= fireDmg;
			if(hp <= 0){
				ActionEnd();
				Dead (new Vector3 ());				
			} else {
				alienDmg.FireDmgEffect();
				downDmgAccrue += fireDmg;
				if (downDmgAccrue >= downIndex) {
					downDmgAccrue = 0;
					specialState = true;
					alienState = AlienState.DOWN;
					BurstGristium();
				}
			}
			BurningSound ();
			BossGageSystem();
		}
	}
	public override void OnDamageFreeze ()
	{
		float freezeDmg = pcWpCtrl.currentLWeapon.GetComponent<WPSystem> ().power * 0.1f;
		if (!isDie) {
			// Each freeze hit moves the thaw time to 5 s from now.
			thawDelay = Time.time + 5.0f;
			
			if (animSpeed > 0f) {
				// Each hit takes 0.07 / frozenResistance off animSpeed; from 1 with resistance 1,
				// seven hits leave 0.51 and the eighth 0.44, below the 0.5 freeze point.
				animSpeed -= 0.07f / frozenResistance;
			} else {
				animSpeed = 0f;
			}
			
			anim.SetFloat ("valAlienSpeed", animSpeed);
			// Nav speed follows animSpeed, so a slowed queen also walks slower.
			nvAgent.speed = originalSpeed * animSpeed;

			hp -= freezeDmg;
			if (hp <= 0) {
				ActionEnd ();
				Dead (new Vector3 ());				
			} else {
				if(isFrozen == true) { 
					alienDmg.FreezeDmgEffect (true);
				} else { 
					alienDmg.FreezeDmgEffect (false);
				}
				BurningSound();
			}

			// The isFrozen check makes this run once per freeze; jiggle bones stay off while
			// frozen.
			if (animSpeed < 0.5f && isFrozen == false) {
				alienState = AlienState.FROZEN;
				specialState = true;
				isFrozen = true;
				for (int i= 0; i<jigglebones.Length; i++) {
					jigglebones [i].enabled = false;
				}
			}
			BossGageSystem();
		}
	}
	public override void Dead (Vector3 forceDir)
	{
		base.Dead (forceDir);
		fading = false;
		fadePercent = 0;
		
		// deathTime is set lifeTime seconds from now, but no DeadFade is started for the queen.
		deathTime = Time.time + lifeTime;
		rd.OffKinematic (forceDir);
		// Four bursts 0.5 s apart, spread over 1.5 s.
		StartCoroutine (BurstGristiumMachine ());
		// The saved flag lets the achievement unlock only the first time a queen dies.
		if (RobotMgr.instance.gameData.spiderQueen == false) {
			PlayGamesScript.UnlockAchievement ("YOUR_ACHIEVEMENT_ID_SPIDER_QUEEN");
			RobotMgr.instance.gameData.spiderQueen = true;
		}
	}

	/// <summary>
	/// 슬로우일때 죽으면 동시에 파열이 여러번 될 수 있어(모델 커짐) 순차 파열로 제어
	/// </summary>
	IEnumerator BurstGristiumMachine () {
		BurstGristium ();
		yield return new WaitForSeconds(0.5f);
		BurstGristium ();
		yield return new WaitForSeconds(0.5f);
		BurstGristium ();
		yield return new WaitForSeconds(0.5f);
		BurstGristium ();
	}

	/// <summary>
	/// Empty override: a player dash does not push the queen.
	/// </summary>
	public override void Pushed (float dashPower){

	}
	
	public override void DamageDir ()
	{
		// Set before base.DamageDir so that call sees the value 2.
		pcDmgCtrl.pushedForce = 2;
		base.DamageDir ();
		DmgBlowOff ();
	}

	/// <summary>
	/// 공격 사운드, 애니메이션 이벤트로 제어
	/// </summary>
	/// <param name="val">Value.</param>
	public void AttackSound (int val) {
		// aSource is fetched on first use, so these sound methods work before it is set.
		if (aSource == null)
			aSource = GetComponent<AudioSource>();
		if (GameMgr.instance.soundOn) {
			// Values other than 1 to 3 play nothing.
			if (val == 1)
				aSource.PlayOneShot(attack1Sfx, 1);
			else if (val == 2)
				aSource.PlayOneShot(attack2Sfx, 1);
			else if (val == 3)
				aSource.PlayOneShot(attack3Sfx, 1);
		}
	}
	/// <summary>
	/// 걷는 사운드, 애니메이션 이벤트로 제어
	/// </summary>
	/// <param name="val">Value.</param>
	public void StepSound (int val) {
		if (aSource == null)
			aSource = GetComponent<AudioSource>();
		if (GameMgr.instance.soundOn) {
			// Values 1 to 3 pick their step clip; any other value plays step4Sfx.
			if (val == 1)
				aSource.PlayOneShot(step1Sfx, 1);
			else if (val == 2)
				aSource.PlayOneShot(step2Sfx, 1);
			else if (val == 3)
				aSource.PlayOneShot(step3Sfx, 1);
			else			
				aSource.PlayOneShot(step4Sfx, 1);
		}
	}
	/// <summary>
	/// 다운파열 처리 후 다시 움직일때 사운드, 애니메이션 이벤트로 제어
	/// </summary>
	/// <param name="val">Value.</param>
	public void SwingSound (int val) {
		if (aSource == null)
			aSource = GetComponent<AudioSource>();
		if (GameMgr.instance.soundOn) {
			// Needs at least three clips in swigSfxs; values other than 1 to 3 play nothing.
			if (val == 1)
				aSource.PlayOneShot(swigSfxs[0], 1);
			else if (val == 2)
				aSource.PlayOneShot(swigSfxs[1], 1);
			else if (val == 3)
				aSource.PlayOneShot(swigSfxs[2], 1);
		}
	}

	/// <summary>
	/// 데미지 입었을때 사운드 랜덤재생
	/// </summary>
	public void DamageSound () {
		if (aSource == null)
			aSource = GetComponent<AudioSource>();
		// An empty array is skipped; the int Random.Range excludes its upper bound, so every index
		// drawn is valid.
		if (GameMgr.instance.soundOn && damageSfxs.Length > 0) {
			int randomVal = Random.Range(0, damageSfxs.Length);
			aSource.PlayOneShot(damageSfxs[randomVal], 1);
		}
			
	}
}
