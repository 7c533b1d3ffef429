/*
 * Moves one conveyor segment leftward in local space every frame. While objects tagged PLAYER,
 * ALIEN, SHELL or GLISTIUM overlap its trigger, they become its children and are carried along.
 * Past the belt's overLineX the segment drops its children and jumps back to prevLineX.
 */
using UnityEngine;
using System.Collections;

public class ConveyorBeltCollMove : MonoBehaviour
{
	float xPos;
	float _speed;

	ConveyorBelt conveyorBelt;
	float sizeX;

	void OnTriggerEnter (Collider coll)
	{
		if (coll.CompareTag ("PLAYER") || coll.CompareTag ("ALIEN") || coll.CompareTag ("SHELL") || coll.CompareTag ("GLISTIUM")) {
			coll.transform.SetParent (transform);	//캐릭터가 Comveyor_Box'의 자식
		}
	}

	void OnTriggerExit (Collider coll)
	{
		if (coll.CompareTag ("PLAYER") || coll.CompareTag ("ALIEN") || coll.CompareTag ("SHELL") || coll.CompareTag ("GLISTIUM")) {
			coll.transform.SetParent (null);
		}
	}

	// Use this for initialization
	void Start ()
	{
		conveyorBelt = transform.GetComponentInParent<ConveyorBelt> ();
		xPos = transform.localPosition.x;
		// The step is applied once per frame and is not scaled by frame time; a belt speed of 5
		// moves 0.084 units each frame.
		_speed = conveyorBelt._speed * 0.0168f;
		sizeX = transform.GetComponent <BoxCollider> ().size.x;

		StartCoroutine (RunConveyorBelt ());
	}
	
	IEnumerator RunConveyorBelt ()
	{
		Vector3 pos = transform.localPosition;

		while (true) {
			transform.localPosition = pos;

			pos = new Vector3 (pos.x - _speed, pos.y, pos.z);
			yield return null;

			if (pos.x < conveyorBelt.overLineX - sizeX) {
				// Children are unparented from the last index down because each SetParent(null)
				// shrinks the child list.
				for (int i = transform.GetChildCount () - 1; i >= 0; i--) {
					transform.GetChild (i).GetComponent <Transform> ().SetParent (null);
				}
				pos = new Vector3 (conveyorBelt.prevLineX, pos.y, pos.z);
			}
		}
	}
}
