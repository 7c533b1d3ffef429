/*
 * Handles one button in a set of mutually exclusive upgrade buttons. Selecting it shows its
 * selected sprite, puts every button in networkBtns back to the unselected sprite, and passes its
 * BtnType to RobotMgr and GarageUIMgr. GarageUIMgr is then asked to refresh upgrade availability.
 * BtnInfoDisplay maps the type to a localized description from LanguageCtrl and writes it to the
 * text field for the garage window that is currently open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectBtn : MonoBehaviour {

    public Sprite unSelectBtn;
    public Sprite selectBtn;
    public Button[] networkBtns;
    public BtnType btnType;
    Image img;
    /// <summary>
    /// Holds the last text chosen by BtnInfoDisplay.
    /// </summary>
    [HideInInspector]public string btnInfo;

	// Use this for initialization
	void Start () {
        // The Image is cached here. The deselect branch checks img for null, which covers a call
        // that arrives before this Start has run.
        img = transform.GetComponent<Image>();
        img.sprite = unSelectBtn;
	}
	
    public void ChangeBtnState(bool selected)
    {
        if (selected)
        {
            img.sprite = selectBtn;

            // Each peer must carry a SelectBtn component. Peers are called with false, which never
            // recurses, so selection does not loop.
            for (int i = 0; i < networkBtns.Length; i++) // ui networkbtn 수 만큼 숫자 넣어주기
            {
                networkBtns[i].transform.GetComponent<SelectBtn>().ChangeBtnState(false);
            }
            // Both managers get the same type. UpgradeBtnAble runs afterwards, so it sees the new
            // selection.
            RobotMgr.instance.selectBtnType = this.btnType;
            GarageUIMgr.instance.selectBtnType = this.btnType;
            GarageUIMgr.instance.UpgradeBtnAble();
        }
        else
        {
			if (img)
			{
	            img.sprite = unSelectBtn;
			}
        }
     }

    public void BtnInfoDisplay()
    {
        // A type with no case here leaves btnInfo as it was from the previous call. NULL gives a
        // single space.
        switch (btnType)
        {
            case BtnType.NULL:
                btnInfo = " ";
                break;
            case BtnType.HP:
                btnInfo = LanguageCtrl.instance.hpUpMass;
                break;
            case BtnType.DEF:
                btnInfo = LanguageCtrl.instance.dmgUpMass;
                break;
            case BtnType.SPEED:
                btnInfo = LanguageCtrl.instance.speedUpMass;
                break;
            case BtnType.MAGNET:
                btnInfo = LanguageCtrl.instance.magUpMass;
                break;
            case BtnType.POWER:
                btnInfo = LanguageCtrl.instance.powUpMass;
                break;
            case BtnType.TEMP:
                btnInfo = LanguageCtrl.instance.tempUpMass;
                break;
            case BtnType.RANGE:
                btnInfo = LanguageCtrl.instance.rangeUpMass;
                break;
            case BtnType.DASH:
                btnInfo = LanguageCtrl.instance.dashUpMass;
                break;

            case BtnType.RepariAblity:
                btnInfo = LanguageCtrl.instance.repairAblUpMass;
                break;
            case BtnType.RepairCarry:
                btnInfo = LanguageCtrl.instance.repairCarrMass;
                break;
            case BtnType.RefuelAblity:
                btnInfo = LanguageCtrl.instance.refuelAblUpMass;
                break;
            case BtnType.RefuelCarry:
                btnInfo = LanguageCtrl.instance.refuelCarrMass;
                break;
        }
        // WEAPON and GASTANK write nothing. In SUPPLY, the repair types go to the supply text and
        // the refuel types go to the refuel text, and any other type writes nothing.
        switch (GarageUIMgr.instance.windowState)
        {
            case WindowState.BODY:
                UIDataMgr.instance.statasBtnInfoBody.text = btnInfo;
                break;
            case WindowState.ARM:
                UIDataMgr.instance.statasBtnInfoArm.text = btnInfo;
                break;
            case WindowState.LEG:
                UIDataMgr.instance.statasBtnInfoLeg.text = btnInfo;
				break;
			case WindowState.WEAPON:
				break;
			case WindowState.GASTANK:
				break;
			case WindowState.SUPPLY:
                if(btnType == BtnType.RepairCarry || btnType == BtnType.RepariAblity)
                {
                    UIDataMgr.instance.statasBtnInfoSupply.text = btnInfo;
                }
                if (btnType == BtnType.RefuelAblity || btnType == BtnType.RefuelCarry)
                {
                    UIDataMgr.instance.statasBtnInfoRefuel.text = btnInfo;
                }
                break;
        }
    }
}
