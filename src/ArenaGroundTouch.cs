/*
 * Parents tagged player, alien, shell and glistium objects to this object while they are inside
 * its trigger, so they move with it, and unparents them on exit.
 */
using UnityEngine;

public class ArenaGroundTouch : MonoBehaviour {

	private void OnTriggerEnter(Collider coll)
	{
		if(coll.CompareTag("PLAYER") || coll.CompareTag("ALIEN") || coll.CompareTag("SHELL") || coll.CompareTag("GLISTIUM"))
		{
			coll.transform.SetParent(transform);
		}
	}

	private void OnTriggerExit(Collider coll)
	{
		if(coll.CompareTag("PLAYER") || coll.CompareTag("ALIEN") || coll.CompareTag("SHELL") || coll.CompareTag("GLISTIUM"))
		{
			coll.transform.SetParent(null);
		}
	}
}
