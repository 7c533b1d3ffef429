/*
 * Shows or hides a world-map button's notification icon, for either the garage or the factory
 * button, and on enable hands the music over from the ending tune to the map tune. Start caches
 * two managers from the TitleUIManager object, hides the icon, then calls Initialize. The garage
 * button then runs NewDisplay, so its scan of the RobotMgr game data sets the icon's final state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WorldMapBtnCtrl : MonoBehaviour {
	public enum BtnType {
		GARAGE,
		FACTORY
	}
	public BtnType btnType;
	public GameObject specialIcon;
	public CategoryBtn[] categoryBtns;
	private FactoryUIMgr factoryMgr;
	private WorldMapMgr worldMapMgr;

	/// <summary>
	/// Turns the icon on if any item in the seven part, weapon, gas tank, drone or shocker lists
	/// has newGet set. count never passes 1, so it acts as a found flag, and once it is set each
	/// later loop breaks on its first pass.
	/// </summary>
	public void NewDisplay() {
		int count = 0;
		for (int i = 0; i < RobotMgr.instance.gameData.bodyParts.Count; i++) {
			if (count == 0) {
				if (RobotMgr.instance.gameData.bodyParts [i].newGet) {
					count += 1;
				}
			} else
				break;
		}
		for (int i = 0; i < RobotMgr.instance.gameData.armParts.Count; i++) {
			if (count == 0) {
				if (RobotMgr.instance.gameData.armParts [i].newGet) {
					count += 1;
				}
			} else
				break;
		}
		for (int i = 0; i < RobotMgr.instance.gameData.legParts.Count; i++) {
			if (count == 0) {
				if (RobotMgr.instance.gameData.legParts [i].newGet) {
					count += 1;
				}
			} else
				break;
		}
		for (int i = 0; i < RobotMgr.instance.gameData.weaponData.Count; i++) {
			if (count == 0) {
				if (RobotMgr.instance.gameData.weaponData [i].newGet) {
					count += 1;
				}
			} else
				break;
		}
		for (int i = 0; i < RobotMgr.instance.gameData.gasTankData.Count; i++) {
			if (count == 0) {
				if (RobotMgr.instance.gameData.gasTankData [i].newGet) {
					count += 1;
				}
			} else
				break;
		}
		for (int i = 0; i < RobotMgr.instance.gameData.droneData.Count; i++) {
			if (count == 0) {
				if (RobotMgr.instance.gameData.droneData [i].newGet) {
					count += 1;
				}
			} else
				break;
		}
		for (int i = 0; i < RobotMgr.instance.gameData.elecShockerData.Count; i++) {
			if (count == 0) {
				if (RobotMgr.instance.gameData.elecShockerData [i].newGet) {
					count += 1;
				}
			} else
				break;
		}
		// If every list is empty, the icon stays off.
		if (count == 0) {
			specialIcon.SetActive (false);
		} else {
			specialIcon.SetActive (true);
		}
	}
		
	void Start() {
		factoryMgr = GameObject.Find ("TitleUIManager").GetComponent<FactoryUIMgr> ();
		if (GameObject.Find("TitleUIManager")) {
			worldMapMgr = GameObject.Find ("TitleUIManager").GetComponent<WorldMapMgr> ();
		}
		specialIcon.SetActive(false);
			// Must run after the manager lookups, because the factory case uses both factoryMgr
			// and worldMapMgr.
			Initialize();
		if (btnType == BtnType.GARAGE) {
			NewDisplay ();
		}
	}

	/// <summary>
	/// The ending tune and the map music are handled as alternatives: while endingSound is set, the
	/// garage button alone runs the fade-out, and the map music starts only after it finishes.
	/// </summary>
	void OnEnable() {
		if (GameMgr.instance != null && GameMgr.instance.endingSound) {
			if (btnType == BtnType.GARAGE && MainSoundManager.instance != null && MainSoundManager.instance.aSource != null) {
				StartCoroutine (CutEndingMusic ());
			}
		} else {
			if (MainSoundManager.instance != null && GameMgr.instance != null && !GameMgr.instance.titleSound) {
				MainSoundManager.instance.WorldMapSound ();
			}
		}
	}

	public void Initialize() {
		switch (btnType) {
			case BtnType.GARAGE:
				// The icon ends on as soon as one category button has newGet. An empty array
				// leaves the icon as Start set it.
				if (categoryBtns != null) {
					for (int i = 0; i < categoryBtns.Length; i++) {
						if (categoryBtns [i].newGet) {
							specialIcon.SetActive (true);
							break;
						} else {
							specialIcon.SetActive (false);
						}
					}
				}
				break;
			case BtnType.FACTORY:
				// With all three boxes empty, nothing is queued, so the make type is reset and the
				// icon below stays off.
				if (factoryMgr.bodyBox.Count == 0 && factoryMgr.armBox.Count == 0 && factoryMgr.legBox.Count == 0) {
					factoryMgr.makePartsType = FactoryUIMgr.MakePartsType.NULL;
				}
				if (RobotMgr.instance.gameData.gem >= factoryMgr.partsMakeCost 
					&& factoryMgr.makePartsType != FactoryUIMgr.MakePartsType.NULL) {
					specialIcon.SetActive (true);

					// Clearing the flag means the speech bubble appears only the first time this
					// condition is met.
					if (RobotMgr.instance.gameData.facMakeSpBubleFirst) {
						WorldMapMgr.facMakeSpBubleOn = true;
						worldMapMgr.SpeechBubleCtrl ();
						RobotMgr.instance.gameData.facMakeSpBubleFirst = false;
					}
				} else {
					specialIcon.SetActive (false);
				}
				break;
		}
	}

	IEnumerator CutEndingMusic() {
		// After a 5 second hold, the volume drops by 0.1 each second, so from 1.0 it takes about
		// ten steps. The volume is then set back to 1.0 before the map music starts.
		yield return new WaitForSeconds (5.0f);
		while (MainSoundManager.instance.aSource.volume > 0f) {
			yield return new WaitForSeconds (1.0f);
			MainSoundManager.instance.aSource.volume -= 0.1f;
		}
		GameMgr.instance.endingSound = false;
		MainSoundManager.instance.aSource.Stop ();
		MainSoundManager.instance.aSource.volume = 1.0f;
		MainSoundManager.instance.WorldMapSound ();
	}
}
