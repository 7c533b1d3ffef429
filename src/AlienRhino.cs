/*
 * Drives a large charging alien. ChangeTargetSystem chooses, nine times in ten, to chase the
 * player. MoveSystem then points the nav agent at the player and starts the three-second
 * ChargeAttack coroutine, which turns toward the target, lands at most one blow and at the end
 * clears pcChase, so the alien heads to a random nearby point until the next target pick. On death
 * the ragdoll is released, and DeadFade waits out lifeTime, freezes the body, fades it and hands
 * the object to the stage's big dead-body queue.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(Ragdoll))]
[RequireComponent(typeof(HitCtrl))]
public class AlienRhino : AlienCtrl
{
	Animator pcAnim;

	bool	distCheck;
	/// <summary>
	/// True while chasing the player; when false the agent is sent to targetPos instead.
	/// </summary>
	bool	pcChase;
	/// <summary>
	/// Guards ChargeAttack so MoveSystem starts it only once per charge.
	/// </summary>
	bool	charging;
	bool	attTrig;

	Vector3	targetPos;

	public Collider	chargeCollider;

	public AudioClip	step1Sfx;
	public AudioClip	step2Sfx;
	public AudioClip	attStartSfx;
	public AudioClip	attackSfx;
	public AudioClip	downSfx;

	public override void OnEnable ()
	{
		base.OnEnable ();

		// The charge hitbox stays off until ChargeAttack turns it on for a hit.
		chargeCollider.enabled = false;
	}

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();

		float	ran = Random.Range (1.5f, 2f);

		alienTr.localScale = new Vector3(ran, ran, ran);
	
		deadBodyFade = false;

		pcAnim = pcTr.GetComponent<Animator>();
	}

	public override void Pushed (float dashPower)
	{
		base.Pushed (dashPower);

		rb.isKinematic = true;
	}

	public override void Dead (Vector3 forceDir)
	{
		base.Dead (forceDir);

		BurstGristium();

		fading = false;
		fadePercent = 0;
		// DeadFade compares against this, so the fade starts only once lifeTime has passed.
		deathTime = Time.time + lifeTime;

		rd.OffKinematic(forceDir);

		// StartCoroutine cannot run on an inactive object, hence the check.
		if(gameObject.activeSelf)
			StartCoroutine(DeadFade());
	}

	/// <summary>
	/// Checks every 0.05 s and adds that wait's share of a five-second fade.
	/// </summary>
	public override IEnumerator DeadFade (){
		while (true) {
			yield return new WaitForSeconds(0.05f);

			if (fading) {
				// 0.05 * 0.2 adds 0.01 per tick, so about 100 ticks of 0.05 s are needed to reach
				// 1.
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

	void SwitchChase(){
		float posX = alienTr.position.x;
		float posY = alienTr.position.y;
		float posZ = alienTr.position.z;
		// Offsets of up to 3 units on X and Z keep the same height: from (10, 0, 4) with offsets 2
		// and -1 the point is (12, 0, 3).
		float offsetX = Random.Range (-3f, 3f);
		float offsetZ = Random.Range (-3f, 3f);
		targetPos = new Vector3(posX + offsetX, posY, posZ + offsetZ);
	}

	public override void ChangeTargetSystem ()
	{
		// The integer overload excludes 10, so 0 comes up one time in ten and picks wandering.
		int	ranVal = Random.Range (0, 10);

		if (ranVal == 0) {
			pcChase = false;
			SwitchChase ();
		} else {
			chaseTarget = pcTr;
			pcChase = true;
		}
	}

	public override void MoveSystem ()
	{
		if (nvAgent.enabled)
			nvAgent.Resume ();
		// While boolCharge is set, the move flag is left off.
		if (!anim.GetBool ("boolIsMove") && !anim.GetBool("boolCharge"))
			anim.SetBool ("boolIsMove", true);

		if (!Player.isDie) {
			hangCoolTime++;

			if (!chaseTarget)
				chaseTarget = pcTr;

			if (nvAgent.enabled) {
				if (pcChase) {
					nvAgent.destination = chaseTarget.position;
					anim.SetBool ("boolCharge", true);
					if (!charging) {
						charging = true;
						StartCoroutine (ChargeAttack ());
					}
				} else {
					nvAgent.destination = targetPos;

					if ((targetPos - alienTr.position).sqrMagnitude > 1f) {
						Quaternion rot = Quaternion.LookRotation (targetPos - alienTr.position);
						alienTr.rotation = Quaternion.Slerp (alienTr.rotation, rot, Time.deltaTime * 5f);
					}
				}
			}
		} else {
			// pcDead makes ChaseChange start only once after the player dies.
			if (!pcDead) {
				pcDead = true;
				StartCoroutine (ChaseChange());
			}
		}
	}

	IEnumerator ChargeAttack(){
		specialState = true;
		float	breakTime = 3f + Time.time;
		while (charging) {
			Quaternion rot = Quaternion.LookRotation (chaseTarget.position - alienTr.position);
			// The turn rate shrinks as the charge runs out: 0.5 s in, the factor is 2.5 times
			// deltaTime, and near the end it approaches zero.
			alienTr.rotation = Quaternion.Slerp (alienTr.rotation, rot, Time.deltaTime * (breakTime - Time.time));

			// The hit can land only after the first second, within a squared distance of 20
			// (about 4.5 units), and once per charge because attTrig is set.
			if (breakTime - Time.time < 2f && dist < 20f && !attTrig) {
				pcDmgCtrl.pushedForce = 2f;
				chargeCollider.enabled = true;
				pcDmgCtrl.DmgBlow(power);
				attTrig = true;
				anim.SetTrigger ("TriChargeAtt");
			}

			if (Time.time > breakTime) {
				// After three seconds every charge flag is cleared, so a later MoveSystem call,
				// once pcChase is set again, can start a fresh charge.
				anim.SetBool ("boolCharge", false);
				pcChase = false;
				specialState = false;
				attTrig = false;
				chargeCollider.enabled = false;
				pcDmgCtrl.dmgBlow = false;
				charging = false;
			}

			yield return null;
		}
	}

	public override void DamageDir ()
	{
		base.DamageDir ();

		DmgBlowOff ();
	}

	public void StepSound(int val){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (val == 1) {
			if (GameMgr.instance.soundOn) {
				aSource.PlayOneShot (step1Sfx, 0.5f);
			}
		} else {
			if (GameMgr.instance.soundOn) {
				aSource.PlayOneShot (step2Sfx, 0.5f);
			}
		}
	}

	public void AttStartSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (attStartSfx, 1.0f);
		}
	}

	public void AttackSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (attackSfx, 1.0f);
		}
	}

	public void DownSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (downSfx, 1.0f);
		}
	}
}
