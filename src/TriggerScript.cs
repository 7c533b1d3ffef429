/*
 * Hidden trigger volume: when a PLAYER-tagged collider enters and the player flag is set, it
 * disables itself, starts the scene's current stage direction and, if assigned, loops a sound.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour {

	public bool player;
	public bool npc;

	MeshRenderer meshRend;
	public Collider triColl;

	StageDirectionCtrl sdCtrl;

	public AudioSource aSource;
	// Use this for initialization
	void Start () {
		// Looks up the StageDirectionCtrl in the scene once; OnTriggerEnter depends on it.
		sdCtrl = (StageDirectionCtrl)FindObjectOfType(typeof(StageDirectionCtrl));

		transform.GetComponent<MeshRenderer> ().enabled = false;
		triColl = transform.GetComponent<Collider> ();
	}
	void OnTriggerEnter(Collider coll){
		if (player) {
			if (coll.gameObject.tag == "PLAYER") {
				// Turning the collider off makes the trigger fire only once.
				triColl.enabled = false;
				sdCtrl.currentDirection.trigStart = false;
				sdCtrl.currentDirection.StartDirection (sdCtrl);

				if(aSource != null){
					aSource.loop = true;
					aSource.Play ();
				}
			}
		}
		if (npc) {
			if (coll.gameObject.tag == "ALIEN") {
				
			}
		}
	}
}
