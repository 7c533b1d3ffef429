/*
 * Parents objects with any of four tags to this transform when they enter the trigger, so they
 * ride along with it, and detaches them to the scene root on exit.
 */
using UnityEngine;

public class TurnTableCollMove : MonoBehaviour {

	void OnTriggerEnter(Collider coll){
		if (coll.CompareTag ("PLAYER") || 
			coll.CompareTag ("ALIEN") ||
			coll.CompareTag ("SHELL") ||
			coll.CompareTag ("GLISTIUM")) {
			coll.transform.SetParent (transform);
		}
	}
	void OnTriggerExit(Collider coll){
		if (coll.CompareTag ("PLAYER") || 
			coll.CompareTag ("ALIEN") ||
			coll.CompareTag ("SHELL") ||
			coll.CompareTag ("GLISTIUM")) {
			coll.transform.SetParent (null);
		}
	}
}
