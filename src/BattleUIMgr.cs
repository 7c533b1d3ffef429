/*
 * Runs the battle HUD. Start finds the player, object pool, robot and stage managers. It sets the
 * repair and refuel kit counts from saved data, capped at the carry limit, then calls Initialize
 * to set up the dash pips, wave and currency text. Button handlers switch between battle and pause
 * and play canvas animator triggers; Pause and Resume share pauseCount to freeze or unfreeze time.
 * Each kit use raises HP or gas one point per 0.05 s, while a gage coroutine refills the fill
 * image before the button comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class BattleUIMgr : MonoBehaviour
{
	public enum STATE { BATTLE, PAUSE, RESULT }
	public STATE state;
	// Counts pauses and resumes, so a pause's delayed freeze knows whether a resume came since.
	private int pauseCount;

	/// <summary>
	/// One object per dash charge. Its length caps pcMovCtrl.maxDashCount in Initialize, and each
	/// object's Fill child image shows whether that charge is ready.
	/// </summary>
	public GameObject[] DashCount;

	// TextC
	public Text GlistiumTxt;
	public Text GemTxt;
	public Text currentWaveTxt;
	/// <summary>
	/// May be null; ChangeWaveTxt checks it before use.
	/// </summary>
	private Animator currWaveTxtAnim;
	public Text totalWaveTxt;

	private PlayerMovCtrl pcMovCtrl;
	[HideInInspector] public Player pc;
	/// <summary>
	/// Number of dash pips shown filled; UIDashCount moves it by exactly one per call.
	/// </summary>
	private int currDashUICount;
	[HideInInspector] public RobotMgr robotManager;

	public Animator menuAnim;
	public Animator menuSkipAnim;
	public Animator wpUpAnim;
	public Animator upgradeBtnAnim;
	public Animator valueCircleAnim;
	public Animator valueCircleAnimRefuel;

	public GameObject escape;
	public GameObject protectFailTxt;

	public GameObject[] hideUIObjects;
	public Animator uiCanvasAnim;


	//초과 수리
	public Image elecCount;
	public Text repairAmountText;
	public Text repairAmountText1;
	public Text repairMaxText;
	//수리하기 UI에 사용 가능 수리 키트 갯수
	public int maxRepairAmount;
	//현재 수리 가능한 수리키트
	public int repairAmount;

	//연료 충전
	public Text refuelAmountText;
	public Text refuelAmountText1;
	public Text refuelMaxText;
	/// <summary>
	/// The gage runs from 0 to 100 in steps of 3 per frame, so a refill takes 34 frames: 33 steps
	/// reach 99 and the 34th reaches 102.
	/// </summary>
	private float maxRepairGage = 100f;
	private float speedRepairGage = 3f;
	private float maxRefuelGage = 100f;
	private float speedRefuelGage = 3f;
	public int maxRefuelAmount;
	public int refuelAmount;

	// Manager & Controller
	private StageMgr stageMgr;
	private AudioSource stageMgrAudio;
	private WaveMaker waveMaker;
	private PlayerDmgCtrl pcDmgCtrl;

	// Repair&Refuel
	private int plusHpValue;
	private int plusGasValue;
	public Button repairBtn;
	public Button refuelBtn;
	public GameObject repairObj;
	public GameObject refuelObj;
	public Image autoBtnImg;
	private Button autoBtn;
	private Image repairGage;
	private Image refuelGage;
	private float currentRepairGage;
	private float currentRefuelGage;
    /// <summary>
    /// Stays false until RepairSwitchOn is called; while false, RepairBtnCheck only disables the
    /// repair button.
    /// </summary>
    private bool repairSwitch;
    private bool refuelSwitch;

	public GameObject arenaPointUI;

	public WPTypeThrower leftWP;

	[HideInInspector] public ObjectPool objPool;

	public Text nextWave;
	private Animator nextWaveAnim;

	public GameObject waveBox;

	// TutorialMode
	[HideInInspector] public bool tutorialMode;
	private TextBoxMgr textBoxMgr;
	private Animator textBoxAnim;

	public GameObject glistiumBox;
	public GameObject gemBox;
	public GameObject batteryLackMassage;

	public Text debugText;
	public Text debugText1;
	public GameObject phauseBtn;
	public GameObject skipBtn;

	/// <summary>
	/// When true, OnClickQuit loads the ending scene instead of the start scene.
	/// </summary>
	[HideInInspector]
	public bool ending;

	public UnityAdsHelper unityAds;

	/// <summary>
	/// Set in Awake so that other components' Start methods can already reach this HUD.
	/// </summary>
	public static BattleUIMgr instance = null;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Lookups come first because Initialize, near the end, uses pcMovCtrl, waveMaker, arenaPointUI
	/// and the kit counts. tutorialMode must already be set when this runs, since Initialize and
	/// the button setup read it here.
	/// </summary>
	void Start()
	{
		state = STATE.BATTLE;
		pcMovCtrl = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<PlayerMovCtrl>();
		pc = pcMovCtrl.transform.GetComponent<Player>();
		// Cached once here; GasUp fetches it again if it has since become null.
		leftWP = pc.transform.GetComponent<PlayerWPCtrl>().currentLWeapon;
		objPool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();
		robotManager = GameObject.Find("RobotManager").GetComponent<RobotMgr>();
		stageMgr = GameObject.FindGameObjectWithTag("STAGEMANAGER").GetComponent<StageMgr>();
		stageMgrAudio = stageMgr.transform.GetComponent<AudioSource>();
		waveMaker = stageMgr.GetComponent<WaveMaker>();
		currWaveTxtAnim = currentWaveTxt. GetComponent<Animator>();
		uiCanvasAnim = transform.GetComponent<Animator>();
		escape.SetActive(false);
		protectFailTxt.SetActive(false);
		autoBtn = autoBtnImg.transform.GetComponent<Button>();
		pcDmgCtrl = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<PlayerDmgCtrl>();
		nextWave.enabled = false;
		nextWaveAnim = nextWave.transform.GetComponent<Animator>();
		textBoxMgr = FindObjectOfType<TextBoxMgr>();
		textBoxAnim = textBoxMgr.transform.GetComponent<Animator>();

		// Heal.
		//초과 수리
		maxRepairAmount = RobotMgr.instance.supplyRepair.carryAmount + RobotMgr.instance.gameData.repairData.addCarryAmount;
		// HP restored per kit is the supply's base ability plus the saved upgrade bonus; HpUp adds
		// it one point at a time.
		plusHpValue = RobotMgr.instance.supplyRepair.repairAbility + RobotMgr.instance.gameData.repairData.addRepairAbility;
		repairGage = GameObject.Find("RepairGage").GetComponent<Image>();
		repairGage.fillAmount = 0f;
		// The saved kit count is clamped to the cap. With 7 saved and a cap of 5, repairAmount
		// becomes 5 and the max label shows; with 2 saved it stays 2 and the label hides.
		if (robotManager.gameData.getRepairCount >= maxRepairAmount)
		{
			repairAmount = maxRepairAmount;
			repairMaxText.enabled = true;
		}
		else
		{
			repairAmount = robotManager.gameData.getRepairCount;
			repairMaxText.enabled = false;
		}
		ChangeRepairAmountText();

		//초과 충전
		maxRefuelAmount = RobotMgr.instance.supplyRefuel.carryAmount + RobotMgr.instance.gameData.refuelData.addCarryAmount;
		// Gas per refuel kit is the refuel supply's base ability plus its saved upgrade bonus.
		plusGasValue = RobotMgr.instance.supplyRefuel.repairAbility + RobotMgr.instance.gameData.refuelData.addRefuelAbility;
		refuelGage = GameObject.Find("RefuelGage").GetComponent<Image>();
		refuelGage.fillAmount = 0f;
		// Found by name, replacing any inspector value; Initialize shows it only in arena waves.
		arenaPointUI = GameObject.Find("Group_ArenaPoint");

		if (robotManager.gameData.getRefuelCount >= maxRefuelAmount)
		{
			refuelAmount = maxRefuelAmount;
			refuelMaxText.enabled = true;
		}
		else
		{
			refuelAmount = robotManager.gameData.getRefuelCount;
			refuelMaxText.enabled = false;
		}

		batteryLackMassage.SetActive(false);
		ChangeRefuelAmountText();

		// Must run after the kit counts are set, because it ends with RepairBtnCheck and
		// RefuelBtnCheck, which read them.
		Initialize();
		
		if(tutorialMode == true)
		{
			phauseBtn.SetActive(false);
			skipBtn.SetActive(true);
		}
		else
		{
			phauseBtn.SetActive(true);
			skipBtn.SetActive(false);
		}

		unityAds = FindObjectOfType<UnityAdsHelper>();
	}

	/// <summary>
	/// Hides every object in hideUIObjects, plus the skip button in tutorial mode; ShowUI brings
	/// them back.
	/// </summary>
	public void HideUI()
	{
		for(int i=0; i<hideUIObjects.Length; i++)
		{
			hideUIObjects[i].SetActive(false);
		}
		if (tutorialMode)
		{
			skipBtn.SetActive(false);
		}
	}

	/// <summary>
	/// Objects are matched by GameObject name. In tutorial mode the arena-point group and the
	/// protect-fail text stay hidden, and the skip button takes the pause button's place.
	/// </summary>
	void ShowUI()
	{
		for (int i = 0; i < hideUIObjects.Length; i++)
		{
			if (hideUIObjects[i].name == "Group_ArenaPoint")
			{
				if (tutorialMode)
				{
					hideUIObjects[i].SetActive(false);
				}
				else
				{
					hideUIObjects[i].SetActive(true);
				}
			}
			else
			{
				hideUIObjects[i].SetActive(true);

				if (tutorialMode)
				{
					phauseBtn.SetActive(false);
					skipBtn.SetActive(true);
					if (hideUIObjects[i].name == "Text_ProtectFail")
					{
						hideUIObjects[i].SetActive(false);
					}
				}
			}
		}
	}

	void Initialize()
	{
		// Challenge difficulty hides both the repair and the refuel panels.
		if (GameMgr.instance.difficulty == GameMgr.Difficulty.CHALLENGE)
		{
			repairObj.SetActive(false);
			refuelObj.SetActive(false);
		}
		else
		{
			repairObj.SetActive(true);
			refuelObj.SetActive(true);
		}

		// Clamps the player's dash count to the pips available: 5 dashes with 3 pips becomes 3, so
		// the loop below stays inside the array.
		if(pcMovCtrl.maxDashCount > DashCount.Length)
		{
			pcMovCtrl.maxDashCount = DashCount.Length;
		}

		for(int i = 0; i < DashCount.Length; i++)
		{
			DashCount[i].SetActive(false);
		}
		// All pips were just hidden, so this turns on exactly the first maxDashCount of them.
		for(int i = 0; i < pcMovCtrl.maxDashCount; i++)
		{
			if(!DashCount[i].activeSelf)
			{
				DashCount[i].SetActive(true);
			}
		}
		currDashUICount = pcMovCtrl.maxDashCount;
		
		if(!tutorialMode)
		{
			uiCanvasAnim.SetTrigger("triIn");
		}
		else
		{
			uiCanvasAnim.SetTrigger("triTuto1");
		}

		if(!waveMaker.isArena)
		{
			arenaPointUI.SetActive(false);
		}	
		else
		{
			arenaPointUI.SetActive(true);

			// Grants the achievement once, on the first arena run, and records that in the saved
			// flag.
			if(!RobotMgr.instance.gameData.newChallenge)
			{
				PlayGamesScript.UnlockAchievement ("ACHIEVEMENT_ID_PLACEHOLDER");
				RobotMgr.instance.gameData.newChallenge = true;
			}
		}

		// These start a gage refill only if the matching switch is already on; otherwise they just
		// disable the buttons.
		RepairBtnCheck();
		RefuelBtnCheck();
		ChangeWaveTxt();
		ChangeGlistiumTxt();
		ChangeGemTxt();
	}

	#region func_Change UI_Text
	public void ChangeGlistiumTxt()
	{
		GlistiumTxt.text = robotManager.glistium.ToString();
	}

	public void ChangeGemTxt()
	{
		GemTxt.text = robotManager.gem.ToString();
	}

	/// <summary>
	/// Only fires the wave-change animation; the text itself is not written here.
	/// </summary>
	public void ChangeWaveTxt()
	{
		if (currWaveTxtAnim)
		{
			currWaveTxtAnim.SetTrigger("triChangeWave");
		}
	}

	//초과 수리
	void ChangeRepairAmountText()
	{
		repairAmountText.text = repairAmount.ToString();
		repairAmountText1.text = repairAmount.ToString();
	}

	//초과 연료 충전
	void ChangeRefuelAmountText()
	{
		refuelAmountText.text = refuelAmount.ToString();
		refuelAmountText1.text = refuelAmount.ToString();
	}
	#endregion

	#region function_HpWarning
	public void ShowEscapeText()
	{
		StartCoroutine(FlickerEscapeText());
	}

	/// <summary>
	/// Blinks the escape object on for 0.3 s and off for 0.2 s while the player is in battle, alive
	/// and in emergency. The check runs at the top of the loop, so a finished loop leaves the
	/// object hidden. Each ShowEscapeText call starts another loop.
	/// </summary>
	IEnumerator FlickerEscapeText()
	{
		while (Player.inBattle && !Player.isDie && Player.isEmergency)
		{
			escape.SetActive(true);

			yield return new WaitForSeconds(0.3f);

			escape.SetActive(false);

			yield return new WaitForSeconds(0.2f);
		}
	}
	#endregion

	/// <summary>
	/// Moves the filled count one step toward _count, whatever the gap. A lower count empties the
	/// top filled pip; any other value fills the next one. With 3 filled, _count 2 clears index 2
	/// and leaves 2.
	/// </summary>
	public void UIDashCount(int _count)
	{
		if(_count < currDashUICount)
		{
			// The Fill child is looked up by name on every call.
			DashCount[currDashUICount - 1].transform.FindChild("Fill").GetComponentInChildren<Image>().enabled = false;
			currDashUICount--;
		}
		else
		{
			DashCount[currDashUICount].transform.FindChild("Fill").GetComponentInChildren<Image>().enabled = true;
			currDashUICount++;
		}
	}

	#region Pause, Resume, Quit, Menu Func.
	/// <summary>
	/// Sets PAUSE, opens the pause menu, stops the battle time record and every audio source except
	/// the one named BGM_Ending, then plays the click. Pause then freezes time once the menu has
	/// had 0.4 s of scaled time to animate.
	/// </summary>
	public void OnClickPause()
	{
		state = STATE.PAUSE;
		menuAnim.SetTrigger("triMenuIn");
		if(!tutorialMode)
		{
			uiCanvasAnim.SetTrigger("triOut");
		}
		else
		{
			if(textBoxMgr.textBox.activeSelf)
			{
				textBoxAnim.SetTrigger("triOut");
			}
			
			HideUI();
		}

		GameMgr.instance.BattleTimeRecord(false);

		AudioSource[] sounds = FindObjectsOfType<AudioSource>();
		for(int i=0; i<sounds.Length; i++)
		{
			if(sounds[i].name != "BGM_Ending")
			{
				sounds[i].Stop();
			}
		}

		MainSoundManager.instance.ButtonSound(1);
		StartCoroutine(Pause());
	}

	/// <summary>
	/// Opens the skip menu like OnClickPause, but leaves state, the time record and audio
	/// untouched.
	/// </summary>
	public void OnClickSkip()
	{
		menuSkipAnim.SetTrigger("triMenuIn");

		if(!tutorialMode)
		{
			uiCanvasAnim.SetTrigger("triOut");
		}
		else
		{
			if(textBoxMgr.textBox.activeSelf)
			{
				textBoxAnim.SetTrigger("triOut");
			}
			
			HideUI();
		}

		MainSoundManager.instance.ButtonSound(1);
		StartCoroutine(Pause());
	}

	/// <summary>
	/// Closes the menu that fits the mode: the pause menu outside the tutorial, the skip menu in
	/// it. It restores the HUD, resumes the time record, and Resume unfreezes time and cancels any
	/// freeze still waiting.
	/// </summary>
	public void OnClickCancleBtn()
	{
		state = STATE.BATTLE;
		
		if(!tutorialMode)
		{
			menuAnim.SetTrigger("triMenuOut");
			uiCanvasAnim.SetTrigger("triIn");
		}
		else
		{
			menuSkipAnim.SetTrigger("triMenuOut");

			if(textBoxMgr.textBox.activeSelf)
			{
				textBoxAnim.SetTrigger("triIn");
			}
			
			ShowUI();
		}

		GameMgr.instance.BattleTimeRecord(true);

		StartCoroutine(Resume());
	}

	/// <summary>
	/// Clears the static player flags and resets timeScale before loading, since timeScale is
	/// global and would otherwise stay 0 in the next scene.
	/// </summary>
	public void OnClickTutoSkip()
	{
		GameMgr.instance.WorldMapHandle();

		Player.isDie = false;
		Player.isEmergency = false;
		Time.timeScale = 1.0f;
		Application.LoadLevel("Start");
		GameMgr.instance.firstStart = false;

		MainSoundManager.instance.ButtonSound(1);
	}

	public void OnClickWPUpgrade(bool open)
	{
		if(open)
		{
			uiCanvasAnim.SetTrigger("triOut");
			wpUpAnim.SetTrigger("triWindowIn");
			StartCoroutine(Pause());
		}
		else
		{
			wpUpAnim.SetTrigger("triWindowOut");
			uiCanvasAnim.SetTrigger("triIn");
			StartCoroutine(Resume());
		}
	}

	/// <summary>
	/// Stores the current UTC time in saved data and clears the static flags and timeScale before
	/// choosing the scene to load.
	/// </summary>
	public void OnClickQuit()
	{
		MainSoundManager.instance.ButtonSound(1);
		RobotMgr.instance.gameData.startTime = System.DateTime.UtcNow;
		Player.isDie = false;
		Player.isEmergency = false;
		Time.timeScale = 1.0f;
		GameMgr.instance.firstStart = false;
        if(ending)
        {
            Application.LoadLevel("EndingScene");
        }
        else
        {
            Application.LoadLevel("Start");
        }
	}

	/// <summary>
	/// The reload is free when the battery state is ONEDAY or PREMIUM, or when _val is 0. Otherwise
	/// it costs one battery, and with none left it only shows the lack message.
	/// </summary>
	public void OnClickRestart(int _val)
	{
		MainSoundManager.instance.ButtonSound(1);
		if(RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.ONEDAY
			|| RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.PREMIUM
			|| _val == 0)
		{
			Player.isDie = false;
			Player.isEmergency = false;
			Time.timeScale = 1.0f;
			Application.LoadLevel(Application.loadedLevel);
			DataReset();
		}
		else if(RobotMgr.instance.gameData.battery > 0)
		{
			Player.isDie = false;
			Player.isEmergency = false;
			Time.timeScale = 1.0f;
			Application.LoadLevel(Application.loadedLevel);
			DataReset();
			RobotMgr.instance.UseBattery();
		}
		else
		{
			batteryLackMassage.SetActive(true);
		}
	}
	#endregion

	#region Btn Class
	public void RepairSwitchOn()
	{
        repairSwitch = true;
        // A refill starts only from an empty gage, so turning the switch on during a refill does
        // not start a second one.
        if(repairGage.fillAmount == 0.0f)
		{
			RepairBtnCheck();
		}
	}

	public void RefuelSwitchOn()
	{
        refuelSwitch = true;
		if (refuelGage.fillAmount == 0.0f)
		{
			RefuelBtnCheck();
		}
	}

	public void OnClickRepairBtn()
	{
		if (!Player.isDie)
		{
			if (repairAmount > 0)
			{
				// Both the HUD count and the saved count drop, so the kit stays spent after the
				// scene ends.
				repairAmount--;
				RobotMgr.instance.gameData.getRepairCount--;
				repairGage.fillAmount = 0.0f;
			}
            valueCircleAnim.SetTrigger("triUse");
			repairMaxText.enabled = false;
			pc.PlayRepairEff();
			ChangeRepairAmountText();
			RepairBtnCheck();
			// The heal runs alongside the gage refill that RepairBtnCheck may have just started.
			StartCoroutine(HpUp(plusHpValue, true));
			pcMovCtrl.RefairSound();
		}
	}

	public void OnClickRefuelBtn()
	{
		if(!Player.isDie)
		{
			if (refuelAmount > 0)
			{
				refuelAmount--;
				RobotMgr.instance.gameData.getRefuelCount--;
				refuelGage.fillAmount = 0.0f;
			}
            valueCircleAnimRefuel.SetTrigger("triUse");
			refuelMaxText.enabled = false;
			pc.PlayRefuelEff();
			ChangeRefuelAmountText();
			RefuelBtnCheck();
			StartCoroutine(GasUp(plusGasValue, true));
			pcMovCtrl.RefuelSound();
		}
	}
	#endregion

	#region Pause, Resume Proc.
	/// <summary>
	/// Waits in scaled time, so this must start while timeScale is still 1. A resume within the
	/// wait cancels the freeze.
	/// </summary>
	IEnumerator Pause()
	{
		// Each pause takes a ticket number, and Resume also raises pauseCount. If a pause gets 5
		// and a resume makes it 6 during the wait, then 5 != 6 and timeScale stays 1.
		int count = ++pauseCount;
		yield return new WaitForSeconds(0.4f);
		if (count == pauseCount)
		{
			Time.timeScale = 0.0f;
		}
	}

	/// <summary>
	/// Unfreezes at once and raises pauseCount to void any waiting pause. After 0.4 s of scaled
	/// time it restarts the robot idle sound, and the conveyor sound if the stage has it on.
	/// </summary>
	IEnumerator Resume()
	{
		pauseCount++;
		Time.timeScale = 1.0f;
		MainSoundManager.instance.ButtonSound(1);
		yield return new WaitForSeconds(0.4f);
		MainSoundManager.instance.RobotIdleSound();
		if (stageMgr.conveyerSound)
		{
			MainSoundManager.instance.ConveyerSound();
		}
	}
	#endregion

	/// <summary>
	/// Moves the stage's earned coin and gems into the saved totals, then zeroes the stage counters
	/// and the running glistium and gem, so a second call adds nothing more.
	/// </summary>
	public void DataReset()
	{
		RobotMgr.instance.glistium = 0;
		RobotMgr.instance.gem = 0;
		RobotMgr.instance.gameData.coin += stageMgr.acquireCoin;
		RobotMgr.instance.gameData.gem += stageMgr.acquireGem;
		stageMgr.acquireCoin = 0;
		stageMgr.acquireGem = 0;
	}

	public void StageEnd()
	{
		Player.inBattle = false;
		GameMgr.instance.Save();
	}

	/// <summary>
	/// Keeps the button off until the switch is on. With kits left, a RepairGage refill starts;
	/// with none, the button is disabled and the fill cleared.
	/// </summary>
	public void RepairBtnCheck()
	{
		if(!repairSwitch)
		{
			repairBtn.enabled = false;
			return;
		}
		
		if (repairGage.fillAmount != maxRepairGage)
		{
			if (repairAmount != 0)
			{
				StartCoroutine(RepairGage());
			}
			else
			{
				repairBtn.enabled = false;
				repairGage.fillAmount = 0.0f;
			}
		}
		else
		{
			repairGage.fillAmount = 0.0f;
		}
	}

	public void RefuelBtnCheck()
	{
		if(!refuelSwitch)
		{
			refuelBtn.enabled = false;
			return;
		}
		
		if (refuelGage.fillAmount != maxRefuelGage)
		{
			if (refuelAmount != 0)
			{
				StartCoroutine(RefuelGage());
			}
			else
			{
				refuelBtn.enabled = false;
				refuelGage.fillAmount = 0.0f;
			}
		}
		else
		{
			refuelGage.fillAmount = 0.0f;
		}
	}

	#region !!! TEST !!! Hp Gage Control.
	/// <summary>
	/// Target HP is a whole-number percentage of max: max 250 at 40 gives 100. With current HP at
	/// 160, the gap of 60 is removed step by step by HpUp.
	/// </summary>
	public void TutorialHpGageCtrl(int percent)
	{
		int targetHp = (int)pcDmgCtrl.maxHp * percent / 100;
		int hpGap;
		hpGap = (int)Mathf.Abs(pcDmgCtrl.currentHp - targetHp);
		if(pcDmgCtrl.currentHp < targetHp)
		{
			StartCoroutine(HpUp(hpGap, true));
		}
		else
		{
			StartCoroutine(HpUp(hpGap, false));
		}
	}

	public void TutorialGasGageCtrl(int percent)
	{
		// Same integer math as the HP version, applied to the left weapon's gas.
		int targetGas = (int)leftWP.maxGas * percent / 100;
		int gasGap;

		gasGap = (int)Mathf.Abs(leftWP.currentGas - targetGas);
		if(leftWP.currentGas < targetGas)
		{
			StartCoroutine(GasUp(gasGap, true));
		}
		else
		{
			StartCoroutine(GasUp(gasGap, false));
		}
	}

	/// <summary>
	/// Moves HP one point every 0.05 s of scaled time, so 30 HP takes 1.5 s and steps stop while
	/// paused. While HP is above max it changes nothing and instead clears the player's repair
	/// switch and empties the gage, though the countdown goes on.
	/// </summary>
	IEnumerator HpUp(int val, bool isUp)
	{
		int value = val;
		while (value > 0)
		{
			value -= 1;
			if (pcDmgCtrl.currentHp <= pcDmgCtrl.maxHp)
			{
				if(isUp)
				{
					pcDmgCtrl.currentHp += 1;
				}
				else
				{
					pcDmgCtrl.currentHp -= 1;
				}
				pcDmgCtrl.HpUI();
			}
			else
			{
				pcDmgCtrl.repairSwitch = false;
				repairGage.fillAmount = 0f;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

	IEnumerator GasUp(int val, bool isUp)
	{
		int value = val;

		// Player Dead 혹은 기타 이유로 leftWP == null인 경우에 대비
		if (leftWP == null)
		{
			leftWP = pc.transform.GetComponent<PlayerWPCtrl>().currentLWeapon;
		}

		// Steps gas one point per 0.05 s; above max it clears the weapon's refuel switch and
		// empties the gage instead.
		while (value > 0)
		{
			value -= 1;
			if (leftWP.currentGas <= leftWP.maxGas)
			{
				if(isUp)
				{
					leftWP.currentGas += 1;
				}
				else
				{
					leftWP.currentGas -= 1;
				}
				leftWP.GageControl();
			}
			else
			{
				leftWP.refuelSwitch = false;
				refuelGage.fillAmount = 0f;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}



	/// <summary>
	/// Advances per frame, not per second, so it keeps running at timeScale 0. The button stays
	/// disabled until the loop ends, and re-enables only if kits remain. The shared counter then
	/// resets to 0 for the next refill.
	/// </summary>
	IEnumerator RepairGage()
	{
		while (currentRepairGage < maxRepairGage)
		{
			if (currentRepairGage < maxRepairGage)
			{
				currentRepairGage += speedRepairGage;
				repairBtn.enabled = false;
			}
			else
			{
				currentRepairGage = maxRepairGage;
			}
			repairGage.fillAmount = currentRepairGage / maxRepairGage;
			yield return null;
		}
		if (repairAmount > 0)
		{
			repairBtn.enabled = true;
		}
		currentRepairGage = 0.0f;
	}

	IEnumerator RefuelGage()
	{
		while (currentRefuelGage < maxRefuelGage)
		{
			if (currentRefuelGage < maxRefuelGage)
			{
				currentRefuelGage += speedRefuelGage;
				refuelBtn.enabled = false;
			}
			else
			{
				currentRefuelGage = maxRefuelGage;
			}
			refuelGage.fillAmount = currentRefuelGage / maxRefuelGage;
			yield return null;
		}
		if (refuelAmount > 0)
		{
			refuelBtn.enabled = true;
		}
		currentRefuelGage = 0.0f;
	}
	#endregion

	/// <summary>
	/// Does nothing if no animator was found on nextWave in Start.
	/// </summary>
	public void NextWaveDisplay(bool val)
	{
		if (nextWaveAnim != null)
		{
			if (val)
			{
				nextWave.enabled = true;
				nextWaveAnim.SetTrigger("tri_next");
			}
			else
			{
				nextWave.enabled = false;
				nextWaveAnim.SetTrigger("tri_idle");
			}
		}

	}

	public void CalculationRatioUp()
	{
		unityAds.ShowRewardedAd(AdsType.RATIOUP);
	}

	/// <summary>
	/// Hides the ratio-up panel and plays its result animation. After 0.8 s it calls the stage's
	/// CommercialProcess with 2.3; ResourceRecoveryEnd does the same with 1.
	/// </summary>
	public void CalculationRatioUpEnd()
	{
		stageMgr.ratioUpSet.SetActive(false);
		stageMgr.resultAnim.SetTrigger("triRatioUp");
		
		StartCoroutine(CommercialProcess(2.3f));
	}

	public void ResourceRecovery()
	{
		unityAds.ShowRewardedAd(AdsType.RECOVERY);
	}

	public void ResourceRecoveryEnd()
	{
		stageMgr.recoverySet.SetActive(false);
		stageMgr.resultAnim.SetTrigger("triRecovery");
		
		StartCoroutine(CommercialProcess(1f));
	}

	/// <summary>
	/// The 0.8 s wait uses scaled time, so it stalls while timeScale is 0.
	/// </summary>
	IEnumerator CommercialProcess(float multi)
	{
		yield return new WaitForSeconds(0.8f);

		stageMgr.CommercialProcess(multi);
	}
}
