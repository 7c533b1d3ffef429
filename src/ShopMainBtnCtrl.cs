/*
 * Switches the shop between its weapon, option and supply tabs, keeping the selected tab as an
 * index in ShopMgr.onBtn. A tab click plays a sound and fires an Animator trigger named for the
 * old and new tab. It then stores the new index and calls BtnOnOff. BtnOnOff colors the three tab
 * buttons, disables the selected one, shows only that tab's menu box and page, and has ShopMgr
 * reset its panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopMainBtnCtrl : MonoBehaviour
{
    public enum BtnStatus
    {
        WEAPON,
        OPTION,
        SUPPLY
    };

    public Button weaponBtn;

    public Button optionBtn;

    public Button supplyBtn;

    public GameObject weaponMenuBox;

    public GameObject optionMenuBox;

    public GameObject supplyMenuBox;
    public GameObject weaponPage;
    public GameObject optionPage;
    public GameObject supplyPage;
    
    Animator anim;

    BtnStatus status;

    //Text
    Image wpImg, opImg, suImg;
    Text wpText, opText, suText;
    Color onColor, offColor;
    Color onImgColor, offImgColor;

   /// <summary>
   /// All three pages are activated first, so each one is enabled at least once before BtnOnOff in
   /// Start hides the two that are not selected.
   /// </summary>
   void Awake(){
        weaponPage.SetActive(true);
        optionPage.SetActive(true);
        supplyPage.SetActive(true);
    }

    void Start()
    {
        anim = this.GetComponent<Animator>();
        status = BtnStatus.WEAPON;
       
        // Opening the shop resets the selection to the weapon tab, whatever onBtn held before.
        ShopMgr.instance.onBtn = 0;

        //Text
        wpImg = weaponBtn.transform.GetComponent<Image>();
        opImg = optionBtn.transform.GetComponent<Image>();
        suImg = supplyBtn.transform.GetComponent<Image>();
        wpText = weaponBtn.transform.GetComponentInChildren<Text>();
        opText = optionBtn.transform.GetComponentInChildren<Text>();
        suText = supplyBtn.transform.GetComponentInChildren<Text>();
        // The weapon button's starting text and image colors are captured as the selected look, so
        // the scene must present that tab in its selected style. White text and a gray image mark
        // the other tabs.
        onColor = wpText.color;
        offColor = Color.white;      
        onImgColor = wpImg.color;
        offImgColor = Color.gray;
        BtnOnOff();
    }
   
    /// <summary>
    /// Index 0 selects weapon, 1 selects option and any other value selects supply. The selected
    /// tab's Button is disabled so it can't be clicked again while shown.
    /// </summary>
    void BtnOnOff()
    {
        if (ShopMgr.instance.onBtn == 0)
        {
            weaponBtn.enabled = false;
            optionBtn.enabled = true;
            supplyBtn.enabled = true;
            wpText.color = onColor;
            opText.color = offColor;
            suText.color = offColor;
            wpImg.color = onImgColor;
            opImg.color = offImgColor;
            suImg.color = offImgColor;
            weaponMenuBox.SetActive(true);
            optionMenuBox.SetActive(false);
            supplyMenuBox.SetActive(false);
            
            weaponPage.SetActive(true);
            optionPage.SetActive(false);
            supplyPage.SetActive(false);
        }
        else if (ShopMgr.instance.onBtn == 1)
        {
            weaponBtn.enabled = true;
            optionBtn.enabled = false;
            supplyBtn.enabled = true;
            wpText.color = offColor;
            opText.color = onColor;
            suText.color = offColor;
            wpImg.color = offImgColor;
            opImg.color = onImgColor;
            suImg.color = offImgColor;
            weaponMenuBox.SetActive(false);
            optionMenuBox.SetActive(true);
            supplyMenuBox.SetActive(false);
            
            weaponPage.SetActive(false);
            optionPage.SetActive(true);
            supplyPage.SetActive(false);
        }
        else
        {
            weaponBtn.enabled = true;
            optionBtn.enabled = true;
            supplyBtn.enabled = false;
            wpText.color = offColor;
            opText.color = offColor;
            suText.color = onColor;
            wpImg.color = offImgColor;
            opImg.color = offImgColor;
            suImg.color = onImgColor;
            weaponMenuBox.SetActive(false);
            optionMenuBox.SetActive(false);
            supplyMenuBox.SetActive(true);
            
            weaponPage.SetActive(false);
            optionPage.SetActive(false);
            supplyPage.SetActive(true);
        }
        // Runs after the pages are switched, on every call, including the first one from Start.
        ShopMgr.instance.PanelReset();
    }

    /// <summary>
    /// Triggers are chosen from the previous onBtn, so they fire before it is overwritten; going
    /// from supply (2) to weapon (0) fires triSuToWp. Choosing the tab already selected fires no
    /// trigger. An index outside 0 to 2 leaves onBtn unchanged, so BtnOnOff just redraws the
    /// current tab.
    /// </summary>
    public void OnClickBtn(int index)
    {
        MainSoundManager.instance.ButtonSound(1);
        switch (index)
        {
            case 0:
                if (ShopMgr.instance.onBtn == 1)
                {
                    anim.SetTrigger("triOpToWp");
                }
                if (ShopMgr.instance.onBtn == 2)
                {
                    anim.SetTrigger("triSuToWp");
                }
                ShopMgr.instance.onBtn = 0;
                
                break;
            case 1:
                if (ShopMgr.instance.onBtn == 0)
                {
                    anim.SetTrigger("triWpToOp");
                }
                if (ShopMgr.instance.onBtn == 2)
                {
                    anim.SetTrigger("triSuToOp");
                }
                ShopMgr.instance.onBtn = 1;
                
                break;
            case 2:
                if (ShopMgr.instance.onBtn == 0)
                {
                    anim.SetTrigger("triWpToSu");
                }
                if (ShopMgr.instance.onBtn == 1)
                {
                    anim.SetTrigger("triOpToSu");
                }
                ShopMgr.instance.onBtn = 2;
                
                break;
        }
        BtnOnOff();
    }

}
