/*
 * While StageMgr has an escape point, enabling this arrow opens the escape gate and turns the
 * arrow toward the point every frame. Once Player.isDie turns true, which EscapeSystem also sets
 * when the player escapes, the arrow waits two seconds, closes the gate and disables itself.
 */
using UnityEngine;
using System.Collections;

public class EscapeArrow : MonoBehaviour
{
	StageMgr stageMgr;
	Transform escapePointTr;
	EscapeSystem escapeSys;

	// Use this for initialization
	void Awake ()
	{
		stageMgr = GameObject.Find ("StageManager").GetComponent<StageMgr> ();
	}

	void OnEnable ()
	{
		escapePointTr = stageMgr.escapePoint;

		if (escapePointTr) {
			escapeSys = escapePointTr.GetComponentInParent<EscapeSystem> ();
			StartCoroutine (LookEscapeGate ());
			EscapeGateOpen ();	
		}
	}

	IEnumerator LookEscapeGate ()
	{
		while (!Player.isDie) {
			//전체 몸통에 대해서만 방향을 이동해서 정확한 목표점을 바라게 처리, 화살표가 부모임
			transform.rotation = Quaternion.LookRotation (escapePointTr.position - transform.position);
			yield return null;
		}

		yield return new WaitForSeconds (2.0f);	//플레이어가 죽고나서 딜레이
		EscapeGateClose ();
		transform.gameObject.SetActive (false);
	}

	void EscapeGateOpen ()
	{
		if (escapeSys != null) {
			escapeSys.GateOpen();
		}
	}

	void EscapeGateClose ()
	{
		if (escapeSys != null) {
			escapeSys.GateClose();
		}
	}
}
