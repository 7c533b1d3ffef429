/*
 * Drives a maggot-type alien on top of AlienCtrl: random size and navigation speed at Start, an
 * attack that turns it toward the player with push force 1, push force 0 for DamageDir, and a
 * death that spawns a short effect, lays a pooled blood puddle and resets the alien.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]

public class AlienMaggot: AlienCtrl
{
	public GameObject[] bloods;
	public AudioClip runSfx;
	public AudioClip attackSfx;
	
	//====================================================
	
	public override void Start()
	{
		base.Start();
		
		//--- 사이즈 변경
		float scaleTemp = Random.Range(1.3f, 1.7f);
		alienTr.localScale = new Vector3(scaleTemp, scaleTemp, scaleTemp);
		//--- 속도 변경
		nvAgent.speed = Random.Range(1.2f, 2.0f);
	}
	
	//====================================================
	
	public override void AttackSystem()
	{
		base.AttackSystem();
		
		pcDmgCtrl.pushedForce = 1.0f;
		// The turn loop runs while specialState holds and the object is active, so it ends on its
		// own.
		StartCoroutine(SmoothRotation());
		
		anim.SetTrigger("TriAttack");
	}
	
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
	
	public override void DamageDir()
	{
		pcDmgCtrl.pushedForce = 0.0f;
		
		base.DamageDir();
	}
	
	//====================================================
	
	public override void Dead(Vector3 forceDir)
	{
		base.Dead(forceDir);
		
		BurstGristium();
		
		GameObject blood = Instantiate(dieEff, alienTr.position, Quaternion.identity);
		Destroy(blood, 3.0f);
		
		//--- 혈혼 생성(지형을 향해)
		Vector3 rayOrigin =  new Vector3(transform.position.x, transform.position.y+0.5f, transform.position.z);
		RaycastHit hit;
		
		// The ray starts 0.5 above the pivot and is 1.0 long, so only ground up to 0.5 below gets
		// a puddle; a miss places none.
		if(Physics.Raycast(rayOrigin, Vector3.down, out hit, 1.0f, 4096))
		{
			//--- 방향 로테이션
			Vector3 normal = Quaternion.LookRotation(hit.normal).eulerAngles;
			// LookRotation aims forward along the normal; keeping x and y and rolling z by 0 to
			// 359 degrees lays the puddle flat with a random spin.
			Quaternion createRot = Quaternion.Euler(normal.x, normal.y, Random.Range(0, 360));	
			
			objPool.FireAlienMaggotBlood(hit.point, createRot, movePorpTr);
		}
		
		ResetAlien();
	}
	
	//====================================================
	
	public void RunSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(runSfx, 1.0f);
		}
	}
	
	//====================================================
	
	public void AttackSound() 
	{
		//--- 없다면 찾기(1회)
		if(aSource == null) {
			aSource = GetComponent<AudioSource>();	
		}
		
		if(GameMgr.instance.soundOn)
		{
			aSource.PlayOneShot(attackSfx, 1.0f);
		}
	}
}
