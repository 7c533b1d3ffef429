using UnityEngine;
using System.Collections;

[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(AlienDmg))]
public class AlienAlligator : AlienCtrl
{
	public AudioClip downSfx;
	public AudioClip attReady;
	public AudioClip att1Sfx;
	public AudioClip att2Sfx;
	public AudioClip step1Sfx;
	public AudioClip step2Sfx;

	public override void OnDisable()
	{
		base.OnDisable();
		ResetAlien();
	}

	public override void Start()
	{
		base.Start();
		// Each alligator gets a random uniform scale between 0.8 and 1.1.
		float rand = Random.Range(0.8f, 1.1f);
		alienTr.localScale = new Vector3(rand, rand, rand);
	}

	public override void AttackSystem()
	{
		base.AttackSystem();
		// Attacks only while animSpeed is above 0.5, so a heavily slowed alligator does not
		// attack.
		if(animSpeed > 0.5f)
		{
			if(dist > 12.0f)
			{
				anim.SetFloat("ValAttType", 0f);
			}
			else
			{
				anim.SetFloat("ValAttType", 1f);
			}
			StartCoroutine(SmoothRotation());
			anim.SetTrigger("triAttack");
		}
	}

	public override void DamageDir()
	{
		pcDmgCtrl.pushedForce = 1.0f;
		base.DamageDir();
	}

	/// <summary>
	/// Counts frames, not seconds: the turn toward the player lasts 30 frames whatever the frame
	/// rate.
	/// </summary>
	IEnumerator SmoothRotation()
	{
		float duration = 0f;
		while(duration < 30.0f)
		{
			Quaternion rot = Quaternion.LookRotation(pcTr.position - alienTr.position);
			alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime * 7.0f);
			yield return null;
			duration ++;
		}
	}

	public override void Dead(Vector3 forceDir)
	{
		base.Dead(forceDir);
		BurstGristium();

		#region FADE DECLARE
		fading = false;
		fadePercent = 0.0f;
		deathTime = Time.time + lifeTime;
		#endregion

		//NavMeshAgent 기능을 끔
		rd.OffKinematic(forceDir);

		//액 트 리 브 일 때만 코 루 틴 실 행
		if(gameObject.activeSelf == true)
		{
			StartCoroutine(DeadFade());
		}
	}

	/// <summary>
	/// Checks every 0.05 s; after deathTime the body turns kinematic and loses colliders, then
	/// fadePercent climbs by 0.01 a check, 0.2 a second, until it reaches 1 and the body is queued.
	/// </summary>
	public override IEnumerator DeadFade()
	{
		while(true)
		{		 
			yield return new WaitForSeconds(0.05f);
			//Fading 플래그의 설정에 따라서 호출되는 함수를 구분
			if(fading == true)
			{
				//지속 시간에 따라서 fadePercent 값을 가산
				fadePercent += 0.05f * 0.2f;
				//시체 생성 시간이 지나있으면 시체 생성
				if(fadePercent >= 1.0f)
				{
					deadBodyMake();
					yield break;
				}
			}
			else if(Time.time > deathTime)
			{
				rd.SetKinematic(true);
				OffCollider();
				fading = true;
			}
		}
	}

	public override void deadBodyMake()
	{
		stageMgr.bigDeadBodyQue.Enqueue (gameObject);
		stageMgr.ControlDeadBodyCount ();
	}

	public override void OnDamage(object[] _params)
	{
		if(isDie == false)
		{
			float damage = (float)_params[1];
			hp -= damage;
			alienDmg.BulletDmgEffect();
			// A hit sets nvMeshState to false while the agent is on.
			if(nvAgent.enabled == true) nvMeshState = false;
			//체력이 0이하가 되면 사맛
			if(hp <= 0)
			{
				ActionEnd();
				Dead((Vector3)_params[2]);
			}
			else
			{
				downDmgAccrue += damage;
				if(specialState == false)
				{
					anim.SetTrigger("TriDmgWeak");
				}
				//누적대미지가 다운인덱스를 넘어서면 다운
				if(downDmgAccrue >= downIndex)
				{	
					//누적 대미지량 초기화
					downDmgAccrue = 0.0f;
					specialState = true;
					alienState = AlienState.DOWN;
					if(aSource == null)
					{
						aSource = GetComponent<AudioSource>();
					}
					if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(downSfx, 1.0f);
				}
			}
		}
	}

	public void AttackSound(int val)
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(val == 1)
		{
			if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(att1Sfx, 0.6f);
		}
		else
		{
			if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(att2Sfx, 0.5f);
		}
	}

	public void StepSound(int val)
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(val == 1)
		{
			if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(step1Sfx, 1.0f);
		}
		else
		{
			if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(step2Sfx, 1.0f);
		}
	}

	public void AttackReady()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(attReady, 0.3f);
	}
}
