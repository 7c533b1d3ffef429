/*
 * Runs the ending scene. On start it swaps every robot and pilot renderer to the robotMI material
 * while keeping each texture, starts the ending music and applies language text after a 0.1 second
 * delay. LoadStartScene fades out, unlocks the going-home achievement if it is not already set,
 * and loads the Start scene four seconds later.
 */
using UnityEngine;
using System.Collections;

public class EndingCtrl : MonoBehaviour
{
	public Animator fadeAnim;
	public Material robotMI;
	public PartsBody bodyParts;

	// Use this for initialization
	void Start ()
	{
		MISetting ();
		GameMgr.instance.endingSound = true;
		MainSoundManager.instance.EndingSound ();
		StartCoroutine (LanguageSetting ());
	}

	void MISetting ()
	{
		GameObject gRobot = GameObject.Find ("RobotCutScene");
		GameObject gPilot = GameObject.Find ("Pilot");

		SkinnedMeshRenderer[] smr = gRobot.GetComponentsInChildren <SkinnedMeshRenderer> ();
		MeshRenderer[] mr = gRobot.GetComponentsInChildren <MeshRenderer> ();
		SkinnedMeshRenderer smrPilot = gPilot.GetComponentInChildren <SkinnedMeshRenderer> ();

		// Each texture is read before the swap and reapplied afterwards; reading material after
		// assigning it gives the renderer its own instance, so the texture change does not touch
		// the shared robotMI.
		for(int i = 0; i < smr.Length; i++) {
			Texture texture = smr [i].material.mainTexture;
			smr[i].material = robotMI;
			smr[i].material.mainTexture = texture;
		}
		for(int i = 0; i < mr.Length; i++) {
			Texture texture = mr [i].material.mainTexture;
			mr[i].material = robotMI;
			mr[i].material.mainTexture = texture;
		}
		Texture pilotTexture = smrPilot.material.mainTexture;
		smrPilot.material = robotMI;
		smrPilot.material.mainTexture = pilotTexture;
	}

	public void LoadStartScene ()
	{
		fadeAnim.SetTrigger ("triEnd");
		GameMgr.instance.firstStart = false;
		StartCoroutine (LoadScene ());
	}

	IEnumerator LoadScene ()
	{
		if(!RobotMgr.instance.gameData.goingHome) {
			PlayGamesScript.UnlockAchievement ("ACHIEVEMENT_ID_GOING_HOME");
			RobotMgr.instance.gameData.goingHome = true;
		}
	
		yield return new WaitForSeconds (4.0f);
		Application.LoadLevel ("Start");
	}

	IEnumerator LanguageSetting ()
	{
		yield return new WaitForSeconds (0.1f);
		LanguageCtrl.instance.EndingLanguageSetting ();
	}
}
