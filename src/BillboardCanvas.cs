/*
 * Turns this object every frame to face the main camera found at Start.
 */
using UnityEngine;

public class BillboardCanvas : MonoBehaviour 
{
	private Transform tr;
	private Transform mainCameraTr;

	void Start () 
	{
		tr = GetComponent<Transform>();
		mainCameraTr = Camera.main.transform;
	}

	void Update () 
	{
		tr.LookAt(mainCameraTr);		
	}
}
