/*
 * Keeps the robot's parts, upgrade levels, currencies, cleaner level and battery in one object
 * that survives scene loads. Prefab arrays set in the Inspector list the parts. ResetGameData
 * builds a fresh save from them, and OnEnable loads over it and copies the stored equip indices
 * into both the equipped and the selected sets. The UI calls the Change methods to preview a part
 * on every PLAYER-tagged robot, EquipParts to commit that preview into gameData, and Upgrade to
 * spend coin on one level of the stat named by selCategory and selectBtnType. A score from cleared
 * spots sets the cleaner level, and the battery drains on use and refills on a timer driven by a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Singleton; Awake keeps the first instance alive across scenes and destroys any later copy, so
/// every caller reaches the shared state through instance.
/// </summary>
public class RobotMgr : MonoBehaviour {

	public static RobotMgr instance = null; //instance
	/// <summary>
	/// Cap of the battery count; ResetGameData starts a save at this value, and UseBattery and the
	/// recharge coroutine measure against it.
	/// </summary>
	public int maxBattery = 7;

    /// <summary>
    /// Decides which part list PartsData returns and which branch Upgrade runs; each Change or
    /// Click method sets it, so the last one called wins.
    /// </summary>
    [HideInInspector]
    public SelectCategory selCategory;

    /// <summary>
    /// Each value names one shop tab; Upgrade has cases for all of them except ELECSHOCKER, and
    /// only BODY, ARM, LEG and SUPPLY change anything.
    /// </summary>
    public enum SelectCategory
    {
        BODY,
        ARM,
        LEG,
        WP,
        GASTANK,
        DRONE,
        ELECSHOCKER,
        SUPPLY
    }

    /// <summary>
    /// Inspector balances; OnEnable copies coin and gem into the loaded save when above zero, so
    /// leaving them at 0 keeps the saved amounts.
    /// </summary>
    public int glistium;
    public int gem;
    public int coin;
  
    //parts list
    public GameObject[] Bodys;
	/// <summary>
	/// ResetGameData builds gameData.bodyParts, armParts and legParts in the order of these arrays,
	/// so an index into a prefab array and into the matching save list points at the same part.
	/// </summary>
	public GameObject[] Arms;
	public GameObject[] Legs;
    public GameObject[] rWps;
    public GameObject[] lWps;
    public GameObject[] gasTanks;
    public GameObject[] drones;
    /// <summary>
    /// Held as components rather than GameObjects, so the loops over it read id and getting without
    /// GetComponent.
    /// </summary>
    public ElecShockerCtrl[] elecShockers;
    public RepairCtrl supplyRepair;
    public RepairCtrl supplyRefuel;

    //장착된 파츠 번호
    [HideInInspector]
    public int bodyIdx = 0;
    /// <summary>
    /// Equipped indices are written only by EqulizeParts and EquipParts; the Change methods touch
    /// only the select indices below, so a preview can be dropped without affecting the equipped
    /// set.
    /// </summary>
    [HideInInspector]
    public int armIdx = 0;
    [HideInInspector]
    public int legIdx = 0;
    [HideInInspector]
    public int rWpIdx;
    [HideInInspector]
    public int lWpIdx = 0;
    [HideInInspector]
    public int gasTankIdx = 0;
    [HideInInspector]
    public int droneIdx;
    [HideInInspector]
    public int elecShockerIdx;

    //선택된 파츠 번호
    [HideInInspector]
    public int selectBodyIdx = 0;
    [HideInInspector]
    public int selectArmIdx = 0;
    [HideInInspector]
    public int selectLegIdx = 0;
    [HideInInspector]
    public int selectRWpIdx;
    [HideInInspector]
    public int selectLWpIdx = 0;
    [HideInInspector]
    public int selectGasTankIdx = 0;
    [HideInInspector]
    public int selectDroneIdx;
    [HideInInspector]
    public int selectElecShockerIdx;

    /// <summary>
    /// Preview of the selected part: the stat values are the prefab's begin value plus the saved
    /// upgrade bonus, and the levels are copied from the save so the upgrade methods can count from
    /// them.
    /// </summary>
    [HideInInspector]
    public string selectPartsName;
    [HideInInspector]
    public int selectHp;
    [HideInInspector]
    public int selectDef;
    [HideInInspector]
    public int selectSpeed;
    [HideInInspector]
    public int selectMagnet;
    [HideInInspector]
    public int selectTemp;
    [HideInInspector]
    public int selectPower;
    [HideInInspector]
    public int selectRange;
    [HideInInspector]
    public int selectDash;
    [HideInInspector]
    public int selectHpLevel;
    [HideInInspector]
    public int selectDefLevel;
    [HideInInspector]
    public int selectSpeedLevel;
    [HideInInspector]
    public int selectMagnetLevel;
    [HideInInspector]
    public int selectTempLevel;
    [HideInInspector]
    public int selectPowerLevel;
    [HideInInspector]
    public int selectRangeLevel;
    [HideInInspector]
    public int selectDashLevel;
    [HideInInspector]
    public BtnType selectBtnType;
    /// <summary>
    /// Set from outside and taken from gameData.coin by Upgrade.
    /// </summary>
    [HideInInspector]
    public int upgradeCost;

    //해당 기체와 무기의 총 스테이터스 정보
    [HideInInspector]
    public int hp = 100;
    [HideInInspector]
    public int def = 80;
    [HideInInspector]
    public int speed = 80;
    [HideInInspector]
    public int magnet = 30; //자력
    [HideInInspector]
    public int temp = 80; //체온 유지
    [HideInInspector]
    public int totalHp;
    [HideInInspector]
    public int totalDef;
    [HideInInspector]
    public int totalSpeed;
    [HideInInspector]
    public int totalMagnet;
    [HideInInspector]
    public int totalPower;
    [HideInInspector]
    public int totalTemp;
    [HideInInspector]
    public int totalRange;
    [HideInInspector]
    public int totalGas;
    [HideInInspector]
    public int totalDash;
    [HideInInspector]
    public int totalCool;
    [HideInInspector]
    public int totalRepair;

    [HideInInspector]
    public int gas = 80; //현재가스량
    [HideInInspector]
    public int dash = 3; //대쉬 스택
    [HideInInspector]
    public int power = 0;
    [HideInInspector]
    public int range = 0;
    [HideInInspector]
    public int repair = 10; //힐킷 회복양
    [HideInInspector]
    public int cool = 0; //쿨타임 감소
    /// <summary>
    /// Every object tagged PLAYER, found again in OnEnable and in each Change method; EquipParts
    /// uses whatever this held after the last search.
    /// </summary>
    public GameObject[] robots;
    private int tempInt; //저장소

    /// <summary>
    /// The save record; ResetGameData replaces it with a new object, so any reference taken to the
    /// old one stops tracking this field.
    /// </summary>
    [HideInInspector]
    public DataInfo.GameData gameData;
    /// <summary>
    /// Records which hand was chosen last: ChangeRWeapon sets it and ChangeLWeapon clears it, and
    /// the WEAPON case of EquipParts commits only that hand.
    /// </summary>
    public bool touchRightWpBtn;

    public WorldMapMgr worldMapMgr;

    [HideInInspector]
    public int cleanerLevel;
    /// <summary>
    /// Ascending score thresholds for cleaner levels 1 to 4, used as half-open ranges in
    /// CleanerLevelCtrl.
    /// </summary>
    public float cCutoff = 4f;
    public float bCutoff = 13f;
    public float aCutoff = 28f;
    public float sCutoff = 38f;
    [HideInInspector]
    public float clearScore;
    [HideInInspector]
    public float achieveRate;

    /// <summary>
    /// Minutes that one battery unit takes to refill; gameData.rechargeTime is the different field
    /// that holds the next deadline as a DateTime.
    /// </summary>
    public float rechargeTime = 10f;
    /// <summary>
    /// UTC time of the last UseBattery call.
    /// </summary>
    public DateTime checkTime;

    /// <summary>
    /// Runs before OnEnable on the same object, so a default save already exists when OnEnable
    /// loads.
    /// </summary>
    void Awake()
    {
        selCategory = SelectCategory.BODY;

        // Destroy takes effect only at the end of the frame, so a duplicate still runs the rest of
        // Awake; OnEnable's instance check is what keeps it from loading.
        if (instance != null && instance != this) {
			Destroy(this.gameObject);
		}
		else {
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}

        // Only the scene with TitleUIManager has a world map; elsewhere worldMapMgr keeps any
        // earlier value or stays null.
        if(GameObject.Find("TitleUIManager")) {
		    worldMapMgr = GameObject.Find("TitleUIManager").GetComponent<WorldMapMgr>();
		}

        // Builds a full default save from the prefab arrays so that there is valid data even
        // before anything is loaded.
        ResetGameData();
    }

    /// <summary>
    /// Order matters here: robots are found first, then the load runs, then EqulizeParts copies the
    /// loaded equip indices into both the equipped and selected sets. A duplicate that Awake has
    /// destroyed loads nothing over the live data.
    /// </summary>
    void OnEnable() {
        if(instance != this) return;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");
        GameMgr.instance.Load();
        EqulizeParts();

        // A positive Inspector value overrides the loaded one on every enable: with coin set to
        // 500, gameData.coin becomes 500 whatever was saved.
        if(coin > 0) {
            gameData.coin = coin;
        }

        if(gem > 0) {
            gameData.gem = gem;
        }
    }

    /// <summary>
    /// Makes the selection equal to the equipped set so that the shop preview opens on the parts
    /// now worn; it needs gameData loaded first, as OnEnable does.
    /// </summary>
    public void EqulizeParts() {
        bodyIdx = gameData.bodyIdx;
        armIdx = gameData.armIdx;
        legIdx = gameData.legIdx;
        rWpIdx = gameData.rWpIdx;
        lWpIdx = gameData.lWpIdx;
        gasTankIdx = gameData.gasTankIdx;
        droneIdx = gameData.droneIdx;
        elecShockerIdx = gameData.elecShockIdx;
        selectBodyIdx = bodyIdx;
        selectArmIdx = armIdx;
        selectLegIdx = legIdx;
        selectRWpIdx = rWpIdx;
        selectLWpIdx = lWpIdx;
        selectGasTankIdx = gasTankIdx;
        selectDroneIdx = droneIdx;
        selectElecShockerIdx = elecShockerIdx;
    }

    /// <summary>
    /// Starts a new save: owned-part lists, one zeroed upgrade record per prefab, a full battery,
    /// one repair and one refuel kit with no upgrades, and the preview stats of the equipped body.
    /// </summary>
    public void ResetGameData() {
        gameData = new DataInfo.GameData();

        // Each owned list is filled only while it is empty, with the ids of the prefabs whose
        // getting flag is set, so a list already filled by the GameData constructor is left as it
        // is.
        if(gameData.getBodys.Count == 0) {
            for (int i=0; i < Bodys.Length; i++) {
                ItemPartsInfo item = Bodys[i].GetComponent<ItemPartsInfo>();
                if(item.getting) {
                    gameData.getBodys.Add(item.id);
                }
            }
        }

        if(gameData.getArms.Count == 0) {
            for (int i=0; i < Arms.Length; i++) {
                ItemPartsInfo item = Arms[i].GetComponent<ItemPartsInfo>();
                if(item.getting) {
                    gameData.getArms.Add(item.id);
                }
            }
        }

        if(gameData.getLegs.Count == 0) {
            for (int i=0; i < Legs.Length; i++) {
                ItemPartsInfo item = Legs[i].GetComponent<ItemPartsInfo>();
                if(item.getting) {
                    gameData.getLegs.Add(item.id);
                }
            }
        }

        if(gameData.getRWp.Count == 0) {
            for (int i = 0; i < rWps.Length; i++) {
                WPSystem item = rWps[i].GetComponent<WPSystem>();
                if(item.getting) {
                    gameData.getRWp.Add(item.id);
                }
            }
        }

        if(gameData.getLWp.Count == 0) {
            for (int i = 0; i < lWps.Length; i++) {
                WPSystem item = lWps[i].GetComponent<WPSystem>();
                if(item.getting) {
                    gameData.getLWp.Add(item.id);
                }
            }
        }

        if(gameData.getGasTanks.Count == 0) {
            for (int i = 0; i < gasTanks.Length; i++) {
                GasTankCtrl item = gasTanks[i].GetComponent<GasTankCtrl>();
                if(item.getting) {
                    gameData.getGasTanks.Add(item.id);
                }
            }
        }

        if(gameData.getDrones.Count == 0) {
            for (int i = 0; i < drones.Length; i++) {
                DroneCtrl item = drones[i].GetComponent<DroneCtrl>();
                if(item.getting) {
                    gameData.getDrones.Add(item.id);
                }
            }
        }

        if(gameData.getElecShockers.Count == 0) {
            for (int i = 0; i < elecShockers.Length; i++) {
                ElecShockerCtrl item = elecShockers[i];
                if(item.getting) {
                    gameData.getElecShockers.Add(item.id);
                }
            }
        }

        // A new save starts with a full battery in the FREE state.
        gameData.battery = maxBattery;
        gameData.batteryState = GameMgr.BatteryState.FREE;

        // Body, arm and leg records start with zero bonus and level 0, so a part's stat equals its
        // prefab's begin value until it is upgraded.
        for (int i=0; i < Bodys.Length; i++) {
            ItemPartsInfo item = Bodys[i].GetComponent<ItemPartsInfo>();
            DataInfo.PartsData parts = new DataInfo.PartsData();

            parts.name = item.name;
            parts.id = item.id;
            parts.hp = 0;
            parts.def = 0;
            parts.magnet = 0;
            parts.temp = 0;
            parts.hpLevel = 0;
            parts.defLevel = 0;
            parts.magnetLevel = 0;
            parts.tempLevel = 0;
            gameData.bodyParts.Add(parts);
        }

        for (int i=0; i < Arms.Length; i++) {
            ItemPartsInfo item = Arms[i].GetComponent<ItemPartsInfo>();
            DataInfo.PartsData parts = new DataInfo.PartsData();

            parts.name = item.name;
            parts.id = item.id;
            parts.hp = 0;
            parts.def = 0;
            parts.power = 0;
            parts.range = 0;
            parts.hpLevel = 0;
            parts.defLevel = 0;
            parts.powerLevel = 0;
            parts.rangeLevel = 0;
            gameData.armParts.Add(parts);
        }

        for (int i=0; i < Legs.Length; i++) {
            ItemPartsInfo item = Legs[i].GetComponent<ItemPartsInfo>();
            DataInfo.PartsData parts = new DataInfo.PartsData();

            parts.name = item.name;
            parts.id = item.id;
            parts.hp = 0;
            parts.def = 0;
            parts.speed = 0;
            parts.dash = 0;
            parts.hpLevel = 0;
            parts.defLevel = 0;
            parts.speedLevel = 0;
            parts.dashLevel = 0;
            gameData.legParts.Add(parts);
        }

        // Right and then left weapons share one weaponData list: with 3 right and 2 left weapons,
        // entries 0 to 2 are right and 3 to 4 are left.
        for (int i=0; i < rWps.Length; i++) {
            WPSystem item = rWps[i].GetComponent<WPSystem>();
            DataInfo.WeaponData parts = new DataInfo.WeaponData();

            parts.id = item.id;
            gameData.weaponData.Add(parts);
        }

        // Left weapons are added after all right weapons in the same list.
        for (int i=0; i < lWps.Length; i++) {
            WPSystem item = lWps[i].GetComponent<WPSystem>();
            DataInfo.WeaponData parts = new DataInfo.WeaponData();

            parts.id = item.id;
            gameData.weaponData.Add(parts);
        }

        for (int i=0; i < gasTanks.Length; i++) {
            GasTankCtrl item = gasTanks[i].GetComponent<GasTankCtrl>();
            DataInfo.GasTankData parts = new DataInfo.GasTankData();

            parts.id = item.id;
            gameData.gasTankData.Add(parts);
        }

        for (int i=0; i < drones.Length; i++) {
            DroneCtrl item = drones[i].GetComponent<DroneCtrl>();
            DataInfo.DroneData parts = new DataInfo.DroneData();

            parts.id = item.id;
            gameData.droneData.Add(parts);
        }

        for (int i = 0; i < elecShockers.Length; i++) {
            ElecShockerCtrl item = elecShockers[i];
            DataInfo.ElecShockerData parts = new DataInfo.ElecShockerData();

            parts.id = item.id;
            gameData.elecShockerData.Add(parts);
        }

        // Each kit type starts with a count of 1 and all ability and carry upgrades at level 0.
        gameData.getRepairCount = 1;
        gameData.repairData.repairAbilityLevel = 0;
        gameData.repairData.carryAmountLevel = 0;
        gameData.repairData.addRepairAbility = 0;
        gameData.repairData.addCarryAmount = 0;
        
        gameData.getRefuelCount = 1;
        gameData.refuelData.refuelAbilityLevel = 0;
        gameData.refuelData.carryAmountLevel = 0;
        gameData.refuelData.addRefuelAbility = 0;
        gameData.refuelData.addCarryAmount = 0;

        // Needs bodyParts to have an entry at bodyIdx, so Bodys must not be empty; in Awake
        // bodyIdx is still its field default of 0.
        selectPartsName = gameData.bodyParts[bodyIdx].name;
        for(int i = 0; i < Bodys.Length; i++) {
            ItemPartsInfo parts = Bodys[i].GetComponent<ItemPartsInfo>();
            // Matches by id rather than by index; if no prefab has the id, the preview stats keep
            // their earlier values.
            if(parts.id == gameData.bodyParts[bodyIdx].id) {
                selectHp = parts.beginHp + gameData.bodyParts[bodyIdx].hp;
                selectDef = parts.beginDef + gameData.bodyParts[bodyIdx].def;
                selectMagnet = parts.beginMagnet + gameData.bodyParts[bodyIdx].magnet;
                selectTemp = parts.beginTemp + gameData.bodyParts[bodyIdx].temp;
                break;
            }
        }
    }

	/// <summary>
	/// Previews body part idx, an index into gameData.bodyParts: it fills the preview stats and
	/// rebuilds the body on every robot, while bodyIdx stays as it is until EquipParts.
	/// </summary>
	public void ChangeBodyParts(int idx) {
        selCategory = SelectCategory.BODY;
        // Searched again each time because the tagged robots can differ from one scene to the
        // next.
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        // Setting this index before any upgrade matters: PartsData reads it to find the record
        // that Upgrade changes.
        selectBodyIdx = idx;
        DataInfo.PartsData bodyParts = gameData.bodyParts[idx];

        selectPartsName = bodyParts.name;
        for(int i = 0; i < Bodys.Length; i++) {
            ItemPartsInfo parts = Bodys[i].GetComponent<ItemPartsInfo>();
            if(parts.id == bodyParts.id) {
                // Base plus bonus: a body with beginHp 20 and a saved hp bonus of 5 previews 25.
                selectHp = parts.beginHp + bodyParts.hp;
                selectDef = parts.beginDef + bodyParts.def;
                selectMagnet = parts.beginMagnet + bodyParts.magnet;
                selectTemp = parts.beginTemp + bodyParts.temp;
                break;
            }
        }
        // The upgrade methods count up from these preview levels, so they must come from the
        // record that was just selected.
        selectHpLevel = bodyParts.hpLevel;
        selectDefLevel = bodyParts.defLevel;
        selectMagnetLevel = bodyParts.magnetLevel;
        selectTempLevel = bodyParts.tempLevel;

        // Rebuilds the preview on all robots at once, then resets their part animations to fit the
        // new part.
        for(int i = 0; i < robots.Length; i++) {
            Player PlayerInfo = robots[i].GetComponent<Player>();
            PlayerInfo.MakeBodyParts(idx);
            PlayerInfo.PartsAnimSetting();
        }
    }

    /// <summary>
    /// Same flow as ChangeBodyParts for arms, with power and range in place of magnet and temp.
    /// </summary>
    public void ChangeArmParts(int idx) {
        selCategory = SelectCategory.ARM;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        selectArmIdx = idx;
        DataInfo.PartsData armParts = gameData.armParts[idx];

        selectPartsName = armParts.name;
        for(int i = 0; i < Arms.Length; i++) {
            ItemPartsInfo parts = Arms[i].GetComponent<ItemPartsInfo>();
            if(parts.id == armParts.id) {
                selectHp = parts.beginHp + armParts.hp;
                selectDef = parts.beginDef + armParts.def;
                selectPower = parts.beginPower + armParts.power;
                selectRange = parts.beginRange + armParts.range;
                break;
            }
        }
        selectHpLevel = armParts.hpLevel;
        selectDefLevel = armParts.defLevel;
        selectPowerLevel = armParts.powerLevel;
        selectRangeLevel = armParts.rangeLevel;

        for(int i = 0; i < robots.Length; i++) {
            Player PlayerInfo = robots[i].GetComponent<Player>();
            PlayerInfo.MakeArmParts(idx);
            PlayerInfo.PartsAnimSetting();
        }
    }

    /// <summary>
    /// Same flow as ChangeBodyParts for legs, with speed and dash in place of magnet and temp.
    /// </summary>
    public void ChangeLegParts(int idx) {
        selCategory = SelectCategory.LEG;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        selectLegIdx = idx;
        DataInfo.PartsData legParts = gameData.legParts[idx];

        selectPartsName = legParts.name;
        for(int i = 0; i < Legs.Length; i++) {
            ItemPartsInfo parts = Legs[i].GetComponent<ItemPartsInfo>();
            if(parts.id == legParts.id) {
                selectHp = parts.beginHp + legParts.hp;
                selectDef = parts.beginDef + legParts.def;
                selectSpeed = parts.beginSpeed + legParts.speed;
                selectDash = parts.beginDash + legParts.dash;
                break;
            }
        }
        selectHpLevel = legParts.hpLevel;
        selectDefLevel = legParts.defLevel;
        selectSpeedLevel = legParts.speedLevel;
        selectDashLevel = legParts.dashLevel;

        for(int i = 0; i < robots.Length; i++) {
            Player PlayerInfo = robots[i].GetComponent<Player>();
            PlayerInfo.MakeLegParts(idx);
            PlayerInfo.PartsAnimSetting();
        }
    }

    /// <summary>
    /// Takes a weapon id, not an index: it finds the rWps entry with that id, stores its array
    /// index as the selection and builds that weapon on every robot.
    /// </summary>
    public void ChangeRWeapon(int id) {
        // Set before the search, so the hand and category change even when no weapon has the id.
        touchRightWpBtn = true;
        selCategory = SelectCategory.WP;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        // Stops at the first match; an id found nowhere leaves selectRWpIdx and selectPartsName
        // unchanged.
        for(int i = 0; i < instance.rWps.Length; i++) {
            if(id == instance.rWps[i].GetComponent<WPSystem>().id) {
                selectRWpIdx = i;
                for(int j = 0; j < robots.Length; j++) {
                    Player robot = robots[j].GetComponent<Player>(); 
                    robot.MakeRWp(selectRWpIdx);
                }
                // The component's name is its GameObject's name, which becomes the label shown for
                // the selection.
                selectPartsName = instance.rWps[i].GetComponent<WPSystem>().name;
                break;
            }
        }
    }

    /// <summary>
    /// Left-hand twin of ChangeRWeapon, searching lWps and clearing touchRightWpBtn.
    /// </summary>
    public void ChangeLWeapon(int id) {
        touchRightWpBtn = false;
        selCategory = SelectCategory.WP;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        for(int i = 0; i < instance.lWps.Length; i++) {
            if(id == instance.lWps[i].GetComponent<WPSystem>().id) {
                selectLWpIdx = i;
                for(int j = 0; j < robots.Length; j++) {
                    Player robot = robots[j].GetComponent<Player>();
                    robot.MakeLWp(selectLWpIdx);
                }
                selectPartsName = instance.lWps[i].GetComponent<WPSystem>().name;
                break;
            }
        }
    }

    /// <summary>
    /// Converts a gas tank id into its index in gasTanks and previews it on every robot; with no
    /// match only the category and robot list change.
    /// </summary>
    public void ChangeGasTank(int id) {
        selCategory = SelectCategory.GASTANK;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        for(int i = 0; i < instance.gasTanks.Length; i++) {
            if(id == instance.gasTanks[i].GetComponent<GasTankCtrl>().id) {
                selectGasTankIdx = i;
                for(int j = 0; j < robots.Length; j++) {
                    Player robot = robots[j].GetComponent<Player>();
                    robot.MakeGasTank(selectGasTankIdx);
                }
                selectPartsName = instance.gasTanks[i].GetComponent<GasTankCtrl>().name;
                break;
            }
        }
    }

    /// <summary>
    /// Converts a drone id into its index in drones and previews it on every robot; with no match
    /// only the category and robot list change.
    /// </summary>
    public void ChangeDrone(int id) {
        selCategory = SelectCategory.DRONE;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        for(int i = 0; i < instance.drones.Length; i++) {
            if(id == instance.drones[i].GetComponent<DroneCtrl>().id) {
                selectDroneIdx = i;
                for(int j = 0; j < robots.Length; j++) {
                    Player robot = robots[j].GetComponent<Player>(); 
                    robot.MakeDrone(selectDroneIdx);
                }
                selectPartsName = instance.drones[i].GetComponent<DroneCtrl>().name;
                break;
            }
        }
    }

    /// <summary>
    /// Same id-to-index search as the drone, done directly on the ElecShockerCtrl array.
    /// </summary>
    public void ChangeElecShocker(int id) {
        selCategory = SelectCategory.ELECSHOCKER;
        robots = GameObject.FindGameObjectsWithTag("PLAYER");

        for(int i = 0; i < elecShockers.Length; i++) {
            if(id == elecShockers[i].id) {
                selectElecShockerIdx = i;
                for(int j = 0; j < robots.Length; j++) {
                    Player robot = robots[j].GetComponent<Player>(); 
                    robot.MakeElecShocker(selectElecShockerIdx);
                }
                selectPartsName = instance.elecShockers[i].name;
                break;
            }
        }
    }

    /// <summary>
    /// Only sets the category and label; Upgrade then routes repair and refuel buttons through its
    /// SUPPLY case.
    /// </summary>
    public void ClickRepairKit() {
        selCategory = SelectCategory.SUPPLY;
        selectPartsName = instance.supplyRepair.name;
    }

    public void ClickRefuelKit() {
        selCategory = SelectCategory.SUPPLY;
        selectPartsName = instance.supplyRefuel.name;
    }

    ///////////////////// PARTS EQUIP /////////////////

    public void EquipParts(WindowState idx) {
        // Commits the preview for one window: copies the select index into the equipped index,
        // rebuilds that part on the cached robots and stores the index in gameData; a window with
        // no case changes nothing.
        switch (idx) {
            case WindowState.BODY :
                bodyIdx = selectBodyIdx;
                // Uses the robots array from the last search, so robots that appeared since then
                // are not rebuilt here.
                for(int i = 0; i < robots.Length; i++) {
                    Player PlayerInfo = robots[i].GetComponent<Player>();
                    PlayerInfo.MakeBodyParts(bodyIdx);
                    PlayerInfo.PartsAnimSetting();
                }
                gameData.bodyIdx = bodyIdx;
                break;
            case WindowState.ARM:
                armIdx = selectArmIdx;
                for(int i = 0; i < robots.Length; i++) {
                    Player PlayerInfo = robots[i].GetComponent<Player>();
                    PlayerInfo.MakeArmParts(armIdx);
                    PlayerInfo.PartsAnimSetting();
                }
                gameData.armIdx = armIdx;
                break;
            case WindowState.LEG:
                legIdx = selectLegIdx;
                for(int i = 0; i < robots.Length; i++) {
                    Player PlayerInfo = robots[i].GetComponent<Player>();
                    PlayerInfo.MakeLegParts(legIdx);
                    PlayerInfo.PartsAnimSetting();
                }
                gameData.legIdx = legIdx;
                break;
            case WindowState.WEAPON:
                // Only the hand touched last is committed; the other keeps its equipped index.
                if(touchRightWpBtn) {
                    rWpIdx = selectRWpIdx;
                }
                else {
                    lWpIdx = selectLWpIdx;
                }
                for(int i = 0; i < robots.Length; i++) {
                    Player PlayerInfo = robots[i].GetComponent<Player>();
                    if(touchRightWpBtn) {
                        PlayerInfo.MakeRWp(rWpIdx);
                    }
                    else {
                        PlayerInfo.MakeLWp(lWpIdx);
                    }
                }
                // Both hands are written so that gameData always matches the equipped pair.
                gameData.rWpIdx = rWpIdx;
                gameData.lWpIdx = lWpIdx;
                break;
            case WindowState.GASTANK:
                gasTankIdx = selectGasTankIdx;
                for(int i = 0; i < robots.Length; i++) {
                    Player PlayerInfo = robots[i].GetComponent<Player>();
                    PlayerInfo.MakeGasTank(gasTankIdx);
                }
                gameData.gasTankIdx = gasTankIdx;
                break;
            // One window holds both the drone and the shocker, so both selections are committed
            // together.
            case WindowState.ETC:
                droneIdx = selectDroneIdx;
                for(int i = 0; i < robots.Length; i++) {
                    Player PlayerInfo = robots[i].GetComponent<Player>();
                    PlayerInfo.MakeDrone(droneIdx);
                }
                gameData.droneIdx = droneIdx;

                elecShockerIdx = selectElecShockerIdx;
                for(int i = 0; i < robots.Length; i++) {
                    Player PlayerInfo = robots[i].GetComponent<Player>();
                    PlayerInfo.MakeElecShocker(elecShockerIdx);
                }
                gameData.elecShockIdx = elecShockerIdx;
                break;      
        }
    }

    /// <summary>
    /// Spends upgradeCost and raises one level of the stat named by selectBtnType for the selected
    /// part or kit.
    /// </summary>
    public void Upgrade() {
        // Coin is taken before the switch runs, for every category, including those whose case
        // makes no change.
        gameData.coin -= upgradeCost; 

        // The achievement call and the flag are reached only on the first upgrade of a save.
        if(!gameData.beginnerMechanic) {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_BEGINNER_MECHANIC");
            instance.gameData.beginnerMechanic = true;
        }

        // Within one category the button checks are independent ifs, but selectBtnType holds one
        // value, so at most one update runs.
        switch(selCategory) {
            case SelectCategory.BODY:
                if(selectBtnType == BtnType.HP) {
                    hpUpdate(SelectCategory.BODY);
                }
                if(selectBtnType == BtnType.DEF) {
                    defUpdate(SelectCategory.BODY);
                }
                if(selectBtnType == BtnType.MAGNET) {
                    magnetUpdate();
                }
                if(selectBtnType == BtnType.TEMP) {
                    tempUpdate();
                }
                break;
            case SelectCategory.ARM:
                if(selectBtnType == BtnType.HP) {
                    hpUpdate(SelectCategory.ARM);                       
                }
                if(selectBtnType == BtnType.DEF) {
                    defUpdate(SelectCategory.ARM);
                }
                if(selectBtnType == BtnType.POWER) {
                    powerUpdate();
                }
                if(selectBtnType == BtnType.RANGE) {
                    rangeUpdate();
                }
                break;
            case SelectCategory.LEG:
                if(selectBtnType == BtnType.HP) {
                    hpUpdate(SelectCategory.LEG);
                }
                if(selectBtnType == BtnType.DEF) {
                    defUpdate(SelectCategory.LEG);
                }
                if(selectBtnType == BtnType.SPEED) {
                    speedUpdate();
                }
                if(selectBtnType == BtnType.DASH) {
                    dashUpdate();
                }
                break;
            // WP, GASTANK and DRONE have no stat upgrades here.
            case SelectCategory.WP:
                break;
            case SelectCategory.GASTANK:
                break;
            case SelectCategory.DRONE:
                break;
            case SelectCategory.SUPPLY:
                // Supply upgrades act on gameData.repairData and refuelData directly, with no part
                // index.
                if(selectBtnType == BtnType.RepariAblity) {
                    repairAbilityUpdate();
                }
                if(selectBtnType == BtnType.RepairCarry) {
                    repairCarryUpdate();
                }
                if(selectBtnType == BtnType.RefuelAblity) {
                    refuelAbilityUpdate();
                }
                if(selectBtnType == BtnType.RefuelCarry) {
                    refuelCarryUpdate();
                }
                break;
        }
    }

    /// <summary>
    /// HP can be upgraded on body, arm and leg, so the category is passed in to pick the prefab
    /// array that holds the base value.
    /// </summary>
    private void hpUpdate(SelectCategory _sCategory) {
        DataInfo.PartsData parts = PartsData();

        // Level is capped at 3; a call at level 3 changes nothing.
        if(selectHpLevel < 3) {
            selectHpLevel++;
            parts.hpLevel = selectHpLevel;
            // Bonus per level is 3, 2, 2: with beginHp 20 the preview reads 23, 25, then 27.
            if(parts.hpLevel == 1) {
                parts.hp += 3;
            }
            else if (parts.hpLevel == 2) {
                parts.hp += 2;
            }
            else {
                parts.hp += 2;
            }

            // Recomputes the preview as prefab base plus the new bonus, found by id in the array
            // for the category.
            if(_sCategory == SelectCategory.BODY) {
                for(int i = 0; i < Bodys.Length; i++) {
                    ItemPartsInfo cs = Bodys[i].GetComponent<ItemPartsInfo>();
                    if(cs.id == parts.id) {
                        selectHp = cs.beginHp + parts.hp;
                        break;
                    }
                }
            }
            else if(_sCategory == SelectCategory.ARM) {
                for(int i = 0; i < Arms.Length; i++) {
                    ItemPartsInfo cs = Arms[i].GetComponent<ItemPartsInfo>();
                    if(cs.id == parts.id) {
                        selectHp = cs.beginHp + parts.hp;
                        break;
                    }
                }
            }
            else if(_sCategory == SelectCategory.LEG) {
                for(int i = 0; i < Legs.Length; i++) {
                    ItemPartsInfo cs = Legs[i].GetComponent<ItemPartsInfo>();
                    if(cs.id == parts.id) {
                        selectHp = cs.beginHp + parts.hp;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same as hpUpdate for defence: per-level bonus 3, 2, 2, total 7 at level 3.
    /// </summary>
    private void defUpdate(SelectCategory _sCategory) {
        DataInfo.PartsData parts = PartsData();

        if(selectDefLevel < 3) {
            selectDefLevel++;
            parts.defLevel = selectDefLevel;
            if(parts.defLevel == 1) {
                parts.def += 3;
            }
            else if (parts.defLevel == 2) {
                parts.def += 2;
            }
            else {
                parts.def += 2;
            }

            if(_sCategory == SelectCategory.BODY) {
                for(int i = 0; i < Bodys.Length; i++) {
                    ItemPartsInfo cs = Bodys[i].GetComponent<ItemPartsInfo>();
                    if(cs.id == parts.id) {
                        selectDef = cs.beginDef + parts.def;
                        break;
                    }
                }
            }
            else if(_sCategory == SelectCategory.ARM) {
                for(int i = 0; i < Arms.Length; i++) {
                    ItemPartsInfo cs = Arms[i].GetComponent<ItemPartsInfo>();
                    if(cs.id == parts.id) {
                        selectDef = cs.beginDef + parts.def;
                        break;
                    }
                }
            }
            else if(_sCategory == SelectCategory.LEG) {
                for(int i = 0; i < Legs.Length; i++) {
                    ItemPartsInfo cs = Legs[i].GetComponent<ItemPartsInfo>();
                    if(cs.id == parts.id) {
                        selectDef = cs.beginDef + parts.def;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Legs only; the level comes from selectSpeedLevel, which ChangeLegParts set from the record.
    /// </summary>
    private void speedUpdate() {
        DataInfo.PartsData parts = PartsData();

        if(selectSpeedLevel < 3) {
            selectSpeedLevel++;
            parts.speedLevel = selectSpeedLevel;
            // Bonus per level is 8, 6, 4: with beginSpeed 50 the preview reads 58, 64, then 68.
            if(parts.speedLevel == 1) {
                parts.speed += 8;
            }
            else if (parts.speedLevel == 2) {
                parts.speed += 6;
            }
            else {
                parts.speed += 4;
            }

            for(int i = 0; i < Legs.Length; i++) {
                ItemPartsInfo cs = Legs[i].GetComponent<ItemPartsInfo>();
                if(cs.id == parts.id) {
                    selectSpeed = cs.beginSpeed + parts.speed;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Legs only; each of the three levels adds one dash, so level 3 gives a bonus of 3.
    /// </summary>
    private void dashUpdate() {
        DataInfo.PartsData parts = PartsData();

        if(selectDashLevel < 3) {
            selectDashLevel++;
            parts.dashLevel = selectDashLevel;
            if(parts.dashLevel == 1) {
                parts.dash += 1;
            }
            else if (parts.dashLevel == 2) {
                parts.dash += 1;
            }
            else {
                parts.dash += 1;
            }

            for(int i = 0; i < Legs.Length; i++) {
                ItemPartsInfo cs = Legs[i].GetComponent<ItemPartsInfo>();
                if(cs.id == parts.id) {
                    selectDash = cs.beginDash + parts.dash;
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Bodies only; bonus per level is 9, 8, 7, so level 3 gives 24 over beginMagnet.
    /// </summary>
    private void magnetUpdate() {
        DataInfo.PartsData parts = PartsData();

        if(selectMagnetLevel < 3) {
            selectMagnetLevel++;
            parts.magnetLevel = selectMagnetLevel;
            if(parts.magnetLevel == 1) {
                parts.magnet += 9;
            }
            else if (parts.magnetLevel == 2) {
                parts.magnet += 8;
            }
            else {
                parts.magnet += 7;
            }
            
            for(int i = 0; i < Bodys.Length; i++) {
                ItemPartsInfo cs = Bodys[i].GetComponent<ItemPartsInfo>();
                if(cs.id == parts.id) {
                    selectMagnet = cs.beginMagnet + parts.magnet;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Bodies only; bonus per level is 10, 8, 7, so level 3 gives 25 over beginTemp.
    /// </summary>
    private void tempUpdate() {
        DataInfo.PartsData parts = PartsData();

        if(selectTempLevel < 3) {
            selectTempLevel++;
            parts.tempLevel = selectTempLevel;
            if(parts.tempLevel == 1) {
                parts.temp += 10;
            }
            else if (parts.tempLevel == 2) {
                parts.temp += 8;
            }
            else {
                parts.temp += 7;
            }
            
            for(int i = 0; i < Bodys.Length; i++) {
                ItemPartsInfo cs = Bodys[i].GetComponent<ItemPartsInfo>();
                if(cs.id == parts.id) {
                    selectTemp = cs.beginTemp + parts.temp;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Arms only; bonus per level is 2, 2, 1, so level 3 gives 5 over beginPower.
    /// </summary>
    private void powerUpdate() {
        DataInfo.PartsData parts = PartsData();

        if(selectPowerLevel < 3) {
            selectPowerLevel++;
            parts.powerLevel = selectPowerLevel;
            if(parts.powerLevel == 1) {
                parts.power += 2;
            }
            else if (parts.powerLevel == 2) {
                parts.power += 2;
            }
            else {
                parts.power += 1;
            }
            
            for(int i = 0; i < Arms.Length; i++) {
                ItemPartsInfo cs = Arms[i].GetComponent<ItemPartsInfo>();
                if(cs.id == parts.id) {
                    selectPower = cs.beginPower + parts.power;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Arms only; bonus per level is 4, 3, 2, so level 3 gives 9 over beginRange.
    /// </summary>
    private void rangeUpdate() {
        DataInfo.PartsData parts = PartsData();

        if(selectRangeLevel < 3) {
            selectRangeLevel++;
            parts.rangeLevel = selectRangeLevel;
            if(parts.rangeLevel == 1) {
                parts.range += 4;
            }
            else if (parts.rangeLevel == 2) {
                parts.range += 3;
            }
            else {
                parts.range += 2;
            }

            for(int i = 0; i < Arms.Length; i++) {
                ItemPartsInfo cs = Arms[i].GetComponent<ItemPartsInfo>();
                if(cs.id == parts.id) {
                    selectRange = cs.beginRange + parts.range;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Kit upgrades keep their level in the save record itself rather than in a select field, so no
    /// Click call is needed to load it.
    /// </summary>
    private void repairAbilityUpdate() {
        DataInfo.RepairData partsData = gameData.repairData;

        // Capped at level 3; the bonus per level is 6, 4, 3, totalling 13.
        if(partsData.repairAbilityLevel < 3) {
            partsData.repairAbilityLevel++;
            if(partsData.repairAbilityLevel == 1) {
                partsData.addRepairAbility += 6;
            }
            else if (partsData.repairAbilityLevel == 2) {
                partsData.addRepairAbility += 4;
            }
            else {
                partsData.addRepairAbility += 3;
            }
        }
    }

    /// <summary>
    /// Each of three levels adds one to the carried amount, so level 3 gives a bonus of 3.
    /// </summary>
    private void repairCarryUpdate() {
        DataInfo.RepairData partsData = gameData.repairData;

        if(partsData.carryAmountLevel < 3) {
            partsData.carryAmountLevel++;
            if(partsData.carryAmountLevel == 1) {
                partsData.addCarryAmount += 1;
            }
            else if (partsData.carryAmountLevel == 2) {
                partsData.addCarryAmount += 1;
            }
            else {
                partsData.addCarryAmount += 1;
            }
        }
    }

    /// <summary>
    /// Capped at level 3; the bonus per level is 7, 5, 4, totalling 16.
    /// </summary>
    private void refuelAbilityUpdate() {
        DataInfo.RefuelData partsData = gameData.refuelData;

        if(partsData.refuelAbilityLevel < 3) {
            partsData.refuelAbilityLevel++;
            if(partsData.refuelAbilityLevel == 1) {
                partsData.addRefuelAbility += 7;
            }
            else if (partsData.refuelAbilityLevel == 2) {
                partsData.addRefuelAbility += 5;
            }
            else {
                partsData.addRefuelAbility += 4;
            }
        }
    }

    /// <summary>
    /// Same steps as repairCarryUpdate, on the refuel record: one more carried per level, up to 3.
    /// </summary>
    private void refuelCarryUpdate() {
        DataInfo.RefuelData partsData = gameData.refuelData;

        if(partsData.carryAmountLevel < 3) {
            partsData.carryAmountLevel++;
            if(partsData.carryAmountLevel == 1) {
                partsData.addCarryAmount += 1;
            }
            else if (partsData.carryAmountLevel == 2) {
                partsData.addCarryAmount += 1;
            }
            else {
                partsData.addCarryAmount += 1;
            }
        }
    }

    /// <summary>
    /// Returns the save record of the selected body, arm or leg, chosen by selCategory and the
    /// matching select index.
    /// </summary>
    public DataInfo.PartsData PartsData () {
        // Read before the switch, so selectBodyIdx must be in range even when an arm or leg is
        // asked for.
        DataInfo.PartsData data = gameData.bodyParts[selectBodyIdx];

        // Any category other than BODY, ARM or LEG falls back to the selected body record.
        switch(selCategory) {
            case SelectCategory.BODY:
                return gameData.bodyParts[selectBodyIdx];
            case SelectCategory.ARM:
                return gameData.armParts[selectArmIdx];
            case SelectCategory.LEG:
                return gameData.legParts[selectLegIdx];
        }
        return data;
    }

    /// <summary>
    /// Maps clearScore into levels 0 to 4 and stores the result in gameData; it needs
    /// CleanerScoreCalculate to have run first.
    /// </summary>
    public void CleanerLevelCtrl() {
        // Each cutoff is the lower bound of the next level: with the defaults 12.9 gives level 1,
        // while exactly 13 gives level 2.
        if(clearScore < cCutoff) {
            cleanerLevel = 0;
        }
        else if(clearScore < bCutoff) {
            cleanerLevel = 1;
        }
        else if(clearScore < aCutoff) {
            cleanerLevel = 2;
        }
        else if(clearScore < sCutoff) {
            cleanerLevel = 3;
        }
        else {
            cleanerLevel = 4;
        }

        // The save is updated on any change, even when the title UI is absent; in that case the
        // level-up effects for this change are not played later either.
        if(gameData.cleanerLevel != cleanerLevel) {
            gameData.cleanerLevel = cleanerLevel;

            // The level-up animation, sound and parts box refresh run only in the scene with
            // TitleUIManager, where a FactoryUIMgr is also expected.
            if(GameObject.Find("TitleUIManager")) {
                worldMapMgr = GameObject.Find("TitleUIManager").GetComponent<WorldMapMgr>();
                worldMapMgr.levelupAnim.SetTrigger("triLevelUp");
                MainSoundManager.instance.LevelUpSound();
                FactoryUIMgr factoryUIMgr = FindObjectOfType<FactoryUIMgr>();
                factoryUIMgr.InsertPartsToBox();
                factoryUIMgr.PartsBoxDefault();

                // Unlocks once per save, on the first level change that happens with the title UI
                // present.
                if (!gameData.escapeBeginner) {
                    PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_ESCAPE_BEGINNER");
                    gameData.escapeBeginner = true;
                }
            }
        }
    }

    /// <summary>
    /// Sums a score over all spot records: 1.6, 2 or 2.4 for clear difficulty 1, 2 or 3, nothing
    /// for any other value, and 0.6 more when challengeOne is set.
    /// </summary>
    public void CleanerScoreCalculate() {
        clearScore = 0;
        // The map's spot list is used only when a map is present and its useThisData is set; every
        // other case reads gameData.spotDatas.
        if(worldMapMgr != null) {
            if(worldMapMgr.useThisData) {
                for(int i = 0; i < worldMapMgr.spotDatas.Count; i++) {
                    // For example, two spots cleared on difficulty 3 with the challenge give 2 ×
                    // (2.4 + 0.6) = 6, which is level 1 with the default cutoffs.
                    if(worldMapMgr.spotDatas[i].clearDifficulty == 1) {
                        clearScore += 1.6f;
                    }
                    if(worldMapMgr.spotDatas[i].clearDifficulty == 2) {
                        clearScore += 2f;
                    }
                    if(worldMapMgr.spotDatas[i].clearDifficulty == 3) {
                        clearScore += 2.4f;
                    }
                    // Sums of 1.6 and 0.6 are not exact in float, so a total that should equal a
                    // cutoff can land on either side of it.
                    if(worldMapMgr.spotDatas[i].challengeOne) {
						clearScore += 0.6f;
					}
                }
            }
            else {
                for(int i = 0; i < gameData.spotDatas.Count; i++) {
                    if(gameData.spotDatas[i].clearDifficulty == 1) {
                        clearScore += 1.6f;
                    }
                    if(gameData.spotDatas[i].clearDifficulty == 2) {
                        clearScore += 2f;
                    }
                    if(gameData.spotDatas[i].clearDifficulty == 3) {
                        clearScore += 2.4f;
                    }
                    if(gameData.spotDatas[i].challengeOne) {
						clearScore += 0.6f;
					}
                }
            }
        }
        else {
            for(int i = 0; i < gameData.spotDatas.Count; i++) {
                if(gameData.spotDatas[i].clearDifficulty == 1) {
                    clearScore += 1.6f;
                }
                if(gameData.spotDatas[i].clearDifficulty == 2) {
                    clearScore += 2f;
                }
                if(gameData.spotDatas[i].clearDifficulty == 3) {
                    clearScore += 2.4f;
                }
                if(gameData.spotDatas[i].challengeOne) {
					clearScore += 0.6f;
				}
            }
        }
    }

    //battery
    public void UseBattery() {
        // Stored first so that the deadline below is counted from this moment.
        checkTime = DateTime.UtcNow;

        // Only one coroutine is started, once the battery has left full, so that it finds the
        // battery below the maximum. Uses that come while it is already draining just lower the
        // count.
        gameData.battery--;
        // With maxBattery 7, going from 7 to 6 sets the deadline to now plus rechargeTime minutes;
        // going from 6 to 5 sets no new one.
        if(gameData.battery == maxBattery - 1) {
            gameData.rechargeTime = checkTime.AddMinutes(rechargeTime);
            StartCoroutine(BatteryRechargeCheck());
        }

    }

    /// <summary>
    /// Outside the scene with TitleUIManager there is no map, and only the count changes.
    /// </summary>
    public void AddBattery() {
        // Looked up on each call because the coroutine can call this from any scene.
        worldMapMgr = GameObject.Find("TitleUIManager") ? GameObject.Find("TitleUIManager").GetComponent<WorldMapMgr>() : null;

        // Checked before the increment: the recharge bubble is shown only while the count is 0, so
        // it is hidden as the first unit returns.
        if(gameData.battery == 0 && worldMapMgr) {
            worldMapMgr.SpeechBubleOnOff(WorldMapMgr.SpeechBubleType.BatteryRecharge, false);
        }

        gameData.battery++;

        // The next deadline counts from the previous one, not from now, so time that has passed
        // keeps counting toward the next unit.
        if(gameData.battery < maxBattery) {
            // When several intervals have passed, the coroutine adds one unit a second until it
            // catches up: with a 10-minute interval and the deadline T passed 25 minutes ago,
            // three units come back and the new deadline is T + 30.
            gameData.rechargeTime = gameData.rechargeTime.AddMinutes(rechargeTime);
        }
        else if(worldMapMgr) {
            worldMapMgr.SpeechBubleOnOff(WorldMapMgr.SpeechBubleType.CountDown, false);
        }
        
        if(worldMapMgr) {
            UIDataMgr.instance.UpdateBatteryDisplay();
        }
	}

    /// <summary>
    /// Runs on this object until the count reaches maxBattery, checking the deadline once a second;
    /// like any coroutine it stops if this object is disabled or destroyed.
    /// </summary>
    public IEnumerator BatteryRechargeCheck() {
        while(gameData.battery < maxBattery) {
            // Strictly later than the deadline; AddBattery then moves the deadline on or, at the
            // cap, ends the loop at its next check.
            if(DateTime.UtcNow > gameData.rechargeTime) {
                AddBattery();
            }
            yield return new WaitForSeconds(1);
        }
	}

}
