/*
 * Runs a small spider alien that dodges the player's aim. MoveSystem picks the muzzle of the
 * weapon given by the player's fireId. While the spider is in front of that muzzle and the right
 * stick is pushed past 0.5, it sends the agent 10 units to one side of the muzzle instead of at
 * the player. Otherwise it chases its target, turns toward it when close, and uses the shared
 * melee and death handling.
 */
using UnityEngine;

[RequireComponent(typeof(AlienDmg))]
[RequireComponent(typeof(HitCtrl))]
[RequireComponent(typeof(Ragdoll))]
public class AlienSpiderGreen : AlienCtrl {
	
	private Player pc;
	private Transform	pcFirePosRTr;
	private Transform	pcFirePosLTr;

	public AudioClip	attackSfx;

	// Use this for initialization
	public override void Start ()
	{
		base.Start ();
		
		float	ran = Random.Range (0.5f, 0.6f);
		
		alienTr.localScale = new Vector3(ran, ran, ran);

		pc = pcTr.GetComponent<Player> ();

		if(pc != null){
			// Read once here, so MoveSystem works with the weapons held at Start; without a Player
			// both stay null and the player-chase branch sets no destination.
			pcFirePosRTr = pc.currentRWp.GetComponent<WPSystem>().firePos;
			pcFirePosLTr = pc.currentLWp.GetComponent<WPSystem>().firePos;
		}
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

	public override void MoveSystem ()
	{
		Transform firePosTr = null;
		
		if (pcWpCtrl.fireId == 0f) {
			firePosTr = pcFirePosRTr;
		} else {
			firePosTr = pcFirePosLTr;
		}
		
		
		hangCoolTime++;
		
		if (nvAgent.enabled && !Player.isDie)
			nvAgent.Resume ();
		if (!anim.GetBool ("boolIsMove"))
			anim.SetBool ("boolIsMove", true);


		//target setting
		if (!chaseTarget)
			chaseTarget = pcTr;

		if (chaseTarget == pcTr) {
			if (firePosTr != null) {
				Vector3 distBetwen = transform.position - firePosTr.position;
				// An angle under 100 degrees counts as being in front of the muzzle.
				float angleBetwen = Vector3.Angle (distBetwen, firePosTr.forward);
				Vector3 targetSub = distBetwen - firePosTr.forward;
				
				if (angleBetwen < 100f && pcMovCtrl.rStickForce > 0.5f && nvAgent.enabled) {
					// For a muzzle facing -Z the sides swap, so the spider still steps away from
					// the line of fire on the matching side.
					if (firePosTr.forward.z > 0f) {
						// Muzzle at the origin facing +Z, spider at (3, 0, 5): the angle is about
						// 31 degrees and targetSub is (3, 0, 4), so the agent heads to the muzzle
						// plus 10 units along its right.
						if (targetSub.x > 0f) {
							nvAgent.destination = firePosTr.position + firePosTr.right * 10f;
						} else {
							nvAgent.destination = firePosTr.position + firePosTr.right * -10f;
						}
					} else {
						if (targetSub.x > 0f) {
							nvAgent.destination = firePosTr.position + firePosTr.right * -10f;
						} else {
							nvAgent.destination = firePosTr.position + firePosTr.right * 10f;
						}
					}
				} else {
					if (nvAgent.enabled && !Player.isDie)
						nvAgent.destination = pcTr.position;
				}
			}
		} else {
			if(nvAgent.enabled)
				nvAgent.destination = chaseTarget.position;
		}
		
		//rotation
		if(dist < 16f && animSpeed > 0.5f){
			Quaternion targetRotation = Quaternion.LookRotation(chaseTarget.position - alienTr.position);
			alienTr.rotation = Quaternion.Slerp(alienTr.rotation, targetRotation, Time.deltaTime * 5f);
		}
	}

	public void AttackSound(){
		if (aSource == null)
			aSource = GetComponent<AudioSource> ();

		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (attackSfx, 0.8f);
		}
	}
}
