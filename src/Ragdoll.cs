/*
 * Switches a character between animated and physics-driven motion. Start makes every child
 * rigidbody kinematic. OffKinematic turns off the Animator and, after a short wait, releases the
 * bodies and pushes one randomly chosen hit point on every frame for 0.2 seconds. OnKinematic
 * reverses this.
 */
using UnityEngine;
using System.Collections;

public class Ragdoll : MonoBehaviour {

	public Rigidbody[] hitPoints;
	float impactEndTime;

	[System.NonSerialized]
	public Rigidbody[] bodies;

	private void Start()
	{
		bodies = GetComponentsInChildren<Rigidbody>();
		SetKinematic(true);

	}

	public void OffKinematic(Vector3 forceDir)
	{
		GetComponent<Animator>().enabled = false;
		impactEndTime = Time.time + 0.2f;
		StartCoroutine (RagdollForce(forceDir));
	}

	public void OnKinematic()
	{
		SetKinematic(true);
		GetComponent<Animator>().enabled = true;
	}


	public void SetKinematic(bool val)
	{
		if (bodies != null)
		{
			for (int i = 0; i < bodies.Length; i++)
			{
				if (bodies[i] != null)
				{
					bodies[i].isKinematic = val;
				}
			}
		}
	}

	IEnumerator RagdollForce( Vector3 forceDir )
	{
		int idx =Random.Range (0, hitPoints.Length);
		yield return new WaitForSeconds (0.01f);
		SetKinematic(false);
		while (Time.time < impactEndTime)
		{
			// Each frame the push is forceDir scaled by a new random value between 150 and 250.
			hitPoints[idx].AddForce(forceDir * Random.Range(150f,250f));
			yield return null;
		}
	}

}
