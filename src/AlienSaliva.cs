/*
 * Runs a spitting alien whose two attacks are picked by the animator value ValAttType: 0 for the
 * close attack from AttackSystem and 1 for the ranged spit. StandoffAttCheck, started from
 * CoroutineStarter, polls every 0.3 s while the player lives. It starts the spit when the alien is
 * not busy, sits between the close and ranged distances, the cooldown has passed and chaseOn is
 * true. FireSpit then aims projectileTr at the player and has the object pool launch the
 * projectile.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(HitCtrl))]
public class AlienSaliva : AlienCtrl {

	private float betweenTime = 2f;

	public float	standoffAttDist;
	public float	standoffAttPow;

	public AlienProjectile	spitPrefap;

	public Transform	projectileTr;

	private Vector3	_offset;

	private bool chaseOn = true;
	private bool switchOn = true;
	private float nextFireTime = 0f;

	public AudioClip	fireSfx;
	public AudioClip	fireVoiceSfx;
	public AudioClip	attCloseSfx;
	public AudioClip	downSfxs;

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		float	ran = Random.Range (1.1f, 1.4f);

		alienTr.localScale = new Vector3(ran, ran, ran);
	}

	public override void AttackSystem ()
	{
		base.AttackSystem ();
		anim.SetFloat ("ValAttType", 0f);
		anim.SetTrigger ("TriAttack");
	}

	public override void DamageDir ()
	{
		pcDmgCtrl.pushedForce = 1f;
		base.DamageDir ();
	}

	public override void CoroutineStarter ()
	{
		base.CoroutineStarter ();

		StartCoroutine (StandoffAttCheck ());
	}

	IEnumerator ChangeMoveTarget(){
		yield return new WaitForSeconds (Random.Range (2f, 5f));

		if (chaseOn)
			chaseOn = false;
		else
			chaseOn = true;
	}

	IEnumerator StandoffAttCheck()
	{
		while (!Player.isDie) {
			// Rerolled on every poll, but only the value drawn when a spit fires sets the 3 to 6 s
			// cooldown.
			betweenTime = Random.Range (3f, 6f);

			// dist is compared to squared limits: with standoffAttDist 10 and attCheckDist 3, a
			// spit fires for squared distances from 9 up to but not including 100.
			if (!specialState && dist < standoffAttDist*standoffAttDist && dist >= attCheckDist*attCheckDist && Time.time > nextFireTime && chaseOn)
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
		// While specialState stays set, the check in StandoffAttCheck skips further spits.
		specialState = true;
		anim.SetFloat ("ValAttType", 1f);
		anim.SetTrigger ("TriAttack");


	}

	public void FireSpit(){
		// Aims at the player's X and Z but at 1.5 units above hangTr's height.
		Vector3	targetPos = new Vector3 (pcTr.position.x, hangTr.position.y + 1.5f, pcTr.position.z);

		projectileTr.LookAt (targetPos);
		objPool.FireSalivaProjec (projectileTr, standoffAttPow);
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
			if (Time.time > deathTime) {
				rd.SetKinematic (true);
				
				OffCollider ();
			}
			
			yield return null;
		}
	}

	public void AttackSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (fireSfx, 0.8f);
		}
	}

	public void FireVoiceSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (fireVoiceSfx, 0.8f);
		}
	}

	public void AttCloseSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (attCloseSfx, 0.8f);
		}
	}

	public void DownSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (downSfxs, 0.8f);
		}
	}
}
