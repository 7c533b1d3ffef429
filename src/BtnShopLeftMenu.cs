/*
 * Shop side-menu button. A click passes btnIndex to ShopMgr, and OnPage and OffPage show or hide
 * the linked page while tinting the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnShopLeftMenu : MonoBehaviour
{
    public enum BoxType { WEAPON, OPTION, SUPPLY};
    public BoxType type;

    public int btnIndex;
    public Image iconImg;
    public Text titleText;
    public Image btnImg;

    public GameObject page;
    
    private Color onBtnColor;
    private Color offBtnColor;

    void Start ()
    {
        btnImg = transform.GetComponent<Image>();
        // The image's inspector colour becomes the off colour; the on colour is the fixed RGB (0,
        // 0.4, 0.5).
        offBtnColor = btnImg.color;
        onBtnColor = new Color(0, 0.4f, 0.5f);
        page.SetActive(false);
    }

    public void OnPage() //off와 on의 이미지
    {
        page.SetActive(true);
        // btnImg is checked because these calls may come before Start assigns it.
        if (btnImg != null)
        {
            btnImg.color = onBtnColor;
        }
    }

    public void OffPage()
    {
        page.SetActive(false);
        if (btnImg != null)
        {
            btnImg.color = offBtnColor;
        }
    }

    public void OnClickBtn()
    {
        ShopMgr.instance.OnClickLeftBtn(btnIndex);
    }
}
