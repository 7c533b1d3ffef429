/*
 * Garage category tab that shows a New badge when any part button of its category in GarageUIMgr
 * has newGet set. It also acts as one of a group of select buttons. Initialize recounts the badge
 * at Start and on every click, and ChangeBtnState swaps sprites and deselects the other tabs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryBtn : MonoBehaviour
{
    public enum CategoryType { CORE, ARM, LEG, WP, GASTANK, ETC, SUPPLY };
    public CategoryType type;
    public Sprite unSelectBtn;
    public Sprite selectBtn;
    public Button[] networkBtns;

    /// <summary>
    /// Result of the last Initialize; it starts false.
    /// </summary>
    [HideInInspector]
    public bool newGet = false;

    private Image img;

    public Image newImg;

    void Start ()
    {
        // Replaces any inspector value with the child named Image_New, which must exist.
        newImg = transform.Find("Image_New").GetComponent<Image>();
        img = transform.GetComponent<Image>();

        // Every tab starts unselected; selection comes only from ChangeBtnState.
        img.sprite = unSelectBtn;
        Initialize();
    }

    /// <summary>
    /// Counts the parts flagged newGet in the matching GarageUIMgr array, and a count above zero
    /// sets newGet. SUPPLY has no case, so its newGet keeps its last value, which starts false.
    /// </summary>
    public void Initialize()
    {
        // Only whether the count ends above zero is used.
        int counter = 0;
        switch (type)
        {
            case CategoryType.CORE:
                for (int i = 0; i < GarageUIMgr.instance.bodyPartsBtn.Length; i++)
                {
                    if (GarageUIMgr.instance.bodyPartsBtn[i].newGet)
                    {
                        counter++;
                    }
                }

                if (counter > 0)
                {
                    newGet = true;
                }
                else
                {
                    newGet = false;
                }
                break;
            case CategoryType.ARM:
                for (int i = 0; i < GarageUIMgr.instance.armPartsBtn.Length; i++)
                {
                    if (GarageUIMgr.instance.armPartsBtn[i].newGet)
                    {
                        counter++;
                    }
                }

                if (counter > 0)
                {
                    newGet = true;
                }
                else
                {
                    newGet = false;
                }

                break;
            case CategoryType.LEG:
                for (int i = 0; i < GarageUIMgr.instance.legPartsBtn.Length; i++)
                {
                    if (GarageUIMgr.instance.legPartsBtn[i].newGet)
                    {
                        counter++;
                    }
                }

                if (counter > 0)
                {
                    newGet = true;
                }
                else
                {
                    newGet = false;
                }

                break;
            case CategoryType.WP:
                for (int i = 0; i < GarageUIMgr.instance.weaponPartsBtn.Length; i++)
                {
                    if (GarageUIMgr.instance.weaponPartsBtn[i].newGet)
                    {
                        counter++;
                    }
                }

                if (counter > 0)
                {
                    newGet = true;
                }
                else
                {
                    newGet = false;
                }

                break;

            case CategoryType.GASTANK:
                for (int i = 0; i < GarageUIMgr.instance.gasTankBtn.Length; i++)
                {
                    if (GarageUIMgr.instance.gasTankBtn[i].newGet)
                    {
                        counter++;
                    }
                }

                if (counter > 0)
                {
                    newGet = true;
                }
                else
                {
                    newGet = false;
                }

                break;
            case CategoryType.ETC:
                for (int i = 0; i < GarageUIMgr.instance.droneBtn.Length; i++)
                {
                    if (GarageUIMgr.instance.droneBtn[i].newGet)
                    {
                        counter++;
                    }
                }

                // The counter carries over from the drone loop, so both lists feed one total: one
                // new drone and no new shockers still gives a badge.
                for (int i = 0; i < GarageUIMgr.instance.elecShockerBtn.Length; i++)
                {
                    if (GarageUIMgr.instance.elecShockerBtn[i].newGet)
                    {
                        counter++;
                    }
                }

                if (counter > 0)
                {
                    newGet = true;
                }
                else
                {
                    newGet = false;
                }
                break;
        }
        if (newGet)
        {
            newImg.enabled = true;
        }
        else
        {
            newImg.enabled = false;
        }
    }
    /// <summary>
    /// Each entry in networkBtns must carry a CategoryBtn. img is null before Start, which the
    /// deselect branch checks.
    /// </summary>
    public void ChangeBtnState(bool selected)
    {
        if (selected)
        {
            img.sprite = selectBtn;
            for (int i = 0; i < networkBtns.Length; i++)
            {
                networkBtns[i].transform.GetComponent<CategoryBtn>().ChangeBtnState(false);
            }
        }
        else
        {
            if (img) img.sprite = unSelectBtn;
        }
    }

    /// <summary>
    /// A click only refreshes the badge and leaves the selected sprite as it is.
    /// </summary>
    public void OnClickBtn()
    {
        Initialize();
    }
}
