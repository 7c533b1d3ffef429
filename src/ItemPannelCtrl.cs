/*
 * Controls one in-battle shop panel that spends glistium on a refill: id 0 fills lWp gas to
 * maxGas, and id 1 fills the player's HP to maxHp. Initialize shows the cost and enables the buy
 * button only when the player can pay and the value isn't already full. After a purchase, every
 * panel in WPUpgradeUI.items is re-initialised, since the balance they test has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPannelCtrl : MonoBehaviour {

    public int itemCost;
    public int id; //0: LifeGas, 1: Hp
    ToggleButton buyBtn;
    Text costDiplay;
    InBattleUpgradeMgr inBattleUpMgr;
    RobotMgr robotMgr;
    PlayerDmgCtrl pcDmgCtrl;
    void Start()
    {
        costDiplay = transform.FindChild("Text_Cost").GetComponent<Text>();
        inBattleUpMgr = FindObjectOfType<InBattleUpgradeMgr>();
        robotMgr = inBattleUpMgr.transform.GetComponent<RobotMgr>();
        buyBtn = transform.FindChild("btn_Buy").GetComponentInChildren<ToggleButton>();
        pcDmgCtrl = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<PlayerDmgCtrl>();
    }
    /// <summary>
    /// Can run before Start, so each reference is looked up here when still missing.
    /// </summary>
    public void Initialize()
    {
        if(robotMgr == null)
        {
            inBattleUpMgr = FindObjectOfType<InBattleUpgradeMgr>();
            robotMgr = inBattleUpMgr.transform.GetComponent<RobotMgr>();
        }
        if(costDiplay == null)
        {
            costDiplay = transform.FindChild("Text_Cost").GetComponent<Text>();
        }
        if (buyBtn == null)
        {
            buyBtn = transform.FindChild("btn_Buy").GetComponentInChildren<ToggleButton>();
        }
        if (pcDmgCtrl == null)
        {
            pcDmgCtrl = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<PlayerDmgCtrl>();
        }
        costDiplay.text = itemCost.ToString();
        // Example: itemCost 30 with 40 glistium and gas at 5 of 10 turns the button on; 20
        // glistium, or a full gauge, turns it off. Any other id leaves the button unchanged.
        switch (id)
        {
            case 0:
                if(robotMgr.glistium >= itemCost && WPUpgradeUI.instance.lWp.currentGas < WPUpgradeUI.instance.lWp.maxGas)
                {
                    buyBtn.ButtonOn();
                }
                else
                {
                    buyBtn.ButtonOff();
                }
                break;
            case 1:
                if (robotMgr.glistium >= itemCost && pcDmgCtrl.currentHp < pcDmgCtrl.maxHp)
                {
                    buyBtn.ButtonOn();
                }
                else
                {
                    buyBtn.ButtonOff();
                }
                break;
        }
    }
    public void OnClickItemBuyBtn()
    {
        switch (id)
        {
            case 0:
                WPUpgradeUI.instance.lWp.currentGas = WPUpgradeUI.instance.lWp.maxGas;
                WPUpgradeUI.instance.lWp.GageControl();
                break;
            case 1:
                pcDmgCtrl.currentHp = pcDmgCtrl.maxHp;
                pcDmgCtrl.HpUI();
                break;
        }
        // Relies on Initialize having turned the button off when glistium is below itemCost.
        robotMgr.glistium -= itemCost;
        WPUpgradeUI.instance.DisplayGlistium();
        for (int i = 0; i < WPUpgradeUI.instance.items.Length; i++)
        {
            WPUpgradeUI.instance.items[i].Initialize();
        }

    }
}
