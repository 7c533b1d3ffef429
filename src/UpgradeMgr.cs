/*
 * Copies RobotMgr's robot stats onto the player's components and scales the HP, temperature and
 * gas gauges to match. Start finds the player and the gauges by tag and name, and OnEnable
 * reapplies both on each later enable.
 */
using UnityEngine;

public class UpgradeMgr : MonoBehaviour 
{
	Transform            pcTr;            // 로봇 위치 변수.

	public RectTransform hpGage;
	public RectTransform tempGage;
	public RectTransform gasGage;

	void OnEnable()
	{
		// On the first enable this runs before Start, so pcTr is still null and only gauges
		// assigned in the inspector are scaled.
		if (RobotMgr.instance) {

			UpdateRobotDate ();
			GageSizeControl ();
		}
	}

	void Start () 
	{
		pcTr = GameObject.FindGameObjectWithTag ("PLAYER").GetComponent<Transform>();
		hpGage = GameObject.Find ("gageHp").GetComponent<RectTransform>();
		tempGage = GameObject.Find ("gageTemp").GetComponent<RectTransform>();
		gasGage = GameObject.Find ("gageGas").GetComponent<RectTransform>();

		GageSizeControl ();
		UpdateRobotDate ();
	}

	// 시작하는 게이지 수치 조정.
	void GageSizeControl()
	{
		// The Y scale is the value divided by 100: hp 75 gives 0.75 of full height.
		if (hpGage)
			hpGage.localScale = new Vector3 (1.0f, 1 * RobotMgr.instance.hp * 0.01f, 1.0f);

		if (tempGage)
			tempGage.localScale = new Vector3 (1.0f, 1 * RobotMgr.instance.temp * 0.01f, 1.0f);

		if (gasGage)
			gasGage.localScale = new Vector3 (1.0f, 1 * RobotMgr.instance.gas * 0.01f, 1.0f);
	}

	void UpdateRobotDate()
	{
		if (pcTr) 
		{
			PlayerDmgCtrl   dmgCtrl  = pcTr.GetComponent<PlayerDmgCtrl>();
			PlayerMovCtrl   movCtrl  = pcTr.GetComponent<PlayerMovCtrl>();
			Player          playerCs = pcTr.GetComponent<Player>();

			dmgCtrl.maxHp = RobotMgr.instance.hp;
			// Defence and speed are scaled by 0.01 and magnet by 0.1, so magnet 20 becomes 2.0;
			// the other stats are copied unchanged.
			dmgCtrl.def   = RobotMgr.instance.def * 0.01f;

			movCtrl.robotSpeed = RobotMgr.instance.speed * 0.01f;
			playerCs.magnetPower = RobotMgr.instance.magnet * 0.1f;

			playerCs.armPower = RobotMgr.instance.power;
			playerCs.rWpMaxTemp = RobotMgr.instance.temp;
			playerCs.armRange = RobotMgr.instance.range;

			playerCs.gasTankMaxVolume = RobotMgr.instance.gas;
			movCtrl.maxDashCount = RobotMgr.instance.dash;
		}
	}
}
