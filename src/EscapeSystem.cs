/*
 * Handles the player reaching the escape gate. The trigger freezes the player into an escape
 * animation facing the escape point, switches to the gate camera and hides the battle UI. StageEnd
 * then fades out and reports an ESCAPE result.
 */
using UnityEngine;
using System.Collections;

public class EscapeSystem : MonoBehaviour
{
	public Animator gateAnim;
	public Camera gateCam;
	StageMgr stageMgr;
	Transform escapePointTr;

	public AudioClip openSfxs;

	[HideInInspector]
	public AudioSource aSource;

	void Start ()
	{
		stageMgr = GameObject.Find ("StageManager").GetComponent<StageMgr> ();
		aSource = GetComponent<AudioSource> ();
	}

	void OnTriggerEnter (Collider coll)
	{
		if (coll.CompareTag ("PLAYER")) {
			// Setting isDie also ends EscapeArrow's per-frame tracking loop.
			Player.isDie = true;
			Transform pTr = coll.gameObject.GetComponent<Transform> ();
			Player player = coll.GetComponent<Player> ();
			Animator animator = coll.gameObject.GetComponent<Animator>();

			escapePointTr = stageMgr.escapePoint;
			GateClose ();
			gateCam.enabled = true;
			BattleUIMgr.instance.HideUI ();
			coll.gameObject.GetComponent <PlayerDmgCtrl> ().escapeArrow.SetActive (false);

			animator.SetTrigger ("triEscape");

			for(int i = 0; i < player.partsAnims.Count; i++) {
				player.partsAnims[i].SetTrigger ("triEscape");
			}

			coll.gameObject.GetComponent <PlayerWPCtrl> ().currentLWeapon.StopLWeapon ();
			pTr.rotation = Quaternion.LookRotation (escapePointTr.position - pTr.position);

			Player.inBattle = false;
			// Layers 1 and 2 are set to zero on the body and on every part animator, so only the
			// base layer's escape animation plays.
			animator.SetLayerWeight (1, 0.0f);
			animator.SetLayerWeight (2, 0.0f);

			for(int i = 0; i < player.partsAnims.Count; i++) {
				player.partsAnims[i].SetLayerWeight (1, 0.0f);
				player.partsAnims[i].SetLayerWeight (2, 0.0f);
			}

			StartCoroutine (StageEnd ());
		}
	}

	IEnumerator StageEnd ()
	{
		yield return new WaitForSeconds (2.0f);
		StartCoroutine (stageMgr.FadeOut (3.0f));
		// The result is reported one second into the three-second fade.
		yield return new WaitForSeconds (1.0f);

		stageMgr.StageResult (StageResultState.ESCAPE);
	}

	public void GateOpen ()
	{
		gateAnim.SetTrigger ("triGateOpen");

		// EscapeArrow.OnEnable can call GateOpen before this Start runs, so the AudioSource is
		// fetched here if it is still missing.
		if (aSource == null) {
			aSource = GetComponent<AudioSource> ();
		}
		
		if (GameMgr.instance.soundOn) {
			aSource.PlayOneShot (openSfxs, 1.0f);
		}
	}

	public void GateClose ()
	{
		gateAnim.SetTrigger ("triGateClose");
	}
}
