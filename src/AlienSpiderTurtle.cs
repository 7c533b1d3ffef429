/*
 * A regular spider-turtle alien that gets a random scale of 1 to 1.2 at start and fires its attack
 * trigger after the base attack logic. On death it bursts once, then DeadFade waits until
 * deathTime, freezes the ragdoll, turns colliders off and raises fadePercent to 1. At that point
 * the body is handed to the stage's dead-body queue.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 거미 거북 몬스터 클래스
/// </summary>
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(AlienDmg))]
public class AlienSpiderTurtle : AlienCtrl
{
	public AudioClip attackSfx;


	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		float temp = Random.Range (1f, 1.2f);
		alienTr.localScale = new Vector3 (temp, temp, temp);
		anim.SetFloat("ValHang", 1);
	}
	
	/// <summary>
	/// 플레이어에 의해 밀려남
	/// </summary>
	public override void Pushed (float dashPower)
	{
		base.Pushed (dashPower);
		// The rigidbody is made kinematic again after the base push.
		rb.isKinematic = true;
	}

	public override void AttackSystem ()
	{
		base.AttackSystem ();
		anim.SetTrigger ("TriAttack");
	}

	public override void DamageDir ()
	{
		pcDmgCtrl.pushedForce = 2;
		base.DamageDir ();
	}
	
	public override void Dead (Vector3 forceDir)
	{
		base.Dead (forceDir);
		BurstGristium ();
		fading = false;
		fadePercent = 0;
		
		deathTime = Time.time + lifeTime;
		rd.OffKinematic (forceDir);
		// Unity cannot start a coroutine on an inactive object, hence the activeSelf check.
		if(gameObject.activeSelf) StartCoroutine(DeadFade());
	}


	public override IEnumerator DeadFade () {
		while(true) {
			yield return new WaitForSeconds(0.05f);
			if(fading) {
				// The 0.05 s wait paces the loop. The fade grows by 0.05 × 0.2 on each pass.
				fadePercent += 0.05f * 0.2f;
				// 완료되면 죽은 몸으로
				if(fadePercent>=1) {
					// At 0.01 per pass this comes about 100 passes, or 5 s, after fading starts.
					deadBodyMake();
					yield break;
				}
			} else {
				if(Time.time > deathTime) {
					rd.SetKinematic(true);
					OffCollider();
					fading = true;
				}
			}
		}
	}

	public override void deadBodyMake ()
	{
		// The body joins bigDeadBodyQue, and ControlDeadBodyCount runs after each enqueue.
		stageMgr.bigDeadBodyQue.Enqueue(transform.gameObject);

		stageMgr.ControlDeadBodyCount();
	}
	
	public void AttackSound ()
	{
		if (aSource == null)
			aSource = GetComponent<AudioSource>();
		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (attackSfx, 0.8f);
		}
	}
}
