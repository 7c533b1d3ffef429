/*
 * Draws a short local-space laser with a LineRenderer and, while it is on, re-aims it every frame
 * at a jittered point near an ancestor transform.
 */
using UnityEngine;
using System.Collections;

public class DroneLaser : MonoBehaviour
{
	Transform tr;
	LineRenderer line;
	RaycastHit hit;

	[HideInInspector]
	bool turnOn;

	void Start ()
	{
		tr = GetComponent <Transform> ();
		line = GetComponent <LineRenderer> ();
		line.useWorldSpace = false;
		line.enabled = false;
		line.SetWidth (0.1f, 0.1f);
	}

	public void TurnOn (bool _turnOn)
	{
		if(_turnOn) {
			line.enabled = true;
			turnOn = true;
			Ray ray = new Ray (tr.position, tr.forward);
			// The end point lies 1.2 units along forward, converted to local space so it stays
			// fixed relative to this transform as it rotates.
			line.SetPosition (1, tr.InverseTransformPoint (ray.GetPoint (1.2f)));
			StartCoroutine (TurnOnLaser ());
		} else {
			line.enabled = false;
			turnOn = false;
		}
	}

	IEnumerator TurnOnLaser ()
	{
		// The target is the transform five parents up; random offsets of ±0.4 in x and 0 to 0.7 in
		// y make the beam waver.
		Transform pt = tr.parent.parent.parent.parent.parent.transform;

		while(turnOn) {
			yield return null;
			tr.LookAt (pt.position + new Vector3 (Random.Range (-0.4f, 0.4f), Random.Range (0.0f, 0.7f), 0.0f));
		}
	}
}
