/*
 * Runs the garage screen: it switches among seven category pages (body, arm, leg, weapon, gas
 * tank, etc, supply) and keeps the per-category PartsBtn arrays in step with what the player owns,
 * has newly obtained, is previewing and has equipped, as held by RobotMgr and its gameData. A
 * category click sets windowState, refreshes new marks and, 0.3 seconds later, reapplies the
 * robot's parts through ResetParts. WindowChange selects the button whose id matches the part
 * RobotMgr currently shows and runs its click handler; EquipPartsBtnCheck then caches and marks
 * the equipped button, and PartsBtnDefault clicks it. Part handlers ask RobotMgr to change the
 * preview and flip one shared equip/equipped button pair, while UpgradeBtnAble lights the upgrade
 * button from selectBtnType, a level cap of 3 and a coin check that also stores
 * RobotMgr.upgradeCost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DataInfo;

/// <summary>
/// One instance is kept alive across scene loads and reached through the static instance field.
/// Many methods read fields through instance rather than this, which is the same object once Awake
/// has kept it.
/// </summary>
public class GarageUIMgr : MonoBehaviour {

    /// <summary>
    /// The seven page objects are switched so that exactly one is active after OnClickBtn or
    /// OnclickBody. The first four must also carry a PartsInfPageCtrl, because OnEnable uses the
    /// fetched component straight away.
    /// </summary>
    public GameObject imgBodyPage;
    public GameObject imgArmPage;
    public GameObject imgLegPage;
    public GameObject imgWeaponPage;
    public GameObject imgGasTankPage;
    public GameObject imgEtcPage;
    public GameObject imgSupplyPage;
    /// <summary>
    /// This single equip/equipped pair serves every category, including the right weapon. The part
    /// handlers show one and hide the other, except for a locked body, arm, leg, gas tank, drone or
    /// shocker part and for the repair and refuel handlers, where both are hidden.
    /// </summary>
    public GameObject equipBtn;
    public GameObject equipingBtn;
    /// <summary>
    /// A second pair used only by the left-weapon paths, so both hands can show their equip state
    /// at the same time on the weapon page.
    /// </summary>
    public GameObject equipBtnLWp;
    public GameObject equipingBtnLWp;
    /// <summary>
    /// TurnOnUpgradeBtn and TurnOffUpgradeBtn keep exactly one of these two shown. The weapon, gas
    /// tank and etc tabs hide both in OnClickBtn until one of them is shown again.
    /// </summary>
    public GameObject upgradeOnBtn;
    public GameObject upgradeOffBtn;

    public GameObject portraitGroup;

    /// <summary>
    /// InsertPartsImage puts the portrait here on every page except the weapon page, where the two
    /// weapon images below take it by hand.
    /// </summary>
    public UnityEngine.UI.Image bodySelectImage;
    public UnityEngine.UI.Image rWpSelectImage;
    public UnityEngine.UI.Image lWpSelectImage;
 
    /// <summary>
    /// Chooses the branch in nearly every method below, and OnClickBtn, OnclickBody and SetDefault
    /// set it. Because it is serialized, its inspector value is what the first EquipPartsBtnCheck
    /// in OnEnable sees.
    /// </summary>
    public WindowState windowState;

    /// <summary>
    /// Found by object name in OnEnable and used only for Upgrade in OnClickUpgradeBtn. Every other
    /// robot call goes through RobotMgr.instance.
    /// </summary>
    RobotMgr robotMgr;

	[HideInInspector]
	public BtnType selectBtnType;
    [HideInInspector]
	public bool upgradeBtnAble;

    /// <summary>
    /// Each button is matched to game data by its id. weaponPartsBtn holds the weapons for both
    /// hands together: an id whose tenth, floored, is 0 (ids 0 to 9) counts as right-hand, and
    /// every other id counts as left-hand.
    /// </summary>
    public PartsBtn[] bodyPartsBtn;
    public PartsBtn[] armPartsBtn;
    public PartsBtn[] legPartsBtn;
    public PartsBtn[] weaponPartsBtn;
    public PartsBtn[] gasTankBtn;
    public PartsBtn[] droneBtn;
    public PartsBtn[] elecShockerBtn;
    /// <summary>
    /// GettingPartsCheck leaves these two unlocked every time it runs, unlike the category arrays.
    /// </summary>
    public PartsBtn repairBtn;
    public PartsBtn refuelBtn;

	/// <summary>
	/// Cache of the equipped button for each category, written only by EquipPartsBtnCheck from the
	/// last button whose selecting flag is set. None of these is cleared when no button is
	/// selecting, so the earlier cached button stays marked and PartsBtnDefault still clicks it.
	/// </summary>
	private PartsBtn equipingBodyPartsBtn;
	private PartsBtn equipingArmPartsBtn;
	private PartsBtn equipingLegPartsBtn;
	private PartsBtn equipingRWpBtn;
	private PartsBtn equipingLWpBtn;
	private PartsBtn equipingGasTankBtn;
	private PartsBtn equipingDroneBtn;
	private PartsBtn equipingElecShockerBtn;

    /// <summary>
    /// Stat selector buttons for each page. ChangeStatasBtnState turns them off with
    /// ChangeBtnState(false).
    /// </summary>
    public SelectBtn[] bodyStatasBtn;
    public SelectBtn[] armStatasBtn;
    public SelectBtn[] legStatasBtn;

    public SelectBtn[] repairStatasBtn;
    public SelectBtn[] refuelStatasBtn;

	/// <summary>
	/// Gauge controller that draws the weapon, gas tank, drone, shocker and supply figures for
	/// ChangeStatasBtnState and the WPInfoDisplay helpers.
	/// </summary>
	public GarageWPGageCtrl wpGageCtrl;

    public Color rLevColor = new Color(0.1f, 0.3f, 0.6f);
    public Color cLevColor = new Color(0.1f, 0.7f, 0.5f);
    public Color bLevColor = new Color(0.9f, 0.3f, 0.1f);
    public Color aLevColor = new Color(0.8f, 0.9f, 0.3f);
    public Color sLevColor = new Color(0.2f, 0.6f, 0.95f);

    public Sprite unSelectedBtnImg;
    public Sprite selectedBtnImg;

    public Sprite unSelectedBtnImg2;
    public Sprite selectedBtnImg2;


    /// <summary>
    /// Set in Start and read only by GettingPartsCheck, which therefore must not run before Start.
    /// The other methods read RobotMgr.instance.gameData directly.
    /// </summary>
    GameData gameData;

    /// <summary>
    /// Category tabs. SetDefault and ChangeStatasBtnState call Initialize on all seven.
    /// </summary>
    public CategoryBtn coreBtn;
    public CategoryBtn armBtn;
    public CategoryBtn legBtn;
    public CategoryBtn wpBtn;
    public CategoryBtn gtBtn;
    public CategoryBtn etcBtn;
    public CategoryBtn supplyBtn;

    /// <summary>
    /// Fetched from the first four page objects in OnEnable. The body, arm and leg handlers toggle
    /// their upgrade list and selector group.
    /// </summary>
    PartsInfPageCtrl bodyInfo;
    PartsInfPageCtrl armInfo;
    PartsInfPageCtrl legInfo;
    PartsInfPageCtrl wpInfo;

    /// <summary>
    /// The body, arm and leg pages call TurnFront, and the gas tank page calls TurnBack.
    /// </summary>
    public RotateRobot turnTableCtrl;
    public Animator garageRobotCamAnim;
    /// <summary>
    /// Tracks which way the camera animator was last sent, so GarageCamUp and GarageCamDown fire a
    /// trigger only on a change of direction.
    /// </summary>
    public bool garageCamUp;

    /// <summary>
    /// Tells which button type is active inside pages that hold two kinds (repair or refuel, drone
    /// or shocker). This class only reads it.
    /// </summary>
    public PartsBtn.BtnType currentBtnType;

    /// <summary>
    /// Repair and refuel info panels. OnClickRepair and OnClickRefuel show one and hide the other.
    /// </summary>
    public GameObject infoRepair;
    public GameObject infoRefuel;

    public MainSoundManager soundMgr;

    /// <summary>
    /// Holds the instance that Awake keeps.
    /// </summary>
    public static GarageUIMgr instance = null;

    /// <summary>
    /// Keeps the first GarageUIMgr. A later one on another object destroys its own GameObject, and
    /// the first is marked to survive scene loads.
    /// </summary>
    void Awake()
    {
        if (GarageUIMgr.instance != null && GarageUIMgr.instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            GarageUIMgr.instance = this;

            DontDestroyOnLoad(gameObject);
        }
    }

    void OnEnable()
    {
		// Both managers are looked up by name on every enable. GameObject.Find returns null when
		// no active object has that name, and the GetComponent call on that result then throws.
		robotMgr = GameObject.Find("RobotManager").GetComponent<RobotMgr>();
        soundMgr = GameObject.Find("SoundMgr").GetComponent<MainSoundManager>();

        bodyInfo = imgBodyPage.GetComponent<PartsInfPageCtrl>();
        armInfo = imgArmPage.GetComponent<PartsInfPageCtrl>();
        legInfo = imgLegPage.GetComponent<PartsInfPageCtrl>();
        wpInfo = imgWeaponPage.GetComponent<PartsInfPageCtrl>();

        // Each enable starts with the four detail panels closed.
        bodyInfo.partsInfoPage.SetActive(false);
        armInfo.partsInfoPage.SetActive(false);
        legInfo.partsInfoPage.SetActive(false);
        wpInfo.partsInfoPage.SetActive(false);

        // Only the flag is reset, not the animator. The next GarageCamUp will therefore fire
        // triToUp, and a GarageCamDown called before it fires nothing.
        this.garageCamUp = false;

        // This runs before Start has set gameData. EquipPartsBtnCheck reads only button flags, so
        // it does not depend on that order.
        EquipPartsBtnCheck();
    }

    void Start ()
    {
        // Start runs after OnEnable, so gameData is only available from this point on.
        gameData = RobotMgr.instance.gameData;
    }

    /// <summary>
    /// Recomputes the lock state of every parts button from the owned-id lists in gameData. Each
    /// button is locked first, then unlocked if its id appears in the matching list. For example,
    /// with getArms holding 2 and 5, arm buttons 2 and 5 end unlocked and all other arm buttons end
    /// locked. Start must have run first.
    /// </summary>
    public void GettingPartsCheck()
    {
        int count = 0;

        for(int i = 0; i < this.bodyPartsBtn.Length; i++)
        {
            this.bodyPartsBtn[i].lockImg.enabled = true;
            this.bodyPartsBtn[i].locking = true;

            for(int j = 0; j < gameData.getBodys.Count; j++)
            {

                // A duplicate id in getBodys matches again, clears the lock a second time and adds
                // to count twice.
                if(gameData.getBodys[j] == this.bodyPartsBtn[i].id)
                {
                    this.bodyPartsBtn[i].lockImg.enabled = false;
                    this.bodyPartsBtn[i].locking = false;
                    count++;
                }

                // PortraitCtrl sits inside the inner loop, so it runs once per owned entry rather
                // than once per button. When the owned list is empty, it does not run for that
                // button at all.
                this.bodyPartsBtn[i].PortraitCtrl();
            }
            
        }

        // The arm, leg, gas tank, drone and shocker passes repeat the body pass without keeping a
        // count.
        for (int i = 0; i < this.armPartsBtn.Length; i++)
        {
            this.armPartsBtn[i].lockImg.enabled = true;
            this.armPartsBtn[i].locking = true;

            for (int j = 0; j < gameData.getArms.Count; j++)
            {

                if (gameData.getArms[j] == this.armPartsBtn[i].id)
                {
                    this.armPartsBtn[i].lockImg.enabled = false;
                    this.armPartsBtn[i].locking = false;
                }

                this.armPartsBtn[i].PortraitCtrl();
            }

        }

        for (int i = 0; i < this.legPartsBtn.Length; i++)
        {
            this.legPartsBtn[i].lockImg.enabled = true;
            this.legPartsBtn[i].locking = true;

            for (int j = 0; j < gameData.getLegs.Count; j++)
            {

                if (gameData.getLegs[j] == this.legPartsBtn[i].id)
                {
                    this.legPartsBtn[i].lockImg.enabled = false;
                    this.legPartsBtn[i].locking = false;
                }

                this.legPartsBtn[i].PortraitCtrl();
            }

        }

        for (int i = 0; i < this.weaponPartsBtn.Length; i++)
        {
            this.weaponPartsBtn[i].lockImg.enabled = true;
            this.weaponPartsBtn[i].locking = true;

            // Weapon buttons are checked against both the right-hand and the left-hand owned
            // lists, so an id in either list unlocks the button. A later list that does not match
            // never relocks it.
            for (int j = 0; j < gameData.getRWp.Count; j++)
            {

                if (gameData.getRWp[j] == this.weaponPartsBtn[i].id)
                {
                    this.weaponPartsBtn[i].lockImg.enabled = false;
                    this.weaponPartsBtn[i].locking = false;
                }

                this.weaponPartsBtn[i].PortraitCtrl();
            }

            for (int j = 0; j < gameData.getLWp.Count; j++)
            {

                if (gameData.getLWp[j] == this.weaponPartsBtn[i].id)
                {
                    this.weaponPartsBtn[i].lockImg.enabled = false;
                    this.weaponPartsBtn[i].locking = false;
                }
                this.weaponPartsBtn[i].PortraitCtrl();
            }

        }

        for (int i = 0; i < this.gasTankBtn.Length; i++)
        {
            this.gasTankBtn[i].lockImg.enabled = true;
            this.gasTankBtn[i].locking = true;

            for (int j = 0; j < gameData.getGasTanks.Count; j++)
            {

                if (gameData.getGasTanks[j] == this.gasTankBtn[i].id)
                {
                    this.gasTankBtn[i].lockImg.enabled = false;
                    this.gasTankBtn[i].locking = false;
                }

                this.gasTankBtn[i].PortraitCtrl();
            }

        }

        for (int i = 0; i < this.droneBtn.Length; i++)
        {
            this.droneBtn[i].lockImg.enabled = true;
            this.droneBtn[i].locking = true;

            for (int j = 0; j < gameData.getDrones.Count; j++)
            {

                if (gameData.getDrones[j] == this.droneBtn[i].id)
                {
                    this.droneBtn[i].lockImg.enabled = false;
                    this.droneBtn[i].locking = false;
                }

                this.droneBtn[i].PortraitCtrl();
            }

        }

        for (int i = 0; i < this.elecShockerBtn.Length; i++)
        {
            this.elecShockerBtn[i].lockImg.enabled = true;
            this.elecShockerBtn[i].locking = true;

            for (int j = 0; j < gameData.getElecShockers.Count; j++)
            {

                if (gameData.getElecShockers[j] == this.elecShockerBtn[i].id)
                {
                    this.elecShockerBtn[i].lockImg.enabled = false;
                    this.elecShockerBtn[i].locking = false;
                }

                this.elecShockerBtn[i].PortraitCtrl();
            }

        }

        // The repair button is unlocked here on every call, with no owned list to consult.
        this.repairBtn.lockImg.enabled = false;
        this.repairBtn.locking = false;
        this.repairBtn.PortraitCtrl();

        //refuel은 잠금 상태 없음
        this.refuelBtn.lockImg.enabled = false;
        this.refuelBtn.locking = false;
        this.refuelBtn.PortraitCtrl();
    }

    /// <summary>
    /// Puts the garage back to the body page: the equipped marker shows, the upgrade button is off,
    /// the body window is chosen and refreshed, new marks are recomputed and the category tabs are
    /// reinitialised.
    /// </summary>
    public void SetDefault()
    {
        equipBtn.SetActive(false);
        equipingBtn.SetActive(true);

        upgradeOnBtn.SetActive(false);
        upgradeOffBtn.SetActive(true);

        // windowState must be set before WindowChange and NewGetCheck, because both branch on it.
        // With BODY, NewGetCheck redraws new marks for the body buttons only.
        this.windowState = WindowState.BODY;
        WindowChange();

        NewGetCheck();

        this.coreBtn.Initialize();
        this.armBtn.Initialize();
        this.legBtn.Initialize();
        this.wpBtn.Initialize();
        this.gtBtn.Initialize();
        this.etcBtn.Initialize();
        this.supplyBtn.Initialize();
    }

    /// <summary>
    /// Copies newGet flags from each gameData part list onto the buttons with the same id, then
    /// redraws marks for the current window. It only sets flags to true: a data entry whose newGet
    /// is false leaves its button's flag as it was, and a new entry whose id has no button is
    /// skipped.
    /// </summary>
    void NewGetCheck()
    {
        for(int i = 0; i < RobotMgr.instance.gameData.bodyParts.Count; i++)
        {

            if(RobotMgr.instance.gameData.bodyParts[i].newGet == true)
            {

                for(int j = 0; j < instance.bodyPartsBtn.Length; j++)
                {
                    if(instance.bodyPartsBtn[j].id == RobotMgr.instance.gameData.bodyParts[i].id)
                    {
                        instance.bodyPartsBtn[j].newGet = true;
                    }
                }

            }

        }
            
        for (int i = 0; i < RobotMgr.instance.gameData.armParts.Count; i++)
        {

            if (RobotMgr.instance.gameData.armParts[i].newGet == true)
            {

                for (int j = 0; j < instance.armPartsBtn.Length; j++)
                {
                    if (instance.armPartsBtn[j].id == RobotMgr.instance.gameData.armParts[i].id)
                    {
                        instance.armPartsBtn[j].newGet = true;
                    }
                }

            }

        }

        for (int i = 0; i < RobotMgr.instance.gameData.legParts.Count; i++)
        {

            if (RobotMgr.instance.gameData.legParts[i].newGet == true)
            {

                for (int j = 0; j < instance.legPartsBtn.Length; j++)
                {
                    if (instance.legPartsBtn[j].id == RobotMgr.instance.gameData.legParts[i].id)
                    {
                        instance.legPartsBtn[j].newGet = true;
                    }
                }

            }

        }

        // weaponData covers both hands and is matched against the single weaponPartsBtn array.
        for (int i = 0; i < RobotMgr.instance.gameData.weaponData.Count; i++)
        {

            if (RobotMgr.instance.gameData.weaponData[i].newGet == true)
            {

                for (int j = 0; j < instance.weaponPartsBtn.Length; j++)
                {
                    if (RobotMgr.instance.gameData.weaponData[i].id == instance.weaponPartsBtn[j].id)
                    {
                        instance.weaponPartsBtn[j].newGet = true;
                    }
                }

            }

        }

        for (int i = 0; i < RobotMgr.instance.gameData.gasTankData.Count; i++)
        {

            if (RobotMgr.instance.gameData.gasTankData[i].newGet == true)
            {

                for (int j = 0; j < instance.gasTankBtn.Length; j++)
                {
                    if (RobotMgr.instance.gameData.gasTankData[i].id == instance.gasTankBtn[j].id)
                    {
                        instance.gasTankBtn[j].newGet = true;
                    }
                }

            }

        }

        for(int i = 0; i < RobotMgr.instance.gameData.droneData.Count; i++)
        {
            if (RobotMgr.instance.gameData.droneData[i].newGet == true)
            {

                for (int j = 0; j < instance.droneBtn.Length; j++)
                {
                    if (RobotMgr.instance.gameData.droneData[i].id == instance.droneBtn[j].id)
                    {
                        instance.droneBtn[j].newGet = true;
                    }
                }

            }
        }

        for(int i = 0; i < RobotMgr.instance.gameData.elecShockerData.Count; i++)
        {
            if (RobotMgr.instance.gameData.elecShockerData[i].newGet == true)
            {

                for (int j = 0; j < instance.elecShockerBtn.Length; j++)
                {
                    if (RobotMgr.instance.gameData.elecShockerData[i].id == instance.elecShockerBtn[j].id)
                    {
                        instance.elecShockerBtn[j].newGet = true;
                    }
                }

            }
        }

        // Only the current window's buttons are redrawn. Flags for other windows are drawn when
        // OnClickBtn next opens their page.
        PartsBtnNewDisplay();
    }

    /// <summary>
    /// Calls NewMark on each button of the current window only. The etc window covers both drones
    /// and shockers, and the supply page has no new marks.
    /// </summary>
    public void PartsBtnNewDisplay()
    {

        switch (this.windowState)
        {
            case WindowState.BODY:

                
                for (int bodyItr = 0; bodyItr < this.bodyPartsBtn.Length; bodyItr++)
                {
                    this.bodyPartsBtn[bodyItr].NewMark();
                    
                }

                break;

            case WindowState.ARM:

                for (int armItr = 0; armItr < this.armPartsBtn.Length; armItr++)
                {
                    this.armPartsBtn[armItr].NewMark();
                }

                break;

            case WindowState.LEG:
                
                for (int legItr = 0; legItr < this.legPartsBtn.Length; legItr++)
                {
                    this.legPartsBtn[legItr].NewMark();
                }

                break;
            case WindowState.WEAPON:

                for (int wpItr = 0; wpItr < this.weaponPartsBtn.Length; wpItr++)
                {
                    this.weaponPartsBtn[wpItr].NewMark();
                }

                break;

            case WindowState.GASTANK:

                for(int gItr = 0; gItr < this.gasTankBtn.Length; gItr++)
                {
                    this.gasTankBtn[gItr].NewMark();
                }

                break;
            case WindowState.ETC:

                for (int dItr = 0; dItr < this.droneBtn.Length; dItr++)
                {
                    this.droneBtn[dItr].NewMark();
                }

                for (int eItr = 0; eItr < this.elecShockerBtn.Length; eItr++)
                {
                    this.elecShockerBtn[eItr].NewMark();
                }

                break;
            
            case WindowState.SUPPLY:
                
                break;
        }
    }

    /// <summary>
    /// Reruns BtnLvCheck on every body, arm and leg button. The other categories are not touched.
    /// </summary>
    public void BtnReflash()
    {
        for (int i = 0; i < this.bodyPartsBtn.Length; i++)
        {
            this.bodyPartsBtn[i].BtnLvCheck();
        }

        for (int i = 0; i < this.armPartsBtn.Length; i++)
        {
            this.armPartsBtn[i].BtnLvCheck();
        }

        for (int i = 0; i < this.legPartsBtn.Length; i++)
        {
            this.legPartsBtn[i].BtnLvCheck();
        }
    }

    /// <summary>
    /// Reselects the current window's button to match the part RobotMgr is showing. It reads that
    /// part's id, marks the matching button as selecting (and every other button as not selecting),
    /// and runs that button's click handler with locking false. It then caches and marks the
    /// equipped button through EquipPartsBtnCheck and clicks it through PartsBtnDefault.
    /// </summary>
    public void WindowChange()
    {
        switch (this.windowState)
        {
            case WindowState.BODY:

                // The id comes from the ItemPartsInfo on the body object at RobotMgr's current
                // bodyIdx, so buttons are matched by id even though the list is walked by index.
                int bodyId = RobotMgr.instance.Bodys[RobotMgr.instance.bodyIdx].GetComponent<ItemPartsInfo>().id;

                for (int i = 0; i < this.bodyPartsBtn.Length; i++)
                {
                    if (bodyId == this.bodyPartsBtn[i].id)
                    {
                        this.bodyPartsBtn[i].selecting = true;
                        // The button's id is passed as the idx argument, and locking is false, so
                        // the handler shows the equip state and the upgrade controls as it does
                        // for an unlocked part.
                        this.OnClickBodyParts(bodyId, false);
                    }
                    else
                    {
                        this.bodyPartsBtn[i].selecting = false;
                    }
                }

                break;

            case WindowState.ARM:

                int armId = RobotMgr.instance.Arms[RobotMgr.instance.armIdx].GetComponent<ItemPartsInfo>().id;

                for (int i = 0; i < this.armPartsBtn.Length; i++)
                {
                    if (armId == this.armPartsBtn[i].id)
                    {
                        this.armPartsBtn[i].selecting = true;
                        this.OnClickArmParts(armId, false);
                    }
                    else
                    {
                        this.armPartsBtn[i].selecting = false;
                    }
                }

                break;

            case WindowState.LEG:

                int legId = RobotMgr.instance.Legs[RobotMgr.instance.legIdx].GetComponent<ItemPartsInfo>().id;

                for (int i = 0; i < this.legPartsBtn.Length; i++)
                {
                    if (legId == this.legPartsBtn[i].id)
                    {
                        this.legPartsBtn[i].selecting = true;
                        this.OnClickLegParts(legId, false);
                    }
                    else
                    {
                        this.legPartsBtn[i].selecting = false;
                    }
                }

                break;
            case WindowState.WEAPON:

                int rWpId = RobotMgr.instance.rWps[RobotMgr.instance.rWpIdx].GetComponent<WPSystem>().id;
                int lWpId = RobotMgr.instance.lWps[RobotMgr.instance.lWpIdx].GetComponent<WPSystem>().id;

                for (int i = 0; i < this.weaponPartsBtn.Length; i++)
                {
                    // Right is tested first, so if both hands hold the same id, only the right
                    // handler runs for that button. A button matching neither hand is deselected.
                    if (rWpId == this.weaponPartsBtn[i].id)
                    {
                        this.weaponPartsBtn[i].selecting = true;
                        this.OnClickRWeapon(rWpId, false);
                    }
                    else if(lWpId == this.weaponPartsBtn[i].id)
                    {
                        this.weaponPartsBtn[i].selecting = true;
                        this.OnClickLWeapon(lWpId, false);
                    }
                    else
                    {
                        this.weaponPartsBtn[i].selecting = false;
                    }

                }

                break;

            case WindowState.GASTANK:

                int gasTankId = RobotMgr.instance.gasTanks[RobotMgr.instance.gasTankIdx].GetComponent<GasTankCtrl>().id;

                for (int i = 0; i < this.gasTankBtn.Length; i++)
                {
                    if (gasTankId == this.gasTankBtn[i].id)
                    {
                        this.gasTankBtn[i].selecting = true;
                        this.OnClickGasTank(gasTankId, false);
                    }
                    else
                    {
                        this.gasTankBtn[i].selecting = false;
                    }
                }

                break;
            case WindowState.ETC:
                
                int droneIdKeeper = RobotMgr.instance.drones[RobotMgr.instance.droneIdx].GetComponent<DroneCtrl>().id;

                for (int i = 0; i < this.droneBtn.Length; i++)
                {
                    if (droneIdKeeper == this.droneBtn[i].id)
                    {
                        this.droneBtn[i].selecting = true;
                        this.OnClickDrone(droneIdKeeper, false);
                    }
                    else
                    {
                        this.droneBtn[i].selecting = false;
                    }
                }

                // The shocker array holds ElecShockerCtrl components directly, so the id is read
                // without GetComponent.
                int elecShockIdKeeper = RobotMgr.instance.elecShockers[RobotMgr.instance.elecShockerIdx].id;

                for (int i = 0; i < this.elecShockerBtn.Length; i++)
                {
                    if (elecShockIdKeeper == this.elecShockerBtn[i].id)
                    {
                        this.elecShockerBtn[i].selecting = true;
                        this.OnClickElecShocker(elecShockIdKeeper, false);
                    }
                    else
                    {
                        this.elecShockerBtn[i].selecting = false;
                    }
                }

                break;
            case WindowState.SUPPLY:
                // The supply page always opens on repair.
                this.repairBtn.selecting = true;
                this.OnClickRepair();
                break;

        }


        // EquipPartsBtnCheck must follow the loops above, because it picks the equipped button
        // from the selecting flags they have just set.
        EquipPartsBtnCheck();
        PartsBtnDefault();
    }

	/// <summary>
	/// For the current window, caches the last button whose selecting flag is set as the equipped
	/// one, clears every equip mark in that category and then lights only the cached button's mark.
	/// On the weapon page, selecting buttons are split by id into right (0 to 9) and left (all
	/// others), so one mark per hand can show. The supply page has nothing to mark.
	/// </summary>
	public void EquipPartsBtnCheck()
	{
		switch (this.windowState)
		{
			case WindowState.BODY:

				for (int bodyItr = 0; bodyItr < this.bodyPartsBtn.Length; bodyItr++)
				{
					if (this.bodyPartsBtn[bodyItr].selecting)
					{
						this.equipingBodyPartsBtn = this.bodyPartsBtn[bodyItr];
					}
					
					// Only the body loop checks equipMark before using it. The other categories
					// expect every button to have one.
					if(this.bodyPartsBtn[bodyItr].equipMark)
                        this.bodyPartsBtn[bodyItr].equipMark.enabled = false;
				}

				if(this.equipingBodyPartsBtn)
				{
					this.equipingBodyPartsBtn.equipMark.enabled = true;
					// The equipped body button is also forced unlocked.
					this.equipingBodyPartsBtn.locking = false;
				}

				break;

			case WindowState.ARM:

				for (int armItr = 0; armItr < this.armPartsBtn.Length; armItr++)
				{
					if (this.armPartsBtn[armItr].selecting)
					{
						this.equipingArmPartsBtn = this.armPartsBtn[armItr];
					}
					this.armPartsBtn[armItr].equipMark.enabled = false;
				}

				if (this.equipingArmPartsBtn)
					this.equipingArmPartsBtn.equipMark.enabled = true;
				
				break;

			case WindowState.LEG:

				for (int legItr = 0; legItr < this.legPartsBtn.Length; legItr++)
				{
					if (this.legPartsBtn[legItr].selecting)
					{
						this.equipingLegPartsBtn = this.legPartsBtn[legItr];
					}
					this.legPartsBtn[legItr].equipMark.enabled = false;
				}

				if (this.equipingLegPartsBtn)
					this.equipingLegPartsBtn.equipMark.enabled = true;
				break;

			case WindowState.WEAPON:
				for (int wpItr = 0; wpItr < this.weaponPartsBtn.Length; wpItr++)
				{
					if (this.weaponPartsBtn[wpItr].selecting)
					{
                        // Id 7 gives 0.7, which floors to 0, so it is right-hand. Id 12 gives 1.2,
                        // which floors to 1, so it is left-hand. A negative id floors below 0 and
                        // also counts as left-hand.
                        if (Mathf.Floor(this.weaponPartsBtn[wpItr].id * 0.1f) == 0)
						{
							this.equipingRWpBtn = this.weaponPartsBtn[wpItr];
						}
						else
						{
							this.equipingLWpBtn = this.weaponPartsBtn[wpItr];
						}
					}
					this.weaponPartsBtn[wpItr].equipMark.enabled = false;
				}

				if (this.equipingRWpBtn)
					this.equipingRWpBtn.equipMark.enabled = true;
				if (this.equipingLWpBtn)
					this.equipingLWpBtn.equipMark.enabled = true;
				break;

			case WindowState.GASTANK:

				for (int gItr = 0; gItr < this.gasTankBtn.Length; gItr++)
				{
					if (this.gasTankBtn[gItr].selecting)
					{
						this.equipingGasTankBtn = this.gasTankBtn[gItr];
					}
					this.gasTankBtn[gItr].equipMark.enabled = false;
				}

				if (this.equipingGasTankBtn)
					this.equipingGasTankBtn.equipMark.enabled = true;
				break;

			case WindowState.ETC:
				for (int dItr = 0; dItr < this.droneBtn.Length; dItr++)
				{
					if (this.droneBtn[dItr].selecting)
					{
						this.equipingDroneBtn = this.droneBtn[dItr];
					}
					this.droneBtn[dItr].equipMark.enabled = false;
				}

				if (this.equipingDroneBtn)
					this.equipingDroneBtn.equipMark.enabled = true;

				for (int eItr = 0; eItr < this.elecShockerBtn.Length; eItr++)
				{
					if (this.elecShockerBtn[eItr].selecting)
					{
						this.equipingElecShockerBtn = this.elecShockerBtn[eItr];
					}

					this.elecShockerBtn[eItr].equipMark.enabled = false;
				}

				if (this.equipingElecShockerBtn)
				{
					this.equipingElecShockerBtn.equipMark.enabled = true;
				}

				break;

			case WindowState.SUPPLY:

				break;

		}
	}

	/// <summary>
	/// Puts the cached equipped button of the current window into its selected look and clicks it,
	/// so the info page shows that part. On the weapon page both hands are highlighted but only the
	/// right one is clicked; on the etc page both are highlighted but only the drone is clicked.
	/// The supply page highlights and clicks repair.
	/// </summary>
	public void PartsBtnDefault()
	{

		switch (this.windowState)
		{
			case WindowState.BODY:
				if (this.equipingBodyPartsBtn)
				{
					this.equipingBodyPartsBtn.ChangeBtnState(true);
					this.equipingBodyPartsBtn.OnClickBtn();
				}
					break;
			case WindowState.ARM:
				if (this.equipingArmPartsBtn)
				{
					this.equipingArmPartsBtn.ChangeBtnState(true);
					this.equipingArmPartsBtn.OnClickBtn();
				}
				break;
			case WindowState.LEG:
				if (this.equipingLegPartsBtn)
				{
					this.equipingLegPartsBtn.ChangeBtnState(true);
					this.equipingLegPartsBtn.OnClickBtn();
				}
				break;
			case WindowState.WEAPON:
				if (this.equipingLWpBtn)
				{
					this.equipingLWpBtn.ChangeBtnState(true);
				}
				if (this.equipingRWpBtn)
				{
					this.equipingRWpBtn.ChangeBtnState(true);
					this.equipingRWpBtn.OnClickBtn();
				}
				break;
			case WindowState.GASTANK:
				if (this.equipingGasTankBtn)
				{
					this.equipingGasTankBtn.ChangeBtnState(true);
					this.equipingGasTankBtn.OnClickBtn();
				}
				break;
			case WindowState.ETC:

				if (this.equipingElecShockerBtn)
				{
					this.equipingElecShockerBtn.ChangeBtnState(true);
				}

				if (this.equipingDroneBtn)
				{
					this.equipingDroneBtn.ChangeBtnState(true);
					this.equipingDroneBtn.OnClickBtn();
				}
				break;

			case WindowState.SUPPLY:
				this.repairBtn.ChangeBtnState(true);
				this.repairBtn.OnClickBtn();
				break;
		}
    }

    /// <summary>
    /// Performs the same page switch as the "body" case of OnClickBtn, without the click sound, the
    /// new-mark refresh or the delayed ResetParts.
    /// </summary>
    public void OnclickBody()
    {
        imgBodyPage.SetActive(true);
        imgArmPage.SetActive(false);
        imgLegPage.SetActive(false);
        imgWeaponPage.SetActive(false);
        imgGasTankPage.SetActive(false);
        imgEtcPage.SetActive(false);
        imgSupplyPage.SetActive(false);

        this.windowState = WindowState.BODY;
        portraitGroup.SetActive(true);
        GarageCamDown();

        GarageUIMgr.instance.turnTableCtrl.TurnFront();
	}

    /// <summary>
    /// Switches page from a string key ("body", "arm", "leg", "weapon", "gastank", "etc",
    /// "supply"), sets windowState, shows or hides the portrait group, lowers the camera and turns
    /// the turntable where the page needs it. An unknown key changes no page but still plays the
    /// sound, refreshes new marks for the unchanged window and starts the delayed reset.
    /// </summary>
    public void OnClickBtn(string btn)
    {
        soundMgr.ButtonSound(1);

        switch (btn)
        {
            case "body":
                imgBodyPage.SetActive(true);
                imgArmPage.SetActive(false);
                imgLegPage.SetActive(false);
                imgWeaponPage.SetActive(false);
                imgGasTankPage.SetActive(false);
                imgEtcPage.SetActive(false);
                imgSupplyPage.SetActive(false);

                this.windowState = WindowState.BODY;
                portraitGroup.SetActive(true);
                GarageCamDown();

                GarageUIMgr.instance.turnTableCtrl.TurnFront();
                    break;     

            case "arm":
                imgBodyPage.SetActive(false);
                imgArmPage.SetActive(true);
                imgLegPage.SetActive(false);
                imgWeaponPage.SetActive(false);
                imgGasTankPage.SetActive(false);
                imgEtcPage.SetActive(false);
                imgSupplyPage.SetActive(false);

                this.windowState = WindowState.ARM;
                portraitGroup.SetActive(true);
                GarageCamDown();

                GarageUIMgr.instance.turnTableCtrl.TurnFront();
                break;

            case "leg":
                imgBodyPage.SetActive(false);
                imgArmPage.SetActive(false);
                imgLegPage.SetActive(true);
                imgWeaponPage.SetActive(false);
                imgGasTankPage.SetActive(false);
                imgEtcPage.SetActive(false);
                imgSupplyPage.SetActive(false);

                this.windowState = WindowState.LEG;
                portraitGroup.SetActive(true);
                GarageCamDown();

                GarageUIMgr.instance.turnTableCtrl.TurnFront();
                break;

            case "weapon":
                imgBodyPage.SetActive(false);
                imgArmPage.SetActive(false);
                imgLegPage.SetActive(false);
                imgWeaponPage.SetActive(true);
                imgGasTankPage.SetActive(false);
                imgEtcPage.SetActive(false);
                imgSupplyPage.SetActive(false);

                this.windowState = WindowState.WEAPON;

                // The weapon, gas tank and etc pages hide both upgrade buttons. The weapon page
                // also hides the portrait group and leaves the turntable where it is.
                upgradeOnBtn.SetActive(false);
                upgradeOffBtn.SetActive(false);

                portraitGroup.SetActive(false);
                GarageCamDown();
                break;

            case "gastank":
                imgBodyPage.SetActive(false);
                imgArmPage.SetActive(false);
                imgLegPage.SetActive(false);
                imgWeaponPage.SetActive(false);
                imgGasTankPage.SetActive(true);
                imgEtcPage.SetActive(false);
                imgSupplyPage.SetActive(false);

                this.windowState = WindowState.GASTANK;

                upgradeOnBtn.SetActive(false);
                upgradeOffBtn.SetActive(false);

                portraitGroup.SetActive(true);
                GarageCamDown();

                // Only the gas tank page turns the robot to show its back.
                GarageUIMgr.instance.turnTableCtrl.TurnBack();
                break;

            case "etc":
                imgBodyPage.SetActive(false);
                imgArmPage.SetActive(false);
                imgLegPage.SetActive(false);
                imgWeaponPage.SetActive(false);
                imgGasTankPage.SetActive(false);
                imgEtcPage.SetActive(true);
                imgSupplyPage.SetActive(false);

                this.windowState = WindowState.ETC;

                upgradeOnBtn.SetActive(false);
                upgradeOffBtn.SetActive(false);

                // The etc page neither lowers the camera nor turns the turntable.
                portraitGroup.SetActive(true);
                break;

            case "supply":
                imgBodyPage.SetActive(false);
                imgArmPage.SetActive(false);
                imgLegPage.SetActive(false);
                imgWeaponPage.SetActive(false);
                imgGasTankPage.SetActive(false);
                imgEtcPage.SetActive(false);
                imgSupplyPage.SetActive(true);

                this.windowState = WindowState.SUPPLY;
                portraitGroup.SetActive(true);
                GarageCamDown();
                break;
        }

        // After the switch, new marks are refreshed for the new window, and ResetParts follows 0.3
        // seconds later through the coroutine.
        NewGetCheck();
        StartCoroutine(this.ChangeUnEquipParts());
    }

    /// <summary>
    /// Waits 0.3 seconds of scaled time before calling ResetParts, so a time scale of 0 holds the
    /// reset back. Deactivating this GameObject during the wait stops the coroutine, and the reset
    /// does not run.
    /// </summary>
    IEnumerator ChangeUnEquipParts()
    {
        yield return new WaitForSeconds(0.3f);
        ResetParts();
    }

    /// <summary>
    /// Reapplies the body, arm and leg at their current indices, and both weapons by the ids of the
    /// weapons at their current indices. It then applies the current window's part once more; for
    /// the gas tank, etc and supply pages, that second step is the only call. Weapons, gas tanks,
    /// drones and shockers are changed by id, while the body, arm and leg are changed by index.
    /// </summary>
    public void ResetParts()
    {
        RobotMgr.instance.ChangeBodyParts(RobotMgr.instance.bodyIdx);
        RobotMgr.instance.ChangeArmParts(RobotMgr.instance.armIdx);
        RobotMgr.instance.ChangeLegParts(RobotMgr.instance.legIdx);

        RobotMgr.instance.ChangeRWeapon(RobotMgr.instance.rWps[RobotMgr.instance.rWpIdx].GetComponent<WPSystem>().id);
        RobotMgr.instance.ChangeLWeapon(RobotMgr.instance.lWps[RobotMgr.instance.lWpIdx].GetComponent<WPSystem>().id);

        // On the body, arm, leg and weapon pages, this repeats a change already made above, so the
        // current page's part is applied twice.
        switch (this.windowState)
        {
            case WindowState.BODY:
                RobotMgr.instance.ChangeBodyParts(RobotMgr.instance.bodyIdx);
                break;
            case WindowState.ARM:
                RobotMgr.instance.ChangeArmParts(RobotMgr.instance.armIdx);
                break;
            case WindowState.LEG:
                RobotMgr.instance.ChangeLegParts(RobotMgr.instance.legIdx);
                break;
            case WindowState.WEAPON:
                RobotMgr.instance.ChangeRWeapon(RobotMgr.instance.rWps[RobotMgr.instance.rWpIdx].GetComponent<WPSystem>().id);
                RobotMgr.instance.ChangeLWeapon(RobotMgr.instance.lWps[RobotMgr.instance.lWpIdx].GetComponent<WPSystem>().id);
                break;
            case WindowState.GASTANK:
                RobotMgr.instance.ChangeGasTank(RobotMgr.instance.gasTanks[RobotMgr.instance.gasTankIdx].GetComponent<GasTankCtrl>().id);
                break;
            case WindowState.ETC:
                RobotMgr.instance.ChangeDrone(RobotMgr.instance.drones[RobotMgr.instance.droneIdx].GetComponent<DroneCtrl>().id);
                RobotMgr.instance.ChangeElecShocker(RobotMgr.instance.elecShockers[RobotMgr.instance.elecShockerIdx].id);
                break;
            case WindowState.SUPPLY:
                RobotMgr.instance.ClickRepairKit();
                break;
        }
    }

    //Portrait
    public void InsertPartsImage(Sprite img, PartsBtn selBtn)
    {
        // On the weapon page, the sprite goes to the right or left weapon image according to the
        // id split (ids 0 to 9 go right, all others go left). On every other page it replaces the
        // single body portrait.
        if (windowState == WindowState.WEAPON)
        {
            if (Mathf.Floor(selBtn.id * 0.1f) == 0)
            {
                rWpSelectImage.sprite = img;
            }
            else
            {
                lWpSelectImage.sprite = img;
            }
        }
        else
        {
            bodySelectImage.sprite = img;
        }
    }

    /// <summary>
    /// Previews the body part through RobotMgr, then sets the shared buttons. A locked part hides
    /// the equip, equipped and upgrade controls. An unlocked part whose bodyIdx, after the change,
    /// equals selectBodyIdx shows the equipped marker. Any other unlocked part shows the equip
    /// button. Finally the method refreshes the body data, the upgrade button and the arrows.
    /// </summary>
    public void OnClickBodyParts(int idx, bool locking)
    {

        RobotMgr.instance.ChangeBodyParts(idx);

        // Example: with locking false, bodyIdx 2 and selectBodyIdx 2 show the equipped marker and
        // the upgrade controls, and bodyIdx 3 shows the equip button and the upgrade controls.
        // With locking true, all three are hidden whatever the indices.
        if (RobotMgr.instance.bodyIdx == RobotMgr.instance.selectBodyIdx || locking == true)
        {
            equipBtn.SetActive(false);

            if (locking)
            {
                equipingBtn.SetActive(false);
                bodyInfo.upgradeList.SetActive(false);
                bodyInfo.upgradeSelBtnGroup.SetActive(false);
            }
            else
            {
                equipingBtn.SetActive(true);
                bodyInfo.upgradeList.SetActive(true);
                bodyInfo.upgradeSelBtnGroup.SetActive(true);
            }
        }
        else
        {
            equipBtn.SetActive(true);
            equipingBtn.SetActive(false);

            // An unlocked part that is not yet equipped still shows its upgrade controls.
            bodyInfo.upgradeList.SetActive(true);
            bodyInfo.upgradeSelBtnGroup.SetActive(true);
        }

        UIDataMgr.instance.UpdateGarageBodyParts();
        UpgradeBtnAble();

        UIDataMgr.instance.DisplayArrowBody();
    }

    /// <summary>
    /// Follows the same flow as OnClickBodyParts, using the arm indices, the arm info page and the
    /// arm arrows.
    /// </summary>
    public void OnClickArmParts(int idx, bool locking)
    {

        RobotMgr.instance.ChangeArmParts(idx);

        if (RobotMgr.instance.armIdx == RobotMgr.instance.selectArmIdx || locking == true)
        {
            equipBtn.SetActive(false);

            if (locking)
            {
                equipingBtn.SetActive(false);
                armInfo.upgradeList.SetActive(false);
                armInfo.upgradeSelBtnGroup.SetActive(false);
            }
            else
            {
                equipingBtn.SetActive(true);
                armInfo.upgradeList.SetActive(true);
                armInfo.upgradeSelBtnGroup.SetActive(true);
            }
        }
        else
        {
            equipBtn.SetActive(true);
            equipingBtn.SetActive(false);

            armInfo.upgradeList.SetActive(true);
            armInfo.upgradeSelBtnGroup.SetActive(true);
        }

        UIDataMgr.instance.UpdateGarageArmParts();
        UpgradeBtnAble();

        UIDataMgr.instance.DisplayArrowArm();
    }

    /// <summary>
    /// Follows the same flow as OnClickBodyParts, using the leg indices, the leg info page and the
    /// leg arrows.
    /// </summary>
    public void OnClickLegParts(int idx, bool locking)
    {

        RobotMgr.instance.ChangeLegParts(idx);

        if (RobotMgr.instance.legIdx == RobotMgr.instance.selectLegIdx || locking == true)
        {
            equipBtn.SetActive(false);

            if (locking)
            {
                equipingBtn.SetActive(false);
                legInfo.upgradeList.SetActive(false);
                legInfo.upgradeSelBtnGroup.SetActive(false);
            }
            else
            {
                equipingBtn.SetActive(true);
                legInfo.upgradeList.SetActive(true);
                legInfo.upgradeSelBtnGroup.SetActive(true);
            }
        }
        else
        {
            equipBtn.SetActive(true);
            equipingBtn.SetActive(false);

            legInfo.upgradeList.SetActive(true);
            legInfo.upgradeSelBtnGroup.SetActive(true);
        }

        UIDataMgr.instance.UpdateGarageLegParts();
        UpgradeBtnAble();

        UIDataMgr.instance.DisplayArrowLeg();
    }

    /// <summary>
    /// Previews the right weapon. Unlike the body handlers, a locked weapon shows the equipped
    /// marker instead of hiding both buttons, and no upgrade controls are touched. On the weapon
    /// page the left pair is reset to its equipped state, so at most one hand shows an equip button
    /// at a time.
    /// </summary>
    public void OnClickRWeapon(int id, bool locking)
    {
        RobotMgr.instance.ChangeRWeapon(id);

        if (RobotMgr.instance.rWpIdx == RobotMgr.instance.selectRWpIdx || locking == true)
        {
            equipBtn.SetActive(false);
            equipingBtn.SetActive(true);
        }
        else
        {
            equipBtn.SetActive(true);
            equipingBtn.SetActive(false);
        }

        if (windowState == WindowState.WEAPON)
        {
            equipBtnLWp.SetActive(false);
            equipingBtnLWp.SetActive(true);
        }

        UIDataMgr.instance.UpdateGarageRWPData();
    }

    /// <summary>
    /// Mirror of OnClickRWeapon for the left hand: it drives the left pair and, on the weapon page,
    /// resets the shared pair to its equipped state.
    /// </summary>
    public void OnClickLWeapon(int id, bool locking)
    {
        RobotMgr.instance.ChangeLWeapon(id);

        if (RobotMgr.instance.lWpIdx == RobotMgr.instance.selectLWpIdx || locking == true)
        {
            equipBtnLWp.SetActive(false);
            equipingBtnLWp.SetActive(true);
        }
        else
        {
            equipBtnLWp.SetActive(true);
            equipingBtnLWp.SetActive(false);
        }


        if (windowState == WindowState.WEAPON)
        {
            equipBtn.SetActive(false);
            equipingBtn.SetActive(true);
        }

        UIDataMgr.instance.UpdateGarageLWPData();
    }

    /// <summary>
    /// Works like OnClickBodyParts without the upgrade controls. A locked part hides both buttons,
    /// a matching index shows the equipped marker, and any other part shows the equip button.
    /// </summary>
    public void OnClickGasTank(int id, bool locking)
    {

        RobotMgr.instance.ChangeGasTank(id);

        if (RobotMgr.instance.gasTankIdx == RobotMgr.instance.selectGasTankIdx || locking == true)
        {
            equipBtn.SetActive(false);

            if (locking)
            {
                equipingBtn.SetActive(false);
            }
            else
            {
                equipingBtn.SetActive(true);
            }
        }
        else
        {
            equipBtn.SetActive(true);
            equipingBtn.SetActive(false);
        }

        UIDataMgr.instance.UpdateGarageGasTankData();

    }

    /// <summary>
    /// Follows the same pattern for drones, comparing droneIdx with selectDroneIdx.
    /// </summary>
    public void OnClickDrone(int id, bool locking)
    {
        RobotMgr.instance.ChangeDrone(id);

        if (RobotMgr.instance.droneIdx == RobotMgr.instance.selectDroneIdx || locking == true)
        {
            equipBtn.SetActive(false);

            if (locking)
            {
                equipingBtn.SetActive(false);
            }
            else
            {
                equipingBtn.SetActive(true);
            }
        }
        else
        {
            equipBtn.SetActive(true);
            equipingBtn.SetActive(false);
        }

        UIDataMgr.instance.UpdateGarageDroneData(); 
    }

    /// <summary>
    /// Follows the same pattern for shockers, comparing elecShockerIdx with selectElecShockerIdx.
    /// </summary>
    public void OnClickElecShocker(int id, bool locking)
    {
        RobotMgr.instance.ChangeElecShocker(id);

        if (RobotMgr.instance.elecShockerIdx == RobotMgr.instance.selectElecShockerIdx || locking == true)
        {
            equipBtn.SetActive(false);

            if (locking)
            {
                equipingBtn.SetActive(false);
            }
            else
            {
                equipingBtn.SetActive(true);
            }
        }
        else
        {
            equipBtn.SetActive(true);
            equipingBtn.SetActive(false);
        }

        UIDataMgr.instance.UpdateGarageElecShockerData();
    }

    /// <summary>
    /// Supply items have no equip step, so both shared equip buttons are hidden and only the repair
    /// info panel shows.
    /// </summary>
    public void OnClickRepair()
    {
        RobotMgr.instance.ClickRepairKit();
        UIDataMgr.instance.UpdateRepairKit();

        equipBtn.SetActive(false);
        equipingBtn.SetActive(false);

        infoRepair.SetActive(true);
        infoRefuel.SetActive(false);
    }

    /// <summary>
    /// Refuel counterpart of OnClickRepair, showing only the refuel info panel.
    /// </summary>
    public void OnClickRefuel()
    {
        RobotMgr.instance.ClickRefuelKit();
        UIDataMgr.instance.UpdateRefuelKit();

        equipBtn.SetActive(false);
        equipingBtn.SetActive(false);

        infoRepair.SetActive(false);
        infoRefuel.SetActive(true);
    }

    /// <summary>
    /// Equips the previewed part of the current window, then shows the equipped marker, re-marks
    /// the category and saves.
    /// </summary>
    public void OnClickEquipBtn()
    {
        soundMgr.GarageEquipSound();
        // The flag is set before EquipParts, so it is already true during that call. The left-hand
        // equip button sets it to false instead.
        RobotMgr.instance.touchRightWpBtn = true;

        RobotMgr.instance.EquipParts(this.windowState);

        equipBtn.SetActive(false);
        equipingBtn.SetActive(true);

        // EquipPartsBtnCheck picks the marked button from the selecting flags, which this method
        // does not change.
        EquipPartsBtnCheck();

        // Save follows every equip, so the choice is stored immediately.
        GameMgr.instance.Save();
    }

    /// <summary>
    /// Left-hand counterpart of OnClickEquipBtn, driving the left pair instead of the shared pair.
    /// </summary>
    public void OnClickEquipBtnLWp()
    {
        soundMgr.GarageEquipSound();

        RobotMgr.instance.touchRightWpBtn = false;

        RobotMgr.instance.EquipParts(this.windowState);

        equipBtnLWp.SetActive(false);
        equipingBtnLWp.SetActive(true);
        EquipPartsBtnCheck();

        GameMgr.instance.Save();
    }

    /// <summary>
    /// Runs the upgrade through the robotMgr found in OnEnable and counts it in totalUpPoint. It
    /// then refreshes the page data and the level display of the affected button, updates the coin
    /// display and re-evaluates the upgrade button.
    /// </summary>
    public void OnClickUpgradeBtn()
    {
        soundMgr.UpgradeSound();
        
        this.robotMgr.Upgrade();
        // totalUpPoint is raised on every click, whatever Upgrade did.
        RobotMgr.instance.gameData.totalUpPoint++;

        switch (this.windowState)
        {
            case WindowState.BODY:
                UIDataMgr.instance.UpdateGarageBodyParts();

                for (int bodyItr = 0; bodyItr < instance.bodyPartsBtn.Length; bodyItr++)
                {
                    // The affected button is found by the id of the gameData.bodyParts entry at
                    // selectBodyIdx, so that index must lie inside the bodyParts list.
                    if (RobotMgr.instance.gameData.bodyParts[RobotMgr.instance.selectBodyIdx].id == instance.bodyPartsBtn[bodyItr].id)
                    {
                        instance.bodyPartsBtn[bodyItr].BtnLvCheck();
                    }
                }

                break;
            case WindowState.ARM:
                UIDataMgr.instance.UpdateGarageArmParts();

                for (int armItr = 0; armItr < instance.armPartsBtn.Length; armItr++)
                {
                    if (RobotMgr.instance.gameData.armParts[RobotMgr.instance.selectArmIdx].id == instance.armPartsBtn[armItr].id)
                    {
                        instance.armPartsBtn[armItr].BtnLvCheck();
                    }
                }

                break;
            case WindowState.LEG:
                UIDataMgr.instance.UpdateGarageLegParts();

                for (int legItr = 0; legItr < instance.legPartsBtn.Length; legItr++)
                {
                    if (RobotMgr.instance.gameData.legParts[RobotMgr.instance.selectLegIdx].id == instance.legPartsBtn[legItr].id)
                    {
                        instance.legPartsBtn[legItr].BtnLvCheck();
                    }
                }

                break;
            // The weapon, gas tank and etc pages have no case here. The supply page refreshes only
            // the kit that matches currentBtnType.
            case WindowState.SUPPLY:
                if (currentBtnType == PartsBtn.BtnType.REPAIR)
                {
                    UIDataMgr.instance.UpdateRepairKit();
                }

                if (currentBtnType == PartsBtn.BtnType.REFUEL)
                {
                    UIDataMgr.instance.UpdateRefuelKit();
                }
                break;
        }

        UIDataMgr.instance.UpdateCoinDisplay();

        // Checked last, so the button reflects the level and the coin total as they stand after
        // this upgrade.
        UpgradeBtnAble();
    }

    /// <summary>
    /// The two toggles below always leave exactly one upgrade button shown.
    /// </summary>
    public void TurnOnUpgradeBtn()
    {
        upgradeOnBtn.SetActive(true);
        upgradeOffBtn.SetActive(false);
    }

    public void TurnOffUpgradeBtn()
    {
        upgradeOnBtn.SetActive(false);
        upgradeOffBtn.SetActive(true);
    }

    

    /// <summary>
    /// Decides the upgrade button for selectBtnType. The button is lit only when the selected
    /// stat's level is below 3 and the matching coin check passes; otherwise it is dimmed, and
    /// upgradeBtnAble records the result. Because &amp;&amp; stops at a failed level test, the coin
    /// check, and its write of RobotMgr.upgradeCost, runs only while the level is 0, 1 or 2. A type
    /// with no case changes nothing.
    /// </summary>
    public void UpgradeBtnAble()
    {
        switch (selectBtnType)
        {
            case BtnType.NULL:
                instance.TurnOffUpgradeBtn();
                this.upgradeBtnAble = false;
                break;

            case BtnType.HP:
                // Example: selectHpLevel 2 and a coin total of 500 against a cost of 300 light the
                // button. At level 3 the button stays dimmed even with coin to spare.
                if (RobotMgr.instance.selectHpLevel < 3 && CoinHpCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.DEF:
                if (RobotMgr.instance.selectDefLevel < 3 && CoinDefCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.SPEED:
                if (RobotMgr.instance.selectSpeedLevel < 3 && CoinSpeedCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.MAGNET:
                if (RobotMgr.instance.selectMagnetLevel < 3 && CoinMagnetCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.TEMP:
                if (RobotMgr.instance.selectTempLevel < 3 && CoinTempCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.POWER:
                if (RobotMgr.instance.selectPowerLevel < 3 && CoinPowerCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.RANGE:
                if (RobotMgr.instance.selectRangeLevel < 3 && CoinRangeCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.DASH:
                if (RobotMgr.instance.selectDashLevel < 3 && CoinDashCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            // The supply stats read their levels from gameData's repair and refuel records instead
            // of RobotMgr's selected levels.
            case BtnType.RepariAblity:
                if (RobotMgr.instance.gameData.repairData.repairAbilityLevel < 3 && CoinRepairAbilityCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.RepairCarry:
                if (RobotMgr.instance.gameData.repairData.carryAmountLevel < 3 && CoinRepairCarryCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.RefuelAblity:
                if (RobotMgr.instance.gameData.refuelData.refuelAbilityLevel < 3 && CoinRefuelAbilityCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;

            case BtnType.RefuelCarry:
                if (RobotMgr.instance.gameData.refuelData.carryAmountLevel < 3 && CoinRefuelCarryCheck() == true)
                {
                    instance.TurnOnUpgradeBtn();
                    this.upgradeBtnAble = true;
                }
                else
                {
                    instance.TurnOffUpgradeBtn();
                    this.upgradeBtnAble = false;
                }
                break;
        }
    }

    /// <summary>
    /// Refreshes the new badge of every category button, then deselects the current window's stat
    /// buttons and clears selectBtnType (body, arm, leg, supply) or redraws the equipped part's
    /// gauges (weapon, gas tank, etc). In the body, arm and leg cases the reset runs on each loop
    /// pass, so an empty button array skips it entirely.
    /// </summary>
    public void ChangeStatasBtnState()
    {   
        this.coreBtn.Initialize();
        this.armBtn.Initialize();
        this.legBtn.Initialize();
        this.wpBtn.Initialize();
        this.gtBtn.Initialize();
        this.etcBtn.Initialize();
        this.supplyBtn.Initialize();

        // The status colour is reset with the string key "null", not with a null reference.
        UIDataMgr.instance.ChangeStatusColor("null");


        switch (this.windowState) {

            case WindowState.BODY:

                for (int bodyItr = 0; bodyItr < this.bodyStatasBtn.Length; bodyItr++)
                {
                    this.bodyStatasBtn[bodyItr].ChangeBtnState(false);
                    this.selectBtnType = BtnType.NULL;
                    UIDataMgr.instance.statasBtnInfoBody.text = string.Empty;

                    UpgradeBtnAble();
                    UIDataMgr.instance.DisplayArrowBody();
                }

        break;

            case WindowState.ARM:

                for (int armItr = 0; armItr < this.armStatasBtn.Length; armItr++)
                {
                    this.armStatasBtn[armItr].ChangeBtnState(false);
                    this.selectBtnType = BtnType.NULL;
                    UIDataMgr.instance.statasBtnInfoArm.text = string.Empty;

                    UpgradeBtnAble();
                    UIDataMgr.instance.DisplayArrowArm();
                }

                break;

            case WindowState.LEG:

                for (int legItr = 0; legItr < this.legStatasBtn.Length; legItr++)
                {
                    this.legStatasBtn[legItr].ChangeBtnState(false);
                    this.selectBtnType = BtnType.NULL;
                    UIDataMgr.instance.statasBtnInfoLeg.text = string.Empty;

                    UpgradeBtnAble();
                    UIDataMgr.instance.DisplayArrowLeg();
                }
                break;

            case WindowState.WEAPON:

                // These lookups use selectRWpIdx and selectLWpIdx, not rWpIdx and lWpIdx.
                WPSystem rWpSys = RobotMgr.instance.rWps[RobotMgr.instance.selectRWpIdx].GetComponent<WPSystem>();
                WPSystem lWpSys = RobotMgr.instance.lWps[RobotMgr.instance.selectLWpIdx].GetComponent<WPSystem>();

                this.WPInfoDisplay(rWpSys.gunType, lWpSys.gunType);

                break;

            case WindowState.GASTANK:

                GasTankCtrl gtSys = RobotMgr.instance.gasTanks[RobotMgr.instance.selectGasTankIdx].GetComponent<GasTankCtrl>();

                this.WPInfoDisplay(gtSys);

                break;

            case WindowState.ETC:

                // Both tests run separately. With any other currentBtnType, the etc page redraws
                // nothing.
                if(currentBtnType == PartsBtn.BtnType.DRONE)
                {
                    DroneCtrl dSys = RobotMgr.instance.drones[RobotMgr.instance.selectDroneIdx].GetComponent<DroneCtrl>();

                    this.WPInfoDisplay(dSys);
                }
                if(currentBtnType == PartsBtn.BtnType.ELECSHOCKER)
                {
                    ElecShockerCtrl eSys = RobotMgr.instance.elecShockers[RobotMgr.instance.selectElecShockerIdx];

                    this.WPInfoDisplay(eSys);
                }
                break;

            case WindowState.SUPPLY:

				UIDataMgr.instance.statasBtnInfoSupply.text = string.Empty;
				UIDataMgr.instance.statasBtnInfoRefuel.text = string.Empty;

                // selectBtnType is cleared inside the loop, so with an empty repair button array
                // it keeps its old value, and the UpgradeBtnAble call below still judges that
                // stat.
                if (currentBtnType == PartsBtn.BtnType.REPAIR)
                {
                    this.wpGageCtrl.UpdateRepairInfoDisplayer();

                    for (int ritr = 0; ritr < this.repairStatasBtn.Length; ritr++)
                    {
                        this.repairStatasBtn[ritr].ChangeBtnState(false);
                        this.selectBtnType = BtnType.NULL;
                    }

                }

                if (currentBtnType == PartsBtn.BtnType.REFUEL)
                {
                    this.wpGageCtrl.UpdateRefuleInfoDisplayer();

                    for (int ritr = 0; ritr < this.refuelStatasBtn.Length; ritr++)
                    {
                        this.refuelStatasBtn[ritr].ChangeBtnState(false);
                        this.selectBtnType = BtnType.NULL;
                    }

                }
                UpgradeBtnAble();
                break;
        }
    }

	/// <summary>
	/// Hides all five current-weapon markers first, then draws the right hand's type and then the
	/// left hand's type, so the left call runs last.
	/// </summary>
	private void WPInfoDisplay(WpType rWpType, WpType lWpType)
	{
		this.wpGageCtrl.infoARCurrent.gameObject.SetActive(false);
		this.wpGageCtrl.infoMGCurrent.gameObject.SetActive(false);
		this.wpGageCtrl.infoSGCurrent.gameObject.SetActive(false);
		this.wpGageCtrl.infoFTCurrent.gameObject.SetActive(false);
        this.wpGageCtrl.infoFzTCurrent.gameObject.SetActive(false);

		this.wpGageCtrl.UpdateInfoDisplayer(rWpType);
		this.wpGageCtrl.UpdateInfoDisplayer(lWpType);
	}

	private void WPInfoDisplay(GasTankCtrl gasTankSys)
	{
		this.wpGageCtrl.UpdateInfoDisplayer(gasTankSys);
	}

	private void WPInfoDisplay(DroneCtrl droneSys)
	{
		this.wpGageCtrl.UpdateInfoDisplayer(droneSys);
	}

	private void WPInfoDisplay(ElecShockerCtrl eShockerSys)
	{
		this.wpGageCtrl.UpdateInfoDisplayer(eShockerSys);
	}

    /// <summary>
    /// Thin public wrappers over the gauge controller's repair and refuel displays.
    /// </summary>
    public void repairInfoDisplay()
    {
        this.wpGageCtrl.UpdateRepairInfoDisplayer();
    }

    public void refuelInfoDisplay()
    {
        this.wpGageCtrl.UpdateRefuleInfoDisplayer();
    }

    /// <summary>
    /// Affordability test for the HP stat. Coin minus the current page's HP cost must be 0 or more,
    /// and on success that cost is stored in RobotMgr.upgradeCost. With coin 120 and cost 120 the
    /// result is 0 and passes; with cost 121 the result is -1, it fails and upgradeCost keeps its
    /// old value. Pages other than body, arm and leg always fail.
    /// </summary>
    bool CoinHpCheck()
    {
        switch (this.windowState)
        {
            case WindowState.BODY:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.bodyHpCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.bodyHpCoinBox.cost;
                    return true;
                }
                break;

            case WindowState.ARM:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.armHpCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.armHpCoinBox.cost;
                    return true;
                }
                break;

            case WindowState.LEG:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.legHpCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.legHpCoinBox.cost;
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Runs the same test for defence, using the body, arm or leg defence cost box.
    /// </summary>
    bool CoinDefCheck()
    {
        switch (this.windowState)
        {
            case WindowState.BODY:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.bodyDefCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.bodyDefCoinBox.cost;
                    return true;
                }
                break;

            case WindowState.ARM:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.armDefCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.armDefCoinBox.cost;
                    return true;
                }
                break;

            case WindowState.LEG:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.legDefCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.legDefCoinBox.cost;
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Magnet and temperature use the body cost boxes whatever page is open.
    /// </summary>
    bool CoinMagnetCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.bodyMagnetCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.bodyMagnetCoinBox.cost;
                return true;
            }

        return false;
    }

    bool CoinTempCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.bodyTempCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.bodyTempCoinBox.cost;
                return true;
            }

        return false;
    }

    /// <summary>
    /// On the arm page, power needs enough coin for the arm power cost. On the weapon page it
    /// passes without any coin test and without writing upgradeCost, which keeps whatever an
    /// earlier check stored.
    /// </summary>
    bool CoinPowerCheck()
    {
        switch (this.windowState)
        {
            case WindowState.ARM:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.armPowerCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.armPowerCoinBox.cost;
                    return true;
                }
                break;
            case WindowState.WEAPON:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Range follows the same rule as power, using the arm range cost.
    /// </summary>
    bool CoinRangeCheck()
    {
        switch (this.windowState)
        {
            case WindowState.ARM:
                if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.armRangeCoinBox.cost >= 0)
                {
                    RobotMgr.instance.upgradeCost = UIDataMgr.instance.armRangeCoinBox.cost;
                    return true;
                }
                break;
            case WindowState.WEAPON:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Speed and dash use the leg cost boxes whatever page is open.
    /// </summary>
    bool CoinSpeedCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.legSpeedCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.legSpeedCoinBox.cost;
                return true;
            }

        return false;
    }

    bool CoinDashCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.legDashCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.legDashCoinBox.cost;
                return true;
            }

        return false;
    }

    /// <summary>
    /// Each of the four supply checks uses its own cost box from UIDataMgr.
    /// </summary>
    bool CoinRepairAbilityCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.repairAbilityCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.repairAbilityCoinBox.cost;
                return true;
            }

        return false;
    }

    bool CoinRepairCarryCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.repairCarryCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.repairCarryCoinBox.cost;
                return true;
            }

        return false;
    }

    bool CoinRefuelAbilityCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.refuelAbilityCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.refuelAbilityCoinBox.cost;
                return true;
            }

        return false;
    }

    bool CoinRefuelCarryCheck()
    {
        if (RobotMgr.instance.gameData.coin - UIDataMgr.instance.refuelCarryCoinBox.cost >= 0)
            {
                RobotMgr.instance.upgradeCost = UIDataMgr.instance.refuelCarryCoinBox.cost;
                return true;
            }

        return false;
    }

    /// <summary>
    /// Fires triToUp only when the flag says the camera is down, so repeated calls send a single
    /// trigger.
    /// </summary>
    public void GarageCamUp()
    {
        if(instance.garageCamUp == false)
        {
            instance.garageCamUp = true;
            this.garageRobotCamAnim.SetTrigger("triToUp");
        }
    }

    /// <summary>
    /// Fires triToDown only after an up. Page switches call this freely, since it does nothing when
    /// the camera is already down.
    /// </summary>
    public void GarageCamDown()
    {
        if (instance.garageCamUp == true)
        {
            instance.garageCamUp = false;
            this.garageRobotCamAnim.SetTrigger("triToDown");
        }
    }

}
