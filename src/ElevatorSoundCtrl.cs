/*
 * Passes elevator, door and fence sound requests on to the MainSoundManager singleton, giving this
 * object public methods to call.
 */
using UnityEngine;

public class ElevatorSoundCtrl : MonoBehaviour
{
	public void LoopSound ()
	{
		MainSoundManager.instance.ElevatorLoopSound ();
	}

	public void EndSound ()
	{
		MainSoundManager.instance.ElevatorEndSound ();
	}

	public void DoorSound ()
	{
		MainSoundManager.instance.DoorSound ();
	}

	public void ElevatorFenceSound ()
	{
		MainSoundManager.instance.ElevatorFenceSound ();
	}
}
