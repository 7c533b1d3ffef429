/*
 * Writes one RobotMgr value, chosen by the inspector-set data type, into a Text label whenever
 * DisplayUIData is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDataDisplay : MonoBehaviour {

	public Text textData;

	public enum DataType
	{
		COIN,
		HP,
		DEF,
		MAGNET,
		TEMP,
		USED,
		ALIVED,
		USEDRATE,
		PARTSNAME,
		POWER,
		RANGE,
		SPEED,
		DASH,
		HoldingRepairKit,
		HoldingRefuelKit,
		GEM
	}
	public DataType _dataType;

	/// <summary>
	/// Reads the value fresh on each call; nothing in this class refreshes it, so it must be called
	/// again after the data changes.
	/// </summary>
	public void DisplayUIData(){
		switch (_dataType) {
		// Coin, repair and refuel counts and gems come from gameData; the other stats come from
		// the currently selected fields.
		case DataType.COIN:
			textData.text = RobotMgr.instance.gameData.coin.ToString ();
			break;
		case DataType.HP:
			textData.text = RobotMgr.instance.selectHp.ToString ();
			break;
		case DataType.DEF:
			textData.text = RobotMgr.instance.selectDef.ToString ();
			break;
		case DataType.MAGNET:
			textData.text = RobotMgr.instance.selectMagnet.ToString ();
			break;
		case DataType.TEMP:
			textData.text = RobotMgr.instance.selectTemp.ToString ();
			break;
		case DataType.PARTSNAME:
			textData.text = RobotMgr.instance.selectPartsName.ToString ();
			break;
		case DataType.POWER:
			textData.text = RobotMgr.instance.selectPower.ToString ();
			break;
		case DataType.RANGE:
			textData.text = RobotMgr.instance.selectRange.ToString ();
			break;
		case DataType.SPEED:
			textData.text = RobotMgr.instance.selectSpeed.ToString ();
			break;
		case DataType.DASH:
			textData.text = RobotMgr.instance.selectDash.ToString ();
			break;
		case DataType.HoldingRepairKit:
			textData.text = RobotMgr.instance.gameData.getRepairCount.ToString ();
			break;
		case DataType.HoldingRefuelKit:
			textData.text = RobotMgr.instance.gameData.getRefuelCount.ToString ();
			break;
		// Data types without a case leave the label text unchanged.
		case DataType.GEM:
			textData.text = RobotMgr.instance.gameData.gem.ToString ();
			break;
		}

	}
}
