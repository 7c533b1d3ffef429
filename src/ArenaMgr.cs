/*
 * Drives the arena entry menu. Initialize refreshes the level buttons, shows the start button and
 * battery warning from saved game data, and selects the first level. OnClickStartBtn enables
 * checkpoint buttons by best wave. OnClick spends battery, then either shows a rewarded ad or
 * loads the arena from checkpoint 0. Start sets the static instance, so other code can reach it
 * only after Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaMgr : MonoBehaviour {
	public static ArenaMgr instance = null;
	public BtnArenaLevel[] btns;
	
	[HideInInspector]public StartLevel level;
	public GameObject startBtn, lackBattery;
	public Animator arenaAnim;

	public UnityAdsHelper unityAds;
	public Button btnCkBtn1;
	public Button btnCkBtn2;

	private Image btn1;
	private Image btn2;
	private Color btn1OriginColor;
	private Color btn2OriginColor;

	private void Start()
	{
		instance = this;
		unityAds = FindObjectOfType<UnityAdsHelper>();

		btn1 = btnCkBtn1.transform.GetComponent<Image>();
		btn2 = btnCkBtn2.transform.GetComponent<Image>();
		btn1OriginColor = btn1.color;
		btn2OriginColor = btn2.color;
	}

	public void Initialize()
	{
		for(int i = 0; i < btns.Length; i++)
		{
			btns[i].RankCheck();
		}
		if(RobotMgr.instance.gameData.cleanerLevel < 1)
		{
			startBtn.SetActive(false);
		}
		else
		{
			startBtn.SetActive(true);
		}
		if(RobotMgr.instance.gameData.battery == 0)
		{
			lackBattery.SetActive(true);
		}
		else
		{
			lackBattery.SetActive(false);
		}

		GameMgr.instance.challengeMode = false;

		btns[0].OnClickBtn();
	}

	public void OnClick(int ckPoint)
	{
		MainSoundManager.instance.ButtonSound(1);

		// Battery is spent only on the free plan, and before the ad or the level load.
		if(RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.FREE)
		{
			RobotMgr.instance.UseBattery();
		}

		// Checkpoints 1 and 2 go through a rewarded ad; any other value starts from checkpoint 0
		// and loads immediately.
		if(ckPoint == 1)
		{
			unityAds.ShowRewardedAd(AdsType.ARENA_CK_ONE);
		}
		else if(ckPoint == 2)
		{
			unityAds.ShowRewardedAd(AdsType.ARENA_CK_TWO);
		}
		else
		{
			GameMgr.instance.arenaCheckPoint = 0;
			LoadArena();
		}

		TitleUIMgr.Instance.fadeAnim.SetTrigger("triImgFadeIn");
	}

	public void OnClickStartBtn()
	{
		MainSoundManager.instance.ButtonSound(1);

		// 버튼 활성화 처리
		CheckCkBtn();

		arenaAnim.SetTrigger("triStart");
		startBtn.SetActive(false);
	}

	public void LoadArena()
	{
		DataInfo.ArenaData arenaData = RobotMgr.instance.gameData.arenaDatas;
		MainSoundManager.instance.aSource.loop = false;
		MainSoundManager.instance.aSource.Stop();
		Application.LoadLevel("StageFix_ArenaC");
		arenaData.chllangeVal += 1;
	}

	private void CheckCkBtn()
	{
		// Below a best wave of 15 both checkpoint buttons are disabled and grey, 15 to 29 enables
		// only the first, and 30 or more enables both; a best wave of 20 unlocks checkpoint one
		// only.
		if(RobotMgr.instance.gameData.arenaDatas.bestWave < 15)
		{
			btnCkBtn1.enabled = false;
			btnCkBtn2.enabled = false;
			btn1.color = Color.gray;
			btn2.color = Color.gray;
		}
		else if(RobotMgr.instance.gameData.arenaDatas.bestWave < 30)
		{
			btnCkBtn1.enabled = true;
			btnCkBtn2.enabled = false;
			btn1.color = btn1OriginColor;
			btn2.color = Color.gray;
		}
		else
		{
			btnCkBtn1.enabled = true;
			btnCkBtn2.enabled = true;
			btn1.color = btn1OriginColor;
			btn2.color = btn2OriginColor;
		}
	}

	public enum StartLevel {A, B, C};
}
