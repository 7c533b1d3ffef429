/*
 * Plays a rewarded video ad and, once it ends, grants the reward the caller asked for.
 * ShowRewardedAd stores the requested AdsType in the shared type field and passes HandleShowResult
 * to the ad as its callback. That callback runs AdsTypeCheck, which plays a purchase sound and
 * routes to the matching manager.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdsHelper : MonoBehaviour 
{
	public AdsType type;

	public Text debug;

	public void ShowRewardedAd (AdsType _type) 
	{
		// The result callback reads this field later, so a second call before the ad ends changes
		// which reward is granted.
		type = _type;

		if (Advertisement.IsReady ("rewardedVideo")) 
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show ("rewardedVideo", options);                                                                        
		} 
		else 
		{
			// When the placement is not ready, an animated notice opens instead, if that object
			// exists in the scene.
			GameObject adsMessage = GameObject.Find ("Image_adsMessage");
			if (adsMessage != null) {
				adsMessage.GetComponent<Animator> ().SetTrigger ("triOpen");
			}
		}
	}

	private void HandleShowResult (ShowResult result) 
	{
		// Skipped is rewarded the same as Finished; a failed ad grants nothing and shows no
		// message.
		switch (result) 
		{
		case ShowResult.Finished:
			AdsTypeCheck();
			break;
		case ShowResult.Skipped:
			AdsTypeCheck();
			break;
		case ShowResult.Failed:		
			break;
		}
	}

	void AdsTypeCheck ()
	{
		MainSoundManager.instance.BuyItemSound();
	
		switch (type) 
		{
		case AdsType.COIN:
			ItemBuyMgr coinBuy = UnityEngine.Object.FindObjectOfType<ItemBuyMgr> ();
			coinBuy.CoinBuyFree ();
			break;

		case AdsType.GEM:
			ItemBuyMgr gemBuy = UnityEngine.Object.FindObjectOfType<ItemBuyMgr> ();
			gemBuy.GemBuyFree ();
			break;

		case AdsType.BATTERY:
			ItemBuyMgr batteryBuy = UnityEngine.Object.FindObjectOfType<ItemBuyMgr> ();
			batteryBuy.BatteryFull ();
			break;

		case AdsType.RECOVERY:
			BattleUIMgr.instance.ResourceRecoveryEnd ();
			break;

		case AdsType.RATIOUP:
			BattleUIMgr.instance.CalculationRatioUpEnd (); // 획득량 +2배.
			break;

		case AdsType.ARENA_CK_ONE:
			GameMgr.instance.arenaCheckPoint = 1;
			ArenaMgr.instance.LoadArena();
			break;

		case AdsType.ARENA_CK_TWO:
			GameMgr.instance.arenaCheckPoint = 2;
			ArenaMgr.instance.LoadArena();
			break;

		case AdsType.PARTSMAKE:
			FactoryUIMgr factoryUIMgr = UnityEngine.Object.FindObjectOfType<FactoryUIMgr>();
			factoryUIMgr.OnClickMakeBtn(false);
			break;

		default : break;
		}
	}
}
