using UnityEngine;
using System.Collections;

using UnityEngine.UI;

[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]

public class AlienQueen : AlienCtrl
{
	public 	ParticleSystem fireParticle;
	public 	Collider bumpCollider;

	public 	AudioClip[] attackSfxs;
	public 	AudioClip[] swingSfxs;
	public 	AudioClip fireSfxs;
	
	public 	AudioClip impactSfx;
	public 	AudioClip stepSfx;
	public 	AudioClip downSfx;

	bool turnAble = true;
	public 	int downCount = 5;
	
	//--------------------------------------------
	//--- 스파이터 전용
	
	bool spiderAttAble;
	float originAngularSpeed;
	
	//--- UI
	BossGageCtrl bossGage;
	
	Image imgGage1;
	Image imgGage2;
	Image imgGage3;
	
	int hpGageVal;
	
	float hpGageLimit1;
	float hpGageLimit2;
	
	//====================================================
	//====================================================
	
	public override void OnEnable()
	{	
		base.OnEnable();
			
		// Down threshold: accumulated damage needed for one knockdown; with hp 1000 and downCount
		// 5 it is 200.
		downIndex = hp / downCount;
		
		// Saved so ActionEnd can restore turning after knockdowns and NoRotate set it to zero.
		originAngularSpeed = nvAgent.angularSpeed;
		
		spiderAttAble = true;
		
		//--- 충돌체
		bumpCollider.enabled = false;
	}
	
	//====================================================
	
	public override void Start()
	{
		base.Start();	
		
		//--- 보스라면 UI에 등록
		if(type == AlienType.BOSS)
		{
			bossGage = GameObject.Find("BossGages_Group").GetComponent<BossGageCtrl>();
			
			imgGage1 = bossGage.gageBar1;
			imgGage2 = bossGage.gageBar2;
			imgGage3 = bossGage.gageBar3;
			
			// Gage thresholds split MAXHP in thirds, e.g. MAXHP 900 gives 297 and 594.
			hpGageLimit1 = MAXHP*0.33f;
			hpGageLimit2 = hpGageLimit1*2.0f;

			MakeBossGage();
		}
	}
	
	//====================================================
	//====================================================
	
	public override void OnDisable()
	{
		// Unsubscribes from the wave maker only; base OnDisable is deliberately not called here.
		if(waveMaker != null) {
			OnAlienDead -= waveMaker.OnAlienDead;
		}
	}
	
	//====================================================
	
	void MakeBossGage()
	{
		// Selects which bars are shown from current hp: one bar at or below the first third, two
		// up to the second, else the top pair.
		if(hp <= hpGageLimit1)
		{	
			hpGageVal= 1;
			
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
	
	//====================================================
	void BossGageSystem()
	{
		MakeBossGage();
		
		if(hpGageVal == 1)
		{
			// Each bar fills over its own third, e.g. hp 150 with limit 297 fills about 0.5.
			imgGage1.fillAmount = hp / (hpGageLimit1);
		}
		if(hpGageVal == 2)
		{
			imgGage1.fillAmount = 1;
			imgGage2.fillAmount = (hp - hpGageLimit1) / (hpGageLimit2 - hpGageLimit1);
		}
		if(hpGageVal == 3)
		{
			imgGage2.fillAmount = 1;
			imgGage3.fillAmount = (hp - hpGageLimit2) / (MAXHP - hpGageLimit2);
		}
	}
	
	//====================================================
	//====================================================
	
	public override void AttackSystem()
	{
		base.AttackSystem();

		//--- 공격 타입 설정
		int randTemp = Random.Range(0, 10);
			
		//--- 플레이어와 에이리언의 방향값(방향벡터, 포지션차) 구하기
		Vector3 dirTemp = pcTr.position - transform.position;
		// Angle in 0 to 180 between facing and the player direction, without left or right sign.
		float angleTemp = Vector3.Angle(dirTemp, transform.forward);
		//--- 앞 뒤 방향(0~180 -> 180을 0으로 변경)
		float eulerTemp = transform.eulerAngles.y;
		// Maps yaw from 0..360 into -180..180 so front and back halves can be told apart by sign.
		eulerTemp = (eulerTemp > 180.0f) ? eulerTemp-360 : eulerTemp;
		//--- 좌우 방향(-180~180)
		float charSidleAngleTemp = Mathf.Atan2(dirTemp.x, dirTemp.z) * 180.0f / 3.14f; // radian to angle
		
		// Past 60 degrees the queen either charges while turning or plays a turn animation chosen
		// by valTurn.
		if(angleTemp > 60.0f)	//--- 일정 각도를 벗어났다면 일직선 공격 방향으로 회전
		{
			//--- Follow, AM_Run_Attack, TriAttack, 이벤트 : AttackOff, OnFlame(다운 상태 이와 유사함) : 처리
			if(randTemp == 1 || randTemp == 2)	//--- AM_Run_Attack 먼저 : 회전한 상태로 이동하고 있으므로 공격하겠금 정렬
			{
				anim.SetFloat("ValAttType", 1.0f);
				anim.SetTrigger("triAttack");
				// The argument is a frame count, so the tracking time depends on frame rate.
				StartCoroutine(SmoothRotation(40));
			}
			else	//--- turn 먼저 : 회전이 끝난 후 공격방향으로 정렬
			{
				//--- 좌우 배후 tree
				if(eulerTemp > 0.0f)	//--- 배후(0.0~180.0)
				{
					float eulTemp = eulerTemp - 180.0f;
					
					if(charSidleAngleTemp < 0.0f)
					{
						//--- 좌측 뒤에서 플레이어가 옆을 향할 때(측면 중 각도 70도 이하)
						if(angleTemp < 70.0f)
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulTemp)
							{
								anim.SetFloat("valTurn", 0.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 1.0f);
							}
						}
						//--- 정면 후면에서 플레이어가 뒤를 향할 때(정면 및 후면 70도 이상)
						else	
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulTemp)
							{
								anim.SetFloat("valTurn", 3.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 4.0f);
							}
						}
					}
					else
					{
						//--- 우측 뒤에서 플레이어가 옆을 향할 때(측면 중 각도 70도 이하)
						if(angleTemp < 70.0f)
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulerTemp)
							{
								anim.SetFloat("valTurn", 1.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 0.0f);
							}
						}
						//--- 정면 후면에서 플레이어가 뒤를 향할 때(정면 및 후면 70도 이상)
						else	
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulerTemp)
							{
								anim.SetFloat("valTurn", 3.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 4.0f);
							}
						}
					}
				}
				else	//--- 전면(-0.0~180.0)
				{
					float eulTemp = eulerTemp + 180.0f;
					
					if(charSidleAngleTemp < 0.0f)
					{
						//--- 좌측 전방에서 플레이어가 옆을 향할 때(측면 중 각도 70도 이하)
						if(angleTemp < 70.0f)
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulerTemp)
							{
								anim.SetFloat("valTurn", 1.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 0.0f);
							}
						}
						//--- 정면 후면에서 플레이어가 뒤를 향할 때(정면 및 후면 70도 이상)
						else	
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulerTemp)
							{
								anim.SetFloat("valTurn", 3.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 4.0f);
							}
						}
					}
					else
					{
						//--- 우측 전방에서 플레이어가 옆을 향할 때(측면 중 각도 70도 이하)
						if(angleTemp < 70.0f)
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulTemp)
							{
								anim.SetFloat("valTurn", 0.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 1.0f);
							}
						}
						//--- 정면 후면에서 플레이어가 뒤를 향할 때(정면 및 후면 70도 이상)
						else	
						{
							//--- 이전 방향보다 우측일 때
							if(charSidleAngleTemp > eulTemp)
							{
								anim.SetFloat("valTurn", 3.0f);
							}
							else
							{
								anim.SetFloat("valTurn", 4.0f);
							}
						}
					}
				}
			}
			
			// Marks the queen busy so no new attack starts until the turn animation ends.
			specialState = true;
			
			anim.SetTrigger("triTurn");
		}
		else if(animSpeed > 0.5f)	//--- 알맞은 각도 안
		{
			// Of 0..9, values 1 and 2 give type 1 (20%), 3 gives type 2 (10%), the rest type 0
			// (70%).
			if(randTemp == 1 || randTemp == 2)
			{
				anim.SetFloat("ValAttType", 1.0f);
				anim.SetTrigger("triAttack");
				StartCoroutine(SmoothRotation(40));
			}
			else if(randTemp == 3)
			{
				anim.SetFloat("ValAttType", 2.0f);
				anim.SetTrigger("triAttack");
				StartCoroutine(SmoothRotation(20));
			}
			else
			{
				anim.SetFloat("ValAttType", 0.0f);
				anim.SetTrigger("triAttack");
				StartCoroutine(SmoothRotation(10));	//--- 방해 연출 갈고리 공격
			}
		}
	}
	
	//====================================================

	IEnumerator SmoothRotation(int limit)
	{
		int duration = 0;
		
		while(duration < limit)
		{
			Quaternion rot = Quaternion.LookRotation(pcTr.position - alienTr.position);
			alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime*7.0f);
			
			yield return null;
			
			duration++;
		}
	}
	
	//====================================================
	//====================================================
	
	public override bool AttackCheck()
	{
		if(!Player.isDie)
		{
			//--- 알아서 판단하라(탄알이 관통 방지 정도는 해준다...)
			int layerTemp = -1;
			// Starting from -1 (all layers) and subtracting bits excludes these layers from ground
			// rays.
			layerTemp -= (1 << LayerMask.NameToLayer("SHELL"));
			layerTemp -= (1 << LayerMask.NameToLayer("ITEM"));
			layerTemp -= (1 << LayerMask.NameToLayer("PLAYER"));
			layerTemp -= (1 << LayerMask.NameToLayer("ALIEN"));
			layerTemp -= (1 << LayerMask.NameToLayer("RAGDOLL"));
			
			// hangCoolTime above 1 throttles the checks; attAble prevents switching back to the
			// player after a target falls.
			if(hangCoolTime > 1 && attAble)	//--- 장애 예방용, attAble : 목표 파괴 -> 플레이어 전환 방지
			{
				//--- 지형 확인
				Vector3 rayPosTemp = rayPos.position;
				RaycastHit hitTemp;
				
				if(Physics.Raycast(rayPosTemp, Vector3.down, out hitTemp, 1.0f, layerTemp))
				{
					//--- 방향
					Vector3 rayPosTemp2 = rayPos.position + rayPos.forward*0.2f;	//--- 약간 앞(+), 밑으로(-)
					RaycastHit hitTemp2;
					
					if(Physics.Raycast(rayPosTemp2, Vector3.down, out hitTemp2, 1.0f, layerTemp))
					{
						//--- 기울기(높낮이 차이)
						Vector3 newPointTemp = new Vector3(hitTemp.point.x, hitTemp.point.y + 0.3f, hitTemp.point.z);
						Vector3 newPointTemp2 = new Vector3(hitTemp2.point.x, hitTemp2.point.y + 0.3f, hitTemp2.point.z);
						
						//--- 방향의 방향(!!)
						Vector3 dirTemp = (newPointTemp2 - newPointTemp).normalized;
						
						//--- Alien과 target(탄피 아님) 간 장애물이 있는 확인(타겟에 한해서 어떠한 장애물도 수용하지 않음 - 명확하게/결정적으로 보이게) + 적이 건축물에 끼기 현상을 동시에 처리
						RaycastHit hit;
						// Rays fan out forward, sideways and backward; the first one that hits
						// decides the result.
						if(Physics.Raycast(newPointTemp, dirTemp, out hit, attCheckDist, 524544) || 
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(0.5f, 0.0f, 1.0f), out hit, attCheckDist, 524544) ||
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(-0.5f, 0.0f, 1.0f), out hit, attCheckDist, 524544) ||
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(1.0f, 0.0f, 1.0f), out hit, attCheckDist, 524544) ||
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(-1.0f, 0.0f, 1.0f), out hit, attCheckDist, 524544) ||
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(1.0f, 0.0f, 0.0f), out hit, attCheckDist, 524544) ||
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(-1.0f, 0.0f, 0.0f), out hit, attCheckDist, 524544) ||
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(0.5f, 0.0f, -1.0f), out hit, attCheckDist, 524544) ||
						   Physics.Raycast(rayPos.position, rayPos.TransformVector(-0.5f, 0.0f, -1.0f), out hit, attCheckDist, 524544))
						{
							// Only a player hit confirms an attack; hangCoolTime resets so checks
							// wait again.
							if(hit.collider.CompareTag("PLAYER"))	//target은 target일 뿐 canSeePC와는 분명 별개다...(어쩔 수 없이 다른 곳으로 간 것이라도 target을 향해서 다가갈 경우도 있으므로...)
							{
								hangCoolTime = 0;
								return true;
							}
							else if(dist < 15.0f)	//--- 20에서 수정하니 탄알 방해 연출이 보기 좋다
							{
								//--- 타겟은 표적 : 그 외의 타겟이 있다면 장애물일 뿐
								if(!hit.collider.CompareTag("PLAYER") && !chaseTarget.GetComponent<AlienTarget>().isDestroy)
								{
									TargetAttackSystem();
								}
								else	//--- 플레이어가 표적이라면
								{
									ChaseTargetSelect();
								}
								
								hangCoolTime = 0;
							}
						}
					}
				}
			}
		}
		
		return false;
	}
	

	//--- 애니매이터 이벤트
	public void OnFire()
	{
		fireParticle.Play();
	}
	
	public void OffFire()
	{
		fireParticle.Stop();
	}
	
	//====================================================
	
	public override void OnDamage(object[] _params)
	{
		if(!isDie)
		{
			// Parameters: index 1 holds the damage as float, index 2 the death force direction.
			float dmg =(float)_params[1];
			hp -= dmg;
			
			alienDmg.BulletDmgEffect(isFrozen);
			
			if(hp <= 0.0f)	//--- 사망
			{
				ActionEnd();
				
				Dead((Vector3)_params[2]);
				
				// On death all boss bars are hidden; BossGageSystem runs only while she lives.
				bossGage.gageLv1.SetActive(false);
				bossGage.gageLv2.SetActive(false);
				bossGage.gageLv3.SetActive(false);
			}
			else
			{
				//--- 다운 누적 손상
				downDmgAccrue += dmg;
				
				// A knockdown costs all accumulated damage, so each threshold reached yields one
				// down.
				if(downDmgAccrue >= downIndex)
				{
					//--- 불 끄고 회전 정지
					OffFire();
					
					// Turning is frozen while down and restored in ActionEnd.
					nvAgent.angularSpeed = 0.0f;
					
					downDmgAccrue = 0.0f;
					
					specialState = true;	//--- 애니매이션이 forceDir 값으로 때리고 다 되면 더 다운 실행 방지
					//--- 다운 (이동 제한)
					alienState = AlienState.DOWN;
					
					//--- 살점 발사 등
					BurstGristium();
				}
				
				BossGageSystem();
			}
		}
	}
	
	//--- 애니매이터에서 호출
	public void NoRotate()
	{
		nvAgent.angularSpeed = 0.0f;
	}
	
	public override void ActionEnd()
	{
		base.ActionEnd();
		
		nvAgent.angularSpeed = originAngularSpeed;
	}
	
	//====================================================
	//====================================================
	
	public override void OnDamageFire()
	{
		// Fire damage is a tenth of the current weapon's power per call.
		float fireDmg = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
		
		if(!isDie)
		{
			// Damage is subtracted before the death check, so the fire tick that takes hp to zero
			// kills.
			hp -= fireDmg;
			
			if(hp <= 0)
			{
				ActionEnd();
				
				Dead(new Vector3(0.0f, 0.0f, 0.0f));
			}
			else
			{
				alienDmg.FireDmgEffect();
				
				//--- 다운 판단(누적 손상 비율 기반)
				downDmgAccrue += fireDmg;
				
				if(downDmgAccrue >= downIndex)
				{
					downDmgAccrue = 0.0f;
					
					specialState = true;	//--- 애니매이션이 forceDir 값으로 때리고 다 되면 더 다운 실행 방지
					//--- 다운 (이동 제한)
					alienState = AlienState.DOWN;
					
					//--- 살점 발사 등
					BurstGristium();
				}
			}
			
			//--- 불 사운드 처리
			BurningSound();
			
			BossGageSystem();
		}
	}
	
	//====================================================
	//====================================================
	
	public override void OnDamageFreeze()
	{
		float freezeDmg = pcWpCtrl.currentLWeapon.GetComponent<WPSystem>().power * 0.1f;
		
		if(!isDie)
		{
			//--- Thaw : 꽁꽁처리
			thawDelay = Time.time + 5.0f;
			
			//--- 속도 감소
			if(animSpeed > 0.0f)
			{
				// Each freeze hit cuts speed by 0.07 divided by resistance, e.g. resistance 1
				// needs 8 hits to go below 0.5.
				animSpeed -= 0.07f / frozenResistance;
			}
			else
			{
				animSpeed = 0.0f;
			}
				
			anim.SetFloat("valAlienSpeed", animSpeed);
			
			// Navigation speed is scaled together with animation speed so movement matches the
			// slowed animation.
			nvAgent.speed = originalSpeed * animSpeed;
			
			hp -= freezeDmg;
			
			if(hp <= 0)
			{
				ActionEnd();
				
				Dead(new Vector3(0.0f, 0.0f, 0.0f));
			}
			else
			{
				//--- 총알 이펙트 : 빙결탄
				if(isFrozen)
				{
					alienDmg.FreezeDmgEffect(true);
				}
				else
				{
					alienDmg.FreezeDmgEffect(false);
				}
				
				BurningSound();
			}
			
			// Frozen state starts once speed drops below half and is entered only once per freeze.
			if(animSpeed < 0.5f && !isFrozen)
			{
				//--- 빙결 (이동 제한)
				alienState = AlienState.FROZEN;
				
				specialState = true;	//--- 애니매이션이 forceDir 값으로 때리고 다 되면 더 다운 실행 방지
				
				isFrozen = true;
				
				OffFire();
				
				//--- 흔들림 감소
				for(int i = 0; i < jigglebones.Length; i++)
				{
					jigglebones[i].enabled = false;
				}
			}
			
			BossGageSystem();
		}
	}
	
	//====================================================
	
	public override void Dead(Vector3 forceDir)
	{
		//--- 참조
		base.Dead(forceDir);
		
		OffFire();
		
		fading = false;
		fadePercent = 0.0f;

		// deathTime is set lifeTime seconds from now, but no DeadFade is started for the queen.
		deathTime = Time.time + lifeTime;

		rd.OffKinematic(forceDir);
		
		// Four bursts half a second apart follow the queen's death.
		StartCoroutine(BurstGristiumMachine());
		
		//--- 업적
		if(!RobotMgr.instance.gameData.queenOfEnemy)
		{
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
			RobotMgr.instance.gameData.queenOfEnemy = true;
		}
	}
	
	//====================================================
	
	IEnumerator BurstGristiumMachine()
	{
		BurstGristium();
		
		yield return new WaitForSeconds(0.5f);
		
		BurstGristium();
		
		yield return new WaitForSeconds(0.5f);
		
		BurstGristium();
		
		yield return new WaitForSeconds(0.5f);
		
		BurstGristium();
	}

	//====================================================
	
	public override void Pushed(float dashPower)
	{
		//--- Queen의 보스는 다른 적과 달리 아예 밀려나지 않는다
	}

	//====================================================
	
	public override void DamageDir()
	{
		// Queen hits push the player twice as hard as a hound.
		pcDmgCtrl.pushedForce = 2.0f;
		
		base.DamageDir();
		
		DmgBlowOff();
	}

	//====================================================
	//====================================================
	
	public void BumpAttack()
	{
		bumpCollider.enabled = true;
		// Bump damage is 2.2 times the queen's power; BumpAttackEnd clears the blow state again.
		pcDmgCtrl.DmgBlow(power * 2.2f);
	}
	
	public void BumpAttackEnd()
	{
		bumpCollider.enabled = false;
		pcDmgCtrl.dmgBlow = false;
	}

	//--- 앤매니터가 특정 트리거에서 호출
	public void BumpShake()
	{
		cameraShakeAnim.SetTrigger("triAlienBounce");
	}

	//====================================================
	//====================================================
	
	//--- 사운드
	
	public void AttackSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		if(GameMgr.instance.soundOn)
		{
			int sfxIndex = Random.Range(0, attackSfxs.Length);
			aSource.PlayOneShot(attackSfxs[sfxIndex], 1.0f);
		}
	}
	
	//====================================================
	
	public void SwingSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		if(GameMgr.instance.soundOn)
		{
			int sfxIndex = Random.Range(0, swingSfxs.Length);
			aSource.PlayOneShot(swingSfxs[sfxIndex], 0.6f);
		}
	}
	
	//====================================================
	
	//--- 혀가 불질러울 사운드를 낸다
	public void FireSound()
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(fireSfxs, 1.0f);
		}
	}

	//====================================================

	public void ImpactSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(impactSfx, 1.0f);
		}
	}
	
	//====================================================
	
	public void StepSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(stepSfx, 1.0f);
		}
	}

	//====================================================
	
	public void DownSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
	
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(downSfx, 1.0f);
		}
	}
}
