/*
 * Runs a ranged spider alien that hangs (the animator's ValHang is set to 1) and only spits. Both
 * AttackSystem and the StandoffAttCheck poll call standoffAtt, which stops the agent, faces the
 * player and triggers the ranged attack. The poll runs every 0.3 s while the player lives, with a
 * 1 to 3 s cooldown and a squared-distance band, and FireSpit aims at the player and hands the
 * shot to the object pool.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(HitCtrl))]
public class AlienSpiderBlue : AlienCtrl {

	[HideInInspector] public float	standoffAttDist;
	public float	standoffAttPow;
	
	public AlienProjectile	spitPrefap;
	
	public Transform	projectileTr;
	
	private Vector3	_offset;
	
	private float betweenTime = 2f;
	private float nextFireTime = 0f;

	public AudioClip	fireSfx;

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		float	ran = Random.Range (1f, 1.2f);
		
		alienTr.localScale = new Vector3(ran, ran, ran);

		anim.SetFloat ("ValHang", 1f);
	}
	
	public override void AttackSystem ()
	{
		base.AttackSystem ();
		// Even at close range the attack is the spit, not a melee blow.
		standoffAtt ();
	}
	
	public override void DamageDir ()
	{
		pcDmgCtrl.pushedForce = 0f;
		base.DamageDir ();
	}

	public override void CoroutineStarter ()
	{
		base.CoroutineStarter ();
		
		StartCoroutine (StandoffAttCheck ());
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
	
	IEnumerator StandoffAttCheck()
	{
		while (!Player.isDie) {
			betweenTime = Random.Range (1f, 3f);

			if (!specialState && dist < standoffAttDist*standoffAttDist && dist >= attCheckDist*attCheckDist && Time.time > nextFireTime)
			{
				nextFireTime = Time.time + betweenTime;
				standoffAtt ();
			}
			yield return new WaitForSeconds (0.3f);
		}
	}
	
	private void standoffAtt()
	{
		StartCoroutine (LookAtPc ());

		nvStop ();
		alienState = AlienState.NULL;
		specialState = true;
		anim.SetFloat ("ValAttType", 1f);
		anim.SetTrigger ("TriAttack");
	}
	
	public void FireSpit(){
		Vector3	targetPos = new Vector3 (pcTr.position.x, hangTr.position.y + 1.5f, pcTr.position.z);
		
		projectileTr.LookAt (targetPos);
		objPool.FireSpiderBlueProjectile (projectileTr, standoffAttPow);
	}

	public override void Pushed (float dashPower)
	{
		base.Pushed (dashPower);
		
		// Kinematic after a push, so physics forces no longer move the body.
		rb.isKinematic = true;
	}

	public void AttackSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (fireSfx, 1.0f);
		}
	}
}
