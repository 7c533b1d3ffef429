/*
 * upAble is false while the player stands inside this trigger and true otherwise, starting true.
 */
using UnityEngine;

public class ArenaCylinderTouch : MonoBehaviour {
	public bool upAble;

	private void Start()
	{
		upAble = true;
	}

	private void OnTriggerStay(Collider coll)
	{
		if(coll.CompareTag("PLAYER"))
		{
			upAble = false;
		}
	}

	private void OnTriggerExit(Collider coll)
	{
		if(coll.CompareTag("PLAYER"))
		{
			upAble = true;
		}
	}
}
