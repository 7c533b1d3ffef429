/*
 * Holds a drone's shop data, drives its repair animation through Animator triggers and switches
 * the child DroneLaser on or off.
 */
using UnityEngine;

public class DroneCtrl : MonoBehaviour
{
	public int id;
	public int shopCost;
	public int unlockLevel;
	public bool getting;
	public int repairAbility = 2;
	public DroneLaser dLaser;

	Animator anim;

	public AudioSource pcAudio;

	// Use this for initialization
	void Start ()
	{
		anim = transform.GetComponent <Animator> ();
		dLaser = transform.GetComponentInChildren <DroneLaser> ();
		pcAudio = transform.GetComponentInParent <AudioSource> ();
	}

	public void RepairStart ()
	{
		anim.SetTrigger ("triRepairBegin");
	}

	public void RepairEnd ()
	{
		LaserControll (0);
		anim.SetTrigger ("triRepairEnd");
	}

	/// <summary>
	/// Any value other than 1 turns the laser off and also stops the parent's AudioSource.
	/// </summary>
	public void LaserControll (int turnOn)
	{
		if(turnOn == 1) {
			dLaser.TurnOn (true);
		} else {
			dLaser.TurnOn (false);
			pcAudio.Stop ();
		}
	}
}
