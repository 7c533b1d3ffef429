/*
 * Runs a small melee spider alien scaled at random between 0.6 and 0.7. Attacks fire TriAttack,
 * the player gets no push force, and death releases the ragdoll, resets the fade state and starts
 * the inherited DeadFade coroutine.
 */
using UnityEngine;

[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(HitCtrl))]
public class AlienSpider : AlienCtrl {
	
	public AudioClip	attackSfx;

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();

		float	ran = Random.Range (0.6f, 0.7f);
		
		alienTr.localScale = new Vector3(ran, ran, ran);
	}

	public override void AttackSystem ()
	{
		base.AttackSystem ();
		
		anim.SetTrigger ("TriAttack");
	}

	public override void DamageDir ()
	{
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

	public void AttackSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (attackSfx, 0.8f);
		}
	}
}
