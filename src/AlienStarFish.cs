/*
 * A boss starfish alien with the same gauge, down and freeze handling as the queen, but a
 * different fight loop. It turns only when the player is over 80 degrees off and within 8 units,
 * and each attack type sets its own cooldown. Hits cause no knockback: a surviving hit enables
 * fireColl and drops the nav speed to 0.05 until ChangeSpeed sets it to 5. BumpAttack and
 * BumpAttackEnd switch bumpCollider and the player's blow state as a pair. ExpPushed turns an
 * explosion into an OnDamage call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 보스 불가사리 몬스터 클래스
/// </summary>
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
public class AlienStarFish : AlienCtrl
{
		/// <summary>
		/// OnEnable replaces fireColl with the collider on this object.
		/// </summary>
		public Collider fireColl, bumpCollider;
		bool spiderAttAble;
		float originAngularSpeed;
		BossGageCtrl bossGage;
		Image imgGage1, imgGage2, imgGage3;
		int hpGageVal;
		float hpGageLimit1, hpGageLimit2;
		bool turnAble =true;
		public AudioClip impactSfx, downSfxs;
		public AudioClip[] swigSfxs, attackSfxs, damageSfxs;
		public int downCount = 5;

		public override void OnEnable ()
		{
				base.OnEnable ();
				downIndex = hp / downCount;
				originAngularSpeed = nvAgent.angularSpeed;
				spiderAttAble = true;
				// The bump collider starts off; only BumpAttack turns it on.
				bumpCollider.enabled = false;
				fireColl = transform.GetComponent<Collider> ();
				fireColl.enabled = true;
		}

	// Use this for initialization
		public override void Start ()
		{
				base.Start ();
				// Only a boss looks up the gauge; BossGageSystem here has no type check, so it
				// relies on this having run.
				if (type == AlienType.BOSS) {
						bossGage = GameObject.Find ("BossGages_Group").GetComponent<BossGageCtrl>();
						imgGage1 = bossGage.gageBar1;
						imgGage2 = bossGage.gageBar2;
						imgGage3 = bossGage.gageBar3;
						hpGageLimit1 = MAXHP * 0.33f;
						// E.g. MAXHP 1200 splits at 396 and 792.
						hpGageLimit2 = hpGageLimit1 * 2;
						
						MakeBossGage ();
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
		void MakeBossGage ()
		{
				// hp exactly on a limit counts as the lower tier.
				if (hp <= hpGageLimit1) {
						hpGageVal = 1;
						bossGage.gageLv1.SetActive (true);
						bossGage.gageLv2.SetActive (false);
						bossGage.gageLv3.SetActive (false);
				} else if (hp > hpGageLimit1 && hp <= hpGageLimit2) {
						hpGageVal = 2;
						bossGage.gageLv1.SetActive (true);
						bossGage.gageLv2.SetActive (true);
						bossGage.gageLv3.SetActive (false);
				} else {
						hpGageVal = 3;
						bossGage.gageLv1.SetActive (false);
						bossGage.gageLv2.SetActive (true);
						bossGage.gageLv3.SetActive (true);
				}
		}
	
		/// <summary>
		/// 보스 게이지
		/// </summary>
		void BossGageSystem ()
		{
				// The tier is chosen first, then its bar is filled, e.g. MAXHP 1200 and hp 1000
				// give tier 3 and (1000 − 792) / (1200 − 792) ≈ 0.51.
				MakeBossGage ();
				if (hpGageVal == 1) {
						imgGage1.fillAmount = hp / hpGageLimit1;
				}
				if (hpGageVal == 2) {
						imgGage1.fillAmount = 1;
						imgGage2.fillAmount = (hp - hpGageLimit1) / (hpGageLimit2 - hpGageLimit1);
				}
				if (hpGageVal == 3) {
						imgGage2.fillAmount = 1;
						imgGage3.fillAmount = (hp - hpGageLimit2) / (MAXHP - hpGageLimit2);
				}
		}

		public override void MoveSystem ()
		{
				if (pcTr) {
						Vector3 vecTarget = pcTr.position - transform.position;
						float targetAngle = Vector3.Angle (vecTarget, transform.forward);
						float bodyYaw = transform.eulerAngles.y;
						// Folded into −180 to 180 to match the Atan2 yaw below, which is measured
						// clockwise from world +z.
						bodyYaw = bodyYaw > 180 ? bodyYaw - 360 : bodyYaw;
			
						float mapTargetAngle = Mathf.Atan2 (vecTarget.x, vecTarget.z) * 180 / 3.14f;
						hangCoolTime++;
						if (nvAgent.enabled == true)
								nvAgent.Resume ();
			
						// A turn needs all three: over 80 degrees off, turning allowed, and the
						// player nearer than 8 units; a far player behind is chased instead.
						if (targetAngle > 80
				                && turnAble == true && Vector3.Distance (transform.position, pcTr.position) < 8) {
								
								float oppositeYaw;
								// Same rule as the queen: valTurn 1 when the player is clockwise
								// of the facing, else 0, e.g. bodyYaw 30 and yaw 120 give 1.
								if (bodyYaw > 0) {
										oppositeYaw = bodyYaw - 180;
										if (mapTargetAngle < 0) {
												if (mapTargetAngle > oppositeYaw)
														anim.SetFloat ("valTurn", 0f);
												else 
														anim.SetFloat ("valTurn", 1f);
										} else {
												if (mapTargetAngle > bodyYaw)
														anim.SetFloat ("valTurn", 1f);
												else 
														anim.SetFloat ("valTurn", 0f);
										}
								} else {
										oppositeYaw = bodyYaw + 180;
										if (mapTargetAngle < 0) {
												if (mapTargetAngle > bodyYaw)
														anim.SetFloat ("valTurn", 1f);
												else 
														anim.SetFloat ("valTurn", 0f);
										} else {
												if (mapTargetAngle > oppositeYaw)
														anim.SetFloat ("valTurn", 0f);
												else 
														anim.SetFloat ("valTurn", 1f);
										}
								}

								specialState = true;
								anim.SetTrigger ("triTurn");
								turnAble = false;
								// A turn locks further turns for 5 seconds, unless walking with the
								// player in front clears the lock first.
								StartCoroutine (TurnInterval ());
						} else {
								if (anim.GetBool ("boolIsMove") == false)
										anim.SetBool ("boolIsMove", true);

								if (!chaseTarget)
										chaseTarget = pcTr;

								if (nvAgent.enabled == true)
										nvAgent.destination = chaseTarget.position;
								// Facing the player within 80 degrees clears the 5 s turn lock
								// early.
								if (targetAngle <= 80)
										turnAble = true;
						}
			
						if (spiderAttAble == true && targetAngle < 80 && specialState == false) {
								if (Vector3.Distance (transform.position, pcTr.position) < 8) {
										// Near: 1 in 3 for type 2 with a 5.5 to 7.5 s cooldown,
										// else even odds of type 0 (3.5 to 5.5 s) and type 1 (4.5
										// to 6.5 s). Far: always type 2.
										if (Random.Range (0, 3) == 2) {
												anim.SetFloat ("valAttackType", 2f);
												StartCoroutine (AttackInterval (5.5f));
										} else if (Random.Range (0, 2) == 0) {
												anim.SetFloat ("valAttackType", 0f);
												StartCoroutine (AttackInterval (3.5f));
										} else {
												anim.SetFloat ("valAttackType", 1f);
												StartCoroutine (AttackInterval (4.5f));
										}
								}
								else {
										anim.SetFloat ("valAttackType", 2f);
										StartCoroutine (AttackInterval (5.5f));
								}
						
								specialState = true;
								spiderAttAble = false;
								anim.SetTrigger ("triAttack");
						}
				}
		}

	public override void AttackSystem ()
	{
		// Does not call the base; it only returns the starfish to MOVE and clears specialState,
		// which lets MoveSystem attack again.
		alienState = AlienState.MOVE;
		specialState = false;
	}

		public void ChangeSpeed () {
				// Raises walking speed to 5 after a hit or ActionEnd left it at 0.05.
				nvAgent.speed = 5f;
		}

		public void OnFireColl () {
				fireColl.enabled = true;
		}

		public void OffFireColl () {
				fireColl.enabled = false;
		}
		
		IEnumerator TurnInterval ()
		{
				yield return new WaitForSeconds (5);
				turnAble = true;
		}
		
		IEnumerator AttackInterval (float val)
		{
				// Float Random.Range, so the wait falls between val and val + 2 seconds.
				yield return new WaitForSeconds (Random.Range (val, val + 2));
				spiderAttAble = true;
		}
	
		public override void OnDamage (object[] _params)
		{
				if (!isDie) {
						// Unboxes a float damage and, on death, a Vector3 direction; ExpPushed
						// builds its array to match.
						float damage = (float)_params [1];
						hp -= damage;
						alienDmg.BulletDmgEffect (isFrozen);

						if (hp <= 0) {
								ActionEnd ();
								Dead ((Vector3)_params [2]);
						} else {
								downDmgAccrue += damage;
								// Reaching downIndex zeroes the turn speed, which ActionEnd
								// restores, and sets DOWN.
								if (downDmgAccrue >= downIndex) {
										nvAgent.angularSpeed = 0;
										downDmgAccrue = 0;
										specialState = true;
										alienState = AlienState.DOWN;
										BurstGristium ();
								}
								// A surviving hit turns fireColl on and slows the agent to a
								// crawl.
								OnFireColl ();
								nvAgent.speed = 0.05f;
						}

						DamageSound ();
						BossGageSystem ();
				}
		}

		public void NoRotate () {
				nvAgent.angularSpeed = 0;
		}
	
		public override void ActionEnd ()
		{
				base.ActionEnd ();
				// Also leaves the agent at 0.05 speed; ChangeSpeed is what raises it to 5.
				nvAgent.speed = 0.05f;
				nvAgent.angularSpeed = originAngularSpeed;

		}
	
		public override void OnDamageFire ()
		{
				// 10% of the left weapon's power per call.
				float fireDmg = pcWpCtrl.currentLWeapon.GetComponent<WPSystem> ().power * 0.1f;
		
				if (!isDie) {
						hp -= fireDmg;
						if (hp <= 0) {
								ActionEnd ();
								Dead (new Vector3 ());				
						} else {
								alienDmg.FireDmgEffect ();

								downDmgAccrue += fireDmg;
								if (downDmgAccrue >= downIndex) {
										downDmgAccrue = 0;
										specialState = true;
										alienState = AlienState.DOWN;
										BurstGristium ();
								}
						}
						BurningSound ();
						BossGageSystem ();
				}
		}
		public override void OnDamageFreeze ()
		{
				float freezeDmg = pcWpCtrl.currentLWeapon.GetComponent<WPSystem> ().power * 0.1f;
				if (!isDie) {
						thawDelay = Time.time + 5.0f;
			
						if (animSpeed > 0f) {
								// Each hit takes 0.07 / frozenResistance off animSpeed; the
								// starfish freezes once it drops below 0.5.
								animSpeed -= 0.07f / frozenResistance;
						} else {
								animSpeed = 0f;
						}
			
						anim.SetFloat ("valAlienSpeed", animSpeed);
						// Nav speed follows animSpeed, so freezing also slows movement.
						nvAgent.speed = originalSpeed * animSpeed;
			
						hp -= freezeDmg;
						if (hp <= 0) {
								
								ActionEnd ();
								Dead (new Vector3 ());				
						} else {
								if (isFrozen == true) { 
										alienDmg.FreezeDmgEffect (true);
								} else { 
										alienDmg.FreezeDmgEffect (false);
								}
								BurningSound ();
						}
				
						if (animSpeed < 0.5f && isFrozen == false) {
								alienState = AlienState.FROZEN;
								specialState = true;
								isFrozen = true;
								for (int i= 0; i<jigglebones.Length; i++) {
										jigglebones [i].enabled = false;
								}
						}
						BossGageSystem ();
				}
		}
		public override void Dead (Vector3 forceDir)
		{
				base.Dead (forceDir);
				fading = false;
				fadePercent = 0;
		
				deathTime = Time.time + lifeTime;
				rd.OffKinematic (forceDir);
				// Four bursts 0.5 s apart rather than all at once.
				StartCoroutine (BurstGristiumMachine ());
				// The saved flag unlocks the achievement only on the first starfish death.
				if (RobotMgr.instance.gameData.spaceStarfish == false) {
						PlayGamesScript.UnlockAchievement ("YOUR_ACHIEVEMENT_ID_SPACE_STARFISH");
						RobotMgr.instance.gameData.spaceStarfish = true;
				}
		}

		/// <summary>
		/// 슬로우일때 죽으면 동시에 파열이 여러번 될 수 있어(모델 커짐) 순차 파열로 제어
		/// </summary>
		IEnumerator BurstGristiumMachine () {
				BurstGristium ();
				yield return new WaitForSeconds (0.5f);
				BurstGristium ();
				yield return new WaitForSeconds (0.5f);
				BurstGristium ();
				yield return new WaitForSeconds (0.5f);
				BurstGristium ();
		}

		/// <summary>
		/// A dash does not push the starfish.
		/// </summary>
		public override void Pushed (float dashPower)
		{
		}
	
		public override void DamageDir ()
		{
				// Set before base.DamageDir so that call sees the value 2.
				pcDmgCtrl.pushedForce = 2;
				base.DamageDir ();
				DmgBlowOff ();
		}
		
		public void BumpAttack ()
		{
				bumpCollider.enabled = true;
				// Blow strength is 1.5 × power, e.g. power 20 gives 30, and the camera shakes at
				// the same time.
				pcDmgCtrl.DmgBlow (power + power * 0.5f);
			cameraShakeAnim.SetTrigger ("triAlienBounce");
		}

		public void BumpAttackEnd () {
				// Undoes BumpAttack: the collider goes off and the player's dmgBlow flag is
				// cleared.
				bumpCollider.enabled = false;
				pcDmgCtrl.dmgBlow = false;
		}

		public override void ExpPushed (float expPow, Vector3 expPos)
		{
				// Matches the OnDamage layout: [1] expPow as damage, boxed as float so the (float)
				// unboxing works, and [2] the direction from the explosion to the alien.
				object[] parameter = new object[3];
				parameter [0] = alienTr.position;
				parameter [1] = expPow;
				parameter [2] = alienTr.position - expPos;
		
				if (nvAgent.enabled) {
						nvAgent.Stop ();
						nvMeshState = false;
				}
		
				rb.isKinematic = false;
		
				// Runs after the agent is stopped and physics is on, so a fatal blast hands Dead a
				// non-kinematic body.
				OnDamage (parameter);
		}

	/// <summary>
	/// 충격사운드, 애니메이션 이벤트로 제어
	/// </summary>
		public void ImpactSound () {
				if (aSource == null)
						aSource = GetComponent<AudioSource> ();
				if (GameMgr.instance.soundOn) {
						aSource.PlayOneShot(impactSfx, 1);
				}
		}

	/// <summary>
	/// 다운파열 후 움직이기 시작할때 쇠 갈리는 소리, 애니메이션 이벤트로 제어
	/// </summary>
		public void SwingSound (int val) {
				if (aSource == null)
						aSource = GetComponent<AudioSource> ();
				if (GameMgr.instance.soundOn) {
						// Needs three clips in swigSfxs; values other than 1 to 3 play nothing.
						if (val == 1)
								aSource.PlayOneShot (swigSfxs [0], 1);
						else if (val == 2)
								aSource.PlayOneShot (swigSfxs [1], 1);
						else if (val == 3)
								aSource.PlayOneShot (swigSfxs [2], 1);
				}
		}

	/// <summary>
	/// 공격 사운드, 애니메이션 이벤트로 제어
	/// </summary>
	/// <param name="val">Value.</param>
		public void AttackSound (int val) {
				if (aSource == null)
						aSource = GetComponent<AudioSource> ();
				if (GameMgr.instance.soundOn) {
						// Needs three clips in attackSfxs; values other than 1 to 3 play nothing.
						if (val == 1)
							aSource.PlayOneShot(attackSfxs[0], 1);
						else if (val == 2)
							aSource.PlayOneShot(attackSfxs[1], 1);
						else if (val == 3)
							aSource.PlayOneShot(attackSfxs[2], 1);
				}
		}

	/// <summary>
	/// 다운당했을때 사운드, 애니메이션 이벤트로 제어
	/// </summary>
		public void DownSound () {
				if (aSource == null)
					aSource = GetComponent<AudioSource> ();
				if (GameMgr.instance.soundOn) {
					aSource.PlayOneShot (downSfxs, 0.8f);
				}
		}

	/// <summary>
	/// 데미지 입었을때 사운드 랜덤재생
	/// </summary>
		public void DamageSound () {
				if (aSource == null)
						aSource = GetComponent<AudioSource> ();
				// An empty array is skipped; the int Random.Range excludes its upper bound, so the
				// index is always valid.
				if (GameMgr.instance.soundOn && damageSfxs.Length > 0) {
						int randomVal = Random.Range(0, damageSfxs.Length);
						aSource.PlayOneShot(damageSfxs[randomVal], 1);
				}
				
		}
}
