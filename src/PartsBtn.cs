/*
 * A garage button for one part or service: it finds its child widgets, takes its sprites from
 * GarageUIMgr and collects peer buttons that it deselects when selected. A click passes the
 * button's id and lock state to the matching GarageUIMgr handler, clears the part's new flag in
 * RobotMgr's game data and moves the garage camera. CORE, ARM and LEG buttons also show summed
 * upgrade levels as four fill bars, and DisplayLevel shows each part's unlock grade letter, gray
 * while locked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PartsBtn : MonoBehaviour
{
	/// <summary>
	/// The group decides a button's peers, its click handler and the data it reads.
	/// </summary>
	public enum BtnType
	{
		CORE, ARM, LEG, RWP, LWP,
		GASTANK, DRONE, ELECSHOCKER, REPAIR, REFUEL
	};

	/// <summary>
	/// Matched against part ids in RobotMgr data; for CORE, ARM, LEG, GASTANK, DRONE and
	/// ELECSHOCKER clicks it is also used directly as a game-data list index, so it must equal the
	/// entry's position there.
	/// </summary>
	public int id = 0;
	public BtnType btnType = BtnType.CORE;

	[HideInInspector]
	public bool locking = true;

	/// <summary>
	/// 0 picks GarageUIMgr's first selected/unselected sprite pair, 1 the second pair.
	/// </summary>
	[Range(0,1)]
	public int btnImgType = 0;
	public Sprite infoImage;
	public Sprite infoImageUnlock;

	[HideInInspector]
	public Sprite unSelectBtn;
	[HideInInspector]
	public Sprite selectBtn;

	[HideInInspector]
	public Text equipMark;
	
	[HideInInspector]
	public List<PartsBtn> networkBtns;
	[HideInInspector]
	public Image lockImg;
	[HideInInspector]
	public Image newImg;

	[HideInInspector]
	public bool selecting = false;
	[HideInInspector]
	public bool newGet = false;

	/// <summary>
	/// Gray used for both level texts while the part is locked.
	/// </summary>
	private Color originColor = Color.gray;
	private Image img;
	private Image portrateImg;
	public Text levelTitle;
	public Text levelVal;
	private Color rLevColor;
	private Color cLevColor;
	private Color bLevColor;
	private Color aLevColor;
	private Color sLevColor;
	[HideInInspector]
	public int _unlockLevel;

	public Image upLv1;
	public Image upLv2;
	public Image upLv3;
	public Image upLv4;

	private MainSoundManager soundMgr;

	void OnEnable()
	{

		// Children named EquipMark, Image_Lock, Image_New and Image_portrait and an object named
		// SoundMgr must exist, or these lookups throw.
		equipMark = transform.Find("EquipMark").GetComponent<Text>();
		lockImg = transform.Find("Image_Lock").GetComponent<Image>();
		newImg = transform.Find("Image_New").GetComponent<Image>();
		portrateImg = transform.Find("Image_portrait").GetComponent<Image>();
		soundMgr = GameObject.Find("SoundMgr").GetComponent<MainSoundManager>();

		// Rebuilt on every enable, so re-enabling does not add peers twice.
		networkBtns = new List<PartsBtn>();

		img = transform.GetComponent<Image>();
		equipMark.enabled = false;
		newImg.enabled = false;


		// Without GarageUIMgr the sprites keep their previous values and no peers are collected.
		if(GarageUIMgr.instance !=  null)
		{
			if(btnImgType == 0)
			{
				unSelectBtn = GarageUIMgr.instance.unSelectedBtnImg;
				selectBtn = GarageUIMgr.instance.selectedBtnImg;
			}

			if(btnImgType == 1)
			{
				unSelectBtn = GarageUIMgr.instance.unSelectedBtnImg2;
				selectBtn = GarageUIMgr.instance.selectedBtnImg2;
			}
		}
		// Set once the sprites are read from GarageUIMgr above.
		img.sprite = unSelectBtn;

		if(GarageUIMgr.instance != null)
		{
			rLevColor = GarageUIMgr.instance.rLevColor;
			cLevColor = GarageUIMgr.instance.cLevColor;
			bLevColor = GarageUIMgr.instance.bLevColor;
			aLevColor = GarageUIMgr.instance.aLevColor;
			sLevColor = GarageUIMgr.instance.sLevColor;

			MakeNetworkArray();
		}
	}

	void Start()
	{
		// Only body, arm and leg buttons show upgrade bars.
		if(btnType == BtnType.CORE || 
		btnType == BtnType.ARM || 
		btnType == BtnType.LEG)
		{
			BtnLvCheck();
		}
	}

	/// <summary>
	/// Adds the four upgrade levels of every game-data entry whose id matches; no match gives 0. A
	/// core with hp 2, def 1, magnet 1 and temp 1 gives 5.
	/// </summary>
	public void BtnLvCheck()
	{
		int btnLv = 0;
		switch(btnType)
		{
		case BtnType.CORE :
			for(int i=0; i<RobotMgr.instance.gameData.bodyParts.Count; i++)
			{
				if(id == RobotMgr.instance.gameData.bodyParts[i].id)
				{
					btnLv += RobotMgr.instance.gameData.bodyParts[i].hpLevel;
					btnLv += RobotMgr.instance.gameData.bodyParts[i].defLevel;
					btnLv += RobotMgr.instance.gameData.bodyParts[i].magnetLevel;
					btnLv += RobotMgr.instance.gameData.bodyParts[i].tempLevel;
				}
			}
			break;

		case BtnType.ARM :
			for(int i=0; i<RobotMgr.instance.gameData.armParts.Count; i++)
			{
				if(id == RobotMgr.instance.gameData.armParts[i].id)
				{
					btnLv += RobotMgr.instance.gameData.armParts[i].hpLevel;
					btnLv += RobotMgr.instance.gameData.armParts[i].defLevel;
					btnLv += RobotMgr.instance.gameData.armParts[i].powerLevel;
					btnLv += RobotMgr.instance.gameData.armParts[i].rangeLevel;
				}
			}
			break;

		case BtnType.LEG :
			for(int i=0; i<RobotMgr.instance.gameData.legParts.Count; i++)
			{
				if(id == RobotMgr.instance.gameData.legParts[i].id)
				{
					btnLv += RobotMgr.instance.gameData.legParts[i].hpLevel;
					btnLv += RobotMgr.instance.gameData.legParts[i].defLevel;
					btnLv += RobotMgr.instance.gameData.legParts[i].speedLevel;
					btnLv += RobotMgr.instance.gameData.legParts[i].dashLevel;
				}
			}
			break;
		}

		DisplayBtnLv(btnLv);
	}

	/// <summary>
	/// Splits the total over four bars of three levels each, filling earlier bars first: 5 gives
	/// bar one full and bar two 2/3, 12 fills all four, 0 empties them.
	/// </summary>
	private void DisplayBtnLv(int btnLv)
	{
		if(btnLv <= 3)
		{
			upLv1.fillAmount = btnLv/3f;
			upLv2.fillAmount = 0;
			upLv3.fillAmount = 0;
			upLv4.fillAmount = 0;
		}
		else if(btnLv <= 6)
		{
			upLv1.fillAmount = 1f;
			upLv2.fillAmount = (btnLv-3f)/3f;
			upLv3.fillAmount = 0;
			upLv4.fillAmount = 0;
		}
		else if(btnLv <= 9)
		{
			upLv1.fillAmount = 1f;
			upLv2.fillAmount = 1f;
			upLv3.fillAmount = (btnLv-6f)/3f;
			upLv4.fillAmount = 0;
		}
		else
		{
			upLv1.fillAmount = 1f;
			upLv2.fillAmount = 1f;
			upLv3.fillAmount = 1f;
			upLv4.fillAmount = (btnLv-9f)/3f;
		}
	}

	/// <summary>
	/// Locked buttons show infoImageUnlock and unlocked ones infoImage, the same choice
	/// ChangeBtnState sends to GarageUIMgr; the grade text is refreshed afterwards.
	/// </summary>
	public void PortraitCtrl()
	{
		if(locking)
		{
			portrateImg.sprite = infoImageUnlock;
		}
		else
		{
			portrateImg.sprite = infoImage;
		}

		DisplayLevel();
	}


	public void NewMark()
	{
		if(newGet)
		{
			newImg.enabled = true;
		}
		else
		{
			newImg.enabled = false;
		}
	}

	/// <summary>
	/// Selecting shows the selected sprite, sends the portrait to GarageUIMgr and deselects every
	/// peer; deselecting only resets this button, so the peer calls never cascade.
	/// </summary>
	public void ChangeBtnState(bool selected)
	{
		if(selected)
		{
			selecting = true;
			img.sprite = selectBtn;

			if(locking)
			{
				GarageUIMgr.instance.InsertPartsImage(infoImageUnlock, this);
			}
			else
			{
				GarageUIMgr.instance.InsertPartsImage(infoImage, this);
			}

			for(int i=0; i<networkBtns.Count; i++)
			{
				networkBtns[i].ChangeBtnState(false);
			}
		}
		else
		{
			selecting = false;
			img.sprite = unSelectBtn;
		}
	}

	/// <summary>
	/// Peers are buttons of the same group with a different id. RWP and LWP both draw from
	/// weaponPartsBtn; drone and elec shocker buttons also take the other group whole, so at most
	/// one button across both groups stays selected; repair and refuel each list only the other.
	/// </summary>
	private void MakeNetworkArray()
	{
		switch(btnType)
		{
		case BtnType.CORE :
			for(int i=0; i<GarageUIMgr.instance.bodyPartsBtn.Length; i++)
			{
				if(GarageUIMgr.instance.bodyPartsBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.bodyPartsBtn[i]);
				}
			}
			break;

		case BtnType.ARM :
			for(int i=0; i<GarageUIMgr.instance.armPartsBtn.Length; i++)
			{
				if(GarageUIMgr.instance.armPartsBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.armPartsBtn[i]);
				}
			}
			break;

		case BtnType.LEG :
			for(int i=0; i<GarageUIMgr.instance.legPartsBtn.Length; i++)
			{
				if(GarageUIMgr.instance.legPartsBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.legPartsBtn[i]);
				}
			}
			break;

		case BtnType.RWP :
			for(int i=0; i<GarageUIMgr.instance.weaponPartsBtn.Length; i++)
			{
				if(GarageUIMgr.instance.weaponPartsBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.weaponPartsBtn[i]);
				}
			}
			break;

		case BtnType.LWP :
			for(int i=0; i<GarageUIMgr.instance.weaponPartsBtn.Length; i++)
			{
				if(GarageUIMgr.instance.weaponPartsBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.weaponPartsBtn[i]);
				}
			}
			break;

		case BtnType.GASTANK :
			for(int i=0; i<GarageUIMgr.instance.gasTankBtn.Length; i++)
			{
				if(GarageUIMgr.instance.gasTankBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.gasTankBtn[i]);
				}
			}
			break;

		case BtnType.DRONE :
			for(int i=0; i<GarageUIMgr.instance.droneBtn.Length; i++)
			{
				if(GarageUIMgr.instance.droneBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.droneBtn[i]);
				}
			}

			for(int i=0; i<GarageUIMgr.instance.elecShockerBtn.Length; i++)
			{
				networkBtns.Add(GarageUIMgr.instance.elecShockerBtn[i]);
			}
			break;

		case BtnType.ELECSHOCKER :
			for(int i=0; i<GarageUIMgr.instance.droneBtn.Length; i++)
			{
				networkBtns.Add(GarageUIMgr.instance.droneBtn[i]);
			}

			for(int i=0; i<GarageUIMgr.instance.elecShockerBtn.Length; i++)
			{
				if(GarageUIMgr.instance.elecShockerBtn[i].id != id)
				{
					networkBtns.Add(GarageUIMgr.instance.elecShockerBtn[i]);
				}
			}
			break;

		case BtnType.REPAIR :
			networkBtns.Add(GarageUIMgr.instance.refuelBtn);
			break;

		case BtnType.REFUEL :
			networkBtns.Add(GarageUIMgr.instance.repairBtn);
			break;
		}
	}

	/// <summary>
	/// Plays the click sound, then each case calls GarageUIMgr's handler with id and locking,
	/// clears newGet in game data, records currentBtnType and moves the camera. Weapon cases search
	/// weaponData by id, while the other part cases index their lists by id. Drone raises the
	/// camera and the rest lower it; weapons and gas tanks also turn the turntable.
	/// </summary>
	public void OnClickBtn()
	{
		soundMgr.ButtonSound(0);

		switch(btnType)
		{
		case BtnType.CORE :
			GarageUIMgr.instance.OnClickBodyParts(id, locking);
			RobotMgr.instance.gameData.bodyParts[id].newGet = false;
			GarageUIMgr.instance.currentBtnType = BtnType.CORE;
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.ARM :
			GarageUIMgr.instance.OnClickArmParts(id, locking);
			RobotMgr.instance.gameData.armParts[id].newGet = false;
			GarageUIMgr.instance.currentBtnType = BtnType.ARM;
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.LEG :
			GarageUIMgr.instance.OnClickLegParts(id, locking);
			RobotMgr.instance.gameData.legParts[id].newGet = false;
			GarageUIMgr.instance.currentBtnType = BtnType.LEG;
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.RWP :
			GarageUIMgr.instance.OnClickRWeapon(id, locking);
			for(int i=0; i<RobotMgr.instance.gameData.weaponData.Count; i++)
			{
				if(RobotMgr.instance.gameData.weaponData[i].id == id)
				{
					RobotMgr.instance.gameData.weaponData[i].newGet = false;
				}
			}
			GarageUIMgr.instance.currentBtnType = BtnType.RWP;
			GarageUIMgr.instance.ChangeStatasBtnState();
			GarageUIMgr.instance.turnTableCtrl.TurnRWP();
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.LWP :
			GarageUIMgr.instance.OnClickLWeapon(id, locking);
			for(int i=0; i<RobotMgr.instance.gameData.weaponData.Count; i++)
			{
				if(RobotMgr.instance.gameData.weaponData[i].id == id)
				{
					RobotMgr.instance.gameData.weaponData[i].newGet = false;
				}
			}
			GarageUIMgr.instance.currentBtnType = BtnType.LWP;
			GarageUIMgr.instance.ChangeStatasBtnState();
			GarageUIMgr.instance.turnTableCtrl.TurnLWP();
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.GASTANK :
			GarageUIMgr.instance.OnClickGasTank(id, locking);
			RobotMgr.instance.gameData.gasTankData[id].newGet = false;
			GarageUIMgr.instance.currentBtnType = BtnType.GASTANK;
			GarageUIMgr.instance.ChangeStatasBtnState();
			GarageUIMgr.instance.turnTableCtrl.TurnBack();
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.DRONE :
			GarageUIMgr.instance.OnClickDrone(id, locking);
			RobotMgr.instance.gameData.droneData[id].newGet = false;
			GarageUIMgr.instance.currentBtnType = BtnType.DRONE;
			GarageUIMgr.instance.ChangeStatasBtnState();
			GarageUIMgr.instance.GarageCamUp();
			break;
		case BtnType.ELECSHOCKER :
			GarageUIMgr.instance.OnClickElecShocker(id, locking);
			RobotMgr.instance.gameData.elecShockerData[id].newGet = false;
			GarageUIMgr.instance.currentBtnType = BtnType.ELECSHOCKER;
			GarageUIMgr.instance.ChangeStatasBtnState();
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.REPAIR :
			GarageUIMgr.instance.OnClickRepair();
			GarageUIMgr.instance.currentBtnType = BtnType.REPAIR;
			GarageUIMgr.instance.ChangeStatasBtnState();
			GarageUIMgr.instance.GarageCamDown();
			break;
		case BtnType.REFUEL :
			GarageUIMgr.instance.OnClickRefuel();
			GarageUIMgr.instance.currentBtnType = BtnType.REFUEL;
			GarageUIMgr.instance.ChangeStatasBtnState();
			GarageUIMgr.instance.GarageCamDown();
			break;
		}

		// The button's own badge clears after every click, repair and refuel included.
		newGet = false;
		NewMark();
	}
	
	/// <summary>
	/// Scans RobotMgr's part arrays for the component whose id matches and shows its unlockLevel as
	/// a grade; if several match the last wins, and with no match the text stays unchanged. Repair
	/// and refuel pass 10, which hides the title and blanks the value.
	/// </summary>
	public void DisplayLevel()
	{
		switch(btnType)
		{
			case BtnType.CORE :
				for(int i=0; i<RobotMgr.instance.Bodys.Length; i++)
				{
					ItemPartsInfo partsInfo = RobotMgr.instance.Bodys[i].GetComponent<ItemPartsInfo>();
					if(id == partsInfo.id)
					{
						_unlockLevel = partsInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.ARM :
				for(int i=0; i<RobotMgr.instance.Arms.Length; i++)
				{
					ItemPartsInfo partsInfo = RobotMgr.instance.Arms[i].GetComponent<ItemPartsInfo>();
					if(id == partsInfo.id)
					{
						_unlockLevel = partsInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.LEG :
				for(int i=0; i<RobotMgr.instance.Legs.Length; i++)
				{
					ItemPartsInfo partsInfo = RobotMgr.instance.Legs[i].GetComponent<ItemPartsInfo>();
					if(id == partsInfo.id)
					{
						_unlockLevel = partsInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.RWP :
				for(int i=0; i<RobotMgr.instance.rWps.Length; i++)
				{
				WPSystem wpInfo = RobotMgr.instance.rWps[i].GetComponent<WPSystem>();
					if(id == wpInfo.id)
					{
						_unlockLevel = wpInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.LWP :
				for(int i=0; i<RobotMgr.instance.lWps.Length; i++)
				{
				WPSystem wpInfo = RobotMgr.instance.lWps[i].GetComponent<WPSystem>();
					if(id == wpInfo.id)
					{
						_unlockLevel = wpInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.GASTANK :
				for(int i=0; i<RobotMgr.instance.gasTanks.Length; i++)
				{
				GasTankCtrl gasInfo = RobotMgr.instance.gasTanks[i].GetComponent<GasTankCtrl>();
					if(id == gasInfo.id)
					{
						_unlockLevel = gasInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.DRONE :
				for(int i=0; i<RobotMgr.instance.drones.Length; i++)
				{
				DroneCtrl droneInfo = RobotMgr.instance.drones[i].GetComponent<DroneCtrl>();
					if(id == droneInfo.id)
					{
						_unlockLevel = droneInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.ELECSHOCKER :
				for(int i=0; i<RobotMgr.instance.elecShockers.Length; i++)
				{
				// This array holds ElecShockerCtrl components directly, so no GetComponent lookup
				// is needed.
				ElecShockerCtrl shockerInfo = RobotMgr.instance.elecShockers[i];
					if(id == shockerInfo.id)
					{
						_unlockLevel = shockerInfo.unlockLevel;
						levelVal.text = LevelCheck(_unlockLevel);
					}
				}
				break;
			
			case BtnType.REPAIR :
				levelVal.text = LevelCheck(10);
				break;
			
			case BtnType.REFUEL :
				levelVal.text = LevelCheck(10);
				break;
		}
	}

	/// <summary>
	/// Maps 0 to 4 onto the grades R, C, B, A and S, coloring title and value gray while locked and
	/// in that grade's color otherwise. 10 disables levelTitle and returns an empty string; any
	/// other value returns null and leaves colors as they were.
	/// </summary>
	private string LevelCheck(int val)
	{
		switch(val)
		{
		case 0 :
			if(locking)
			{
				levelTitle.color = originColor;
				levelVal.color = originColor;
			}
			else
			{
				levelTitle.color = new Color(0.1f, 0.3f, 0.6f);
				levelVal.color = new Color(0.1f, 0.3f, 0.6f);
			}
			return "R";

		case 1 :
			if(locking)
			{
				levelTitle.color = originColor;
				levelVal.color = originColor;
			}
			else
			{
				levelTitle.color = new Color(0.1f, 0.7f, 0.5f);
				levelVal.color = new Color(0.1f, 0.7f, 0.5f);
			}
			return "C";

		case 2 :
			if(locking)
			{
				levelTitle.color = originColor;
				levelVal.color = originColor;
			}
			else
			{
				levelTitle.color = new Color(0.9f, 0.3f, 0.1f);
				levelVal.color = new Color(0.9f, 0.3f, 0.1f);
			}
			return "B";

		case 3 :
			if(locking)
			{
				levelTitle.color = originColor;
				levelVal.color = originColor;
			}
			else
			{
				levelTitle.color = new Color(0.8f, 0.9f, 0.3f);
				levelVal.color = new Color(0.8f, 0.9f, 0.3f);
			}
			return "A";

		case 4 :

			if(locking)
			{
				levelTitle.color = originColor;
				levelVal.color = originColor;
			}
			else
			{
				levelTitle.color = new Color(0.2f, 0.6f, 0.95f);
				levelVal.color = new Color(0.2f, 0.6f, 0.95f);
			}
			return "S";

		case 10 :
			levelTitle.enabled = false;
			return string.Empty;
		}

		return null;
	}
}
