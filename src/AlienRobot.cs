/*
 * Runs a small melee robot alien at a fixed scale of 0.9. Each attack fires the animator's
 * TriAttack trigger, the player is given no push force, and disabling the object resets it through
 * ResetAlien. Death releases the ragdoll, and DeadFade freezes the body after lifeTime, counts a
 * five-second fade in 0.01 steps and then queues the object on the stage's big dead-body queue.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(AlienDmg))]
public class AlienRobot : AlienCtrl {
	public AudioClip	runSfx;
	public AudioClip	attackSfx;

	public override void OnDisable ()
	{
		base.OnDisable ();

		ResetAlien ();
	}

	public override void Start ()
	{
		base.Start ();

		float	ran = 0.9f;
		
		alienTr.localScale = new Vector3(ran, ran, ran);
	}

	public override void AttackSystem ()
	{
		base.AttackSystem ();
		
		anim.SetTrigger ("TriAttack");
	}

	public override void DamageDir ()
	{
		// Set before base.DamageDir runs, so that call already sees a push force of zero.
		pcDmgCtrl.pushedForce = 0f;
		base.DamageDir ();
	}

	public override void Dead (Vector3 forceDir)
	{
		base.Dead (forceDir);

		BurstGristium();

		fading = false;
		fadePercent = 0;
		deathTime = Time.time + lifeTime;

		rd.OffKinematic(forceDir);

		if(gameObject.activeSelf)
			StartCoroutine(DeadFade());
	}

	public override IEnumerator DeadFade (){
		while (true) {
			yield return new WaitForSeconds(0.05f);

			if (fading) {
				fadePercent += 0.05f * 0.2f;
				if (fadePercent >= 1f) {
					deadBodyMake();
					yield break;
				}
			} else {
				if (Time.time > deathTime) {
					rd.SetKinematic (true);
					
					OffCollider ();
					
					fading = true;
				}
			}
		}
	}
	
	public override void deadBodyMake ()
	{
		stageMgr.bigDeadBodyQue.Enqueue (this.transform.gameObject);
		stageMgr.ControlDeadBodyCount ();
	}

	public override void RunSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();
		
		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (runSfx, 1.0f);
		}
	}

	public void AttackSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (attackSfx, 1.0f);
		}
	}
}
