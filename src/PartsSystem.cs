/*
 * Holds empty Start and Update methods, so attaching it changes no behavior.
 */
using UnityEngine;

public class PartsSystem : MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{
	}
}
