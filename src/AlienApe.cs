/*
 * Drives a large ape alien on top of the shared alien behaviour: it turns in place when the player
 * is more than 60 degrees off its facing, picks among three attack types, and goes down each time
 * accumulated damage reaches a set share of its enabled health. Bullet, fire and freeze hits share
 * the same death and down rules and each refreshes a three-segment boss health gauge. Death
 * releases four gristium bursts half a second apart. The sound methods play clips from the
 * inspector arrays only when sound is on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(AlienDmg))]
public class AlienApe : AlienCtrl
{
	public int downCount = 5;
	/// <summary>
	/// Cleared when a turn starts and restored by TurnInterval five seconds later, so turns cannot
	/// chain.
	/// </summary>
	bool turnAble = true;
	/// <summary>
	/// Gate for starting an attack; AttackInterval sets it again after a random one to five second
	/// wait.
	/// </summary>
	bool spiderAttAble;

	//보스게이지
	BossGageCtrl bossGage;
	Image imgGage1, imgGage2, imgGage3;
	float originAngularSpeed;
	/// <summary>
	/// Which gauge segment, 1 to 3, the current hp falls in; set by MakeBossGage.
	/// </summary>
	int hpGageVal;
	/// <summary>
	/// Segment boundaries at a third and two thirds (0.66) of MAXHP, set in Start for the boss type
	/// only.
	/// </summary>
	float hpGageLimit1, hpGageLimit2;

	public Collider bumpCollider;
	public AudioClip[] attackSfxs;
	public AudioClip[] stepSfxs;
	public AudioClip impectSfxs;
	public AudioClip[] swingSfxs;
	public AudioClip[] damageSfxs;
	public AudioClip downSfxs;

	public override void OnEnable()
	{
		base.OnEnable();
		// The down threshold comes from hp at enable time; with hp 1000 and downCount 5, every 200
		// accumulated damage knocks the ape down.
		downIndex = hp / downCount;
		// Saved so ActionEnd can restore turning after NoRotate or a down has set angular speed to
		// zero.
		originAngularSpeed = nvAgent.angularSpeed;
		spiderAttAble = true;
		// The bump collider stays off except between BumpAttack and BumpAttackEnd.
		bumpCollider.enabled = false;
	}

	public override void Start()
	{
		base.Start();
		// Only the boss type looks up the shared gauge group by name; the gauge fields and limits
		// stay unset for other types.
		if(type == AlienType.BOSS)
		{
			bossGage = GameObject.Find("BossGages_Group").GetComponent<BossGageCtrl>();
			imgGage1 = bossGage.gageBar1;
			imgGage2 = bossGage.gageBar2;
			imgGage3 = bossGage.gageBar3;
			// With MAXHP 900 the limits are 297 and 594.
			hpGageLimit1 = MAXHP * 0.33f;
			hpGageLimit2 = hpGageLimit1 * 2;
			MakeBossGage();
		}
	}

	/// <summary>
	/// Only unhooks the wave maker's death handler; it does not call the base OnDisable.
	/// </summary>
	public override void OnDisable()
	{
		if(waveMaker != null)
		{
			OnAlienDead -= waveMaker.OnAlienDead;
		}
	}
		
	/// <summary>
	/// Chooses the segment by comparing hp with the two limits and toggles the level objects to
	/// match; with limits 297 and 594, hp 400 gives segment 2.
	/// </summary>
	void MakeBossGage()
	{
		if(hp <= hpGageLimit1)
		{
			hpGageVal = 1;
			bossGage.gageLv1.SetActive(true);
			bossGage.gageLv2.SetActive(false);
			bossGage.gageLv3.SetActive(false);
		}
		else if(hp > hpGageLimit1 && hp <= hpGageLimit2)
		{
			hpGageVal = 2;
			bossGage.gageLv1.SetActive(true);
			bossGage.gageLv2.SetActive(true);
			bossGage.gageLv3.SetActive(false);
		}
		else
		{
			hpGageVal = 3;
			bossGage.gageLv1.SetActive(false);
			bossGage.gageLv2.SetActive(true);
			bossGage.gageLv3.SetActive(true);
		}
	}

	void BossGageSystem()
	{
		//현재 hp에 맞는 게이지 설정
		MakeBossGage();

		//게이지 표시
		if(hpGageVal == 1)
		{
			imgGage1.fillAmount = hp / hpGageLimit1;	//1번 게이지의 fillAmount를 변경
		}
		// Only the active segment's fill is computed; the segment below is forced full and the one
		// above is not touched here.
		if(hpGageVal == 2)
		{
			imgGage1.fillAmount = 1;  //1번게이지의 hp가 채워져 있는 상태
			// With hp 450 and limits 297 and 594 this is 153 / 297, about 0.52.
			imgGage2.fillAmount = (hp - hpGageLimit1) / (hpGageLimit2 - hpGageLimit1);	//현재 체력으로부터 1게이지 hp뺀 나머지 X / 2게이지의 최대체력은 Limit2에서 Limit1을 뺀 값
		}
		if(hpGageVal == 3)
		{
			imgGage2.fillAmount = 1;  //1,2번게이지의 hp가 채워져 있는 상태
			// With MAXHP 900 and hp 800 this is 206 / 306, about 0.67.
			imgGage3.fillAmount = (hp - hpGageLimit2) / (MAXHP - hpGageLimit2);	//현재 체력으로부터 12게이지 hp뺀 나머지 X / 3게이지의 최대체력은 MAXHP에서 Limit2을 뺀 값
		}

	}

	/// <summary>
	/// Each call either starts a turn or steers the agent toward the player, then may start an
	/// attack; nothing happens while pcTr is unset.
	/// </summary>
	public override void MoveSystem()
	{
		if(pcTr)
		{
			Vector3 dirToPc = pcTr.position - transform.position;
			float angle = Vector3.Angle(dirToPc, transform.forward);		//자신이 바라보는 벡터와 플레이어를 향한 벡터의 사이각
			// eulerAngles.y lies in 0 to 360, so it is folded to -180 to 180 to match the Atan2
			// range used below.
			float _bodyDeg = transform.eulerAngles.y;
			_bodyDeg = _bodyDeg > 180 ? _bodyDeg - 360 : _bodyDeg;  // 0 ~ 180 , 0 ~ -180으로 변경
			// World yaw of the direction to the player in degrees, measured from +z toward +x,
			// converted with 3.14 as pi.
			float _dirDeg = Mathf.Atan2 (dirToPc.x, dirToPc.z) * 180 / 3.14f;
			//행동해재 쿨타임 증가
			hangCoolTime++;

			if(nvAgent.enabled == true) 
			{
				nvAgent.Resume();
			}

			//턴 조건
			if(angle > 60.0f && turnAble == true)
			{
				//우향턴
				if(_bodyDeg > 0.0f)
				{
					// target is the heading opposite the body; valTurn ends up 1 when the player
					// lies clockwise of the facing and 0 when counterclockwise. Example: body 90
					// and player yaw 150 give 1; player yaw -30 is above target -90 and gives 0.
					float target = _bodyDeg - 180;
					if(_dirDeg < 0)
					{
						if(_dirDeg > target)
						{
							anim.SetFloat("valTurn", 0);
						}
						else
						{
							anim.SetFloat("valTurn", 1);
						}
					}
					else
					{
						if(_dirDeg > _bodyDeg)
						{
							anim.SetFloat("valTurn", 1);
						}
						else
						{
							anim.SetFloat("valTurn", 0);
						} 
					}

				}
				//좌향턴
				else
				{
					// Mirror case for a body yaw at or below 0: with body -90 the target is 90, so
					// player yaw -30 gives 1 and player yaw 120 gives 0.
					float target = _bodyDeg + 180;
					if(_dirDeg < 0)
					{
						if(_dirDeg > _bodyDeg)
						{
							anim.SetFloat("valTurn", 1);
						}
						else
						{
							anim.SetFloat("valTurn", 0);
						}
					}
					else
					{
						if(_dirDeg > target)
						{
							anim.SetFloat("valTurn", 0);
						}
						else
						{
							anim.SetFloat("valTurn", 1);
						}
					}
				}
				// Setting specialState here also blocks the attack check below in the same call.
				specialState = true;
				anim.SetTrigger("triTurn");
				turnAble = false;
				StartCoroutine(TurnInterval());
			}
			else
			{
				//이 동 애 니 메 이 션 중 이 아 니 면
				if(anim.GetBool("boolIsMove") == false)
				{
					anim.SetBool("boolIsMove", true);
				}
				if(chaseTarget == null)
				{
					chaseTarget = pcTr;
				}
				if(nvAgent.enabled == true) nvAgent.destination = chaseTarget.position;
			}

			//애 거 미 공 격 조 건
			if(spiderAttAble == true && angle<60.0f && specialState == false)
			{
				// Within 8 units each attack type 0, 1 or 2 has a one-in-three chance, since
				// integer Random.Range excludes its max; farther away the type is always 2.
				if(Vector3.Distance(transform.position, pcTr.position) < 8.0f)
				{
					//2번만 또 나가기
					if(Random.Range(0,3) == 2)
					{
						anim.SetFloat("valAttackType", 2);
					}
					else
					{
						if(Random.Range(0,2) == 0) anim.SetFloat("valAttackType", 0);
						else anim.SetFloat("valAttackType", 1);
					}
				}
				else
				{
					anim.SetFloat("valAttackType", 2);
				}
				specialState = true;
				spiderAttAble = false;
				anim.SetTrigger("triAttack");
				StartCoroutine(AttackInterval());
			}
		}
	}

	IEnumerator TurnInterval()
	{
		yield return new WaitForSeconds(5.0f);
		turnAble = true;
	}

	IEnumerator AttackInterval()
	{
		yield return new WaitForSeconds(Random.Range(1.0f, 5.0f));
		spiderAttAble = true;
	}

	/// <summary>
	/// _params[1] must hold the float damage and _params[2] the Vector3 force direction used if
	/// this hit kills.
	/// </summary>
	public override void OnDamage(object[] _params)
	{
		if(isDie == false)
		{
			float damage = (float)_params[1];
			//체력값 차감
			hp -= damage;
			// 타격 HitEffect 처리
			alienDmg.BulletDmgEffect(isFrozen);

			//체력이 0이하가 되면 사맛
			if(hp <= 0)
			{
				ActionEnd();
				Dead((Vector3)_params[2]);
			}
			else
			{
				downDmgAccrue += damage;
				//누적대미지가 다운인덱스를 넘어서면 다운
				if(downDmgAccrue >= downIndex)
				{
					// Turning stays off for the whole down and comes back only through ActionEnd.
					nvAgent.angularSpeed = 0.0f;
					//누적 대미지량 초기화
					downDmgAccrue = 0.0f;
					specialState = true;
					alienState = AlienState.DOWN;
					BurstGristium();
				}
			}
			// Sound and gauge update run on every hit, including the killing one.
			DamageSound();
			BossGageSystem();
		}
	}

	public void NoRotate()
	{
		nvAgent.angularSpeed = 0.0f;
	}

	public override void ActionEnd()
	{
		base.ActionEnd();
		nvAgent.angularSpeed = originAngularSpeed;
	}

	//화 염 방 사 기 대 미 지
	public override void OnDamageFire()
	{
		//해 당 무 기 의 power 를 받 아 오 기
		float power = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
		// Fire damage is a tenth of the player's current left weapon power, read before the death
		// check; unlike a bullet down, a fire down leaves angular speed unchanged.
		if(isDie == false)
		{
			hp -= power;
			//체력이 0이하가 되면 사맛
			if(hp <= 0)
			{
				ActionEnd();
				Dead(new Vector3(0f, 0f, 0f));
			}
			else
			{
				alienDmg.FireDmgEffect();
				//누적대미지가 다운인덱스를 넘어서면 다운
				downDmgAccrue += power;
				if(downDmgAccrue >= downIndex)
				{
					//누적 대미지량 초기화
					downDmgAccrue = 0.0f;
					specialState = true;
					alienState = AlienState.DOWN;
					BurstGristium();
				}
			}
			BurningSound();
			BossGageSystem();
		}
	}

	//빙 결 채 시 작 연 출 발 동 조 건
	public override void OnDamageFreeze()
	{
		float power = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
		if(isDie == false)
		{
			// Each freeze hit pushes the thaw time five seconds ahead.
			thawDelay = Time.time + 5.0f;

			// Each hit slows animation by 0.07 / frozenResistance; with resistance 1 and starting
			// speed 1, the eighth hit reaches 0.44, under the 0.5 freeze threshold.
			if(animSpeed > 0.0f)
			{
				animSpeed -= (0.07f / frozenResistance);
			}
			else
			{
				animSpeed = 0;
			}

			anim.SetFloat("valAlienSpeed", animSpeed);
			// Agent speed is scaled by animation speed so movement slows with the animation.
			nvAgent.speed = originalSpeed * animSpeed;

			hp -= power;
			if(hp <= 0)
			{
				ActionEnd();
				Dead(new Vector3(0f, 0f, 0f));
			}
			else
			{
				if(isFrozen == true )
				{
					alienDmg.FreezeDmgEffect(true);		//계 속 소 환
				}
				else
				{
					alienDmg.FreezeDmgEffect(false);	//한 번 만 소 환
				}
				BurningSound();
			}

			// Freezing is entered once; isFrozen stops repeats, and the jiggle bones are turned
			// off while frozen.
			if(animSpeed < 0.5f && isFrozen == false)
			{
				alienState = AlienState.FROZEN;
				specialState = true;
				isFrozen = true;
				for(int i = 0; i < jigglebones.Length; i++)
				{
					jigglebones[i].enabled = false;
				}
			}
			BossGageSystem();
		}
	}

	public override void Dead(Vector3 forceDir)
	{
		base.Dead(forceDir);

		#region FADE DECLARE
		fading = false;
		fadePercent = 0.0f;
		deathTime = Time.time + lifeTime;
		#endregion

		//NavMeshAgent 기능을 끔
		rd.OffKinematic(forceDir);
		
		// Four bursts half a second apart, spanning 1.5 seconds.
		StartCoroutine(BurstGristiumMachine());

	    // The saved flag makes the achievement unlock only on the first ape death recorded in the
	    // game data.
	    if (RobotMgr.instance.gameData.bigApe == false)
		{
			PlayGamesScript.UnlockAchievement("YOUR_BIG_APE_ACHIEVEMENT_ID");	
			RobotMgr.instance.gameData.bigApe = true;
		}
	}

	IEnumerator BurstGristiumMachine()
	{
		BurstGristium();
		yield return new WaitForSeconds(0.50f);
		BurstGristium();
		yield return new WaitForSeconds(0.50f);
		BurstGristium();
		yield return new WaitForSeconds(0.50f);
		BurstGristium();
	}

	/// <summary>
	/// Left empty so dash pushes do not move the ape.
	/// </summary>
	public override void Pushed(float dashPower)
	{
	}

	//아 주 크 므 로 약 간 뒤 로 밀 림
	public override void DamageDir()
	{
		// Pushes the player twice as hard as the smaller aliens' 1.0, then calls DmgBlowOff.
		pcDmgCtrl.pushedForce = 2.0f;
		base.DamageDir();
		DmgBlowOff();
	}

	public void BumpAttack()
	{
		bumpCollider.enabled = true;
		// Bump damage is 1.5 times power; power 20 deals 30.
		pcDmgCtrl.DmgBlow(power + (power * 0.5f));
	}

	public void BumpAttackEnd()
	{
		bumpCollider.enabled = false;
		// Clears the player's dmgBlow flag along with the collider.
		pcDmgCtrl.dmgBlow = false;
	}

	/// <summary>
	/// Values 1 to 3 pick clips 0 to 2; any other value plays nothing. The AudioSource is fetched
	/// on first use, as in the other sound methods.
	/// </summary>
	public void AttackSound(int val)
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true)
		{
			if(val == 1)
			{
				aSource.PlayOneShot(attackSfxs[0], 0.8f);
			}
			else if(val == 2)
			{
				aSource.PlayOneShot(attackSfxs[1], 0.8f);
			}
			else if(val == 3)
			{
				aSource.PlayOneShot(attackSfxs[2], 0.8f);
			}
		}
	}

	/// <summary>
	/// Any value other than 1 plays the second step clip.
	/// </summary>
	public void StepSound(int val)
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true)
		{
			if(val == 1)
			{
				aSource.PlayOneShot(stepSfxs[0], 1.0f);
			}
			else
			{		                                                                    
				aSource.PlayOneShot(stepSfxs[1], 1.0f);
			}
		}
	}

	public void ImpectSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true)
		{
			aSource.PlayOneShot(impectSfxs, 1.0f);
		}
	}

	public void SwingSound(int val)
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true)
		{
			if(val == 1)
			{
				aSource.PlayOneShot(swingSfxs[0], 1.0f);
			}
			else if(val == 2)
			{
				aSource.PlayOneShot(swingSfxs[1], 1.0f);
			}
		}
	}

	/// <summary>
	/// The length check avoids picking from an empty array; integer Random.Range never returns
	/// damageSfxs.Length.
	/// </summary>
	public void DamageSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true && damageSfxs.Length > 0)
		{
			int index = Random.Range(0, damageSfxs.Length);
			aSource.PlayOneShot(damageSfxs[index], 1.0f);
		}
	}

	public void DownSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true)
		{
			aSource.PlayOneShot(downSfxs, 1.0f);
		}
	}
}
