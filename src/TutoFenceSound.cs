/*
 * Forwards a call to the shared sound manager's tutorial fence sound.
 */
using UnityEngine;

public class TutoFenceSound : MonoBehaviour {

	public void SoundOn(){
		MainSoundManager.instance.TutorialFenceSound ();
	}
}
