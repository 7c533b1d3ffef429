/*
 * Runs the shop screen: it shows the coin balance, fills an info panel for the selected item
 * button and turns a purchase into changes in RobotMgr's game data. currentBtn must point at the
 * chosen ShopItemBtnCtrl before OnClickItemBtn or OnClickBuyBtn run, because both read it
 * throughout. OnClickItemBtn fills the panel and sets the buy buttons through BuyBtnCheck.
 * OnClickBuyBtn then records the item, takes the cost, saves and refreshes the same controls.
 * onBtn chooses which left menu set PanelReset and OnClickLeftBtn page through: 0 for weapons, 1
 * for options.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMgr : MonoBehaviour
{
    
    /// <summary>
    /// Global access point, assigned in Awake; if several ShopMgr objects wake, the last one to run
    /// Awake is kept.
    /// </summary>
    public static ShopMgr instance = null;
	
	public Text valCoin;
	
	public Image infoImage;
	
	/// <summary>
	/// Awake reads ShopGageCtrl from this object, so the panel must carry that component.
	/// </summary>
	public GameObject infoWindow;
	public Text infoLv;
	public Text infoName;
    
    /// <summary>
    /// buyBtn and buyBtnOff are shown as a pair (one on, the other off), except for locked items,
    /// where both are hidden.
    /// </summary>
    public GameObject buyBtn;
    public GameObject buyBtnOff;
    public Image lockImg;

    public Text costText;

    public Text typeText;

    public ShopGageCtrl gageCtrl;

    /// <summary>
    /// shopLeftWpBtns is used when onBtn is 0, and shopLeftOptionBtns when onBtn is 1.
    /// </summary>
    public BtnShopLeftMenu[] shopLeftWpBtns;
    public BtnShopLeftMenu[] shopLeftOptionBtns;

    public UIDataDisplay holdingValue;
    public Animator holdingAnim;

    public Text itemInfo;

    /// <summary>
    /// These arrays are filled in Start by scene lookup rather than in the Inspector.
    /// </summary>
    [HideInInspector]
    public ShopItemBtnCtrl[] rWPBtns;
    [HideInInspector]
    public ShopItemBtnCtrl[] lWPBtns;
    [HideInInspector]
    public ShopItemBtnCtrl[] gasTankBtns;
    [HideInInspector]
    public ShopItemBtnCtrl[] droneBtns;
    [HideInInspector]
    public ShopItemBtnCtrl[] elecShockerBtns;
    [HideInInspector]
    public ShopItemBtnCtrl[] supplyBtns;

    /// <summary>
    /// Values other than 0 or 1 make PanelReset and OnClickLeftBtn leave both left menus untouched.
    /// </summary>
    [HideInInspector]
    public int onBtn;
    public ShopItemBtnCtrl currentBtn;

    /// <summary>
    /// Awake runs before any Start, so instance and gageCtrl are ready before other scripts' Start
    /// methods use them.
    /// </summary>
    void Awake()
    {
        instance = this;
        gageCtrl = infoWindow.GetComponent<ShopGageCtrl>();
        infoWindow.SetActive(false);
    }

	void Start () 
	{
		valCoin.text = RobotMgr.instance.gameData.coin.ToString();

        // GameObject.Find matches only active objects by exact name, so each of these groups must
        // be active when Start runs.
        rWPBtns = GameObject.Find("RightWPs").GetComponentsInChildren<ShopItemBtnCtrl>();
        lWPBtns = GameObject.Find("LeftWPs").GetComponentsInChildren<ShopItemBtnCtrl>();
        gasTankBtns = GameObject.Find("GasTank").GetComponentsInChildren<ShopItemBtnCtrl>();
        droneBtns = GameObject.Find("Drone").GetComponentsInChildren<ShopItemBtnCtrl>();
        elecShockerBtns = GameObject.Find("ElecShocker").GetComponentsInChildren<ShopItemBtnCtrl>();
        supplyBtns = GameObject.Find("Supply").GetComponentsInChildren<ShopItemBtnCtrl>();
    }

    /// <summary>
    /// Returns the active left menu to the page whose btnIndex is 0, refreshes the coin text and
    /// closes the info panel.
    /// </summary>
    public void PanelReset()
    {
        valCoin.text = RobotMgr.instance.gameData.coin.ToString();

        if (onBtn == 0)
        {
            for (int i = 0; i < shopLeftWpBtns.Length;i++)
            {
                if (shopLeftWpBtns[i].btnIndex == 0)
                    shopLeftWpBtns[i].OnPage();
                else
                    shopLeftWpBtns[i].OffPage();
            }
            
        }

        if (onBtn == 1)
        {
            for (int i = 0; i < shopLeftOptionBtns.Length; i++)
            {
                if (shopLeftOptionBtns[i].btnIndex == 0)
                    
                    shopLeftOptionBtns[i].OnPage();
                else
                    shopLeftOptionBtns[i].OffPage();
            }
        }

        infoWindow.SetActive(false);
    }

    /// <summary>
    /// The balance is not checked here; affordability is settled beforehand by BuyBtnCheck, which
    /// only activates buyBtn when coin is at least cost.
    /// </summary>
    public void OnClickBuyBtn()
    {
        MainSoundManager.instance.BuyItemSound();
        

        // The firstPurchase flag makes this achievement unlock only once, on the first purchase of
        // any type.
        if (!RobotMgr.instance.gameData.firstPurchase)
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_FIRST_PURCHASE");
            RobotMgr.instance.gameData.firstPurchase = true;
        }

        // Owned-item types add the id to their owned list and mark every data entry with that id
        // as newGet.
        if (currentBtn.type == ShopItemBtnCtrl.BtnType.RWP)
        {
            RobotMgr.instance.gameData.getRWp.Add(currentBtn.id);
            for (int i = 0; i < RobotMgr.instance.gameData.weaponData.Count; i++)
            {
                if (RobotMgr.instance.gameData.weaponData[i].id == currentBtn.id)
                {
                    RobotMgr.instance.gameData.weaponData[i].newGet = true;
                }
            }
        }

        if (currentBtn.type == ShopItemBtnCtrl.BtnType.LWP)
        {
            RobotMgr.instance.gameData.getLWp.Add(currentBtn.id);
            for (int i = 0; i < RobotMgr.instance.gameData.weaponData.Count; i++)
            {
                if (RobotMgr.instance.gameData.weaponData[i].id == currentBtn.id)
                {
                    RobotMgr.instance.gameData.weaponData[i].newGet = true;
                }
            }
        }

        if (currentBtn.type == ShopItemBtnCtrl.BtnType.GASTANK)
        {
            RobotMgr.instance.gameData.getGasTanks.Add(currentBtn.id);
            for (int i = 0; i < RobotMgr.instance.gameData.gasTankData.Count; i++)
            {
                if (RobotMgr.instance.gameData.gasTankData[i].id == currentBtn.id)
                {
                    RobotMgr.instance.gameData.gasTankData[i].newGet = true;
                }
            }

            // An exact count of 7 triggers this achievement, so it fires on the purchase of the
            // seventh tank.
            if (RobotMgr.instance.gameData.getGasTanks.Count == 7)
            {
                if (!RobotMgr.instance.gameData.tankGatherer)
                {
                    PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_TANK_GATHERER");
                    RobotMgr.instance.gameData.tankGatherer = true;
                }
            }

            // Owning as many tanks as RobotMgr.gasTanks has entries unlocks the full-collection
            // achievement.
            if(RobotMgr.instance.gameData.getGasTanks.Count == RobotMgr.instance.gasTanks.Length)
            {
                if (!RobotMgr.instance.gameData.tankMaster)
                {
                    PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_TANK_MASTER");
                    RobotMgr.instance.gameData.tankMaster = true;
                }
            }
        }
        if (currentBtn.type == ShopItemBtnCtrl.BtnType.DRONE)
        {
            RobotMgr.instance.gameData.getDrones.Add(currentBtn.id);
            for (int i = 0; i < RobotMgr.instance.gameData.droneData.Count; i++)
            {
                if (RobotMgr.instance.gameData.droneData[i].id == currentBtn.id)
                {
                    RobotMgr.instance.gameData.droneData[i].newGet = true;
                }
            }

            
            
            if (RobotMgr.instance.gameData.getDrones.Count == RobotMgr.instance.drones.Length)
            {
                if (!RobotMgr.instance.gameData.droneMaster)
                {
                    PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_DRONE_MASTER");
                    RobotMgr.instance.gameData.droneMaster = true;
                }
            }
        }
        if (currentBtn.type == ShopItemBtnCtrl.BtnType.ESHOCKER)
        {
            RobotMgr.instance.gameData.getElecShockers.Add(currentBtn.id);
            for (int i = 0; i < RobotMgr.instance.gameData.elecShockerData.Count; i++)
            {
                if (RobotMgr.instance.gameData.elecShockerData[i].id == currentBtn.id)
                {
                    RobotMgr.instance.gameData.elecShockerData[i].newGet = true;
                }
            }
            if (RobotMgr.instance.gameData.getElecShockers.Count == RobotMgr.instance.elecShockers.Length)
            {
                if (!RobotMgr.instance.gameData.shockMaster)
                {
                    PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_SHOCK_MASTER");
                    RobotMgr.instance.gameData.shockMaster = true;
                }
            }

                
        }
        // Repair and refuel are consumables: the held count goes up and the button stays
        // available. Every other type is marked sold out.
        if (currentBtn.type == ShopItemBtnCtrl.BtnType.REPAIR)
        {
            RobotMgr.instance.gameData.getRepairCount += 1;
            holdingValue.DisplayUIData();       
            holdingAnim.SetTrigger("triBuy");
        }
        else if (currentBtn.type == ShopItemBtnCtrl.BtnType.REFUEL)
        {
            RobotMgr.instance.gameData.getRefuelCount += 1;
            holdingValue.DisplayUIData();
            holdingAnim.SetTrigger("triBuy");
        }
        else
        {
             buyBtn.SetActive(false);
             currentBtn.soldOut = true;
             currentBtn.SoldOut();
        }

        // The cost is taken after the item is recorded, so the save on the next lines holds both
        // changes; for example, 500 coins and a cost of 120 leave 380.
        RobotMgr.instance.gameData.coin -= currentBtn.cost;
        UIDataMgr.instance.UpdateCoinDisplay();
        valCoin.text = RobotMgr.instance.gameData.coin.ToString();
        GameMgr.instance.Save();
        // BuyBtnCheck only compares coins with cost, so it can turn buyBtn back on for an item
        // that is sold out; the check below runs afterwards to hide it again.
        BuyBtnCheck();
       

        

        if(currentBtn.soldOut)
        {
            
            buyBtn.SetActive(false);
            buyBtnOff.SetActive(true);
        }
    }
   
    /// <summary>
    /// Equal values count as affordable: with 100 coins and a cost of 100, the active button is
    /// shown.
    /// </summary>
    public void BuyBtnCheck()
    {
        if (RobotMgr.instance.gameData.coin >= currentBtn.cost)
        {
            buyBtn.SetActive(true);
            buyBtnOff.SetActive(false);
        }
        else
        {
            buyBtn.SetActive(false);
            buyBtnOff.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the info panel by copying name, unlock text, colour, cost and image from currentBtn.
    /// </summary>
    public void OnClickItemBtn()
    {
        MainSoundManager.instance.ButtonSound(1);

        infoWindow.SetActive(true);
        
        InsertItemImage(currentBtn.itemImage);
        infoName.text = currentBtn.itemName.text;
        infoLv.text = currentBtn.unlockText.text;
        infoLv.color = currentBtn.unlockText.color;
        costText.text = currentBtn.cost.ToString();

        // The lock state follows the item button's own lock image. A locked item shows neither buy
        // button, and costText.enabled is left as it was.
        if (currentBtn.lockImg.enabled)
        {
            lockImg.enabled = true;
            buyBtn.SetActive(false);
            buyBtnOff.SetActive(false);
        }
        else
        {
            lockImg.enabled = false;
            costText.enabled = true;
            BuyBtnCheck();
        }

        gageCtrl.UpdateInfoDisplayer(currentBtn.type);

        // The held-count display is shown only for repair and refuel, with its data type switched
        // before it refreshes.
        if(currentBtn.type == ShopItemBtnCtrl.BtnType.REPAIR)
        {
            holdingValue._dataType = UIDataDisplay.DataType.HoldingRepairKit;
            holdingValue.gameObject.SetActive(true);
            holdingValue.DisplayUIData();
        }
        else if(currentBtn.type == ShopItemBtnCtrl.BtnType.REFUEL)
        {
            holdingValue._dataType = UIDataDisplay.DataType.HoldingRefuelKit;
            holdingValue.gameObject.SetActive(true);
            holdingValue.DisplayUIData();
        }
        else
            holdingValue.gameObject.SetActive(false);

        InfoMassage();
    }

    /// <summary>
    /// idx is matched against each button's btnIndex to choose the page. The info panel is closed
    /// only when the options menu is active.
    /// </summary>
    public void OnClickLeftBtn(int idx)
    {
        MainSoundManager.instance.ButtonSound(1);

        if (onBtn == 0)
        {
            for (int i = 0; i < shopLeftWpBtns.Length; i++)
            {
                if (shopLeftWpBtns[i].btnIndex == idx)
                    shopLeftWpBtns[i].OnPage();
                else
                    shopLeftWpBtns[i].OffPage();
            }
        }
        
        if (onBtn == 1)
        {
            for (int i = 0; i < shopLeftOptionBtns.Length; i++)
            {
                if (shopLeftOptionBtns[i].btnIndex == idx)
                    shopLeftOptionBtns[i].OnPage();
                else
                    shopLeftOptionBtns[i].OffPage();
            }

            infoWindow.SetActive(false);
        }
    }

    

    public void InsertItemImage(Sprite img)
    {
        infoImage.sprite = img;
    }

    /// <summary>
    /// Types not listed in the switch leave itemInfo showing its previous text.
    /// </summary>
    void InfoMassage()
    {
        switch (currentBtn.type)
        {
            case ShopItemBtnCtrl.BtnType.RWP:
                itemInfo.text = LanguageCtrl.instance.shopInfoRWp;
                break;
            case ShopItemBtnCtrl.BtnType.LWP:
                itemInfo.text = LanguageCtrl.instance.shopInfoLWp;
                break;
            case ShopItemBtnCtrl.BtnType.DRONE:
                itemInfo.text = LanguageCtrl.instance.shopInfoDrone;
                break;
            case ShopItemBtnCtrl.BtnType.ESHOCKER:
                itemInfo.text = LanguageCtrl.instance.shopInfoElec;
                break;
            case ShopItemBtnCtrl.BtnType.GASTANK:
                itemInfo.text = LanguageCtrl.instance.shopInfoFuel;
                break;
            case ShopItemBtnCtrl.BtnType.REPAIR:
                itemInfo.text = LanguageCtrl.instance.shopInfoRepair;
                break;
            case ShopItemBtnCtrl.BtnType.REFUEL:
                itemInfo.text = LanguageCtrl.instance.shopInfoRefuel;
                break;
        }
    }
}
