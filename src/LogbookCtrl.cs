/*
 * Drives a logbook panel that opens and closes through animator triggers and refills its text
 * fields from RobotMgr's saved game data each time it opens. OnClickBtn toggles the panel and
 * calls DataReflash on opening. DataReflash zeroes the shared progressVal before ProgressDisplay
 * adds into it, then fills the level, time, battle, kill and part counts. Start must run first,
 * because every click uses the sound manager it looks up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LogbookCtrl : MonoBehaviour {
	public Animator logbookAnim;
	public Text cleanerLevelTxt;
	public Text progressValTxt;
	public Text totalPlayTimeTxt;
	public Text totalBattleTimeTxt;
	public Text battleCountTxt;
	public Text battleSuccessTxt;
	public Text alienKillTxt;
	public Text bossKillTxt;
	public Text eggBurstTxt;
	public Text bodyAllTxt;
	public Text bodyHaveTxt;
	public Text armAllTxt;
	public Text armHaveTxt;
	public Text legAllTxt;
	public Text legHaveTxt;
	public Text rWpAllTxt;
	public Text rWpHaveTxt;
	public Text lWpAllTxt;
	public Text lWpHaveTxt;
	public Text fuelTankAllTxt;
	public Text fuelTankHaveTxt;
	public Text droneAllTxt;
	public Text droneHaveTxt;
	public Text elecShockAllTxt;
	public Text elecShockHaveTxt;
	
	/// <summary>
	/// Mirrors the panel state so each click fires the opposite trigger; CloseWindow also reads it
	/// so a close trigger is not fired on an already closed panel.
	/// </summary>
	private bool infoOpen = false;
	private float progressVal = 0;	// 진척도
	private MainSoundManager soundMgr = null;
	
	private void Start () {
		// Looks up the object named SoundMgr once; OnClickBtn relies on this having run before the
		// first click.
		soundMgr = GameObject.Find ("SoundMgr").GetComponent<MainSoundManager> ();
	}

	public void OnClickBtn () {
		GameMgr.instance.TimeReflash ();
		soundMgr.LogBookSound ();
		if (infoOpen) {
			infoOpen = false;
			logbookAnim.SetTrigger ("triClose");
		} else {
			infoOpen = true;
			logbookAnim.SetTrigger ("triOpen");
			// Text is refreshed only when opening, so the values shown stay as they were at
			// opening time until the panel is reopened.
			DataReflash ();
		}
	}

	public void CloseWindow () {
		if (infoOpen) {
			infoOpen = false;
			logbookAnim.SetTrigger ("triClose");
		}
	}

	public void DataReflash () {
		// ProgressDisplay adds to progressVal with +=, so without this reset each reopening would
		// stack onto the previous total.
		progressVal = 0;
		LevelDisplay ();
		ProgressDisplay ();
		TimeDisplay ();
		BattleCountCheck ();
		AlienKillCheck ();
		PartsCountCheck ();
	}

	private void LevelDisplay () {
		// A cleanerLevel outside 0 to 4 matches no branch and leaves the previous text in place.
		if (RobotMgr.instance.cleanerLevel == 0) {	// Rookie
			cleanerLevelTxt.text = "Rookie";
		}
		if (RobotMgr.instance.cleanerLevel == 1) {	// C
			cleanerLevelTxt.text = "C";
		}
		if (RobotMgr.instance.cleanerLevel == 2) {	// B
			cleanerLevelTxt.text = "B";
		}
		if (RobotMgr.instance.cleanerLevel == 3) {	// A
			cleanerLevelTxt.text = "A";
		}
		if (RobotMgr.instance.cleanerLevel == 4) {	// S
			cleanerLevelTxt.text = "S";
		}
	}

	private void ProgressDisplay () {
		DataInfo.GameData _gameData = RobotMgr.instance.gameData;
		for (int i = 0; i < _gameData.spotDatas.Count; i++) {
			// Spots with an id above zero count as stages, weighted by clear difficulty plus the
			// challenge bonus; for example, a Normal clear with challengeOne adds 1.8 + 0.68 =
			// 2.48. Other spots count only their challenge, at 2.75.
			if (_gameData.spotDatas[i].id > 0) {
				// 일반 스테이지 진척
				if (_gameData.spotDatas[i].clearDifficulty == 1) {		// 스테이지 클리어 난이도(Easy)
					progressVal += 0.68f;
				}
				else if (_gameData.spotDatas[i].clearDifficulty == 2) {	// 스테이지 클리어 난이도(Normal)
					progressVal += 1.8f;
				}
				else if (_gameData.spotDatas[i].clearDifficulty == 3) {	// 스테이지 클리어 난이도(Hard)
					progressVal += 2.1f;
				}
				// 도전 과제 진척
				if (_gameData.spotDatas[i].challengeOne) {
					progressVal += 0.68f;
				}
			} else {
				// 아레나 지역 진척
				if (_gameData.spotDatas[i].challengeOne) {
					progressVal += 2.75f;
				}
			}
		}
		// 아레나 최고 웨이브
		progressVal += _gameData.arenaDatas.bestWave * 0.05f;
		// 부품 획득
		int _getPartCnt = _gameData.getBodys.Count + _gameData.getArms.Count + _gameData.getLegs.Count + _gameData.getRWp.Count +
			_gameData.getLWp.Count + _gameData.getGasTanks.Count + _gameData.getDrones.Count + _gameData.getElecShockers.Count;
		// The summed part count is reduced by 8 before weighting; with 20 parts, (20 - 8) * 0.4 =
		// 4.8 is added, and fewer than 8 parts gives a negative contribution.
		_getPartCnt -= 8;
		progressVal += _getPartCnt * 0.4f;
		// 스펙 증가
		progressVal += RobotMgr.instance.gameData.totalUpPoint * 0.02f;
		// 텍스트 입력
		if (progressVal >= 100) {
			progressValTxt.text = 100.ToString ();
			// GameMaster
			if (RobotMgr.instance.gameData.gameMaster == false) {
				PlayGamesScript.UnlockAchievement ("ACHIEVEMENT_ID_GAME_MASTER");
				RobotMgr.instance.gameData.gameMaster = true;
			}
		} else {
			progressValTxt.text = progressVal.ToString ("N1");
		}
	}

	private void TimeDisplay () {
		TimeSpan _battleTime = RobotMgr.instance.gameData.totalBattleTime;
		// The total shown adds battle time on top of totalPlayTime.
		TimeSpan _allTime = RobotMgr.instance.gameData.totalPlayTime + _battleTime;
		// Hours come from TotalHours cast to int, so they run past 24; 26 h 5 min 3 s shows as
		// 026:05:03.
		totalPlayTimeTxt.text = string.Format ("{0:000}:{1:00}:{2:00}", (int)_allTime.TotalHours, _allTime.Minutes, _allTime.Seconds);
		totalBattleTimeTxt.text = string.Format ("{0:000}:{1:00}:{2:00}", (int)_battleTime.TotalHours, _battleTime.Minutes, _battleTime.Seconds);
	}

	private void BattleCountCheck () {
		battleCountTxt.text = RobotMgr.instance.gameData.battleCount.ToString ();
		battleSuccessTxt.text = RobotMgr.instance.gameData.battleSuccess.ToString ();
	}

	private void AlienKillCheck () {
		alienKillTxt.text = RobotMgr.instance.gameData.alienKillCount.ToString ();
		bossKillTxt.text = RobotMgr.instance.gameData.bossKillCount.ToString ();
		eggBurstTxt.text = RobotMgr.instance.gameData.eggBurst.ToString ();
	}

	private void PartsCountCheck () {
		// The All texts show the array lengths of the defined parts, and the Have texts show the
		// counts of owned parts in the game data.
		bodyAllTxt.text = RobotMgr.instance.Bodys.Length.ToString ();
		armAllTxt.text = RobotMgr.instance.Arms.Length.ToString ();
		legAllTxt.text = RobotMgr.instance.Legs.Length.ToString ();
		rWpAllTxt.text = RobotMgr.instance.rWps.Length.ToString ();
		lWpAllTxt.text = RobotMgr.instance.lWps.Length.ToString ();
		fuelTankAllTxt.text = RobotMgr.instance.gasTanks.Length.ToString ();
		droneAllTxt.text = RobotMgr.instance.drones.Length.ToString ();
		elecShockAllTxt.text = RobotMgr.instance.elecShockers.Length.ToString ();
		
		bodyHaveTxt.text = RobotMgr.instance.gameData.getBodys.Count.ToString ();
		armHaveTxt.text = RobotMgr.instance.gameData.getArms.Count.ToString ();
		legHaveTxt.text = RobotMgr.instance.gameData.getLegs.Count.ToString ();
		rWpHaveTxt.text = RobotMgr.instance.gameData.getRWp.Count.ToString ();
		lWpHaveTxt.text = RobotMgr.instance.gameData.getLWp.Count.ToString ();
		fuelTankHaveTxt.text = RobotMgr.instance.gameData.getGasTanks.Count.ToString ();
		droneHaveTxt.text = RobotMgr.instance.gameData.getDrones.Count.ToString ();
		elecShockHaveTxt.text = RobotMgr.instance.gameData.getElecShockers.Count.ToString ();
	}
}
