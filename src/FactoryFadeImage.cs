/*
 * Provides steps of the factory build sequence: PartsAnimOn starts the build animation with its
 * sound, and FactoryCamResultOn shows the result camera and factory UI, then reinitializes
 * FactoryUIMgr after two seconds.
 */
using UnityEngine;
using System.Collections;

public class FactoryFadeImage : MonoBehaviour
{
	public Camera factoryCamResult;
	public FactoryUIMgr factoryUIMgr;
	public Animator factoryAnim;

	public void FactoryCamResultOn ()
	{
		factoryCamResult.enabled = true;
		factoryUIMgr.costText.enabled = true;
		factoryUIMgr.backBtn.SetActive (true);
		factoryUIMgr.garageGoBtn.SetActive (true);
		factoryUIMgr.coinBoxGroup.SetActive (true);
		StartCoroutine (MakeDelay ());
	}

	public void PartsAnimOn ()
	{
		factoryAnim.SetTrigger ("triMakeBegin");
		factoryUIMgr.soundMgr.FactoryTaDaSound ();
	}

	IEnumerator MakeDelay ()
	{
		yield return new WaitForSeconds (2.0f);
		factoryUIMgr.Initialize ();
	}
}
