/*
 * Defines the serializable records that make up saved game state. GameData is the root and holds
 * currency, equipped indices, counters, achievement flags, options and lists of the other records.
 * Other code reads levels directly from these objects; for example, CoinBox prices upgrades from
 * the repairData and refuelData levels. Field initializers give a new GameData empty lists, fresh
 * RepairData, RefuelData and ArenaData objects, several true flags and timestamps set to the UTC
 * time of construction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DataInfo
{
	[Serializable]
	public class PartsData
	{
		public string name;
		public int id;

		/// <summary>
		/// Stat values of one owned part; each has a matching level field below.
		/// </summary>
		public int hp;
		public int def;
		public int speed;
		public int magnet;
		public int power;
		public int temp;
		public int range;
		public int gas;
		public int dash;
		public int cool;
		public int repair;

		//Levels
		public int hpLevel;
		public int defLevel;
		public int speedLevel;
		public int magnetLevel;
		public int powerLevel;
		public int tempLevel;
		public int rangeLevel;
		public int gasLevel;
		public int dashLevel;
		public int coolLevel;
		public int repairLevel;

		public bool newGet;
	}

	/// <summary>
	/// Like GasTankData, DroneData and ElecShockerData, this record holds only an id and a newGet
	/// flag.
	/// </summary>
	[Serializable]
	public class WeaponData
	{
		public int id;

		public bool newGet;
	}
	
	[Serializable]
	public class SpotData
	{
		public int id;
		/// <summary>
		/// Per-spot clear state, with one flag per difficulty alongside clearDifficulty.
		/// </summary>
		public bool spotClear;
		public int clearDifficulty;

		public bool challengeOne;

		public bool clearEasy;
		public bool clearNormal;
		public bool clearHard;
	}

	[Serializable]
	public class ArenaData
	{
		/// <summary>
		/// Arena progress is held once, not per level, because GameData keeps a single ArenaData in
		/// arenaDatas.
		/// </summary>
		public BtnArenaLevel.ArenaLevel level;
		public int bestWave;
		public int chllangeVal;
	}

	[Serializable]
	public class GasTankData
	{
		public int id;

		public bool newGet;
	}

	[Serializable]
	public class DroneData
	{
		public int id;

		public bool newGet;
	}

	[Serializable]
	public class ElecShockerData
	{
		public int id;

		public bool newGet;
	}

	[Serializable]
	public class RepairData
	{
		/// <summary>
		/// Bonus amounts are kept beside the upgrade levels; CoinBox prices the next repair upgrade
		/// from repairAbilityLevel and carryAmountLevel.
		/// </summary>
		public int addRepairAbility;
		public int addCarryAmount;
		
		public int repairAbilityLevel;	
		public int carryAmountLevel;
	}

	[Serializable]
	public class RefuelData
	{
		/// <summary>
		/// Same layout as RepairData for refuelling; CoinBox reads refuelAbilityLevel and
		/// carryAmountLevel.
		/// </summary>
		public int addRefuelAbility;
		public int addCarryAmount;
		
		public int refuelAbilityLevel;	
		public int carryAmountLevel;
	}
	
	[Serializable]
	public class GameData
	{
		//[Player Data]
		public GameMgr.BatteryState batteryState;
		public int coin;
		public int gem;

		/// <summary>
		/// Indices of the currently equipped items, kept separately from the owned-item lists
		/// below.
		/// </summary>
		public int bodyIdx;
		public int armIdx;
		public int legIdx;
		public int rWpIdx;
		public int lWpIdx;
		
		public int gasTankIdx;
		public int droneIdx;
		public int elecShockIdx;

		public int battery;
		public int getRepairCount;
		public int getRefuelCount;
		public int cleanerLevel;

		public float clearScore;	//All Mission Score
		public int battleCount;
		public int battleSuccess;

		public int alienKillCount;
		public int bossKillCount;

		public int eggBurst;
		
		public int totalUpPoint;

		/// <summary>
		/// Achievement flags; EndingCtrl sets goingHome right after unlocking the matching
		/// achievement, so that unlock is requested only once.
		/// </summary>
		public bool rookiePilot;
		public bool firstSevival;
		public bool beginnerMechanic;
		public bool firstProduction;
		public bool firstPurchase;
		public bool escapeBeginner;
		public bool spiderQueen;
		public bool eggBreaker;
		public bool kill100;
		public bool newChallenge;
		public bool halfSuccess;
		public bool winner;
		public bool eggMania;
		public bool naturalEnemy;
		public bool partsGatherer;
		public bool partsMania;
		public bool partsMaster;
		public bool tankGatherer;
		public bool tankMaster;
		public bool droneMaster;
		public bool shockMaster;
		public bool bigApe;
		public bool spaceStarfish;
		public bool queenOfEnemy;
		public bool alienSlayer;
		public bool alienCleaner;
		public bool lastEscape;
		public bool goingHome;
		public bool gameMaster;
		public bool s02;
		public bool s03;
		public bool s05;
		public bool s06;
		public bool s07;
		public bool s08;
		public bool s10;
		public bool s11;
		public bool s12;
		public bool s13;
		public bool s15;
		public bool s16;
		public bool s17;
		public bool s18;

		//[Game Options]
		public string gameLanguage;
		
		//Others
		public int iTemp1;
		public int iTemp2;
		public int iTemp3;
		public int iTemp4;
		public int iTemp5;
		
		public float fTemp1;
		public float fTemp2;
		public float fTemp3;
		public float fTemp4;
		public float fTemp5;
		
		public bool bTemp1;
		public bool bTemp2;
		public bool bTemp3;
		public bool bTemp4;
		public bool bTemp5;
		
		public string sTemp1;
		public string sTemp2;
		public string sTemp3;
		public string sTemp4;
		public string sTemp5;

		//[Player Equipments]
		public List <PartsData> bodyParts = new List <PartsData> ();
		public List <PartsData> armParts = new List <PartsData> ();
		public List <PartsData> legParts = new List <PartsData> ();
		public List <WeaponData> weaponData = new List <WeaponData> ();
		public List <GasTankData> gasTankData = new List <GasTankData> ();
		public List <DroneData> droneData = new List <DroneData> ();
		public List <ElecShockerData> elecShockerData = new List <ElecShockerData> ();

		public RepairData repairData = new RepairData ();
		public RefuelData refuelData = new RefuelData ();
		
		//Check Get
		public List<int> getBodys = new List<int> ();
		public List<int> getArms = new List<int> ();
		public List<int> getLegs = new List<int> ();
		public List<int> getRWp = new List<int> ();
		public List<int> getLWp = new List<int> ();

		public List<int> getGasTanks = new List<int> ();
		public List<int> getDrones = new List<int> ();
		public List<int> getElecShockers = new List<int> ();
		public List<SpotData> spotDatas = new List<SpotData> ();
		public ArenaData arenaDatas = new ArenaData ();

		//GameData
		public bool cloudLoadAble = true;
		public bool facMakeSpBubleFirst = true;
		public bool arenaSpBubleFirst = true;

		public bool firstPlay = true;
		/// <summary>
		/// Each timestamp starts at the UTC time the GameData object is created, and both TimeSpan
		/// totals start at zero.
		/// </summary>
		public DateTime rechargeTime = DateTime.UtcNow;
		public DateTime oneDayEndTime = DateTime.UtcNow;
		public DateTime adsCoinTime = DateTime.UtcNow;
		public DateTime adsGemTime = DateTime.UtcNow;
		public TimeSpan totalPlayTime = new TimeSpan();
		public TimeSpan totalBattleTime = new TimeSpan ();

		public DateTime startTime = DateTime.UtcNow;
		public DateTime battleStartTime = DateTime.UtcNow;
	}
}
