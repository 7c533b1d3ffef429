/*
 * Drives a hound-type alien on top of AlienCtrl: a random size at Start, an attack animation
 * chosen by the player's distance, and on death a ragdoll plus fade. SmoothRotation turns it
 * toward the player while specialState holds, and the sound methods fetch the AudioSource on first
 * use.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]

public class AlienHound: AlienCtrl
{
	public AudioClip[] attackSfxs;
	public AudioClip downSfxs;

	//====================================================
	
	public override void Start()
	{
		base.Start();
		
		//--- 사이즈 변경
		float scaleTemp = Random.Range(0.8f, 1.1f);
		// Float Random.Range includes both ends, giving one factor from 0.8 to 1.1 for all axes.
		alienTr.localScale = new Vector3(scaleTemp, scaleTemp, scaleTemp);
	}
	
	//====================================================
	
	public override void AttackSystem()
	{
		base.AttackSystem();
		
		// Below animSpeed 0.5 no attack trigger is set at all.
		if(animSpeed > 0.5f)
		{
			// dist is squared, so beyond 3 units the hound always uses attack type 0; within that,
			// type 1 or 2 is picked at random.
			if(dist > 9.0f)
			{
				anim.SetFloat("ValAttType", 0.0f);
			}
			else
			{
				int attType = Random.Range(1, 3);
				
				anim.SetFloat("ValAttType", (float)attType);
				
				if(attType == 2)
				{
					// Only type 2 keeps turning toward the player, until specialState turns false.
					StartCoroutine(SmoothRotation());
				}
			}

			anim.SetTrigger("TriAttack");
		}
	}
	
	//====================================================
	
	public override void DamageDir()
	{
		pcDmgCtrl.pushedForce = 1.0f;
		
		base.DamageDir();
	}
	
	//====================================================
	
	IEnumerator SmoothRotation()
	{
		while(specialState && gameObject.activeSelf)
		{
			Quaternion rot = Quaternion.LookRotation(pcTr.position - alienTr.position);
			alienTr.rotation = Quaternion.Slerp(alienTr.rotation, rot, Time.deltaTime*7.0f);
			
			yield return null;
		}
	}
	
	//====================================================

	public override void Dead(Vector3 forceDir)
	{
		base.Dead(forceDir);
		
		BurstGristium();
		
		fading = false;
		fadePercent = 0.0f;
		deathTime = Time.time + lifeTime;
		rd.OffKinematic(forceDir);
		
		// Unity cannot start a coroutine on an inactive GameObject, so the fade is skipped then.
		if(gameObject.activeSelf)
		{
			StartCoroutine(DeadFade());
		}
	}
	
	//====================================================
	
	public void AttackSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		// Integer Random.Range excludes the top, so the index runs from 0 to Length-1.
		int soundIndex = Random.Range(0, attackSfxs.Length);
		
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(attackSfxs[soundIndex], 0.8f);
		}
	}
	
	//====================================================
	
	public void AttackDown() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		//--- 사운드
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(downSfxs, 0.8f);
		}
	}
}
