/*
 * Drives the garage and world-map screens from the shared RobotMgr game data. It keeps one
 * instance alive across scene loads, shows coin, gem and battery values, and catches the battery
 * up for time spent away before it starts the recharge coroutines. When parts change,
 * UpdateRobotTotalData looks up the equipped and candidate parts, rebuilds the robot's totals,
 * writes them back into RobotMgr, previews what the candidate would give, sets each comparison
 * arrow by the sign of the change, and saves. The UpdateGarage methods refresh labels, upgrade
 * bars and cost boxes, and the DisplayArrow methods mark the stat picked for upgrade. Start must
 * run first, since it fetches the world-map and sound helpers that later calls use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector fields come in groups per part (body, arm, leg, repair and refuel kits): value labels,
/// upgrade arrows, upgrade bars and cost boxes, each group refreshed together by one of the Update
/// or DisplayArrow methods below.
/// </summary>
public class UIDataMgr : MonoBehaviour
{

    public UIDataDisplay garageCoin;            // 재화 표시용
    public UIDataDisplay factoryCoin;

    public UIDataDisplay bodyPartsName;
    public UIDataDisplay bodyHp;                // 상태값(파츠 개체에 종속되는 값들) 표시용
    public UIDataDisplay bodyDef;
    public UIDataDisplay bodyMagnet;
    public UIDataDisplay bodyTemp;

    public GameObject bodyHpArrow;              // 화살표(강화버튼 유무에 따라 표시용)
    public GameObject bodyDefArrow;
    public GameObject bodyMagnetArrow;
    public GameObject bodyTempArrow;

    public UpgradeBar bodyHpBar;                // 그래프(파츠 강화 단계에 따라 바 길이를 나타냄) 정보 갱신용
    public UpgradeBar bodyDefBar;
    public UpgradeBar bodyMagnetBar;
    public UpgradeBar bodyTempBar;

    /// <summary>
    /// Cost boxes for the body stats; CheckLevel is called on all four each time
    /// UpdateGarageBodyParts runs, after the labels and bars.
    /// </summary>
    public CoinBox bodyHpCoinBox;
    public CoinBox bodyDefCoinBox;
    public CoinBox bodyMagnetCoinBox;
    public CoinBox bodyTempCoinBox;

    public UIDataDisplay armPartsName;
    public UIDataDisplay armHp;
    public UIDataDisplay armDef;
    public UIDataDisplay armPower;
    public UIDataDisplay armRange;

    public GameObject armHpArrow;
    public GameObject armDefArrow;
    public GameObject armPowerArrow;
    public GameObject armRangeArrow;

    public UpgradeBar armHpBar;
    public UpgradeBar armDefBar;
    public UpgradeBar armPowerBar;
    public UpgradeBar armRangeBar;

    public CoinBox armHpCoinBox;
    public CoinBox armDefCoinBox;
    public CoinBox armPowerCoinBox;
    public CoinBox armRangeCoinBox;

    public UIDataDisplay legPartsName;
    public UIDataDisplay legHp;
    public UIDataDisplay legDef;
    public UIDataDisplay legSpeed;
    public UIDataDisplay legDash;

    public GameObject legHpArrow;
    public GameObject legDefArrow;
    public GameObject legSpeedArrow;
    public GameObject legDashArrow;

    public UpgradeBar legHpBar;
    public UpgradeBar legDefBar;
    public UpgradeBar legSpeedBar;
    public UpgradeBar legDashBar;

    public CoinBox legHpCoinBox;
    public CoinBox legDefCoinBox;
    public CoinBox legSpeedCoinBox;
    public CoinBox legDashCoinBox;

    /// <summary>
    /// Single name labels for the weapons, gas tank, drone and shocker; each is refreshed by its
    /// own one-line UpdateGarage method.
    /// </summary>
    public UIDataDisplay rWpName;
    public UIDataDisplay lWpName;
    public UIDataDisplay gasTankName;
    public UIDataDisplay droneName;
    public UIDataDisplay elecShockerName;
    public UIDataDisplay repairKitName;
    public UIDataDisplay holdingRepairKit;
    public UpgradeBar repairAbilityBar;
    public UpgradeBar repairCarryBar;

    public CoinBox repairAbilityCoinBox;
    public CoinBox repairCarryCoinBox;

    public UIDataDisplay refuelKitName;
    public UIDataDisplay holdingRefuelKit;
    public UpgradeBar refuelAbilityBar;
    public UpgradeBar refuelCarryBar;

    public CoinBox refuelAbilityCoinBox;
    public CoinBox refuelCarryCoinBox;

    public UIDataDisplay usedData;
    public UIDataDisplay alivedData;
    public UIDataDisplay usedRateData;

    /// <summary>
    /// Text labels assigned in the inspector; none of the methods shown here writes to them.
    /// </summary>
    public Text statasBtnInfoBody;
    public Text statasBtnInfoArm;
    public Text statasBtnInfoLeg;
    public Text statasBtnInfoSupply;
    public Text statasBtnInfoRefuel;

    /// <summary>
    /// Current total of each stat, written by UpdateRobotTotalData and recolored by
    /// ChangeStatusColor.
    /// </summary>
    public Text totalHp;
    public Text totalDef;
    public Text totalSpeed;
    public Text totalMagnet;
    public Text totalPower;
    public Text totalTemp;
    public Text totalRange;
    public Text totalGas;
    public Text totalDash;
    public Text totalRepair;

    /// <summary>
    /// Preview of each stat with the selected candidate part in place; set to an empty string when
    /// no change is being previewed or the candidate is the part already equipped.
    /// </summary>
    public Text addHp;
    public Text addDef;
    public Text addSpeed;
    public Text addMagnet;
    public Text addPower;
    public Text addTemp;
    public Text addRange;
    public Text addGas;
    public Text addDash;
    public Text addRepair;

    /// <summary>
    /// The two colors ChangeStatusColor switches between: the plain color for every total and the
    /// highlight for the one selected stat.
    /// </summary>
    private Color orignTextColor = Color.white;
    private Color selTextColor = Color.green;

    /// <summary>
    /// Comparison arrows; HighLowArrowUpdate reads each one's hlArrowType to decide which stat
    /// difference it reflects.
    /// </summary>
    public HighLowArrow[] highLowArrows;

    /// <summary>
    /// Fetched from this same GameObject in Start; UpdateBatteryDisplay and calculReChargeBattery
    /// use it, so they need Start to have run first.
    /// </summary>
    private WorldMapMgr worldMapMgr;
    /// <summary>
    /// Found by the GameObject name "SoundMgr" in Start; UpGradeBtnSound relies on it.
    /// </summary>
    private MainSoundManager soundMgr;

    // 싱글턴 인스턴스여부
    public static UIDataMgr instance = null;

    // 월드맵 UI 영역의 코인,젬 코인,민트 최대 배터리,배터리
    public Text worldMapCoinVal;
    public Text worldMapGemVal;
    public Text worldMapMaxBattery;
    public Text worldMapBattery;

    void Awake()
    {
        // 씬 시작시에 싱글턴 인스턴스 여부
        if (instance != null && instance != this)
        {
            // A second copy, such as one created when a scene holding this object loads again,
            // removes its whole GameObject so the first instance keeps serving all calls.
            Destroy(this.gameObject);
        }
        else
        {
            // The first instance claims the static slot and is kept across scene loads, so the
            // fields above keep pointing at its UI.
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Only the body arrows are hidden here; the arm and leg arrows keep whatever active state
        // they had until DisplayArrowArm or DisplayArrowLeg runs.
        bodyHpArrow.SetActive(false);

        bodyDefArrow.SetActive(false);

        bodyMagnetArrow.SetActive(false);

        bodyTempArrow.SetActive(false);

        // GetComponent on this transform, so WorldMapMgr must sit on the same GameObject as this
        // component.
        this.worldMapMgr = this.transform.GetComponent<WorldMapMgr>();

        // Runs the offline catch-up once at scene start, and only on the free plan, the one
        // that counts the battery down.
        if (RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.FREE)
        {
            this.calculReChargeBattery(RobotMgr.instance.gameData.rechargeTime);
        }
        // The max battery label is written only here; UpdateBatteryDisplay updates the current
        // value and the bar but not this label.
        this.worldMapMaxBattery.text = RobotMgr.instance.maxBattery.ToString();

        // GameObject.Find returns null when no object has this name, and GetComponent on that
        // would throw, so the sound object must exist when Start runs.
        soundMgr = GameObject.Find("SoundMgr").GetComponent<MainSoundManager>();

    }

    //월드맵 UI영역의 코인값 출력
    public void UpdateCoinDisplay()
    {
        // Both coin displays pull their own values through DisplayUIData; the world-map labels
        // below are written directly from gameData.
        garageCoin.DisplayUIData();
        factoryCoin.DisplayUIData();

        //월드맵 UI영역의 코인값 및 젬값 갱신
        this.worldMapCoinVal.text = RobotMgr.instance.gameData.coin.ToString();
        // The gem count is shown only on the world map, not in the garage displays.
        this.worldMapGemVal.text = RobotMgr.instance.gameData.gem.ToString();
    }

    //월드맵 UI영역의 배터리값 출력
    public void UpdateBatteryDisplay()
    {
        //월드맵 UI영역의 배터리값 갱신
        this.worldMapBattery.text = RobotMgr.instance.gameData.battery.ToString();

        //월드맵 UI영역의 배터리(슬라이드)값 갱신
        this.worldMapMgr.BatteryBarCheck((float)RobotMgr.instance.gameData.battery / (float)RobotMgr.instance.maxBattery);
    }

    //배터리 충전 체크
    public void calculReChargeBattery(System.DateTime _rechargeTime)
    {
        // 배터리가 최대치가 아닐때
        if (RobotMgr.instance.gameData.battery < RobotMgr.instance.maxBattery)
        {
            // 충전 시작한 시간이 배터리 충전완료 시간보다 이후 인지 비교
            if (_rechargeTime < System.DateTime.UtcNow)
            {
                // Nothing happens when the battery is already at or above max, so no recharge
                // coroutine or icon animation starts in that case.
                RobotMgr.instance.AddBattery();
                // After AddBattery the stored rechargeTime is read again rather than reusing the
                // argument, so each pass tests the latest time; this repeats while the battery is
                // below max and that stored time is still in the past.
                this.calculReChargeBattery(RobotMgr.instance.gameData.rechargeTime);
            }
            else   // 알맞는 경우 배터리 충전 게임 게임시간 진행
            {
                //배터리 충전중 처리 코루틴 실행
                StartCoroutine(RobotMgr.instance.BatteryRechargeCheck());

                //배터리 충전 아이콘 애니메이션 코루틴 실행
                StartCoroutine(worldMapMgr.BatteryIconAnim());
            }
        }
    }

    /// <summary>
    /// Rebuilds every robot total from the equipped parts and stores it both in RobotMgr's fields
    /// and in the total labels, then fills the preview labels and arrows for whichever category is
    /// selected, and saves. Each total is the part's saved upgrade value plus the matching prefab's
    /// begin value.
    /// </summary>
    public void UpdateRobotTotalData()
    {
        // The saved part records are picked by the equipped indices, while the prefab stats come
        // from the lookups below matched on id.
        DataInfo.PartsData nowBodyData = RobotMgr.instance.gameData.bodyParts[RobotMgr.instance.bodyIdx];
        DataInfo.PartsData nowArmData = RobotMgr.instance.gameData.armParts[RobotMgr.instance.armIdx];
        DataInfo.PartsData nowLegData = RobotMgr.instance.gameData.legParts[RobotMgr.instance.legIdx];

        // Seeded with the first prefab so the variables are assigned even if a loop below finds
        // nothing; when no id matches, the last prefab checked is the one used.
        ItemPartsInfo nowBodyStatus = RobotMgr.instance.Bodys[0].GetComponent<ItemPartsInfo>();
        ItemPartsInfo nowArmStatus = RobotMgr.instance.Arms[0].GetComponent<ItemPartsInfo>();
        ItemPartsInfo nowLegStatus = RobotMgr.instance.Legs[0].GetComponent<ItemPartsInfo>();

        // Linear search by id: the loop stops on the first prefab whose id equals the saved part's
        // id, leaving that prefab's component in nowBodyStatus.
        for (int i = 0; i < RobotMgr.instance.Bodys.Length; ++i)
        {
            nowBodyStatus = RobotMgr.instance.Bodys[i].GetComponent<ItemPartsInfo>();

            if (nowBodyStatus.id == nowBodyData.id)
            {
                break;
            }
        }

        // Same id search for the arm prefab, with the same fallback to the last element when no id
        // matches.
        for (int i = 0; i < RobotMgr.instance.Arms.Length; ++i)
        {
            nowArmStatus = RobotMgr.instance.Arms[i].GetComponent<ItemPartsInfo>();

            if (nowArmStatus.id == nowArmData.id)
            {
                break;
            }
        }

        // Same id search for the leg prefab.
        for (int i = 0; i < RobotMgr.instance.Legs.Length; ++i)
        {
            nowLegStatus = RobotMgr.instance.Legs[i].GetComponent<ItemPartsInfo>();

            if (nowLegStatus.id == nowLegData.id)
            {
                break;
            }
        }

        // Gas tank and drone are found the same way; only their prefab values (weight, volume,
        // repairAbility) feed the totals, not anything from the saved records.
        DataInfo.GasTankData nowGasTankData = RobotMgr.instance.gameData.gasTankData[RobotMgr.instance.gasTankIdx];
        GasTankCtrl nowGasTankStatus = RobotMgr.instance.gasTanks[0].GetComponent<GasTankCtrl>();

        for (int i = 0; i < RobotMgr.instance.gasTanks.Length; ++i)
        {
            nowGasTankStatus = RobotMgr.instance.gasTanks[i].GetComponent<GasTankCtrl>();

            if (nowGasTankData.id == nowGasTankStatus.id)
            {
                break;
            }
        }

        DataInfo.DroneData nowDroneData = RobotMgr.instance.gameData.droneData[RobotMgr.instance.droneIdx];
        DroneCtrl nowDroneStatus = RobotMgr.instance.drones[0].GetComponent<DroneCtrl>();

        for (int i = 0; i < RobotMgr.instance.drones.Length; ++i)
        {
            nowDroneStatus = RobotMgr.instance.drones[i].GetComponent<DroneCtrl>();

            if (nowDroneStatus.id == nowDroneData.id)
            {
                break;
            }
        }


        // 총합
        int totalHp;
        int totalDef;
        int totalSpeed;
        int totalMagnet;
        int totalPower;
        int totalTemp;
        int totalRange;
        int totalGas;
        int totalDash;
        int totalRepair;

        // HP and DEF sum all three parts; each part adds its saved value and its prefab's begin
        // value, and each total is assigned to RobotMgr and to the local in one expression.
        RobotMgr.instance.hp = totalHp = nowBodyData.hp + nowBodyStatus.beginHp 
                                       + (nowArmData.hp + nowArmStatus.beginHp) + (nowLegData.hp + nowLegStatus.beginHp);
        RobotMgr.instance.def = totalDef = nowBodyData.def + nowBodyStatus.beginDef 
                                         + (nowArmData.def + nowArmStatus.beginDef) + (nowLegData.def + nowLegStatus.beginDef);
        // Tank weight beyond 10 lowers speed one for one: leg data 5 plus begin 20 with a weight
        // 14 tank gives 25 - 4 = 21; weight 10 changes nothing, and a weight below 10 raises
        // speed.
        RobotMgr.instance.speed = totalSpeed = nowLegData.speed + nowLegStatus.beginSpeed - (nowGasTankStatus.weight - 10);
        // Magnet and temperature come from the body alone, power and range from the arm alone,
        // dash from the leg alone.
        RobotMgr.instance.magnet = totalMagnet = nowBodyData.magnet + nowBodyStatus.beginMagnet;

        RobotMgr.instance.power = totalPower = nowArmData.power + nowArmStatus.beginPower;
        RobotMgr.instance.temp = totalTemp = nowBodyData.temp + nowBodyStatus.beginTemp;

        RobotMgr.instance.range = totalRange = nowArmData.range + nowArmStatus.beginRange;
        RobotMgr.instance.dash = totalDash = nowLegData.dash + nowLegStatus.beginDash;
        // Gas is the tank prefab's volume and repair is the drone prefab's repairAbility, with no
        // saved upgrade value added.
        RobotMgr.instance.gas = totalGas = nowGasTankStatus.volume;

        RobotMgr.instance.repair = totalRepair = nowDroneStatus.repairAbility;

        this.totalHp.text = totalHp.ToString();
        this.totalDef.text = totalDef.ToString();
        this.totalSpeed.text = totalSpeed.ToString();
        this.totalMagnet.text = totalMagnet.ToString();
        this.totalPower.text = totalPower.ToString();
        this.totalTemp.text = totalTemp.ToString();
        this.totalRange.text = totalRange.ToString();
        this.totalGas.text = totalGas.ToString();
        this.totalDash.text = totalDash.ToString();
        this.totalRepair.text = totalRepair.ToString();

        // The preview values start at zero, so every stat a branch leaves untouched gets a
        // difference of 0 in HighLowArrowUpdate and its arrow gets state 1.
        int addHp = 0;
        int addDef = 0;

        int selectBodyMagnet = 0;
        int selectBodyTemp = 0;

        int selectArmPower = 0;
        int selectArmRange = 0;

        int selectLegSpeed = 0;
        int selectLegDash = 0;

        int selectGasTankGas = 0;

        int selectDroneRepair = 0;

        if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.BODY)
        {
            // The candidate body's preview HP is the equipped arm and leg HP plus the candidate's
            // selectHp. Example: arm and leg give 180, selectHp is 150, so addHp is 330; with a
            // current total of 300 the difference passed on is +30.
            addHp = nowArmData.hp + nowArmStatus.beginHp + (nowLegData.hp + nowLegStatus.beginHp) + RobotMgr.instance.selectHp;
            addDef = nowArmData.def + nowArmStatus.beginDef + (nowLegData.def + nowLegStatus.beginDef) + RobotMgr.instance.selectDef;

            selectBodyMagnet = RobotMgr.instance.selectMagnet;
            selectBodyTemp = RobotMgr.instance.selectTemp;

            // When the candidate is the equipped body the preview labels are blanked, but the
            // arrows are still computed from the differences below.
            if (RobotMgr.instance.bodyIdx == RobotMgr.instance.selectBodyIdx)
            {
                this.addHp.text = string.Empty;
                this.addDef.text = string.Empty;
                this.addMagnet.text = string.Empty;
                this.addTemp.text = string.Empty;
            }
            else
            {
                // Labels show magnitudes only; Mathf.Abs drops the sign, so a lower candidate
                // value shows the same as a higher one and the direction is left to the arrows.
                this.addHp.text = Mathf.Abs(addHp).ToString();
                this.addDef.text = Mathf.Abs(addDef).ToString();
                this.addMagnet.text = Mathf.Abs(selectBodyMagnet).ToString();
                this.addTemp.text = Mathf.Abs(selectBodyTemp).ToString();
            }

            // Stats a body cannot change are blanked so nothing is left over from a previously
            // selected category.
            this.addSpeed.text = string.Empty;
            this.addPower.text = string.Empty;
            this.addRange.text = string.Empty;
            this.addGas.text = string.Empty;
            this.addDash.text = string.Empty;
            this.addRepair.text = string.Empty;
            
            // Only HP, DEF, magnet and temperature are passed as differences; the other stats stay
            // at zero.
            HighLowArrowUpdate(addHp - totalHp, addDef - totalDef, selectLegSpeed, selectBodyMagnet - totalMagnet,
                               selectArmPower, selectBodyTemp - totalTemp, selectArmRange, selectGasTankGas, selectLegDash, selectDroneRepair);
        }
        else if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.ARM)
        {
            // Same preview as for the body, but the arm is the part swapped out, so the body and
            // leg contributions are kept.
            addHp = nowBodyData.hp + nowBodyStatus.beginHp + (nowLegData.hp + nowLegStatus.beginHp) + RobotMgr.instance.selectHp;
            addDef = nowBodyData.def + nowBodyStatus.beginDef + (nowLegData.def + nowLegStatus.beginDef) + RobotMgr.instance.selectDef;

            selectArmPower = RobotMgr.instance.selectPower;
            selectArmRange = RobotMgr.instance.selectRange;

            // Equipped arm selected: preview labels are blanked while the arrows still follow the
            // differences.
            if (RobotMgr.instance.armIdx == RobotMgr.instance.selectArmIdx)
            {
                this.addHp.text = string.Empty;
                this.addDef.text = string.Empty;
                this.addPower.text = string.Empty;
                this.addRange.text = string.Empty;
            }
            else
            {
                this.addHp.text = Mathf.Abs(addHp).ToString();
                this.addDef.text = Mathf.Abs(addDef).ToString();
                this.addPower.text = Mathf.Abs(selectArmPower).ToString();
                this.addRange.text = Mathf.Abs(selectArmRange).ToString();
            }

            this.addSpeed.text = string.Empty;
            this.addMagnet.text = string.Empty;
            this.addTemp.text = string.Empty;
            this.addGas.text = string.Empty;
            this.addDash.text = string.Empty;
            this.addRepair.text = string.Empty;
            
            // Power and range are passed as differences against their totals alongside HP and DEF.
            HighLowArrowUpdate(addHp - totalHp, addDef - totalDef, selectLegSpeed, selectBodyMagnet, 
                               selectArmPower - totalPower, selectBodyTemp, selectArmRange - totalRange, selectGasTankGas, selectLegDash, selectDroneRepair);
        }
        else if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.LEG)
        {
            // Leg preview keeps the body and arm contributions and adds the candidate leg's
            // selectHp and selectDef.
            addHp = nowBodyData.hp + nowBodyStatus.beginHp + (nowArmData.hp + nowArmStatus.beginHp) + RobotMgr.instance.selectHp;
            addDef = nowBodyData.def + nowBodyStatus.beginDef + (nowArmData.def + nowArmStatus.beginDef) + RobotMgr.instance.selectDef;

            // The candidate speed gets the same tank-weight penalty as the total, using the
            // equipped tank's weight, so the two stay comparable.
            selectLegSpeed = RobotMgr.instance.selectSpeed - (nowGasTankStatus.weight - 10);
            selectLegDash = RobotMgr.instance.selectDash;

            if (RobotMgr.instance.legIdx == RobotMgr.instance.selectLegIdx)
            {
                this.addHp.text = string.Empty;
                this.addDef.text = string.Empty;
                this.addSpeed.text = string.Empty;
                this.addDash.text = string.Empty;
            }
            else
            {
                this.addHp.text = Mathf.Abs(addHp).ToString();
                this.addDef.text = Mathf.Abs(addDef).ToString();
                this.addSpeed.text = Mathf.Abs(selectLegSpeed).ToString();
                this.addDash.text = Mathf.Abs(selectLegDash).ToString();
            }

            this.addMagnet.text = string.Empty;
            this.addPower.text = string.Empty;
            this.addTemp.text = string.Empty;
            this.addRange.text = string.Empty;
            this.addGas.text = string.Empty;
            this.addRepair.text = string.Empty;

            // Speed and dash join HP and DEF as the differences for a leg swap.
            HighLowArrowUpdate(addHp - totalHp, addDef - totalDef, selectLegSpeed - totalSpeed, selectBodyMagnet,
                               selectArmPower, selectBodyTemp, selectArmRange, selectGasTankGas, selectLegDash - totalDash, selectDroneRepair);
        }
        else if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.WP)
        {
            // For weapons every value passed is still zero, so every arrow is set to state 1; this
            // branch writes none of the preview labels.
            HighLowArrowUpdate(addHp, addDef, selectLegSpeed , selectBodyMagnet,
                               selectArmPower , selectBodyTemp, selectArmRange , selectGasTankGas , selectLegDash, selectDroneRepair);
        }
        else if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.GASTANK)
        {
            // The candidate tank is taken straight from the gasTanks array by selectGasTankIdx
            // rather than by the id search used for the equipped tank.
            selectGasTankGas = RobotMgr.instance.gasTanks[RobotMgr.instance.selectGasTankIdx].GetComponent<GasTankCtrl>().volume;
            // Speed preview is RobotMgr.selectSpeed less the candidate tank's weight beyond 10.
            // Example: selectSpeed 25 with a weight 12 tank gives 23.
            selectLegSpeed = RobotMgr.instance.selectSpeed - (RobotMgr.instance.gasTanks[RobotMgr.instance.selectGasTankIdx].GetComponent<GasTankCtrl>().weight - 10);

            if (RobotMgr.instance.gasTankIdx == RobotMgr.instance.selectGasTankIdx)
            {
                this.addGas.text = string.Empty;
                this.addSpeed.text = string.Empty;
            }
            else
            {
                // Unlike the part branches these labels are not passed through Mathf.Abs, so a
                // negative speed would show its minus sign.
                this.addGas.text = selectGasTankGas.ToString();
                this.addSpeed.text = selectLegSpeed.ToString();
            }

            this.addHp.text = string.Empty;
            this.addDef.text = string.Empty;
            this.addMagnet.text = string.Empty;
            this.addPower.text = string.Empty;
            this.addTemp.text = string.Empty;
            this.addRange.text = string.Empty;
            this.addRepair.text = string.Empty;
            this.addDash.text = string.Empty;

            // HP and DEF are still zero here, so their arrows get state 1; speed and gas are
            // differences against the current totals.
            HighLowArrowUpdate(addHp, addDef, selectLegSpeed - totalSpeed, selectBodyMagnet,
                               selectArmPower, selectBodyTemp, selectArmRange, selectGasTankGas - totalGas, selectLegDash, selectDroneRepair);
        }
        else if (RobotMgr.instance.selCategory == RobotMgr.SelectCategory.DRONE)
        {
            // The candidate drone is indexed directly by selectDroneIdx, and its repairAbility is
            // compared with the current repair total.
            selectDroneRepair = RobotMgr.instance.drones[RobotMgr.instance.selectDroneIdx].GetComponent<DroneCtrl>().repairAbility;
            if (RobotMgr.instance.droneIdx == RobotMgr.instance.selectDroneIdx)
            {
                this.addRepair.text = string.Empty;
            }
            else
            {
                this.addRepair.text = selectDroneRepair.ToString();
            }

            this.addHp.text = string.Empty;
            this.addDef.text = string.Empty;
            this.addSpeed.text = string.Empty;
            this.addMagnet.text = string.Empty;
            this.addPower.text = string.Empty;
            this.addTemp.text = string.Empty;
            this.addRange.text = string.Empty;
            this.addGas.text = string.Empty;
            this.addDash.text = string.Empty;

            // Only repair is passed as a difference; every other arrow gets state 1.
            HighLowArrowUpdate(addHp, addDef, selectLegSpeed, selectBodyMagnet,
                               selectArmPower, selectBodyTemp, selectArmRange, selectGasTankGas, selectLegDash, selectDroneRepair - totalRepair);
        }
        else
        {
            // Any other category clears all preview labels and sets every arrow to state 1.
            this.addHp.text = string.Empty;
            this.addDef.text = string.Empty;
            this.addSpeed.text = string.Empty;
            this.addMagnet.text = string.Empty;
            this.addPower.text = string.Empty;
            this.addTemp.text = string.Empty;
            this.addRange.text = string.Empty;
            this.addGas.text = string.Empty;
            this.addDash.text = string.Empty;
            this.addRepair.text = string.Empty;

            HighLowArrowUpdate(addHp, addDef, selectLegSpeed, selectBodyMagnet,
                               selectArmPower, selectBodyTemp, selectArmRange, selectGasTankGas, selectLegDash, selectDroneRepair);
        }

        // 로봇 총 상태 이니셜라이징 시 한 번 저장 처리(각 종류별 이니셜라이징 될 때마다 저장)
        GameMgr.instance.Save();
    }

    /// <summary>
    /// Sets each comparison arrow from the sign of its stat's difference: negative gives state 0,
    /// zero gives state 1, positive gives state 2. Arrows whose type matches none of the cases keep
    /// their current state.
    /// </summary>
    private void HighLowArrowUpdate(int _hp, int _def, int _speed, int _magnet, int _power, int _temp, int _range, int _gas, int _dash, int _repair)
    {
        for (int i = 0; i < highLowArrows.Length; ++i)
        {
            // GetComponent on the element returns the HighLowArrow attached to the same
            // GameObject, so this is the component already stored in the array.
            HighLowArrow targetStatus = highLowArrows[i].GetComponent<HighLowArrow>();

            switch (targetStatus.hlArrowType)
            {
                // Example: an HP difference of +30 leads to ChangeArrowState(2), and -30 leads to
                // ChangeArrowState(0).
                case HLArrowType.HP:
                    if (_hp < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_hp == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                case HLArrowType.DEF:
                    if (_def < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_def == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                // Speed is the only difference that also carries the tank-weight penalty, so
                // changing tanks alone can turn this arrow.
                case HLArrowType.SPD:
                    if (_speed < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_speed == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                case HLArrowType.MAG:
                    if (_magnet < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_magnet == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                case HLArrowType.POW:
                    if (_power < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_power == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                case HLArrowType.TEMP:
                    if (_temp < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_temp == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                case HLArrowType.RANGE:
                    if (_range < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_range == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                // Gas difference is candidate tank volume minus the current total, set only in the
                // gas tank branch.
                case HLArrowType.GAS:
                    if (_gas < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_gas == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                case HLArrowType.DASH:
                    if (_dash < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_dash == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;

                // Repair difference is nonzero only when a drone is being previewed.
                case HLArrowType.REPAIR:
                    if (_repair < 0)
                    {
                        targetStatus.ChangeArrowState(0);
                    }
                    else if (_repair == 0)
                    {
                        targetStatus.ChangeArrowState(1);
                    }
                    else
                    {
                        targetStatus.ChangeArrowState(2);
                    }
                    break;
            }
        }
    }

    //강화 버튼 사운드
    public void UpGradeBtnSound()
    {
        soundMgr.ButtonSound(2);
    }

    /// <summary>
    /// Highlights one total label by a lowercase stat key and sets all the other listed totals to
    /// the plain color. The literal string "null", not a null reference, sets every total to the
    /// plain color.
    /// </summary>
    public void ChangeStatusColor(string _type)
    {
        // A key matching none of the cases leaves every color as it was.
        switch (_type)
        {
            case "null":
                totalHp.color = orignTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;

            case "hp":
                totalHp.color = selTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;
            case "def":
                totalHp.color = orignTextColor;
                totalDef.color = selTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;
            case "speed":
                totalHp.color = orignTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = selTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;
            case "magnet":
                totalHp.color = orignTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = selTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;
            case "power":
                totalHp.color = orignTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = selTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;
            case "temp":
                totalHp.color = orignTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = selTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;
            case "range":
                totalHp.color = orignTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = selTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = orignTextColor;
                totalRepair.color = orignTextColor;
                break;
            case "dash":
                totalHp.color = orignTextColor;
                totalDef.color = orignTextColor;
                totalSpeed.color = orignTextColor;
                totalMagnet.color = orignTextColor;
                totalPower.color = orignTextColor;
                totalTemp.color = orignTextColor;
                totalRange.color = orignTextColor;
                totalGas.color = orignTextColor;
                totalDash.color = selTextColor;
                totalRepair.color = orignTextColor;
                break;
        }
    }

    /// <summary>
    /// Refreshes the whole body panel: the four stat labels and the name, then the upgrade bars,
    /// then the cost boxes.
    /// </summary>
    public void UpdateGarageBodyParts()
    {
        bodyPartsName.DisplayUIData();
        bodyHp.DisplayUIData();
        bodyDef.DisplayUIData();
        bodyMagnet.DisplayUIData();
        bodyTemp.DisplayUIData();

        bodyHpBar.UpdateImg();
        bodyDefBar.UpdateImg();
        bodyMagnetBar.UpdateImg();
        bodyTempBar.UpdateImg();

        bodyHpCoinBox.CheckLevel();
        bodyDefCoinBox.CheckLevel();
        bodyMagnetCoinBox.CheckLevel();
        bodyTempCoinBox.CheckLevel();
    }

    /// <summary>
    /// Arm panel counterpart of UpdateGarageBodyParts, covering HP, DEF, power and range.
    /// </summary>
    public void UpdateGarageArmParts()
    {
        armPartsName.DisplayUIData();
        armHp.DisplayUIData();
        armDef.DisplayUIData();
        armPower.DisplayUIData();
        armRange.DisplayUIData();

        armHpBar.UpdateImg();
        armDefBar.UpdateImg();
        armPowerBar.UpdateImg();
        armRangeBar.UpdateImg();

        armHpCoinBox.CheckLevel();
        armDefCoinBox.CheckLevel();
        armPowerCoinBox.CheckLevel();
        armRangeCoinBox.CheckLevel();
    }

    /// <summary>
    /// Leg panel counterpart, covering HP, DEF, speed and dash.
    /// </summary>
    public void UpdateGarageLegParts()
    {
        legPartsName.DisplayUIData();
        legHp.DisplayUIData();
        legDef.DisplayUIData();
        legSpeed.DisplayUIData();
        legDash.DisplayUIData();

        legHpBar.UpdateImg();
        legDefBar.UpdateImg();
        legSpeedBar.UpdateImg();
        legDashBar.UpdateImg();

        legHpCoinBox.CheckLevel();
        legDefCoinBox.CheckLevel();
        legSpeedCoinBox.CheckLevel();
        legDashCoinBox.CheckLevel();
    }

    /// <summary>
    /// The right and left weapon names have separate refresh methods, so one can change without
    /// redrawing the other.
    /// </summary>
    public void UpdateGarageRWPData()
    {
        rWpName.DisplayUIData();
    }

    public void UpdateGarageLWPData()
    {
        lWpName.DisplayUIData();
    }

    public void UpdateGarageGasTankData()
    {
        gasTankName.DisplayUIData();
    }

    public void UpdateGarageDroneData()
    {
        droneName.DisplayUIData();
    }

    public void UpdateGarageElecShockerData()
    {
        elecShockerName.DisplayUIData();
    }

    /// <summary>
    /// Refreshes the repair kit name and held count, asks the garage UI manager to redraw its
    /// repair info, then updates the ability and carry bars and their cost boxes.
    /// </summary>
    public void UpdateRepairKit()
    {
        repairKitName.DisplayUIData();
        holdingRepairKit.DisplayUIData();
        // Goes through GarageUIMgr's static instance, so the garage UI manager must exist when
        // this runs.
        GarageUIMgr.instance.repairInfoDisplay();

        repairAbilityBar.UpdateImg();
        repairCarryBar.UpdateImg();

        repairAbilityCoinBox.CheckLevel();
        repairCarryCoinBox.CheckLevel();
    }

    /// <summary>
    /// Refuel kit counterpart of UpdateRepairKit, with the same order of steps.
    /// </summary>
    public void UpdateRefuelKit()
    {
        refuelKitName.DisplayUIData();
        holdingRefuelKit.DisplayUIData();
        GarageUIMgr.instance.refuelInfoDisplay();

        refuelAbilityBar.UpdateImg();
        refuelCarryBar.UpdateImg();

        refuelAbilityCoinBox.CheckLevel();
        refuelCarryCoinBox.CheckLevel();
    }

    /// <summary>
    /// Shows at most one body arrow, the one matching the selected upgrade button, and only while
    /// upgrading is allowed; otherwise all four are hidden.
    /// </summary>
    public void DisplayArrowBody()
    {
        if (GarageUIMgr.instance.upgradeBtnAble == true)
        {
            // A button type with no case here, such as an arm or leg stat, leaves the body arrows
            // as they were.
            switch (GarageUIMgr.instance.selectBtnType)
            {
                case BtnType.NULL:
                    bodyHpArrow.SetActive(false);
                    bodyDefArrow.SetActive(false);
                    bodyMagnetArrow.SetActive(false);
                    bodyTempArrow.SetActive(false);
                    break;
                case BtnType.HP:
                    bodyHpArrow.SetActive(true);
                    bodyDefArrow.SetActive(false);
                    bodyMagnetArrow.SetActive(false);
                    bodyTempArrow.SetActive(false);
                    break;
                case BtnType.DEF:
                    bodyHpArrow.SetActive(false);
                    bodyDefArrow.SetActive(true);
                    bodyMagnetArrow.SetActive(false);
                    bodyTempArrow.SetActive(false);
                    break;
                case BtnType.MAGNET:
                    bodyHpArrow.SetActive(false);
                    bodyDefArrow.SetActive(false);
                    bodyMagnetArrow.SetActive(true);
                    bodyTempArrow.SetActive(false);
                    break;
                case BtnType.TEMP:
                    bodyHpArrow.SetActive(false);
                    bodyDefArrow.SetActive(false);
                    bodyMagnetArrow.SetActive(false);
                    bodyTempArrow.SetActive(true);
                    break;
            }
        }
        else
        {
            // When upgrading is not allowed every arrow is hidden whatever button is selected.
            bodyHpArrow.SetActive(false);
            bodyDefArrow.SetActive(false);
            bodyMagnetArrow.SetActive(false);
            bodyTempArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Arm counterpart of DisplayArrowBody: shows the arrow for HP, DEF, power or range when
    /// upgrading is allowed.
    /// </summary>
    public void DisplayArrowArm()
    {
        if (GarageUIMgr.instance.upgradeBtnAble == true)
        {
            // Body-only or leg-only button types have no case here and leave the arm arrows
            // unchanged.
            switch (GarageUIMgr.instance.selectBtnType)
            {
                case BtnType.NULL:
                    armHpArrow.SetActive(false);
                    armDefArrow.SetActive(false);
                    armPowerArrow.SetActive(false);
                    armRangeArrow.SetActive(false);
                    break;
                case BtnType.HP:
                    armHpArrow.SetActive(true);
                    armDefArrow.SetActive(false);
                    armPowerArrow.SetActive(false);
                    armRangeArrow.SetActive(false);
                    break;
                case BtnType.DEF:
                    armHpArrow.SetActive(false);
                    armDefArrow.SetActive(true);
                    armPowerArrow.SetActive(false);
                    armRangeArrow.SetActive(false);
                    break;
                case BtnType.POWER:
                    armHpArrow.SetActive(false);
                    armDefArrow.SetActive(false);
                    armPowerArrow.SetActive(true);
                    armRangeArrow.SetActive(false);
                    break;
                case BtnType.RANGE:
                    armHpArrow.SetActive(false);
                    armDefArrow.SetActive(false);
                    armPowerArrow.SetActive(false);
                    armRangeArrow.SetActive(true);
                    break;
            }
        }
        else
        {
            armHpArrow.SetActive(false);
            armDefArrow.SetActive(false);
            armPowerArrow.SetActive(false);
            armRangeArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Leg counterpart of DisplayArrowBody: shows the arrow for HP, DEF, speed or dash when
    /// upgrading is allowed.
    /// </summary>
    public void DisplayArrowLeg()
    {
        if (GarageUIMgr.instance.upgradeBtnAble == true)
        {
            // Button types without a case here leave the leg arrows unchanged.
            switch (GarageUIMgr.instance.selectBtnType)
            {
                case BtnType.NULL:
                    legHpArrow.SetActive(false);
                    legDefArrow.SetActive(false);
                    legSpeedArrow.SetActive(false);
                    legDashArrow.SetActive(false);
                    break;
                case BtnType.HP:
                    legHpArrow.SetActive(true);
                    legDefArrow.SetActive(false);
                    legSpeedArrow.SetActive(false);
                    legDashArrow.SetActive(false);
                    break;
                case BtnType.DEF:
                    legHpArrow.SetActive(false);
                    legDefArrow.SetActive(true);
                    legSpeedArrow.SetActive(false);
                    legDashArrow.SetActive(false);
                    break;
                case BtnType.SPEED:
                    legHpArrow.SetActive(false);
                    legDefArrow.SetActive(false);
                    legSpeedArrow.SetActive(true);
                    legDashArrow.SetActive(false);
                    break;
                case BtnType.DASH:
                    legHpArrow.SetActive(false);
                    legDefArrow.SetActive(false);
                    legSpeedArrow.SetActive(false);
                    legDashArrow.SetActive(true);
                    break;
            }
        }
        else
        {
            legHpArrow.SetActive(false);
            legDefArrow.SetActive(false);
            legSpeedArrow.SetActive(false);
            legDashArrow.SetActive(false);
        }
    }

}
