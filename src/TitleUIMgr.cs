/*
 * Runs the title scene's screens: the titleState field names the current screen, and most button
 * handlers set it and start the ChangeState coroutine, which waits 0.3 s and then enables that
 * screen's cameras and canvases and disables the rest. Start finds scene objects by name and opens
 * either the first-run MASSAGE screen, which moves to MENU after 11 s, or the world map. The
 * battery, coin and gem purchase panels share one Animator, the arena fade images and three flags
 * that track which panel is open. Battle start picks stage multipliers, may spend battery, shows a
 * random loading message and loads a stage scene chosen by levelIdx after a 2.5 s wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleUIMgr : MonoBehaviour {

	/// <summary>
	/// Current screen. ChangeState reads it only after its 0.3 s wait, so whatever value it holds
	/// when the wait ends decides the switch, and a second click within that time wins.
	/// </summary>
	public TitleState titleState;
	public enum TitleState{
		MENU,//0
		MAP,
		GARAGE,
		FACTORY,
		SHOP,
		ARENA,
		MASSAGE,
		PLUSWINDOW,
		BRIFROOM,
		CLOUD
	}
	/// <summary>
	/// Mapped one to one onto GameMgr.Difficulty in LoadLevels.
	/// </summary>
	public enum DifficultyBtn{ 
		EASY, 
		NORMAL,
		HARD,
		CHALLENGE
	}
	/// <summary>
	/// Reset to NORMAL by every OnClickSpotBtn, so a difficulty has to be picked again after each
	/// spot is opened.
	/// </summary>
	public DifficultyBtn difficultyBtn;

	public Animator fadeAnim;
	public Animator spotInfoAnim;
	public Animator massageAnim;
	public Camera titleCam;
	public Camera garageCam;
	public Camera factoryCam;
	public Camera shopBGCam;

	public Camera mainMenuUICam;
	public Camera worldMapUICam;
	public Camera spotInfoUICam;
	public Camera garageUICam;
	public Camera factoryUICam;
	public Camera shopUICam;
	public Camera massageCam;
	public Camera langSetCam;
	public Canvas mainMenuCanvas;
	public Canvas worldMapCanvas;
	public Canvas spotInfoCanvas;
	public Canvas garageCanvas;
	public Canvas factoryCanvas;
	public Canvas shopCanvas;
	public Canvas massageCanvas;
	public Canvas langSetCanvas;

	/// <summary>
	/// Set by OnClickSpotBtn and read by LoadLevels: 0 loads the tutorial scene, 1 to 20 load the
	/// StageFix scene with the same two-digit number.
	/// </summary>
	public int levelIdx;


	// 아레나 새로운 기계 투입/해체 UI
	Image[] arenaFades;
	GameObject arenaWindow;
	Animator arenaAnim;
	public Animator buyWindowAnim;
	ItemBuyMgr itemBuyMgr;
	public Image buyCompletImage;
	/// <summary>
	/// Stops repeated arena clicks from re-triggering the open animation; the purchase handlers
	/// check it to close the arena before a panel opens.
	/// </summary>
	[HideInInspector]public bool arenaWindowIn;
	/// <summary>
	/// At most one of these is true: each purchase handler sets its own flag and clears the other
	/// two, and ClosePlusWindow clears all three. A click on the panel that is already open skips
	/// its animation trigger.
	/// </summary>
	[HideInInspector]public bool batteryWindow, coinWindow, gemWindow;

	public GameObject batteryVal;
	public GameObject batteryOneDay;
	public GameObject batteryUnlimited;
	public GameObject batteryPlusBtn;
	public GameObject batteryFullBtn;
	public GameObject batteryOneDayBtn;
	public GameObject batteryUnlimitedBtn;

	public GameObject coinFreeBtn;
	public GameObject gemFreeBtn;
	public Text buyCompletImgVal;

	// 로그북 관련
	public LogbookCtrl logBookCtrl;

	// 월드 맵 관련
	WorldMapMgr worldMapMgr;

	// 메인 메뉴 타이틀 파티클
	public ParticleSystem[] titleParticles;

	// 타이틀 사운드 매니저
	public MainSoundManager soundMgr;

	// 로딩 화면에 메시지 띄우기 리스트
	public Text infoText;
	/// <summary>
	/// Filled once, on the first battle start, from LanguageCtrl's strings, so it holds the texts
	/// of the language active at that moment. If it already has entries, nothing is added.
	/// </summary>
	public List<string> infoMessages;

	// Main menu button trigger
	bool menuBtnIn = true;

	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run. CloseArenaBtn
	/// writes the state through it.
	/// </summary>
	public static TitleUIMgr Instance{
		get;
		private set;
	}

	/// <summary>
	/// The order matters: objects are looked up by name first, and only after that is arenaWindow
	/// deactivated, because GameObject.Find only returns active objects.
	/// </summary>
	void Start()
	{
		Instance = this;

		arenaFades = GameObject.Find ("Image_ArenaFade").GetComponentsInChildren<Image> ();
		soundMgr = GameObject.Find ("SoundMgr").GetComponent<MainSoundManager> ();



		// Every Image under Image_ArenaFade forms the dimming layer that both the arena window and
		// the purchase panels enable behind themselves. It starts hidden.
		for (int i = 0; i < arenaFades.Length; i++) {
			arenaFades [i].enabled = false;
		}
		// Looked up while still active so the reference survives the SetActive(false) call further
		// down.
		arenaWindow = GameObject.Find ("ArenaWindow");
		arenaAnim = arenaWindow.GetComponent<Animator> ();

		buyWindowAnim = GameObject.Find ("Group_BuyWindow").GetComponent<Animator> ();

		itemBuyMgr = transform.GetComponent<ItemBuyMgr> ();

		buyCompletImage = GameObject.Find ("Image_buyImg").GetComponent<Image> ();
		// worldMapMgr is assigned only when an object with this name exists. Several handlers and
		// the calls at the end of Start use it.
		if (GameObject.Find ("TitleUIManager")) {
			worldMapMgr = GameObject.Find ("TitleUIManager").GetComponent<WorldMapMgr> ();
		}


		arenaWindow.SetActive (false);

		// First run: shows only the MASSAGE camera and canvas, plays the menu particles and clears
		// firstStart, so later loads of this scene go straight to the map. FirstMassageOff
		// switches to MENU after 11 s.
		if (GameMgr.instance.firstStart) {
			massageCam.enabled = true;
			massageCanvas.enabled = true;
			titleCam.enabled = false;
			mainMenuCanvas.enabled = false;
			mainMenuUICam.enabled = false;
			langSetCanvas.enabled = false;
			langSetCam.enabled = false;
			spotInfoCanvas.enabled = false;
			garageCam.enabled = false;
			spotInfoUICam.enabled = false;
			worldMapUICam.enabled = false;
			worldMapCanvas.enabled = false;
			garageUICam.enabled = false;
			garageCanvas.enabled = false;
			factoryUICam.enabled = false;
			factoryCam.enabled = false;
			factoryCanvas.enabled = false;
			shopUICam.enabled = false;
			shopCanvas.enabled = false;
			shopBGCam.enabled = false;

			titleState = TitleState.MASSAGE;
			GameMgr.instance.firstStart = false;
			StartCoroutine (FirstMassageOff ());
			for (int i = 0; i < titleParticles.Length; i++) {
				titleParticles [i].Play ();
			}
		} else {
			// Later runs open on the world map with the title particles stopped.
			massageCam.enabled = false;
			massageCanvas.enabled = false;
			worldMapUICam.enabled = true;
			worldMapCanvas.enabled = true;
			titleCam.enabled = false;
			garageCam.enabled = false;
			mainMenuCanvas.enabled = false;
			spotInfoCanvas.enabled = false;
			garageCanvas.enabled = false;
			mainMenuUICam.enabled = false;
			langSetCanvas.enabled = false;
			langSetCam.enabled = false;
			spotInfoUICam.enabled = false;
			garageUICam.enabled = false;
			factoryUICam.enabled = false;
			factoryCam.enabled = false;
			factoryCanvas.enabled = false;
			shopUICam.enabled = false;
			shopCanvas.enabled = false;
			shopBGCam.enabled = false;

			for (int i = 0; i < titleParticles.Length; i++) {
				titleParticles [i].Stop ();
			}
			titleState = TitleState.MAP;
		}
		// These three calls run on both paths: they set the battery display, the free-ad buttons
		// and the language texts.
		BatteryStateDisplay ();
		AdsCountDownCheck ();
		StartCoroutine(LanguageSet());
	}

	/// <summary>
	/// Appends the 18 info strings in a fixed order. The caller runs it only when the list is
	/// empty, so repeated battle starts add no duplicates.
	/// </summary>
	void InfoMessageSetting(){
		infoMessages.Add(LanguageCtrl.instance.infoMess1);	
		infoMessages.Add(LanguageCtrl.instance.infoMess2);	
		infoMessages.Add(LanguageCtrl.instance.infoMess3);	
		infoMessages.Add(LanguageCtrl.instance.infoMess4);
		infoMessages.Add(LanguageCtrl.instance.infoMess5);	
		infoMessages.Add(LanguageCtrl.instance.infoMess6);	
		infoMessages.Add(LanguageCtrl.instance.infoMess7);	
		infoMessages.Add(LanguageCtrl.instance.infoMess8);	
		infoMessages.Add(LanguageCtrl.instance.infoMess9);	
		infoMessages.Add(LanguageCtrl.instance.infoMess10);	
		infoMessages.Add(LanguageCtrl.instance.infoMess11);	
		infoMessages.Add(LanguageCtrl.instance.infoMess12);	
		infoMessages.Add(LanguageCtrl.instance.infoMess13);	
		infoMessages.Add(LanguageCtrl.instance.infoMess14);	
		infoMessages.Add(LanguageCtrl.instance.infoMess15);	
		infoMessages.Add(LanguageCtrl.instance.infoMess16);	
		infoMessages.Add(LanguageCtrl.instance.infoMess17);	
		infoMessages.Add(LanguageCtrl.instance.infoMess18);

	}
		
	/// <summary>
	/// Compares the current UTC time with the stored ad times. If the time has passed, the free
	/// button shows. Otherwise the button hides and WorldMapMgr's countdown runs on this component;
	/// for example, adsCoinTime two minutes ahead hides coinFreeBtn and starts CountDownCoinAds.
	/// </summary>
	public void AdsCountDownCheck(){

		var current = System.DateTime.UtcNow;

		if (current > RobotMgr.instance.gameData.adsCoinTime) {
			coinFreeBtn.SetActive(true);
		} else {
			coinFreeBtn.SetActive(false);
			StartCoroutine (worldMapMgr.CountDownCoinAds ());
		}
		if (current > RobotMgr.instance.gameData.adsGemTime) {
			gemFreeBtn.SetActive(true);
		} else {
			gemFreeBtn.SetActive(false);
			StartCoroutine (worldMapMgr.CountDownGemAds ());
		}
	}

	/// <summary>
	/// Fires the black fade, then applies the language settings after a 0.01 s wait.
	/// </summary>
	IEnumerator LanguageSet()
	{
		fadeAnim.SetTrigger("triBlackFadeOut");
		yield return new WaitForSeconds (0.01f);
		LanguageCtrl.instance.MainLanguageSetting ();
	}

	/// <summary>
	/// The state is set to MAP at once, but the screens switch only after StartDelay's 1 s plus
	/// ChangeState's 0.3 s, which lets triStartFade play. The music fades out in parallel.
	/// </summary>
	public void OnClickStartBtn(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (3);
		StartCoroutine (TitleSoundCut());
		titleState = TitleState.MAP;
		UIDataMgr.instance.UpdateRobotTotalData ();
		fadeAnim.SetTrigger("triStartFade");
		StartCoroutine (StartDelay ());
	}
	/// <summary>
	/// Lowers the volume by 0.1 every 0.2 s until it reaches 0; starting from 1 this takes about
	/// ten steps, roughly 2 s. Then the music stops, the volume is restored to 1 for the next track
	/// and the world map music starts.
	/// </summary>
	IEnumerator TitleSoundCut(){
		while (MainSoundManager.instance.aSource.volume > 0) {
			yield return new WaitForSeconds (0.2f);
			MainSoundManager.instance.aSource.volume -= 0.1f;
		}
		MainSoundManager.instance.aSource.Stop ();
		MainSoundManager.instance.aSource.volume = 1f;
		MainSoundManager.instance.WorldMapSound ();
	}
	/// <summary>
	/// Stops the title particles only after the 1 s fade delay, so they stay visible under the
	/// fade.
	/// </summary>
	IEnumerator StartDelay(){
		yield return new WaitForSeconds (1.0f);
		StartCoroutine(ChangeState ());
		for (int i = 0; i < titleParticles.Length; i++) {
			titleParticles [i].Stop ();
		}
	}

	/// <summary>
	/// Unlike the handlers below, it leaves the option button and the speech bubbles as they are.
	/// </summary>
	public void OnClickGoToMapBtn(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);

		titleState = TitleState.MAP;
		StartCoroutine(ChangeState ());
	}

	/// <summary>
	/// Each area handler sets its state, lets ChangeState switch the screen, then closes
	/// WorldMapMgr's option button and the three speech bubbles.
	/// </summary>
	public void OnClickGarageBtn(){
		GameMgr.instance.TimeReflash ();
		titleState = TitleState.GARAGE;
		StartCoroutine(ChangeState ());
		worldMapMgr.CloseOptionBtn ();
		CloseSpeechBuble ();
	}
	public void OnClickFactoryBtn(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);

		titleState = TitleState.FACTORY;
		StartCoroutine(ChangeState ());
		worldMapMgr.CloseOptionBtn ();
		CloseSpeechBuble ();
	}
	public void OnClickShopBtn(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);

		titleState = TitleState.SHOP;
		StartCoroutine(ChangeState ());
		worldMapMgr.CloseOptionBtn ();

		CloseSpeechBuble ();

	}

	/// <summary>
	/// The arena does not go through ChangeState: it lays arenaWindow and the fade images over the
	/// map that stays active. arenaWindowIn limits the opening to one time until CloseArenaBtn
	/// runs.
	/// </summary>
	public void OnClickArenaBtn(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);

		titleState = TitleState.ARENA;
		if (!arenaWindowIn) {
			arenaWindowIn = true;
			arenaWindow.SetActive (true);
			arenaAnim.SetTrigger ("triOut");
			for (int i = 0; i < arenaFades.Length; i++) {
				arenaFades [i].enabled = true;
			}
		}
		worldMapMgr.CloseOptionBtn ();

		CloseSpeechBuble ();

	}
	/// <summary>
	/// Reverses OnClickArenaBtn and returns the state to MAP. The purchase handlers also call it
	/// when they open a panel while the arena is showing.
	/// </summary>
	public void CloseArenaBtn(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);
		arenaWindowIn = false;
		arenaWindow.SetActive (false);
		arenaAnim.SetTrigger ("triIn");
		for (int i = 0; i < arenaFades.Length; i++) {
			arenaFades [i].enabled = false;
		}
		Instance.titleState = TitleState.MAP;
	}

	/// <summary>
	/// Before the panel animates in, its buttons are set up: the full-recharge button hides when
	/// the battery is at maxBattery, the one-day button hides while a ONEDAY pass is active, and
	/// otherwise the battery-recharge speech bubble is switched off if it is showing.
	/// </summary>
	public void OnClickBatteryBuy(){

		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);
		titleState = TitleState.PLUSWINDOW;
		if (arenaWindowIn) {
			CloseArenaBtn ();
		}
		if (!batteryWindow) {			
			batteryWindow = true;
			coinWindow = false;
			gemWindow = false;
			if (RobotMgr.instance.gameData.battery == RobotMgr.instance.maxBattery) {
				batteryFullBtn.SetActive (false);
			} else {
				batteryFullBtn.SetActive (true);
			}
			if (RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.ONEDAY) {
				batteryOneDayBtn.SetActive (false);
			} else {
				batteryOneDayBtn.SetActive (true);
				if (worldMapMgr.speechBubleRechargeCoin) {

				worldMapMgr.SpeechBubleOnOff(WorldMapMgr.SpeechBubleType.BatteryRecharge,false);
				}
			}
			buyWindowAnim.SetTrigger ("triBatteryIn");
			for (int i = 0; i < arenaFades.Length; i++) {
				arenaFades [i].enabled = true;
			}				
		}
		CloseSpeechBuble ();


	}
	/// <summary>
	/// Same flow as the battery panel but with no button setup; the coin and gem panels differ only
	/// in their flag and trigger.
	/// </summary>
	public void OnClickCoinBuy(){

		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);
		titleState = TitleState.PLUSWINDOW;
		if (arenaWindowIn) {
			CloseArenaBtn ();
		}
		if (!coinWindow) {
			coinWindow = true;
			batteryWindow = false;
			gemWindow = false;
			buyWindowAnim.SetTrigger ("triCoinIn");
			for (int i = 0; i < arenaFades.Length; i++) {
				arenaFades [i].enabled = true;
			}				
		}
		CloseSpeechBuble ();

	}
	public void OnClickGemBuy(){

		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);
		titleState = TitleState.PLUSWINDOW;
		if (arenaWindowIn) {
			CloseArenaBtn ();
		}
		if (!gemWindow) {						
			gemWindow = true;
			coinWindow = false;
			batteryWindow = false;
			buyWindowAnim.SetTrigger ("triGemIn");
			for (int i = 0; i < arenaFades.Length; i++) {
				arenaFades [i].enabled = true;
			}				
		}
		CloseSpeechBuble ();

	}
	/// <summary>
	/// Clears the three static bubble flags on WorldMapMgr, then calls SpeechBubleCtrl so the map
	/// redraws its bubbles.
	/// </summary>
	void CloseSpeechBuble(){
		WorldMapMgr.partsUpSpBubleOn = false;
		WorldMapMgr.facMakeSpBubleOn = false;
		WorldMapMgr.arenaSpBubleOn = false;
		worldMapMgr.SpeechBubleCtrl ();
	}
	/// <summary>
	/// boolOut is set true here and set back to false by FadeDelay 0.1 s later, so the Animator
	/// sees a short pulse. The question and coin-lack windows of ItemBuyMgr are closed together
	/// with the panel.
	/// </summary>
	public void ClosePlusWindow(){
		soundMgr.ButtonSound (1);
		batteryWindow = false;
		coinWindow = false;
		gemWindow = false;
		buyWindowAnim.SetBool ("boolOut", true);
		itemBuyMgr.CloseQuestionWindow ();
		itemBuyMgr.CloseCoinLackWindow ();
		StartCoroutine (FadeDelay(0.1f));
		titleState = TitleState.MAP;
	}
	IEnumerator FadeDelay(float _delay){
		yield return new WaitForSeconds (_delay);
		buyWindowAnim.SetBool ("boolOut", false);
		for (int i = 0; i < arenaFades.Length; i++) {
			arenaFades [i].enabled = false;
		}
	}
	/// <summary>
	/// Shows the gained amount with a plus sign; 500 gives "+500". The overload without a value
	/// blanks the text and plays the same animation.
	/// </summary>
	public void BuyComplet(int _val){
		buyCompletImgVal.text = "+" +_val.ToString ();
		buyWindowAnim.SetTrigger ("triComplet");
	}
	public void BuyComplet(){
		buyCompletImgVal.text = string.Empty;
		buyWindowAnim.SetTrigger ("triComplet");
	}

	/// <summary>
	/// ONEDAY and PREMIUM refill the battery to maxBattery on every call. The bar fraction is cast
	/// to float before dividing: with battery 3 and maxBattery 5 it gives 0.6, where integer
	/// division would give 0.
	/// </summary>
	public void BatteryStateDisplay(){
		switch (RobotMgr.instance.gameData.batteryState) {
		case GameMgr.BatteryState.FREE:
			batteryVal.SetActive (true);
			batteryOneDay.SetActive (false);
			batteryUnlimited.SetActive (false);
			batteryOneDayBtn.SetActive (true);
			break;
		case GameMgr.BatteryState.ONEDAY:
			batteryVal.SetActive (false);
			batteryOneDay.SetActive (true);
			batteryUnlimited.SetActive (false);
			batteryFullBtn.SetActive (false);
			RobotMgr.instance.gameData.battery = RobotMgr.instance.maxBattery;
			break;
		case GameMgr.BatteryState.PREMIUM:
			batteryVal.SetActive (false);
			batteryOneDay.SetActive (false);
			batteryUnlimited.SetActive (true);
			RobotMgr.instance.gameData.battery = RobotMgr.instance.maxBattery;
			batteryPlusBtn.SetActive (false);
			break;
		}
	
		worldMapMgr.BatteryBarCheck ((float)RobotMgr.instance.gameData.battery / RobotMgr.instance.maxBattery);
	}
		
	/// <summary>
	/// Opens the spot info panel over the map without changing titleState. The map canvas turns off
	/// only after 0.5 s, so the panel's entry animation plays over it.
	/// </summary>
	public void OnClickSpotBtn(int idx){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);
		levelIdx = idx;
		spotInfoUICam.enabled = true;
		spotInfoCanvas.enabled = true;
		spotInfoAnim.SetTrigger ("triBriefRoomIn");
		difficultyBtn = DifficultyBtn.NORMAL;
		StartCoroutine (EnableDelay ());
	}
	IEnumerator EnableDelay(){
		yield return new WaitForSeconds(0.5f);
		worldMapCanvas.enabled = false;
	}
		
	public void OnClickHomeBtn(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);
		titleState = TitleState.MENU;
		for (int i = 0; i < titleParticles.Length; i++) {
			titleParticles [i].Play ();
		}
		StartCoroutine(ChangeState ());
		worldMapMgr.CloseOptionBtn ();
		logBookCtrl.CloseWindow ();
	}

	/// <summary>
	/// The map canvas comes back at once, and the spot panel is disabled only after 0.2 s, so its
	/// exit animation can start.
	/// </summary>
	public void OnClickSpotClose(){
		GameMgr.instance.TimeReflash ();
		soundMgr.ButtonSound (1);
		worldMapCanvas.enabled = true;
		spotInfoAnim.SetTrigger ("triBriefRoomOut");
		StartCoroutine (CloseSpotInfo());
		titleState = TitleState.MAP;
	}

	/// <summary>
	/// Challenge mode takes the stage's challenge multipliers, otherwise its normal ones. Spot 0
	/// and active ONEDAY or PREMIUM passes start without using battery; otherwise one unit is spent
	/// through UseBattery when battery is above 0. If neither branch applies, no scene load starts.
	/// </summary>
	public void OnClickBattleStart(){
		GameMgr.instance.TimeReflash ();

		MainSoundManager.instance.aSource.Stop ();
		GameMgr.instance.titleSound = false;
		soundMgr.ButtonSound (1);

		if (infoMessages.Count == 0) {
			InfoMessageSetting ();
		}

		if (GameMgr.instance.challengeMode) {
			GameMgr.instance.currentGlistMulti = GameMgr.instance.currStage.fChGlustMulti;
			GameMgr.instance.currentCaculMulti = GameMgr.instance.currStage.fChCaculMulti;

		} else {
			GameMgr.instance.currentGlistMulti = GameMgr.instance.currStage.fGlistMulti;
			GameMgr.instance.currentCaculMulti = GameMgr.instance.currStage.fCaculMulti;

		}

		if (RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.ONEDAY 
			|| RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.PREMIUM
		 || GameMgr.instance.currentSpotId == 0) {
			MessageRandom ();	
			fadeAnim.SetTrigger ("triImgFadeIn");
			StartCoroutine (LoadLevels ());
		} else if (RobotMgr.instance.gameData.battery > 0) {
			MessageRandom ();	
			fadeAnim.SetTrigger ("triImgFadeIn");
			RobotMgr.instance.UseBattery ();
			StartCoroutine (LoadLevels ());
		}
	}

	/// <summary>
	/// Random.Range with integers excludes its upper bound, so with 18 messages the index is 0 to
	/// 17. The list must not be empty.
	/// </summary>
	void MessageRandom(){		
		infoText.text = infoMessages [Random.Range (0, infoMessages.Count)];
	}

	// First time massage Off
	IEnumerator FirstMassageOff(){
		// The MASSAGE screen stays for 11 s, then the title menu opens.
		yield return new WaitForSeconds (11f);
		titleState = TitleState.MENU;
		StartCoroutine (ChangeState ());
	}

	/// <summary>
	/// Only MAP, MENU, GARAGE, FACTORY and SHOP have a branch; any other state leaves every camera
	/// and canvas as it is. GARAGE leaves the menu, title and spot info views as they are. Callers
	/// start this coroutine without waiting on it, so the trailing waits hold up no code.
	/// </summary>
	IEnumerator ChangeState()
	{
		yield return new WaitForSeconds (0.3f);

		if (titleState==TitleState.MAP) {
			massageCam.enabled = false;
			massageCanvas.enabled = false;
			worldMapUICam.enabled = true;
			worldMapCanvas.enabled = true;
			mainMenuUICam.enabled = false;
			langSetCanvas.enabled = false;
			langSetCam.enabled = false;
			mainMenuCanvas.enabled = false;
			spotInfoCanvas.enabled = false;
			titleCam.enabled = false;
			spotInfoUICam.enabled = false;
			garageCam.enabled = false;
			garageUICam.enabled = false;
			garageCanvas.enabled = false;
			factoryUICam.enabled = false;
			factoryCam.enabled = false;
			factoryCanvas.enabled = false;
			shopCanvas.enabled = false;
			shopUICam.enabled = false;
			shopBGCam.enabled = false;
		}

		if (titleState == TitleState.MENU) {
			MainSoundManager.instance.TitleSound ();
			massageCam.enabled = false;
			massageCanvas.enabled = false;

			mainMenuUICam.enabled = true;
			langSetCanvas.enabled = false;
			langSetCam.enabled = false;
			mainMenuCanvas.enabled = true;
			titleCam.enabled = true;

			worldMapUICam.enabled = false;
			worldMapCanvas.enabled = false;

			spotInfoCanvas.enabled = false;
			spotInfoUICam.enabled = false;
			garageCam.enabled = false;
			garageUICam.enabled = false;
			garageCanvas.enabled = false;
			factoryUICam.enabled = false;
			factoryCam.enabled = false;
			factoryCanvas.enabled = false;
			shopCanvas.enabled = false;
			shopUICam.enabled = false;
			shopBGCam.enabled = false;
			yield return new WaitForSeconds (0.5f);
		}


		if (titleState == TitleState.GARAGE) {
			massageCam.enabled = false;
			massageCanvas.enabled = false;

			garageCanvas.enabled = true;
			garageCam.enabled = true;
			garageUICam.enabled = true;

			worldMapUICam.enabled = false;
			worldMapCanvas.enabled = false;

			factoryUICam.enabled = false;
			factoryCam.enabled = false;
			factoryCanvas.enabled = false;
			shopCanvas.enabled = false;
			shopUICam.enabled = false;
			shopBGCam.enabled = false;
			// The garage screen refreshes the coin count and the body parts shown each time it
			// opens.
			UIDataMgr.instance.UpdateCoinDisplay ();
			UIDataMgr.instance.UpdateGarageBodyParts ();
		}

		if (titleState == TitleState.FACTORY) {
			massageCam.enabled = false;
			massageCanvas.enabled = false;

			factoryUICam.enabled = true;
			factoryCam.enabled = true;
			factoryCanvas.enabled = true;

			mainMenuUICam.enabled = false;
			langSetCanvas.enabled = false;
			langSetCam.enabled = false;
			mainMenuCanvas.enabled = false;
			titleCam.enabled = false;

			worldMapUICam.enabled = false;
			worldMapCanvas.enabled = false;
			spotInfoCanvas.enabled = false;
			spotInfoUICam.enabled = false;
			garageCam.enabled = false;
			garageUICam.enabled = false;
			garageCanvas.enabled = false;
			shopCanvas.enabled = false;
			shopUICam.enabled = false;
			shopBGCam.enabled = false;
			UIDataMgr.instance.UpdateCoinDisplay ();
		}

		if (titleState == TitleState.SHOP) {
			massageCam.enabled = false;
			massageCanvas.enabled = false;

			factoryUICam.enabled = false;
			factoryCam.enabled = false;
			factoryCanvas.enabled = false;

			mainMenuUICam.enabled = false;
			langSetCanvas.enabled = false;
			langSetCam.enabled = false;
			mainMenuCanvas.enabled = false;
			titleCam.enabled = false;

			worldMapUICam.enabled = false;
			worldMapCanvas.enabled = false;
			spotInfoCanvas.enabled = false;
			spotInfoUICam.enabled = false;
			garageCam.enabled = false;
			garageUICam.enabled = false;
			garageCanvas.enabled = false;

			shopCanvas.enabled = true;
			shopUICam.enabled = true;
			shopBGCam.enabled = true;
		}
		yield return new WaitForSeconds (0.4f);
	}
	/// <summary>
	/// The 0.2 s delay matches the wait in OnClickSpotClose before the panel is hidden.
	/// </summary>
	IEnumerator CloseSpotInfo(){
		yield return new WaitForSeconds (0.2f);
		spotInfoUICam.enabled = false;
		spotInfoCanvas.enabled = false;
	}

	/// <summary>
	/// Music stops at once, and the ending scene loads 0.5 s later, after the fade has started.
	/// </summary>
	public void EndingLoad(){
		fadeAnim.SetTrigger ("triImgFadeIn");
		MainSoundManager.instance.aSource.Stop ();
		StartCoroutine (LoadEndLevel ());
	}

	IEnumerator LoadEndLevel(){
		yield return new WaitForSeconds (0.5f);		
		Application.LoadLevel ("EndingScene");
	}

	/// <summary>
	/// The difficulty is written to GameMgr before the 2.5 s wait, so the loaded stage reads it.
	/// The wait lets the fade and the loading message show. A levelIdx outside 0 to 20 matches no
	/// case and loads nothing.
	/// </summary>
	IEnumerator LoadLevels(){		
		switch (difficultyBtn) {
		case DifficultyBtn.EASY:
			GameMgr.instance.difficulty = GameMgr.Difficulty.EASY;
			break;
		case DifficultyBtn.NORMAL:
			GameMgr.instance.difficulty = GameMgr.Difficulty.NORMAL;
			break;
		case DifficultyBtn.HARD:
			GameMgr.instance.difficulty = GameMgr.Difficulty.HARD;
			break;
		case DifficultyBtn.CHALLENGE:
			GameMgr.instance.difficulty = GameMgr.Difficulty.CHALLENGE;
			break;
		}

		yield return new WaitForSeconds (2.5f);

		switch (levelIdx) {

		case 0: Application.LoadLevel ("StageFix_Tutorial"); break;
		case 1: Application.LoadLevel ("StageFix_01"); break;
		case 2: Application.LoadLevel ("StageFix_02"); break;
		case 3: Application.LoadLevel ("StageFix_03"); break;
		case 4: Application.LoadLevel ("StageFix_04"); break;
		case 5: Application.LoadLevel ("StageFix_05"); break;
		case 6: Application.LoadLevel ("StageFix_06"); break;
		case 7: Application.LoadLevel ("StageFix_07"); break;
		case 8: Application.LoadLevel ("StageFix_08"); break;
		case 9: Application.LoadLevel ("StageFix_09"); break;
		case 10: Application.LoadLevel ("StageFix_10"); break;
		case 11: Application.LoadLevel ("StageFix_11"); break;
		case 12: Application.LoadLevel ("StageFix_12"); break;
		case 13: Application.LoadLevel ("StageFix_13"); break;
		case 14: Application.LoadLevel ("StageFix_14"); break;
		case 15: Application.LoadLevel ("StageFix_15"); break;
		case 16: Application.LoadLevel ("StageFix_16"); break;
		case 17: Application.LoadLevel ("StageFix_17"); break;
		case 18: Application.LoadLevel ("StageFix_18"); break;
		case 19: Application.LoadLevel ("StageFix_19"); break;
		case 20: Application.LoadLevel ("StageFix_20"); break;



		}
	}

	/// <summary>
	/// true shows the language panel and refreshes its buttons through LangBtnActivation; false
	/// hides the panel only.
	/// </summary>
	public void LanguageTunOn(bool turnOn){
		MainSoundManager.instance.ButtonSound (1);
		if (turnOn) {
			langSetCam.enabled = true;
			langSetCanvas.enabled = true;	
			LanguageCtrl.instance.LangBtnActivation ();
		} else {
			langSetCam.enabled = false;
			langSetCanvas.enabled = false;	
		}
	}

}
