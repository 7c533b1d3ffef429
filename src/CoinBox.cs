/*
 * Computes and shows the coin price of the next upgrade step for one stat chosen by statas,
 * reading current levels from the RobotMgr singleton. CheckLevel picks a base price for the
 * current level and scales robot stat prices by a multiplier that UnlockLevel derives from the
 * selected part's unlockLevel. It then writes the price to coinDisp and hides this box once the
 * level reaches 3. Start must have cached the box's GameObject before hiding or showing has any
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinBox : MonoBehaviour
{
	/// <summary>
	/// Level last read for statas by CheckLevel; 0 and 1 pick their own price tiers, 2 uses the
	/// last tier, and 3 or more hides the box.
	/// </summary>
	public int level;
	public StatasList statas;
	public Text coinDisp;
	/// <summary>
	/// Last price computed by CheckLevel, truncated to a whole number of coins.
	/// </summary>
	public int cost;

	/// <summary>
	/// Refers to this component's own GameObject, so hiding it in CheckLevel also deactivates this
	/// script's object.
	/// </summary>
	GameObject coinBox;

	// Use this for initialization
	void Start ()
	{
		coinBox = transform.gameObject;
	}

	public void CheckLevel ()
	{
		#region 부과금 계산식
		int uLevel = UnlockLevel ();
		// Multiplier from the part's unlock level: 1 gives 1.5, 2 gives 2.1, 3 gives 2.8, 4 gives
		// 3.7, and any other value leaves 1.0.
		float unlockCostRate = 1.0f;
		if (uLevel == 1) unlockCostRate = 1.5f;
		else if (uLevel == 2) unlockCostRate = 2.1f;
		else if (uLevel == 3) unlockCostRate = 2.8f;
		else if (uLevel == 4) unlockCostRate = 3.7f;
		else unlockCostRate = 1.0f;

		// Robot stat prices are base × rate at level 0, base × rate × 0.7 at level 1 and base ×
		// rate × 0.6 otherwise, each cast to int, which truncates. Example: HP at level 1 with
		// unlock level 2 gives 70 × 2.1 × 0.7 = 102.9, shown as 102.
		switch (statas) {
		case StatasList.HP:
			level = RobotMgr.instance.selectHpLevel;
			if (level == 0) {
				cost = (int)(25 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(70 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(150 * unlockCostRate * 0.6f);
			}
			break;

		case StatasList.DEF:
			level = RobotMgr.instance.selectDefLevel;
			if (level == 0) {
				cost = (int)(30 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(80 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(170 * unlockCostRate * 0.6f);
			}
			break;

		case StatasList.SPEED:
			level = RobotMgr.instance.selectSpeedLevel;
			if (level == 0) {
				cost = (int)(32 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(88 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(186 * unlockCostRate * 0.6f);
			}
			break;

		case StatasList.DASH:
			level = RobotMgr.instance.selectDashLevel;
			if (level == 0) {
				cost = (int)(25 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(70 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(133 * unlockCostRate * 0.6f);
			}
			break;

		case StatasList.MAGNET:
			level = RobotMgr.instance.selectMagnetLevel;
			if (level == 0) {
				cost = (int)(40 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(114 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(228 * unlockCostRate * 0.6f);
			}
			break;

		case StatasList.TEMP:
			level = RobotMgr.instance.selectTempLevel;
			if (level == 0) {
				cost = (int)(40 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(93 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(186 * unlockCostRate * 0.6f);
			}
			break;

		case StatasList.POWER:
			level = RobotMgr.instance.selectPowerLevel;
			if (level == 0) {
				cost = (int)(30 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(80 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(160 * unlockCostRate * 0.6f);
			}
			break;

		case StatasList.RANGE:
			level = RobotMgr.instance.selectRangeLevel;
			if (level == 0) {
				cost = (int)(20 * unlockCostRate);
			} else if (level == 1) {
				cost = (int)(70 * unlockCostRate * 0.7f);
			} else {
				cost = (int)(150 * unlockCostRate * 0.6f);
			}
			break;

		// Repair and refuel upgrades use fixed prices per level and ignore unlockCostRate.
		case StatasList.RepairAbility:
			level = RobotMgr.instance.gameData.repairData.repairAbilityLevel;
			if (level == 0) {
				cost = 110;
			} else if (level == 1) {
				cost = 270;
			} else {
				cost = 460;
			}
			break;

		case StatasList.RepairCarry:
			level = RobotMgr.instance.gameData.repairData.carryAmountLevel;
			if (level == 0) {
				cost = 150;
			} else if (level == 1) {
				cost = 370;
			} else {
				cost = 540;
			}
			break;

		case StatasList.RefuelAbility:
			level = RobotMgr.instance.gameData.refuelData.refuelAbilityLevel;
			if (level == 0) {
				cost = 120;
			} else if (level == 1) {
				cost = 380;
			} else {
				cost = 580;
			}
			break;

		case StatasList.RefuelCarry:
			level = RobotMgr.instance.gameData.refuelData.carryAmountLevel;
			if (level == 0) {
				cost = 190;
			} else if (level == 1) {
				cost = 420;
			} else {
				cost = 630;
			}
			break;
		}
		#endregion
		
		coinDisp.text = cost.ToString ();

		// At level 3 or above a price from the last tier is still computed but the box is hidden;
		// coinBox is null until Start runs, so an earlier call only updates cost and text.
		if (level >= 3) {
			if (coinBox) {
				coinBox.SetActive (false);
			}

		} else {
			if (coinBox) {
				coinBox.SetActive (true);
			}
		}
	}

	int UnlockLevel ()
	{
		// The default is the first body part, and it is kept when the category is none of the
		// three or when no id matches.
		ItemPartsInfo partsInfo = RobotMgr.instance.Bodys [0].GetComponent<ItemPartsInfo> ();

		if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.BODY) {
			for (int i = 0; i < RobotMgr.instance.Bodys.Length; i++) {
				// Picks the first part whose ItemPartsInfo id equals the id of RobotMgr's current
				// PartsData.
				if (RobotMgr.instance.Bodys[i].GetComponent<ItemPartsInfo>().id == RobotMgr.instance.PartsData().id) {
					partsInfo = RobotMgr.instance.Bodys[i].GetComponent<ItemPartsInfo>();
					break;
				}
			}
		} else if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.ARM) {
			for (int i = 0; i < RobotMgr.instance.Arms.Length; i++) {
				if (RobotMgr.instance.Arms[i].GetComponent<ItemPartsInfo>().id == RobotMgr.instance.PartsData().id) {
					partsInfo = RobotMgr.instance.Arms[i].GetComponent<ItemPartsInfo>();
					break;
				}
			}
		} else if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.LEG) {
			for (int i = 0; i < RobotMgr.instance.Legs.Length; i++) {
				if (RobotMgr.instance.Legs[i].GetComponent<ItemPartsInfo>().id == RobotMgr.instance.PartsData().id) {
					partsInfo = RobotMgr.instance.Legs[i].GetComponent<ItemPartsInfo>();
					break;
				}
			}
		}

		return partsInfo.unlockLevel;
	}
}
