/*
 * Runs the in-battle weapon and item upgrade screen. Awake registers the singleton and finds the
 * battle UI, and OnEnable starts a coroutine that polls each frame for the InBattleUpgradeMgr and
 * its RobotMgr. Initialize then reads the player's current weapons and opens the right-hand weapon
 * view. UpdateInfoDisplayer is the hub: for the shown weapon type it fills one gauge group with
 * each current stat and its next-level increment, caches the cost and level, and enables the
 * upgrade button only when glistium covers the cost. OnClickUpGradeBtn spends that cached cost,
 * and the check-point methods light markers by comparing glistium with each cost.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Reached through the static instance field; each Awake overwrites it, so the most recently
/// awakened screen wins.
/// </summary>
public class WPUpgradeUI : MonoBehaviour {
	// 싱글턴 객체 참조 변수
	public static WPUpgradeUI instance = null;

	// 정보 화면 탭 상태
	public enum SelectedSection
	{
		RightHand,
		LeftHand
	};
	/// <summary>
	/// Decides which weapon SectionActivation shows and which side OnClickUpGradeBtn asks the
	/// manager to upgrade.
	/// </summary>
	[HideInInspector]
	public SelectedSection selectedSection; 

	// 하단 메뉴 탭 상태
	public enum SelectedTap
	{
		Weapon,
		Item
	};
	[HideInInspector]
	public SelectedTap selectedTap; 

	// 보유 글리스티움
	public Text txtGlistium;
	// 업그레이드 비용
	public Text txtUpCost;
	// 업그레이드 단계
	public Text txtCurrentLv;

	// 1. 무기 I. 현재 무기 이미지
	public Image currentWPImg;
	// 1. 무기 II. 업그레이드 정보 패널
	public GameObject wpUpgradeInfo;
	// 2. 아이템 전체 UI 패널
	public GameObject itemMarket;
	// 업그레이드 버튼
	public Button btnUpgrade; 
	/// <summary>
	/// Hidden together with the upgrade button once the shown weapon reaches level 4.
	/// </summary>
	public GameObject upCostDiplay;

	// 업그레이드 버튼 토글
	private ToggleButton upgradeBtnToggle;

	// 1.무기 II. ***** 정보패널 I. 무기표시 패널 (정보 화면 세부 표시)
	public WPUpgradeGageGroup infoARNext; 	//  A. 차세대, B. 매크로기어, C. 윌버튼, D. 팁트로닉, E. 다이먼드푸
	/// <summary>
	/// AR, MG and SG groups serve the right-hand gun, while FT and FzT serve the left-hand thrower;
	/// SwitchInfo hides one set or the other by side.
	/// </summary>
	public WPUpgradeGageGroup infoMGNext;
	public WPUpgradeGageGroup infoSGNext;
	public WPUpgradeGageGroup infoFTNext;
	public WPUpgradeGageGroup infoFzTNext;

	// 2.아이템 I. 아이템 표시 패널
	public ItemPannelCtrl[] items;

	// 업그레이드 가능할 시 포인트 체크
	public GameObject checkPointRW;
	/// <summary>
	/// These markers, along with checkPointRW, are hidden on every OnEnable and stay off until
	/// MiddleBtnCheckPoint runs.
	/// </summary>
	public GameObject checkPointLW;
	public GameObject checkPointItem;

	// 인배틀 업그레이드 매니저
	[HideInInspector]
	public InBattleUpgradeMgr inBattleUpMgr;
	//상태 체크
	[HideInInspector]
	public bool rightHandTap;
	/// <summary>
	/// TapActivation reads only rightHandTap: true shows the weapon panel and false shows the item
	/// market, whichever hand is selected.
	/// </summary>
	[HideInInspector]
	public bool itemTap;

	// 플레이어의 무기
	[HideInInspector]
	public WPTypeGun rWp;
	[HideInInspector]
	public WPTypeThrower lWp;

	// UI 컨트롤러 획득
	BattleUIMgr uiCtrl;
	// 로봇 매니저
	RobotMgr robotMgr;

	// 업그레이드 비용
	int upCost;

	// 포인트 체크 변수
	[HideInInspector]
	public bool seeRWpUpgrade;
	/// <summary>
	/// Latches for UpgradeAbleCheck so each side fires the point-on trigger once; OnClickUpGradeBtn
	/// clears both.
	/// </summary>
	[HideInInspector]
	public bool seeLWpUpgrade;

	// 검색을 쉽게 하기 위한 스프린트
	public string WPImages = "--------------------------------------";
	public string InfoPannel = "--------------------------------------";
	public string rWPInfo = "--------------------------------------";
	public string lWPInfo = "--------------------------------------";
	public string etc = "--------------------------------------";

	/// <summary>
	/// Copied from the manager's level for the shown side and written to txtCurrentLv.
	/// </summary>
	int level = 1;	// 무기 레벨



	// *************************** private either protected ********************************
	void Awake(){
		instance = this;
		// Needs an object named UICanvas with a BattleUIMgr when this awakes.
		uiCtrl = GameObject.Find("UICanvas").GetComponent<BattleUIMgr>();
	}

	void OnEnable(){

		// Until this coroutine finds the manager, robotMgr stays null, so anything that reads
		// glistium depends on it having finished first.
		StartCoroutine(GetComponent());

		upgradeBtnToggle = btnUpgrade.gameObject.GetComponent<ToggleButton>();
		// Markers start hidden on each enable, whatever funds are held.
		checkPointRW.SetActive(false);
		checkPointLW.SetActive(false);
		checkPointItem.SetActive(false);
	}

	IEnumerator GetComponent(){
		// Retries once per frame; RobotMgr is taken from the same GameObject as the manager, in
		// the frame it is found.
		while(!inBattleUpMgr){
			inBattleUpMgr = FindObjectOfType<InBattleUpgradeMgr>();
			if(inBattleUpMgr){
				robotMgr = inBattleUpMgr.transform.GetComponent<RobotMgr>();
			}
			yield return null;
		}
	}
	// ********************************* Initialize *********************************

	// 초기화 (좌/우 표시, 무기/아이템 표시)
	public void Initialize(){
		// Requires an object tagged PLAYER that carries PlayerWPCtrl.
		var player = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<PlayerWPCtrl>();
		selectedTap = SelectedTap.Weapon;
		selectedSection = SelectedSection.RightHand;
		rightHandTap = true;
		itemTap = false;
		this.rWp = player.currentRWeapon;
		this.lWp = player.currentLWeapon;
		wpUpgradeInfo.SetActive(true);
		itemMarket.SetActive(false);

		// The panels, tab and section are set first, then the right-hand gun is drawn and glistium
		// is refreshed.
		TapActivation();
		SectionActivation();
		UpdateInfoDisplayer(rWp.gunType);
		DisplayGlistium();
	}

	// ********************************** Activation ********************************
	// 클릭 시 표시에 대한 함수 (무기/아이템 표시)
	private void TapActivation (){
		if(rightHandTap){
			selectedTap = SelectedTap.Weapon;
			wpUpgradeInfo.SetActive(true);
			itemMarket.SetActive(false);
		}else{
			selectedTap = SelectedTap.Item;
			wpUpgradeInfo.SetActive(false);
			itemMarket.SetActive(true);
		}
	}
	
	// 정보 표시에 대한 함수(우/좌 표시)
	public void SectionActivation (){
		// Sends the selected side's weapon type into UpdateInfoDisplayer.
		switch (selectedSection) {
			case SelectedSection.RightHand:
				UpdateInfoDisplayer(rWp.gunType);
				break;
			case SelectedSection.LeftHand:
				UpdateInfoDisplayer(lWp.gunType);
				break;
			default : 
				break;
		}
	}

	// Glistium 표시 갱신
	public void DisplayGlistium(){
		// Updates this screen's counter, then asks BattleUIMgr to refresh its own display.
		txtGlistium.text = robotMgr.glistium.ToString();

		// BattleUIMgr를 통한 표시 갱신
		uiCtrl.ChangeGlistiumTxt();
	}

	// 정보 표시
	public void UpdateInfoDisplayer(WpType type){
		// Collects the four gauge lines so their maxima are set before any values are drawn.
		var abilityGageCtrlList = new List<AbilityGageCtrl>();

		// Hides the other side's groups first; each case below then shows its own group.
		SwitchInfo(selectedSection);
		switch(type){
		case WpType.AR : 
			infoARNext.gameObject.SetActive(true);
			btnUpgrade.gameObject.SetActive(true);

			abilityGageCtrlList.Add(infoARNext.line1);
			abilityGageCtrlList.Add(infoARNext.line2);
			abilityGageCtrlList.Add(infoARNext.line3);
			abilityGageCtrlList.Add(infoARNext.line4);
			MaxGageValueSetting(abilityGageCtrlList);

			// Initializes the manager on demand if its gun reference is still empty.
			if(!inBattleUpMgr.rWp){
				inBattleUpMgr.Initialize();
			}
			// Each line receives the current stat and the amount the next level adds.
			infoARNext.line1.UpdateNextDisplay(inBattleUpMgr.rWp.power, inBattleUpMgr.rWpData.addPower);
			infoARNext.line2.UpdateNextDisplay(inBattleUpMgr.rWp.rpm, inBattleUpMgr.rWpData.addRpm);
			infoARNext.line3.UpdateNextDisplay(inBattleUpMgr.rWp.shootingRange, inBattleUpMgr.rWpData.addRange);
			infoARNext.line4.UpdateNextDisplay(inBattleUpMgr.rWp.cooling, inBattleUpMgr.rWpData.addMaxCooling);

			currentWPImg.sprite = rWp.wpUpgradeImg;

			// Level 4 is treated as the top, so the button and cost display are hidden.
			if(inBattleUpMgr.rWPLevel == 4){
				btnUpgrade.gameObject.SetActive(false);
				upCostDiplay.SetActive(false);
			}else{
				upCostDiplay.SetActive(true);
			}

			// This cost is both shown and later deducted in OnClickUpGradeBtn.
			upCost = inBattleUpMgr.rWpData.cost;
			level = inBattleUpMgr.rWPLevel;
			break;
		// Same flow as AR, drawn into the MG group.
		case WpType.MG : 
			infoMGNext.gameObject.SetActive(true);
			btnUpgrade.gameObject.SetActive(true);

			abilityGageCtrlList.Add(infoMGNext.line1);
			abilityGageCtrlList.Add(infoMGNext.line2);
			abilityGageCtrlList.Add(infoMGNext.line3);
			abilityGageCtrlList.Add(infoMGNext.line4);
			MaxGageValueSetting(abilityGageCtrlList);

			if(!inBattleUpMgr.rWp){
				inBattleUpMgr.Initialize();
			}

			infoMGNext.line1.UpdateNextDisplay(inBattleUpMgr.rWp.power, inBattleUpMgr.rWpData.addPower);
			infoMGNext.line2.UpdateNextDisplay(inBattleUpMgr.rWp.rpm, inBattleUpMgr.rWpData.addRpm);
			infoMGNext.line3.UpdateNextDisplay(inBattleUpMgr.rWp.shootingRange, inBattleUpMgr.rWpData.addRange);
			infoMGNext.line4.UpdateNextDisplay(inBattleUpMgr.rWp.cooling, inBattleUpMgr.rWpData.addMaxCooling);

			currentWPImg.sprite = rWp.wpUpgradeImg;

			if(inBattleUpMgr.rWPLevel == 4){
				btnUpgrade.gameObject.SetActive(false);
				upCostDiplay.SetActive(false);
			}else{
				upCostDiplay.SetActive(true);
			}
			upCost = inBattleUpMgr.rWpData.cost;
			level = inBattleUpMgr.rWPLevel;
			break;
		// Same as AR, except the fourth line shows spread instead of cooling.
		case WpType.SG : 
			infoSGNext.gameObject.SetActive(true);
			btnUpgrade.gameObject.SetActive(true);

			abilityGageCtrlList.Add(infoSGNext.line1);
			abilityGageCtrlList.Add(infoSGNext.line2);
			abilityGageCtrlList.Add(infoSGNext.line3);
			abilityGageCtrlList.Add(infoSGNext.line4);
			MaxGageValueSetting(abilityGageCtrlList);

			if(!inBattleUpMgr.rWp){
				inBattleUpMgr.Initialize();
			}
			infoSGNext.line1.UpdateNextDisplay(inBattleUpMgr.rWp.power, inBattleUpMgr.rWpData.addPower);
			infoSGNext.line2.UpdateNextDisplay(inBattleUpMgr.rWp.rpm, inBattleUpMgr.rWpData.addRpm);
			infoSGNext.line3.UpdateNextDisplay(inBattleUpMgr.rWp.shootingRange, inBattleUpMgr.rWpData.addRange);
			infoSGNext.line4.UpdateNextDisplay(inBattleUpMgr.rWp.spread, inBattleUpMgr.rWpData.addSpread);

			currentWPImg.sprite = rWp.wpUpgradeImg;

			if(inBattleUpMgr.rWPLevel == 4){
				btnUpgrade.gameObject.SetActive(false);
				upCostDiplay.SetActive(false);
			}else{
				upCostDiplay.SetActive(true);
			}
			upCost = inBattleUpMgr.rWpData.cost;
			level = inBattleUpMgr.rWPLevel;
			break;
		// Left-hand thrower: the second line shows efficiency, and level and cost come from the
		// left-hand data.
		case WpType.FT : 
			infoFTNext.gameObject.SetActive(true);
			btnUpgrade.gameObject.SetActive(true);

			abilityGageCtrlList.Add(infoFTNext.line1);
			abilityGageCtrlList.Add(infoFTNext.line2);
			abilityGageCtrlList.Add(infoFTNext.line3);
			abilityGageCtrlList.Add(infoFTNext.line4);
			MaxGageValueSetting(abilityGageCtrlList);

			if(!inBattleUpMgr.lWp){
				inBattleUpMgr.Initialize();
			}
			infoFTNext.line1.UpdateNextDisplay(inBattleUpMgr.lWp.power, inBattleUpMgr.lWpData.addPower);
			infoFTNext.line2.UpdateNextDisplay(inBattleUpMgr.lWp.efficiency, inBattleUpMgr.lWpData.addEfficiency);
			infoFTNext.line3.UpdateNextDisplay(inBattleUpMgr.lWp.shootingRange, inBattleUpMgr.lWpData.addRange);
			infoFTNext.line4.UpdateNextDisplay(inBattleUpMgr.lWp.spread, inBattleUpMgr.lWpData.addSpread);

			currentWPImg.sprite = lWp.wpUpgradeImg;

			if(inBattleUpMgr.lWPLevel == 4){
				btnUpgrade.gameObject.SetActive(false);
				upCostDiplay.SetActive(false);
			}else{
				upCostDiplay.SetActive(true);
			}
			upCost = inBattleUpMgr.lWpData.cost;
			level = inBattleUpMgr.lWPLevel;
			break;
		// Same flow as FT, drawn into the FzT group.
		case WpType.FzT : 
			infoFzTNext.gameObject.SetActive(true);
			btnUpgrade.gameObject.SetActive(true);

			abilityGageCtrlList.Add(infoFzTNext.line1);
			abilityGageCtrlList.Add(infoFzTNext.line2);
			abilityGageCtrlList.Add(infoFzTNext.line3);
			abilityGageCtrlList.Add(infoFzTNext.line4);
			MaxGageValueSetting(abilityGageCtrlList);

			if(!inBattleUpMgr.lWp){
				inBattleUpMgr.Initialize();
			}
			infoFzTNext.line1.UpdateNextDisplay(inBattleUpMgr.lWp.power, inBattleUpMgr.lWpData.addPower);
			infoFzTNext.line2.UpdateNextDisplay(inBattleUpMgr.lWp.efficiency, inBattleUpMgr.lWpData.addEfficiency);
			infoFzTNext.line3.UpdateNextDisplay(inBattleUpMgr.lWp.shootingRange, inBattleUpMgr.lWpData.addRange);
			infoFzTNext.line4.UpdateNextDisplay(inBattleUpMgr.lWp.spread, inBattleUpMgr.lWpData.addSpread);

			currentWPImg.sprite = lWp.wpUpgradeImg;

			if(inBattleUpMgr.lWPLevel == 4){
				btnUpgrade.gameObject.SetActive(false);
				upCostDiplay.SetActive(false);
			}else{
				upCostDiplay.SetActive(true);
			}
			upCost = inBattleUpMgr.lWpData.cost;
			level = inBattleUpMgr.lWPLevel;
			break;
		}
		// If the type matched no case, the previous upCost and level stay on screen.
		txtUpCost.text = upCost.ToString();
		txtCurrentLv.text = level.ToString();

		// For example, with 120 glistium and a cost of 100 the button turns on; with 80 it turns
		// off.
		if (robotMgr.glistium >= upCost) {
			upgradeBtnToggle.ButtonOn();
		} else {
			upgradeBtnToggle.ButtonOff();
		}
	}


	// ************************** Check Process ***********************
	public void UpgradeAbleCheck(){
		// With 150 glistium, a right cost of 100 and a left cost of 200, only the right side fires
		// and latches.
		if(robotMgr.glistium >= inBattleUpMgr.rWpData.cost && !seeRWpUpgrade){
			BattleUIMgr.instance.upgradeBtnAnim.SetTrigger("triPointOn");
			seeRWpUpgrade = true;
			MiddleBtnCheckPoint();
		}
		if(robotMgr.glistium >= inBattleUpMgr.lWpData.cost && !seeLWpUpgrade){
			BattleUIMgr.instance.upgradeBtnAnim.SetTrigger("triPointOn");
			seeLWpUpgrade = true;
			MiddleBtnCheckPoint();
		}

	}

	/// <summary>
	/// Clears the animated point set by UpgradeAbleCheck.
	/// </summary>
	public void UpgradeBtnPointOff(){
		BattleUIMgr.instance.upgradeBtnAnim.SetTrigger("triPointOff");
	}


	// ******************************** MiddleBtnCheckPoint ***********************
	public void MiddleBtnCheckPoint(){

		// 현재 글리스티움으로 업그레이드가 가능하면 체크포인트를 표시한다.
		if(robotMgr.glistium >= inBattleUpMgr.rWpData.cost){
			checkPointRW.SetActive(true);
		}else{
			checkPointRW.SetActive(false);
		}
		
		// Same affordability test for the left-hand weapon.
		if(robotMgr.glistium >= inBattleUpMgr.lWpData.cost){
			checkPointLW.SetActive(true);
		}else{
			checkPointLW.SetActive(false);
		}
		
		// 현재 글리스티움으로 구매 가능한 게 하나라도 있다면 체크포인트를 표시한다.
		for(int i=0; i<items.Length; i++){
			// The first affordable item shows the marker and stops the scan, so later items cannot
			// hide it again. For example, costs 50 and 200 with 100 glistium show it at item 0. An
			// empty array leaves the marker unchanged.
			if(robotMgr.glistium >= items[i].itemCost){
				checkPointItem.SetActive(true);
				break;
			}else{
				checkPointItem.SetActive(false);
			}
		}
	}




	// ************************** SwitchInfo ***********************
	private void SwitchInfo(SelectedSection sel){
		// Only the other side's groups are hidden here; the current side's group is turned on by
		// the caller.
		switch (sel) {
		case SelectedSection.RightHand:
			infoFTNext.gameObject.SetActive(false);
			infoFzTNext.gameObject.SetActive(false);
			break;
		case SelectedSection.LeftHand:
			infoARNext.gameObject.SetActive(false);
			infoMGNext.gameObject.SetActive(false);
			infoSGNext.gameObject.SetActive(false);
			break;
		}
	}

	// ****************************** MaxGageValueSetting ***************************
	private void MaxGageValueSetting(List<AbilityGageCtrl> abilitys){
		// Fixed maximum per gauge type, for example Rate 1500 and FTPow 15; any other type keeps
		// its existing maximum.
		for(int i=0; i<abilitys.Count; i++){
			switch(abilitys[i].type){
			case AbilityGageCtrl.GageType.Pow : abilitys[i].maxGageValue = 100;	break;
			case AbilityGageCtrl.GageType.Rate : abilitys[i].maxGageValue = 1500;	break;
			case AbilityGageCtrl.GageType.Range : abilitys[i].maxGageValue = 200;	break;
			case AbilityGageCtrl.GageType.Cooling : abilitys[i].maxGageValue = 200;	break;
			case AbilityGageCtrl.GageType.Spread : abilitys[i].maxGageValue = 160;	break;
			case AbilityGageCtrl.GageType.Efficiency : abilitys[i].maxGageValue = 200;	break;
			case AbilityGageCtrl.GageType.Conduction : abilitys[i].maxGageValue = 100;	break;
			case AbilityGageCtrl.GageType.FTPow : abilitys[i].maxGageValue = 15;	break;
			}
		}
	}



	// ************************************ OnClick~ *************************************

	// 버튼 및 메뉴 컨트롤
	// 무기 버튼 클릭
	public void OnClickWeaponBtn(){
		// Returns to the weapon tab and always reselects the right hand.
		rightHandTap = true;
		itemTap = false;
		OnClickRightHandBtn();
		TapActivation();
		UpdateInfoDisplayer(rWp.gunType);
	}
	
	// 아이템 버튼 클릭
	public void OnClickItemBtn(){
		// Item panels are reinitialized every time the item tab opens.
		rightHandTap = false;
		itemTap = true;
		TapActivation();
		for(int i=0; i<items.Length; i++){
			items[i].Initialize();
		}
	}
	
	// 오른손 버튼 클릭
	//		(무기 마켓)(우/좌)
	public void OnClickRightHandBtn(){
		// The tab flags are set before TapActivation runs, so the weapon panel is shown.
		itemTap = false;
		rightHandTap = true;
		TapActivation();
		selectedSection = SelectedSection.RightHand;
		SectionActivation();
		UpdateInfoDisplayer(rWp.gunType);
	}
	
	// 왼손 버튼 클릭
	//		(무기 마켓)(우/좌)
	public void OnClickLeftHandBtn(){
		// Keeps the weapon tab and switches only the side.
		itemTap = false;
		rightHandTap = true;
		TapActivation();
		selectedSection = SelectedSection.LeftHand;
		SectionActivation();
		UpdateInfoDisplayer(lWp.gunType);
		
	}
	
	
	// 업그레이드 버튼 클릭
	public void OnClickUpGradeBtn(){
		// Spends the cost cached by the last UpdateInfoDisplayer, so the display must match the
		// selected side.
		robotMgr.glistium -= upCost;
		inBattleUpMgr.WpUpgrade(selectedSection);
		DisplayGlistium();
		// Reset so UpgradeAbleCheck can signal again at the new costs.
		seeRWpUpgrade = false;
		seeLWpUpgrade = false;
		
		// Redraws the same side so the next level's stats, cost and button state are loaded.
		if(selectedSection == SelectedSection.RightHand){
			OnClickRightHandBtn();
		}else{
			OnClickLeftHandBtn();
		} 
	}
}
