/*
 * Shows one upgrade stat's current level as a sprite. Start caches the Image and calls UpdateImg,
 * which reads the level for the chosen statas from RobotMgr and uses it as an index into
 * imgLevels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBar : MonoBehaviour 
{
	public int              level;
	public Sprite[]         imgLevels;          // 업그래이드 레벨에 따라 변하는 이미지.
	public StatasList       statas;             // 업그래이드 항목 리스트.

	Image                   img;	            // 이미지.
	
	void Start () 
	{	
		img = transform.GetComponent<Image>(); 
		UpdateImg();
	}

	public void UpdateImg()
	{
		// A statas value not listed here leaves level at its previous value.
		switch (statas)
		{
		case StatasList.HP      :   level = RobotMgr.instance.selectHpLevel;     break;
		case StatasList.DEF     :   level = RobotMgr.instance.selectDefLevel;    break;
		case StatasList.SPEED   :   level = RobotMgr.instance.selectSpeedLevel;  break;
		case StatasList.MAGNET  :   level = RobotMgr.instance.selectMagnetLevel; break;
		case StatasList.TEMP    :   level = RobotMgr.instance.selectTempLevel;   break;
		case StatasList.POWER   :   level = RobotMgr.instance.selectPowerLevel;  break;
		case StatasList.RANGE	:   level = RobotMgr.instance.selectRangeLevel;  break;
		case StatasList.DASH 	:   level = RobotMgr.instance.selectDashLevel;   break;

				// 회수 모듈 수정용.
		case StatasList.RepairAbility :   level = RobotMgr.instance.gameData.repairData.repairAbilityLevel;     break;
		case StatasList.RepairCarry   :   level = RobotMgr.instance.gameData.repairData.carryAmountLevel; 	    break;

		case StatasList.RefuelAbility :   level = RobotMgr.instance.gameData.refuelData.refuelAbilityLevel;	    break;
		case StatasList.RefuelCarry   :   level = RobotMgr.instance.gameData.refuelData.carryAmountLevel; 	    break;
		}

		// level indexes imgLevels directly, so the array needs one sprite per level from 0 up; for
		// example, level 3 needs at least 4 sprites. Before Start runs, img is null and only level
		// is updated.
		if (img) { img.sprite = imgLevels[level]; }
	}
	

}
