/*
 * Drives one item button in the shop. On Start it finds the garage PartsBtn and the robot item
 * component that share this button's id and category, then copies the name, cost and weapon type
 * and sets the picture, level text and lock state. It then marks the button sold out if the id is
 * in the saved owned list. A click gathers the same-category sibling buttons from ShopMgr and
 * highlights those with this id; a highlighted button becomes ShopMgr's current button and writes
 * its category label. Level colors are copied from GarageUIMgr in Start, before anything calls
 * LevelColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemBtnCtrl : MonoBehaviour
{
    /// <summary>
    /// Category of the item. It picks which garage button array, robot item array, owned-id list
    /// and ShopMgr button group the code uses. REPAIR and REFUEL have one garage button each and
    /// share the supply group.
    /// </summary>
    public enum BtnType
    {
        RWP,
        LWP,
        GASTANK,
        DRONE,
        ESHOCKER,
        REPAIR,
        REFUEL
    }



    #region[Public member]

    /// <summary>
    /// Matched against PartsBtn.id, the robot items' id, the saved owned-id lists and the sibling
    /// buttons' id. The garage match also checks the category, so an id only identifies an item
    /// within its own category.
    /// </summary>
    public int id;

    public BtnType type;

    /// <summary>
    /// Highlight for the selected button; hidden in OnEnable and by OffBtn, shown by OnBtn.
    /// </summary>
    public Image btnOnImage;

    /// <summary>
    /// Same-category sibling buttons, refilled from ShopMgr by ArrayCheck on every click.
    /// </summary>
    public ShopItemBtnCtrl[] btns;

    /// <summary>
    /// Shows the level text copied from the garage button, colored by level when unlocked and gray
    /// when locked.
    /// </summary>
    public Text unlockText;

    /// <summary>
    /// Lock icon, shown only while cleanerLevel is below the part's unlock level; repair and refuel
    /// always hide it.
    /// </summary>
    public Image lockImg;

    public Text itemName;

    public Text itemCost;

    /// <summary>
    /// Overlay that SoldOut shows while soldOut is true.
    /// </summary>
    public Image soldOutImg;

    /// <summary>
    /// Set by ItemInfoCheck to the same sprite placed on the Image_item child, either the unlocked
    /// or the locked picture.
    /// </summary>
    public Sprite itemImage;
    /// <summary>
    /// Display name copied from the matching item component. Because it shares its name with
    /// Object.name, inside this class name means this field, not the GameObject's name.
    /// </summary>
    [HideInInspector]
    public string name;

    /// <summary>
    /// Shop price copied from the item component's shopCost and shown in itemCost.
    /// </summary>
    [HideInInspector]
    public int cost;

    /// <summary>
    /// Only ever set to true, here by SoldOutCheck and by a purchase in ShopMgr; SoldOut must be
    /// called again after it changes for the button to reflect it.
    /// </summary>
    public bool soldOut;

    /// <summary>
    /// Gun type copied from the weapon's WPSystem. Only RWP and LWP buttons set it, and DisplayType
    /// reads it to label weapons.
    /// </summary>
    public WpType _wpType;

    #endregion

    #region[Private member]

    /// <summary>
    /// Button on this same object, fetched in OnEnable. SoldOut disables it so a sold-out item
    /// takes no clicks.
    /// </summary>
    public Button btn;

    /// <summary>
    /// Assigned on each step of ItemInfoCheck's scan of the right weapons. Afterward it holds the
    /// matching WPSystem, or the last one scanned if no id matched.
    /// </summary>
    [HideInInspector]
    public WPSystem rwpSys;

    [HideInInspector]
    public WPSystem lwpSys;

    [HideInInspector]
    public GasTankCtrl gasTankSys;

    [HideInInspector]
    public DroneCtrl droneSys;

    [HideInInspector]
    public ElecShockerCtrl elecShockerSys;

    [HideInInspector]
    public RepairCtrl repairSys;

    /// <summary>
    /// The refuel kit is held as a RepairCtrl too, taken from RobotMgr.supplyRefuel.
    /// </summary>
    [HideInInspector]
    public RepairCtrl refuelSys;

    /// <summary>
    /// Per-level text colors copied from GarageUIMgr in Start and returned by LevelColor.
    /// </summary>
    Color rLevColor;

    Color cLevColor;

    Color bLevColor;

    Color aLevColor;

    Color sLevColor;

    #endregion


    /// <summary>
    /// Runs on every enable and, on the first one, before Start. So the highlight starts hidden and
    /// btn is cached before SoldOut uses it.
    /// </summary>
    void OnEnable()
    {
        btnOnImage.enabled = false;

        btn = transform.GetComponent<Button>();
    }

    /// <summary>
    /// Colors must be copied before ItemInfoCheck, because it calls LevelColor. SoldOutCheck must
    /// come before SoldOut, which only reads the flag SoldOutCheck sets.
    /// </summary>
    void Start()
    {
        rLevColor = GarageUIMgr.instance.rLevColor;
        cLevColor = GarageUIMgr.instance.cLevColor;
        bLevColor = GarageUIMgr.instance.bLevColor;
        aLevColor = GarageUIMgr.instance.aLevColor;
        sLevColor = GarageUIMgr.instance.sLevColor;
        ItemInfoCheck();
        SoldOutCheck();
        SoldOut();
    }

    /// <summary>
    /// Click handler. ArrayCheck must run first so that BtnStatus walks the group for this button's
    /// category.
    /// </summary>
    public void OnClickBtn()
    {
        ArrayCheck();
        BtnStatus();
    }

    /// <summary>
    /// For the five part categories, it finds the garage PartsBtn with the same id and type, then
    /// the robot item with that id. It copies the name, cost and, for weapons, the gun type into
    /// fields and text. The garage button supplies the level text, both sprites and the unlock
    /// level. If no garage button matches, none of the UI is touched. Repair and refuel read single
    /// objects and are never locked.
    /// </summary>
    void ItemInfoCheck()
    {
        switch (type)
        {
            case BtnType.RWP:
                for (int count = 0; count < GarageUIMgr.instance.weaponPartsBtn.Length; count++)
                {
                    PartsBtn wpbtn = GarageUIMgr.instance.weaponPartsBtn[count];
                    // Left and right weapons both live in weaponPartsBtn, so the type test keeps a
                    // left weapon with the same id from matching here.
                    if (wpbtn.id == this.id && wpbtn.btnType == PartsBtn.BtnType.RWP)
                    {
                        for (int clone = 0; clone < RobotMgr.instance.rWps.Length; clone++)
                        {
                            rwpSys = RobotMgr.instance.rWps[clone].GetComponent<WPSystem>();
                            if (rwpSys.id == this.id)
                            {
                                this.name = rwpSys.name;
                                this.cost = rwpSys.shopCost;
                                this._wpType = rwpSys.gunType;
                                itemName.text = name;
                                itemCost.text = cost.ToString();
                                break;
                            }
                        }
                        // DisplayLevel runs before levelVal.text is read. The text copied here and
                        // matched in LevelColor is whatever that field holds after the call.
                        wpbtn.DisplayLevel();//Level
                        unlockText.text = wpbtn.levelVal.text;
                        // With cleanerLevel 3 and _unlockLevel 5, the locked sprite, lock icon and
                        // gray text are shown. At cleanerLevel 5 or more, the normal sprite and
                        // the level's color are used.
                        if (RobotMgr.instance.gameData.cleanerLevel >= wpbtn._unlockLevel)
                        {
                            // Image_item is looked up by child name under this button, so every
                            // branch depends on that child keeping its name.
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = wpbtn.infoImage;
                            this.itemImage = wpbtn.infoImage;
                            lockImg.enabled = false;
                            unlockText.color = LevelColor(wpbtn);
                        }
                        else
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = wpbtn.infoImageUnlock;
                            this.itemImage = wpbtn.infoImageUnlock;
                            lockImg.enabled = true;
                            unlockText.color = Color.gray;
                        }
                        break;
                    }
                }
                break;

            case BtnType.LWP:
                // Same lookup as the right-weapon case, but against lWps and the LWP type.
                for (int count = 0; count < GarageUIMgr.instance.weaponPartsBtn.Length; count++)
                {
                    PartsBtn wpbtn = GarageUIMgr.instance.weaponPartsBtn[count];
                    if (wpbtn.id == this.id && wpbtn.btnType == PartsBtn.BtnType.LWP)
                    {
                        for (int clone = 0; clone < RobotMgr.instance.lWps.Length; clone++)
                        {
                            lwpSys = RobotMgr.instance.lWps[clone].GetComponent<WPSystem>();
                            if (lwpSys.id == this.id)
                            {
                                this.name = lwpSys.name;
                                this.cost = lwpSys.shopCost;
                                _wpType = lwpSys.gunType;
                                itemName.text = name;
                                itemCost.text = cost.ToString();
                                break;
                            }
                        }
                        wpbtn.DisplayLevel();
                        unlockText.text = wpbtn.levelVal.text;
                        if (RobotMgr.instance.gameData.cleanerLevel >= wpbtn._unlockLevel)
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = wpbtn.infoImage;
                            this.itemImage = wpbtn.infoImage;
                            lockImg.enabled = false;
                            unlockText.color = LevelColor(wpbtn);
                        }
                        else
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = wpbtn.infoImageUnlock;
                            itemImage = wpbtn.infoImageUnlock;
                            lockImg.enabled = true;
                            unlockText.color = Color.gray;
                        }
                        break;
                    }
                }
                break;

            case BtnType.GASTANK:
                // Gas tanks have their own garage array, and the id plus type test picks the entry
                // from it.
                for (int count = 0; count < GarageUIMgr.instance.gasTankBtn.Length; count++)
                {
                    PartsBtn gastank = GarageUIMgr.instance.gasTankBtn[count];
                    if (gastank.id == this.id && gastank.btnType == PartsBtn.BtnType.GASTANK)
                    {
                        for (int clone = 0; clone < RobotMgr.instance.gasTanks.Length; clone++)
                        {
                            gasTankSys = RobotMgr.instance.gasTanks[clone].GetComponent<GasTankCtrl>();
                            if (gasTankSys.id == this.id)
                            {
                                this.name = gasTankSys.name;
                                this.cost = gasTankSys.shopCost;
                                itemName.text = name;
                                itemCost.text = cost.ToString();
                                break;
                            }
                        }
                        gastank.DisplayLevel();
                        unlockText.text = gastank.levelVal.text;
                        if (RobotMgr.instance.gameData.cleanerLevel >= gastank._unlockLevel)
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = gastank.infoImage;
                            this.itemImage = gastank.infoImage;
                            lockImg.enabled = false;
                            unlockText.color = LevelColor(gastank);
                        }
                        else
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = gastank.infoImageUnlock;
                            this.itemImage = gastank.infoImageUnlock;
                            lockImg.enabled = true;
                            unlockText.color = Color.gray;
                        }
                        break;
                    }
                }
                break;

            case BtnType.DRONE:
                for (int count = 0; count < GarageUIMgr.instance.droneBtn.Length; count++)
                {
                    PartsBtn drone = GarageUIMgr.instance.droneBtn[count];
                    if (drone.id == this.id && drone.btnType == PartsBtn.BtnType.DRONE)
                    {
                        for (int clone = 0; clone < RobotMgr.instance.drones.Length; clone++)
                        {
                            droneSys = RobotMgr.instance.drones[clone].GetComponent<DroneCtrl>();
                            if (droneSys.id == this.id)
                            {
                                this.name = droneSys.name;
                                this.cost = droneSys.shopCost;
                                itemName.text = name;
                                itemCost.text = cost.ToString();
                                break;
                            }
                        }
                        drone.DisplayLevel();
                        unlockText.text = drone.levelVal.text;
                        if (RobotMgr.instance.gameData.cleanerLevel >= drone._unlockLevel)
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = drone.infoImage;
                            this.itemImage = drone.infoImage;
                            lockImg.enabled = false;
                            unlockText.color = LevelColor(drone);
                        }
                        else
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = drone.infoImageUnlock;
                            this.itemImage = drone.infoImageUnlock;
                            lockImg.enabled = true;
                            unlockText.color = Color.gray;
                        }
                        break;
                    }
                }
                break;

            case BtnType.ESHOCKER:
                for (int count = 0; count < GarageUIMgr.instance.elecShockerBtn.Length; count++)
                {
                    PartsBtn elecShkr = GarageUIMgr.instance.elecShockerBtn[count];
                    // The garage enum spells this category ELECSHOCKER, unlike ESHOCKER in this
                    // class's BtnType.
                    if (elecShkr.id == this.id && elecShkr.btnType == PartsBtn.BtnType.ELECSHOCKER)
                    {
                        for (int clone = 0; clone < RobotMgr.instance.elecShockers.Length; clone++)
                        {
                            // elecShockers is read directly as ElecShockerCtrl; the other item
                            // arrays go through GetComponent.
                            this.elecShockerSys = RobotMgr.instance.elecShockers[clone];
                            if (this.elecShockerSys.id == this.id)
                            {
                                this.name = this.elecShockerSys.name;
                                this.cost = this.elecShockerSys.shopCost;
                                itemName.text = name;
                                itemCost.text = cost.ToString();
                                break;
                            }
                        }
                        elecShkr.DisplayLevel();
                        unlockText.text = elecShkr.levelVal.text;
                        if (RobotMgr.instance.gameData.cleanerLevel >= elecShkr._unlockLevel)
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = elecShkr.infoImage;
                            this.itemImage = elecShkr.infoImage;
                            lockImg.enabled = false;
                            unlockText.color = LevelColor(elecShkr);
                        }
                        else
                        {
                            transform.FindChild("Image_item").GetComponent<Image>().sprite = elecShkr.infoImageUnlock;
                            this.itemImage = elecShkr.infoImageUnlock;
                            lockImg.enabled = true;
                            unlockText.color = Color.gray;
                        }
                        break;
                    }
                }
                break;
            // Repair and refuel have one garage button and one robot object each. So there is no
            // id search and no unlock test: the lock icon is hidden and the level color is used.
            case BtnType.REPAIR:
                PartsBtn repair = GarageUIMgr.instance.repairBtn;
                this.repairSys = RobotMgr.instance.supplyRepair;
                this.name = this.repairSys.name;
                this.cost = this.repairSys.shopCost;
                itemName.text = name;
                itemCost.text = cost.ToString();
                repair.DisplayLevel();
                unlockText.text = repair.levelVal.text;
                transform.FindChild("Image_item").GetComponent<Image>().sprite = repair.infoImage;
                this.itemImage = repair.infoImage;
                lockImg.enabled = false;
                unlockText.color = LevelColor(repair);
                break;

            case BtnType.REFUEL:
                PartsBtn refuel = GarageUIMgr.instance.refuelBtn;
                this.refuelSys = RobotMgr.instance.supplyRefuel;
                this.name = this.refuelSys.name;
                this.cost = this.refuelSys.shopCost;
                itemName.text = name;
                itemCost.text = cost.ToString();
                refuel.DisplayLevel();
                unlockText.text = refuel.levelVal.text;
                transform.FindChild("Image_item").GetComponent<Image>().sprite = refuel.infoImage;
                this.itemImage = refuel.infoImage;
                lockImg.enabled = false;
                unlockText.color = LevelColor(refuel);
                break;

        }
    }

    /// <summary>
    /// Sets soldOut when this id appears in its category's saved owned-id list. An id that is
    /// absent leaves the flag as it was instead of clearing it. REPAIR and REFUEL have no list
    /// here, so this check never sets the flag for them.
    /// </summary>
    void SoldOutCheck()
    {
        if (type == BtnType.RWP)
        {
            for (int count = 0; count < RobotMgr.instance.gameData.getRWp.Count; count++)
            {
                if (RobotMgr.instance.gameData.getRWp[count] == this.id)
                {
                    soldOut = true;
                    break;
                }
            }
        }

        if (type == BtnType.LWP)
        {
            for (int count = 0; count < RobotMgr.instance.gameData.getLWp.Count; count++)
            {
                if (RobotMgr.instance.gameData.getLWp[count] == this.id)
                {
                    soldOut = true;
                    break;
                }
            }
        }

        if (type == BtnType.GASTANK)
        {
            for (int count = 0; count < RobotMgr.instance.gameData.getGasTanks.Count; count++)
            {
                if (RobotMgr.instance.gameData.getGasTanks[count] == this.id)
                {
                    soldOut = true;
                    break;
                }
            }
        }

        if (type == BtnType.DRONE)
        {
            for (int count = 0; count < RobotMgr.instance.gameData.getDrones.Count; count++)
            {
                if (RobotMgr.instance.gameData.getDrones[count] == this.id)
                {
                    soldOut = true;
                    break;
                }
            }
        }

        if (type == BtnType.ESHOCKER)
        {
            for (int count = 0; count < RobotMgr.instance.gameData.getElecShockers.Count; count++)
            {
                if (RobotMgr.instance.gameData.getElecShockers[count] == this.id)
                {
                    soldOut = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Points btns at the ShopMgr group for this category. REPAIR and REFUEL share supplyBtns, so
    /// choosing one unhighlights the other when their ids differ. Every BtnType is listed, so the
    /// default case only serves values cast from outside the enum.
    /// </summary>
    void ArrayCheck()
    {
        switch (type)
        {
            case BtnType.RWP:
                this.btns = ShopMgr.instance.rWPBtns;

                break;

            case BtnType.LWP:
                this.btns = ShopMgr.instance.lWPBtns;
                break;

            case BtnType.GASTANK:
                this.btns = ShopMgr.instance.gasTankBtns;
                break;

            case BtnType.DRONE:
                this.btns = ShopMgr.instance.droneBtns;
                break;

            case BtnType.ESHOCKER:
                this.btns = ShopMgr.instance.elecShockerBtns;
                break;
            case BtnType.REPAIR:
                this.btns = ShopMgr.instance.supplyBtns;
                break;
            case BtnType.REFUEL:
                this.btns = ShopMgr.instance.supplyBtns;
                break;

            default:
                this.btns = ShopMgr.instance.rWPBtns;
                break;
        }
    }

    /// <summary>
    /// Calls OnBtn on every button in the group whose id equals this one, and OffBtn on the rest.
    /// Each OnBtn sets currentBtn, so if two buttons share an id, the later one in the array ends
    /// up current. An empty group changes nothing.
    /// </summary>
    void BtnStatus()
    {
        for (int count = 0; count < btns.Length; count++)
        {
            if (btns[count].id == this.id) btns[count].OnBtn();
            else btns[count].OffBtn();
        }
    }

    /// <summary>
    /// currentBtn is assigned before OnClickItemBtn so that ShopMgr works with this button. The
    /// label is written after that call, so it replaces any typeText set there. Weapon buttons fall
    /// through to DisplayType, which labels them by gun type.
    /// </summary>
    void OnBtn()
    {
        btnOnImage.enabled = true;
        ShopMgr.instance.currentBtn = this;
        ShopMgr.instance.OnClickItemBtn();
        if (this.type == BtnType.GASTANK)
        {
            ShopMgr.instance.typeText.text = "Gas Tank";
        }
        else if (this.type == BtnType.DRONE)
        {
            ShopMgr.instance.typeText.text = "DRONE";
        }
        else if (this.type == BtnType.ESHOCKER)
        {
            ShopMgr.instance.typeText.text = "Electric Shocker";
        }
        else if (type == BtnType.REPAIR)
        {
            ShopMgr.instance.typeText.text = "Repair Kit";
        }
        else if (type == BtnType.REFUEL)
        {
            ShopMgr.instance.typeText.text = "Refuel Kit";
        }
        else
        {
            DisplayType();
        }
    }

    void OffBtn()
    {
        btnOnImage.enabled = false;
    }

    /// <summary>
    /// Maps the level letter shown by the part to the matching color copied in Start; any other
    /// text gives gray. If called before Start copies the colors, a listed letter returns the
    /// default Color, which is transparent black.
    /// </summary>
    Color LevelColor(PartsBtn parts)
    {
        switch (parts.levelVal.text)
        {
            case "R":
                return rLevColor;
            case "C":
                return cLevColor;
            case "B":
                return bLevColor;
            case "A":
                return aLevColor;
            case "S":
                return sLevColor;
            default:
                return Color.gray;

        }
    }

    /// <summary>
    /// Writes a readable name for the weapon's gun type. A type not listed leaves typeText as it
    /// was.
    /// </summary>
    void DisplayType()
    {
        switch (_wpType)
        {
            case WpType.AR:
                ShopMgr.instance.typeText.text = "Assault Rifle";
                

                break;

            case WpType.MG:
                ShopMgr.instance.typeText.text = "MachineGun";
                break;

            case WpType.SG:
                ShopMgr.instance.typeText.text = "ShotGun";
                break;

            case WpType.FT:
                ShopMgr.instance.typeText.text = "Flame Thrower";
                break;

            case WpType.FzT:
                ShopMgr.instance.typeText.text = "Freeze Thrower";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Applies soldOut to the UI. It disables only the Button component, not the GameObject, so the
    /// item stays visible under the sold-out image but ignores clicks.
    /// </summary>
    public void SoldOut()
    {
        if (soldOut)
        {
            btn.enabled = false;
            soldOutImg.enabled = true;
        }
        else
        {
            btn.enabled = true;
            soldOutImg.enabled = false;
        }
    }



}
