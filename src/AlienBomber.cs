/*
 * Runs a small self-destructing alien: its texture flickers while alive, it usually chases the
 * player but sometimes wanders to a random nearby point, and once an attack starts it checks every
 * frame for the player within 1.5 units and detonates. Detonation goes through Dead, and every
 * death ends in DeadExplosion, which spawns the effect, pushes nearby aliens and damages the
 * player when close. Non-lethal hits knock it back through its rigidbody unless it is mid-action.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(AlienDmg))]
public class AlienBomber : AlienCtrl
{
	public Texture texOn;
	public Texture texOff;

	/// <summary>
	/// Player animator cached in Start; the explosion sets its layer 1 weight to zero.
	/// </summary>
	Animator pcAnim;

	public float explosionPow = 20.0f;

	/// <summary>
	/// Keeps DistanceCheck looping; DmgBlowOff clears it to end the check.
	/// </summary>
	bool distCheck;
	/// <summary>
	/// True to chase the player, false to walk to targetPos.
	/// </summary>
	bool pcChase;

	Vector3 targetPos;

	public AudioClip walkSfx;
	public AudioClip[] attackSfxs;
	public AudioClip downSfx;

	/// <summary>
	/// Counts step calls so a sound plays only on every fourth one.
	/// </summary>
	int intWalkSound;

	public override void AttackBlow()
	{
		distCheck = true;
		StartCoroutine(DistanceCheck());
	}

	public override void DmgBlowOff()
	{
		base.DmgBlowOff();
		distCheck = false;
	}

	void SwitchChase()
	{
		// Picks a point within a 10 by 10 square centred on the alien, at its current height.
		float x, z;
		float posX = alienTr.position.x;
		float posY = alienTr.position.y;
		float posZ = alienTr.position.z;
		x = Random.Range(-5.0f,5.0f);
		z = Random.Range(-5.0f,5.0f); 
		targetPos = new Vector3(posX+x, posY, posZ+z);
	}

	public override void ChangeTargetSystem()
	{
		// One roll in ten (0 out of 0 to 9) switches to wandering; otherwise it chases the player.
		int random = Random.Range(0, 10);
		if(random == 0)
		{
			pcChase = false;
			SwitchChase();	
		}
		else
		{
			chaseTarget = pcTr;
			pcChase = true;
		}
	}

	public override void MoveSystem()
	{
		if(nvAgent.enabled == true) 
		{
			nvAgent.Resume();
		}
		if(anim.GetBool("boolIsMove") == false)
		{
			anim.SetBool("boolIsMove", true);
		}
		if(Player.isDie == false)
		{
			//행동해재 쿨타임 증가
			hangCoolTime++;

			if(chaseTarget == null)
			{
				chaseTarget = pcTr;
			}
		
			if(nvAgent.enabled == true) 
			{
				if(pcChase == true)
				{
					nvAgent.destination = chaseTarget.position;
					anim.SetBool("boolCharge", true);
				}
				else
				{
					nvAgent.destination = targetPos;
					anim.SetBool("boolCharge", false);
				}
			}

			// Within 16 units it turns toward chaseTarget, not toward targetPos, even while
			// wandering.
			if(dist < 16.0f && animSpeed > 0.5f)
			{
				Quaternion rot = Quaternion.LookRotation(chaseTarget.position - alienTr.position);
				alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime * 5.0f);
			}
		}
		else
		{
			// pcDead latches so ChaseChange starts only once after the player dies.
			if(pcDead == false)
			{
				pcDead = true;
				StartCoroutine(ChaseChange());
			}
		}
	}

	IEnumerator DistanceCheck()
	{
		while(distCheck == true)
		{
			// Real distance is checked every frame; the loop exits after detonating or once
			// distCheck is cleared.
			if(Vector3.Distance(pcTr.position, transform.position) < 1.5f)
			{
				Bombing();
				break;
			}
			yield return null;
		}
	}
		
	public override void Start()
	{
		base.Start();
		float rand = Random.Range(0.7f,0.9f);
		alienTr.localScale = new Vector3(rand, rand, rand);
		deadBodyFade = false;
		pcAnim = pcTr.GetComponent<Animator>();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(Flicker());
	}

	/// <summary>
	/// Swaps textures every 0.3 s while alive; while frozen it keeps the current texture and only
	/// waits. The loop ends once isDie is set.
	/// </summary>
	IEnumerator Flicker()
	{
		while(isDie == false)
		{
			if(isFrozen == false)
			{
				mat.mainTexture = texOn;
				yield return new WaitForSeconds (0.3f);
				mat.mainTexture = texOff;
				yield return new WaitForSeconds (0.3f);
			}
			else
			{
				yield return new WaitForSeconds (0.3f);
			}
		}
	}

	public override void AttackSystem()
	{
		base.AttackSystem();
		pcDmgCtrl.pushedForce = 1.0f;
		StartCoroutine(SmoothRotation());
		anim.SetTrigger("TriAttack");
	}

	IEnumerator SmoothRotation()
	{
		// Keeps turning toward the player each frame for as long as the action lasts and the
		// object is active.
		while(specialState == true && gameObject.activeSelf == true)
		{
			Quaternion rot = Quaternion.LookRotation(pcTr.position - alienTr.position);
			alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime * 7.0f);
			yield return null;
		}
	}
		
	void Bombing()
	{
		// The isDie guard stops a second detonation once dead.
		if(isDie == false)
		{
			//체력초기화
			hp = 0;
			//공용행동 초기화
			ActionEnd();
			//사망함수 호출
			Dead(new Vector3(0f, 0f, 0f));
		}
	}

	public override void OnDamage(object[] _params)
	{	
		if(isDie == false)
		{
			float damage = (float)_params[1];

			//체력값 차감
			hp -= damage;

			//체력이 0이하가 되면 사맛
			if(hp <= 0)
			{
				ActionEnd();
				Dead((Vector3)_params[2]);
			}
			else if(specialState == false)
			{
				// Only hits outside a special action stagger it and push it by the force direction
				// times 70 with physics turned on; during an action, hits only lower hp.
				anim.SetTrigger("TriDmgWeak");
				alienDmg.BulletDmgEffect();
				if(nvAgent.enabled == true)
				{
					nvAgent.Stop();
				}
				rb.isKinematic = false;
				rb.AddForce((Vector3)_params[2] * 70);
			}
		}
	}

	public override void Dead(Vector3 forceDir)
	{
		base.Dead(forceDir);
		DeadExplosion();
	}

	public void DeadExplosion()
	{
		cameraShakeAnim.SetTrigger("triAlienExplode1");
		BurstGristium();
		// The effect object is destroyed after 3 seconds.
		GameObject eff = Instantiate(dieEff, alienTr.position, Quaternion.identity);
		Destroy(eff, 3.0f);
		ResetAlien();
		//캐릭터와의 거리 sq로 측정 
		float distPosition = (deadBeforPos - pcTr.position).sqrMagnitude;
		// Each collider on the ALIEN layer within 2 units pushes its parent alien, so an alien
		// with several colliders in range is pushed once per collider.
		Collider[] cols = Physics.OverlapSphere(deadBeforPos, 2.0f, 1 << LayerMask.NameToLayer("ALIEN"));
		if(cols.Length > 0)
		{
			for(int i = 0; i < cols.Length; i++)
			{
				if(cols[i].GetComponentInParent<AlienCtrl>())
				{
					cols[i].GetComponentInParent<AlienCtrl>().ExpPushed(2.0f, deadBeforPos);
				}
			}
		}
		//캐릭터와의 거리가 10 이하면
		if(distPosition < 10.0f)
		{
			// Squared distance under 10 means within about 3.16 units; a player 3 units away (9)
			// takes explosionPow damage.
			pcDmgCtrl.pushedForce = 2.0f;
			DamageDir();
			pcDmgCtrl.OnDamage(explosionPow);
			pcAnim.SetLayerWeight(1,0.0f);
		}
	}

	public void StepSound()
	{
		intWalkSound += 1;
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true && intWalkSound > 3)
		{
			aSource.PlayOneShot(walkSfx, 1.0f);
			intWalkSound = 0;
		}
	}

	public void AttackSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		// Picks any clip uniformly; integer Random.Range excludes the array length.
		int rnd = Random.Range(0, attackSfxs.Length);
		if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(attackSfxs[rnd], 0.8f);
	}

	public void DownSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn == true) aSource.PlayOneShot(downSfx, 1.0f);
	}
}
